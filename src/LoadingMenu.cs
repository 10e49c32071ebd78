/*
 * Animates a loading indicator of zero to three dots, one step about every half second; after 16
 * steps, while the player is still not initialized, it swaps the loading layout for the error
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingMenu : MonoBehaviour
{
    private float progress;
    private int dots;

    private SimStepManager mngr;

    private Text loadingIndicatorText;
    private GameObject loadingLayout;
    private GameObject loadingError;

    private void Start()
    {
        loadingLayout = transform.FindChild("LoadingLayout").gameObject;
        loadingError = transform.FindChild("ErrorText").gameObject;

        loadingIndicatorText = loadingLayout.transform.FindChild("LoadingIndicator").GetComponent<Text>();
        dots = 0;
    }

    private void Update()
    {
        progress += Time.deltaTime;

        // progress is reset to zero, not reduced by 0.5, so any time past the half second is
        // dropped.
        if (progress > 0.5f)
        {
            string text = string.Empty;

            // Uses the count before it is incremented, so the text cycles "", ".", "..", "...".
            for (int i = dots % 4; i > 0; i--)
            {
                text += ".";
            }

            dots++;
            progress = 0f;

            // Once shown, the error stays; nothing here switches the loading layout back on.
            if (dots > 15 && !Singleton<GameContext>.Instance.Player.IsInitialized())
            {
                loadingLayout.SetActive(false);
                loadingError.SetActive(true);
            }

            loadingIndicatorText.text = text;
        }
    }
}

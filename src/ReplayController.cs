/*
 * Handles replay playback controls. Escape opens the return-to-menu popup through MatchCanvas when
 * none exists, and otherwise cancels the popup that is open. The pause button toggles the match
 * step manager and swaps the play and pause icons. The speed button moves to the next speed, then
 * sends its multiplier to the step manager and refreshes the label. Start caches the label and
 * icons that the button handlers use.
 */
using System;
using LocalizedString;
using UnityEngine;
using UnityEngine.UI;

public class ReplayController : MonoBehaviour
{
    enum Speeds {
        Half,
        Normal,
        Double,
        Quadruple
    }

    /// <summary>
    /// Serialized so the inspector can set it. Start only uses it for the label; the step manager
    /// gets a multiplier only when the speed button is pressed.
    /// </summary>
    [SerializeField] 
    private Speeds speed = Speeds.Normal;

    private Text speedText;
    private GameObject iconPause;
    private GameObject iconPlay;

    void Start()
    {
        speedText = transform.FindDeepChild("ChangeSpeedButton").GetComponentInChildren<Text>();
        speedText.text = GetSpeedText();

        iconPause = transform.FindDeepChild("IconPause").gameObject;
        iconPlay = transform.FindDeepChild("IconPlay").gameObject;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            var returnPopup = FindObjectOfType<ReturnToMainMenuPopup>();
            if (returnPopup == null) {
                FindObjectOfType<MatchCanvas>().ShowGoToMenuPopup(true);
                return;
            }
            // When a popup is already open, Escape cancels it instead of opening another one.
            returnPopup.OnCancel();
            
        }
    }

    public void OnPauseButton()
    {
        var manager = FindObjectOfType<MatchController>().stepManager;
        manager.TogglePause();
        // The state is read after the toggle, so the pause icon shows while playing and the play
        // icon shows while paused.
        var paused = manager.IsPaused();
        iconPause.SetActive(!paused);
        iconPlay.SetActive(paused);
    }

    public void OnChangeSpeedButton()
    {
        // The new value drives both the multiplier and the label; for example, Double gives 2f and
        // "2x".
        speed = speed.Next();
        
        
        FindObjectOfType<MatchController>().stepManager.SetSpeed(GetSpeedValue());
        speedText.text = GetSpeedText();
    }

    private float GetSpeedValue()
    {
        switch (speed)
        {
            case Speeds.Half: return 0.5f;
            case Speeds.Normal: return 1f;
            case Speeds.Double: return 2f;
            case Speeds.Quadruple: return 4f;
            // Any value outside the four members falls back to normal speed, which matches the
            // "1x" label in GetSpeedText.
            default: return 1f;
        }
    }

    private string GetSpeedText()
    {
        switch (speed)
        {
            case Speeds.Half: return "0.5x";
            case Speeds.Normal: return "1x";
            case Speeds.Double: return "2x";
            case Speeds.Quadruple: return "4x";
            default: return "1x";
        }
    }
}

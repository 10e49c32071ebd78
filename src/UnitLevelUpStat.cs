/*
 * One stat row of the unit level-up popup. SetUpgradeValues shows the starting value, change, name
 * and icon; with a nonzero delay, Update counts time until it fires the Animator's "upgrade"
 * trigger once. OnAnimCallback swaps the value text to the final value and plays the stats sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitLevelUpStat : MonoBehaviour
{
    private string strValue;
    private string strUpgrade;
    private string strFinal;
    private string strName;

    private float fDelay;
    private float fProgress;

    private Sprite sprite;

    private Text statText;
    private Text upgradeText;
    private Text nameText;
    private Image icon;

    private void Awake()
    {
        statText = transform.FindChild("ValueText").GetComponent<Text>();
        upgradeText = transform.FindChild("ValueAddText").GetComponent<Text>();
        nameText = transform.FindChild("NameText").GetComponent<Text>();
        icon = transform.FindChild("Icon").GetComponent<Image>();
    }

    private void Update()
    {
        // A delay of exactly zero means the row never animates.
        if (fDelay == 0f)
        {
            return;
        }

        if (fProgress < fDelay)
        {
            fProgress += Time.deltaTime;

            // Fires on the frame progress reaches the delay; after that progress is no longer
            // below it, so the trigger fires once per SetUpgradeValues.
            if (fProgress >= fDelay)
            {
                GetComponent<Animator>().SetTrigger("upgrade");
            }
        }
    }

    public void SetUpgradeValues(string name, string starting, string upgrade, string final, Sprite img, float delay = 0f)
    {
        fDelay = delay;

        strName = name;
        strValue = starting;
        strUpgrade = upgrade;
        strFinal = final;
        sprite = img;

        UpdateInfo();
        // Resetting progress restarts the countdown when the row gets new values.
        fProgress = 0f;
    }

    public void OnAnimCallback()
    {
        statText.text = strFinal;
        AudioManager.Instance.PlaySound(AudioManager.SoundClip.Stats);
    }

    private void UpdateInfo()
    {
        statText.text = strValue;
        upgradeText.text = strUpgrade;
        nameText.text = strName;
        icon.sprite = sprite;
    }
}

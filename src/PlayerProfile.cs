using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Another player's profile. The popup is set up while still hidden, so lookups are guarded
/// rather than left to Awake.
/// </summary>
public class PlayerProfile : MonoBehaviour
{
    private Text nameText;
    private Text levelText;
    private Text reputationText;
    private bool initialized;

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        if (!initialized)
        {
            nameText = transform.FindDeepChild("NameText").GetComponent<Text>();
            levelText = transform.FindDeepChild("LevelText").GetComponent<Text>();
            reputationText = transform.FindDeepChild("RepText").GetComponent<Text>();
            initialized = true;
        }
    }

    /// <summary>
    /// Clears the texts of the profile shown before, until SetProfile fills them.
    /// </summary>
    public PlayerProfile SetUserId(string userId)
    {
        Init();
        nameText.text = string.Empty;
        levelText.text = string.Empty;
        reputationText.text = string.Empty;
        return this;
    }

    public void SetProfile(JSONObject state)
    {
        Init();
        string name = string.Empty;
        float level = 0;
        float reputation = 0;
        state.GetField(ref name, "name");
        state.GetField(ref level, "level");
        state.GetField(ref reputation, "reputation");

        nameText.text = name;
        levelText.text = ((int)level).ToString();
        reputationText.text = ((int)reputation).ToString();
    }
}

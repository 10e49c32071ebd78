/*
 * Runs one row of a user search result. ParseJson reads the name, level, reputation and user id
 * from a result object, and UpdateInfo writes them into the row's texts. Awake caches the child
 * Text and Image components, so both methods must run after it, with ParseJson first. Clicking the
 * row opens the profile popup for that user.
 */
using UnityEngine;
using UnityEngine.UI;

public class SearchResult : MonoBehaviour
{
    string userName;
    float reputation;
    float level;
    string userId;

    Text userNameText;
    Text reputationText;
    Text levelText;
    Image bg;

    void Awake() {
        userNameText = transform.FindDeepChild("NameText").GetComponent<Text>();
        reputationText = transform.FindDeepChild("RepText").GetComponent<Text>();
        levelText = transform.FindDeepChild("XpIcon/XpText").GetComponent<Text>();
        bg = transform.FindChild("BG").GetComponent<Image>();
    }

    public void ParseJson(JSONObject json) {
        json.GetField(ref userName, "name");
        json.GetField(ref level, "level");
        json.GetField(ref reputation, "reputation");
        json.GetField(ref userId, "userid");
    }

    public void UpdateInfo(int counter = 0) {
        userNameText.text = userName;
        reputationText.text = reputation.ToString();
        levelText.text = level.ToString();
        // Even counters show the background and odd ones hide it, giving alternate row shading.
        bg.enabled = counter % 2 == 0;
    }

	public void OnProfileClick()
	{
		// The popup is shown at once with only the id set. The profile is filled in when the
		// player-state request calls back, reading the state that the network layer stored under
		// that id.
		var profile = PopupController.main.GetFirstPopup(PopupType.Profile).GetComponent<PlayerProfile>().SetUserId(userId);
		Singleton<GameContext>.Instance.Network.RequestPlayerState(userId, delegate{
			profile.SetProfile(Singleton<GameContext>.Instance.Network.playerStates[userId]);
		});
		PopupController.main.Show(PopupType.Profile);
	}
}

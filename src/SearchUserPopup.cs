/*
 * Runs the popup for finding other users. SetText stores the typed query, OnSearch sends it to the
 * network layer, and OnResult rebuilds the list with one row per returned user. SetSearchTarget
 * clears the list and sets the title for goon or godfather mode. Once the first-time flow is
 * finished, it also asks for 10 random users.
 */
using UnityEngine;
using UnityEngine.UI;
using LocalizedString;

public class SearchUserPopup : MonoBehaviour
{
    public GameObject result;
    string searchText = string.Empty;
    Transform list;
    Text title;
    bool initialized;

    void Awake() {
        Init();
    }

    /// <summary>
    /// The guard lets SetSearchTarget run this before Awake, for example while the popup is still
    /// inactive, and keeps Awake from repeating it.
    /// </summary>
    void Init() {
        if (!initialized) {
            title = transform.FindDeepChild("TitleText").GetComponent<Text>();
            list = transform.FindDeepChild("Viewport/Content");
            transform.FindDeepChild("YourIDText").GetComponent<Text>().text = "Your ID: {0}".T("SEARCH_POPUP_YOUR_ID", Singleton<GameContext>.Instance.GetUserCode());
            initialized = true;
        }
     }

    public void SetText(string text) {
        searchText = text;
    }
	
    public void OnSearch() {
        // A query of two characters or fewer gets a message instead of a request.
        if (searchText.Length > 2) {
            Singleton<GameContext>.Instance.Network.GetUsersInfo(searchText);
		} else {
			Singleton<GameContext>.Instance.ui.ShowMessage("Search text should be at least 3 characters".T("MIN_SEARCH_LENGTH"));
		}
    }

    public void SetSearchTarget(bool goon = false) {
        Init();
        foreach (Transform item in list) {
            Destroy(item.gameObject);
        }
        title.text = goon ? "Search for goons".T("SEARCH_POPUP_GOON_TITLE") : "Search for godfather".T("SEARCH_POPUP_GODFATHER_TITLE");
		if (Singleton<FtueFlow>.Instance.IsFtueFinished())
		{
			Singleton<GameContext>.Instance.Network.GetRandomUsers(10);
		}
    }

    public void OnResult(JSONObject obj) {
        // Destroy takes effect at the end of the frame, so the old rows still exist while the new
        // ones are added.
        foreach (Transform item in list) {
            Destroy(item.gameObject);
        }

        int counter = 0;
        foreach (JSONObject item in obj.GetField("list").list) {
            GameObject row = Instantiate(result, list, false);
            row.GetComponent<SearchResult>().ParseJson(item);
            // Passing the counter alternates the row backgrounds.
            row.GetComponent<SearchResult>().UpdateInfo(counter);
            ++counter;
        }

    }
}

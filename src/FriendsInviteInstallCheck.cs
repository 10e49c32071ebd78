/*
 * Rewards the player when friends they invited now use the app. In Start, when already logged in,
 * it asks the FB wrapper for friends using the app. The callback pays chipsPerInstall for each
 * friend still marked as a pending invite, marks those friends rewarded, saves, and shows the
 * reward popup. It unsubscribes after the first callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LocalizedString;
using Object = UnityEngine.Object;

public class FriendsInviteInstallCheck : MonoBehaviour
{
	/// <summary>
	/// Used as is when the config is not yet initialized in Awake.
	/// </summary>
	private int chipsPerInstall = 5;

	private void Awake()
	{
		if (GameContext.Instance.Config.isInitialized)
		{
			chipsPerInstall = int.Parse(GameContext.Instance.Config.GetCustom("chips_per_install"));
		}
	}

	private void Start()
	{
		var fb = GameContext.Instance.FB;
		if (fb.isLoggedIn)
		{
			// Subscribed before the request so the reply cannot be missed. Nothing is requested
			// when the user is logged out.
			fb.onFriendsUsingApp += OnFriendsUsingApp;
			fb.GetFriendsUsingApp("YOUR_FACEBOOK_APP_ID");
		}
	}

	private void OnFriendsUsingApp(List<string> friends)
	{
		var player = GameContext.Instance.Player;
		var rewardedFriends = new List<string>();
		int chips = 0;
		for (int i = 0; i < friends.Count; i++)
		{
			if (player.IsPendingFriendInvite(friends[i]))
			{
				// For example, 2 pending friends at the default 5 chips gives 10 chips.
				chips += chipsPerInstall;
				rewardedFriends.Add(friends[i]);
			}
		}
		// With no pending friend, nothing is saved or shown, but the handler is still removed
		// below.
		if (chips > 0)
		{
			player.AddChips(chips);
			for (int i = 0; i < rewardedFriends.Count; i++)
			{
				// Marking each friend rewarded keeps a later check from paying for the same friend
				// again.
				player.SetFriendInviteRewarded(rewardedFriends[i]);
			}
			player.SaveState();
			GameContext.Instance.GA.LogEvent(GAWrapper.EventCategory.Invite, "Started playing");
			GameContext.Instance.ui.Refresh(UI.RefreshTypes.Default);

			// Setup reward popup
			var rewardPopup = GameObject.Find("Canvas").transform.Find("FriendInviteRewardPopup").gameObject;
			var message = TransformDeepChildExtension.FindDeepChild(rewardPopup.transform, "Message").GetComponent<Text>();
			message.text = "You received {0} chips because one or more of your invited friends joined the game".T("FRIEND_JOINED_POPUP_MESSAGE", chips);
			rewardPopup.SetActive(true);
		}
		GameContext.Instance.FB.onFriendsUsingApp -= OnFriendsUsingApp;
	}
}

/*
 * Turns invites sent through the FB wrapper into a chip reward. SendFriendInvites logs in first
 * when needed, and OnLoggedIn retries it once. The onFriendsInvited handler counts only friends
 * not invited before, adds their chips, saves the player and shows the reward popup.
 */
using System.Collections.Generic;
using LocalizedString;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class FriendsInvite : MonoBehaviour
{
	/// <summary>
	/// Default chip reward; Awake replaces it with the "chips_per_invite" config value.
	/// </summary>
	private int chipsPerInvite = 1;

	private void Awake()
	{
		GameContext.Instance.FB.onFriendsInvited += OnFriendsInvited;
		chipsPerInvite = int.Parse(GameContext.Instance.Config.GetCustom("chips_per_invite"));
	}

	private void OnDestroy()
	{
		// Unsubscribes so the long-lived FB object does not call into a destroyed component.
		GameContext.Instance.FB.onFriendsInvited -= OnFriendsInvited;
	}

	public void SendFriendInvites()
	{
		var fb = GameContext.Instance.FB;

		// If already logged in then simply send invites
		if (fb.isLoggedIn)
		{
			fb.SendInvites();
			return;
		}

		// Otherwise first log in to facebook then send invites
		fb.onLoggedIn += OnLoggedIn;
		fb.Login();
	}

	private void OnFriendsInvited( IEnumerable<string> friends)
	{
		var player = GameContext.Instance.Player;
		// Counted before AppendNewFriendInvites records these friends, so each friend pays out
		// only once.
		var newInviteCount = player.GetNumNewFriendInvites(friends);
		// For example, 3 new friends at 1 chip each gives 3 chips.
		var chips = newInviteCount * chipsPerInvite;
		player.AddChips(chips);
		player.AppendNewFriendInvites(friends);
		player.SaveState();
		GameContext.Instance.ui.Refresh(UI.RefreshTypes.Default);
		GameContext.Instance.GA.LogEvent(GAWrapper.EventCategory.Invite, "Sent");

		// Setup reward popup
		var rewardPopup = TransformDeepChildExtension.FindDeepChild(GameObject.Find("Canvas").transform, "FriendInviteRewardPopup").gameObject;
		var message = TransformDeepChildExtension.FindDeepChild(rewardPopup.transform, "Message").GetComponent<Text>();

		// Chips are already added at this point; only the popup text depends on the user_friends
		// permission.
		if (!GameContext.Instance.FB.CheckPermission("user_friends"))
		{
			message.text = "Please give Friends List permission from Facebook in order to receive chips.".T("FRIEND_INVITE_MISSING_FRIEND_LIST_PERMISSION");
		}
		else
		{
			message.text = "You received {0} chips for inviting {1} new friends that you haven't invited before".T("FRIEND_INVITE_POPUP_MESSAGE", chips, newInviteCount);
		}
		rewardPopup.SetActive(true);
	}

	private void OnLoggedIn(bool isSuccess)
	{
		// Continue only if login was successful
		if (isSuccess)
		{
			SendFriendInvites();
		}
		// Removed after either outcome. The retried SendFriendInvites finds the user logged in and
		// returns without subscribing again.
		GameContext.Instance.FB.onLoggedIn -= OnLoggedIn;
	}
}

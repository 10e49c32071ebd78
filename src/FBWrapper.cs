/*
 * Wraps the Facebook SDK for login, invites and friend lookup, and reports each outcome through an
 * event rather than a return value. Login first initializes the SDK when needed. After a
 * successful login it asks the Graph API for the user's name, so onLoggedIn fires only after that
 * second call, with true only when both calls succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using LocalizedString;

public class FBWrapper
{
    private static readonly string[] READ_PERMISSIONS = { "public_profile", "user_friends" };

    public event Action<bool> onLoggedIn;
    public event Action<IEnumerable<string>> onFriendsInvited;
    public event Action<List<string>> onFriendsUsingApp;

    public string userName;

    public bool isLoggedIn
    {
        get { return FB.IsLoggedIn; }
    }

    public void Login()
    {
        if (FB.IsInitialized)
        {
            FB.LogInWithReadPermissions(READ_PERMISSIONS, OnLoginResult);
        }
        else
        {
            // Login runs inside the init callback, since other SDK calls need a finished FB.Init.
            FB.Init(() => FB.LogInWithReadPermissions(READ_PERMISSIONS, OnLoginResult));
        }
    }

    public void Logout()
    {
        FB.LogOut();
        userName = null;
    }

    public void SendInvites()
    {
        FB.AppRequest("Come and join my crew!".T("FB_INVITE_MESSAGE"), callback: result =>
        {
            // A failed or cancelled request raises nothing; result.To holds the ids of the invited
            // recipients.
            if (result.Error == null && !result.Cancelled && onFriendsInvited != null)
            {
                onFriendsInvited(result.To);
            }
        });
    }

    public void GetFriendsUsingApp(string appId)
    {
        // Graph's friend list holds only the friends who use this app.
        FB.API("/me/friends", HttpMethod.GET, result =>
        {
            if (result.Error != null || onFriendsUsingApp == null)
            {
                return;
            }
            // Each entry of the data list is a friend dictionary, and only its id string is kept.
            var friends = ((List<object>)result.ResultDictionary["data"])
                .Select(friend => (string)((Dictionary<string, object>)friend)["id"])
                .ToList();
            onFriendsUsingApp(friends);
        });
    }

    public bool CheckPermission(string permission)
    {
        // Returns false when no token exists, so it can be called before login.
        return AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.Permissions.Contains(permission);
    }

    private void OnLoginResult(ILoginResult result)
    {
        // IsLoggedIn is checked as well, because a result with no error and no cancel can still
        // leave no session.
        if (result.Error != null || result.Cancelled || !FB.IsLoggedIn)
        {
            RaiseLoggedIn(false);
            return;
        }
        FB.API("/me?fields=name", HttpMethod.GET, me =>
        {
            if (me.Error == null)
            {
                userName = (string)me.ResultDictionary["name"];
            }
            RaiseLoggedIn(me.Error == null);
        });
    }

    private void RaiseLoggedIn(bool isSuccess)
    {
        if (onLoggedIn != null)
        {
            onLoggedIn(isSuccess);
        }
    }
}

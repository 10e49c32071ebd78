// Settings of the Facebook SDK stand-in: who logs in and who the friends are (set by a test or the example; nobody by default).
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class FakeFacebook
    {
        // Login succeeds only when a user id is set.
        public static string userId;
        public static string userName;
        // Friends the invite dialog sends requests to.
        public static List<string> friendIds = new List<string>();
        // Friends that already play the game.
        public static List<string> friendsUsingAppIds = new List<string>();
    }
}

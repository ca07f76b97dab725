// Stand-in for sign-in: Unity's Social API and Google Play Games. The player signs in as the name
// that the PLAYER_NAME environment variable gives; with none set, sign-in is refused.
using System;

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        public bool authenticated;
        public string userName = "";
        public string id = "";

        public void Authenticate(Action<bool> callback)
        {
            string player = Environment.GetEnvironmentVariable("PLAYER_NAME");
            authenticated = !string.IsNullOrEmpty(player);
            if (authenticated)
            {
                userName = player;
                id = "player-" + player;
            }
            callback(authenticated);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static SocialPlatforms.LocalUser localUser = new SocialPlatforms.LocalUser();
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance = new PlayGamesPlatform();
        public string GetUserDisplayName() { return UnityEngine.Social.localUser.userName; }
    }
}

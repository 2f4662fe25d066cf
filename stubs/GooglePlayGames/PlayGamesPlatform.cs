// Stand-in for the Google Play Games sign-in SDK: activating it changes nothing, and
// UnityEngine.Social's local user (the engine stand-in) is never authenticated.
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform s_instance;

        public static bool DebugLogEnabled { get; set; }

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration)
        {
            s_instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Debug.Log("Google Play Games stand-in: activated, never signed in");
            return s_instance;
        }
    }
}

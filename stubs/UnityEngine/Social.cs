// Part of the stand-in for the Unity 4 engine (UnityEngine.dll): Social, the sign-in stand-in; the local user is never authenticated.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }

    internal sealed class LocalUser : ILocalUser
    {
        public string userName { get { return "Lerpz"; } }
        public string id { get { return "0"; } }
        public bool authenticated { get { return false; } }

        public void Authenticate(Action<bool> callback)
        {
            Social.Active.Authenticate(this, callback);
        }
    }

    internal sealed class LocalPlatform : ISocialPlatform
    {
        private ILocalUser m_localUser = new LocalUser();

        public ILocalUser localUser { get { return m_localUser; } }

        // No sign-in service here: the answer is always "not authenticated".
        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            // The callback always gets false and no sign-in is tried, unlike Unity on a platform
            // with a sign-in service, which passes on that service's answer.
            Debug.Log("Social: sign-in is not available, not authenticated");
            if (callback != null)
            {
                callback(false);
            }
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social: ReportProgress " + achievementID + " " + progress + " (not authenticated)");
            if (callback != null)
            {
                callback(false);
            }
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Social: ShowAchievementsUI");
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform s_active;

        public static ISocialPlatform Active
        {
            get
            {
                if (s_active == null)
                {
                    s_active = new LocalPlatform();
                }
                return s_active;
            }
            set { s_active = value; }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }
    }
}

// Stand-in for the Facebook sign-in SDK. It signs in the profile that its settings name, the
// environment variables FACEBOOK_PROFILE_NAME and FACEBOOK_PROFILE_EMAIL, with a blank picture;
// with no name set it reports the sign-in as cancelled. No network is used.
using System;
using UnityEngine;

namespace FacebookSignIn
{
    public class FacebookProfile
    {
        public string name;
        public string email;
        public Texture2D picture;
    }

    public static class FacebookLogin
    {
        /// <summary>Calls onResult with the signed-in profile, or with null when cancelled.</summary>
        public static void LogIn(Action<FacebookProfile> onResult)
        {
            string name = Environment.GetEnvironmentVariable("FACEBOOK_PROFILE_NAME");
            if (string.IsNullOrEmpty(name))
            {
                onResult(null);
                return;
            }

            FacebookProfile profile = new FacebookProfile();
            profile.name = name;
            profile.email = Environment.GetEnvironmentVariable("FACEBOOK_PROFILE_EMAIL") ?? string.Empty;
            profile.picture = new Texture2D(8, 8);
            onResult(profile);
        }
    }
}

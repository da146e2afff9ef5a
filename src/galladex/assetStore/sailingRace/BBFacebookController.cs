using FacebookSignIn;
using UnityEngine;
using UnityEngine.UI;

namespace galladex.assetStore.sailingRace
{
    /// <summary>
    /// Signs in with Facebook, keeps the profile's name, e-mail and picture, and hands the outcome
    /// to the scene's CheckLoginAtStart.
    /// </summary>
    public class BBFacebookController : MonoBehaviour
    {
        public string ProfileName;
        public string ProfileEMail;
        public Sprite playerAvatar;
        public Image ImageFBProfile;
        public Text TextLoginReresult;

        public void executeFBLogin()
        {
            TextLoginReresult.text = "Facebook Login...";
            FacebookLogin.LogIn(gotLoginResult);
        }

        void gotLoginResult(FacebookProfile _profile)
        {
            // Null means the login did not complete; CheckLoginAtStart is still told, with false.
            if (_profile == null)
            {
                Debug.Log("Facebook Login Cancelled");
                TextLoginReresult.text = "Hops! Facebook Login Cancelled...";
                // This needs a CheckLoginAtStart in the scene; FindObjectOfType gives null
                // otherwise and this line throws.
                FindObjectOfType<CheckLoginAtStart>().gotFacebookResult(false);
                return;
            }

            ProfileName = CommonStaticDataAndFunctions.RemoveWhiteSpace(_profile.name);
            ProfileEMail = _profile.email;
            // The sprite spans the whole profile picture, with its pivot at the centre.
            playerAvatar = Sprite.Create(_profile.picture, new Rect(0f, 0f, _profile.picture.width, _profile.picture.height), new Vector2(0.5f, 0.5f));
            ImageFBProfile.sprite = playerAvatar;
            TextLoginReresult.text = "Hello " + ProfileName;

            FindObjectOfType<CheckLoginAtStart>().gotFacebookResult(true);
        }
    }
}

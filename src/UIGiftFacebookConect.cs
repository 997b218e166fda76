using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using Facebook.Unity;

public class UIGiftFacebookConect : MonoBehaviour {
    public TextMeshProUGUI textField;
    public SocialDatabase socialDatabase;
    public CharacterSkins charSkins;
    // Set from the Parse callback's thread, read by the main loop.
    volatile Task<SplitUserObject> connectTask;

    public UnityAction Activate()
    {
        gameObject.SetActive(true);
        textField.text = LocalizationManager.Instance.ApplyLocalizationToWords("Connect with Facebook");
        return Connect;
    }

    void Connect()
    {
        // A cancelled or failed login leaves the panel up for a retry.
        FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends" }, (login) =>
        {
            if (!FB.IsLoggedIn)
                return;
            AccessToken token = AccessToken.CurrentAccessToken;
            FB.API("/me?fields=first_name", HttpMethod.GET, (me) =>
            {
                object firstName = null;
                if (me.ResultDictionary != null)
                    me.ResultDictionary.TryGetValue("first_name", out firstName);

                connectTask = null;
                ParseController.Instance.ConnectWithFacebook(new Dictionary<string, object>() {
                    { "facebookID", token.UserId }, { "firstName", firstName ?? string.Empty }, { "accessToken", token.TokenString } },
                    (t) => connectTask = t);
                // Waits on the controller, which outlives this panel and the pop-up.
                ParseController.Instance.StartCoroutine(WaitForUser());
            });
        });
    }

    IEnumerator WaitForUser()
    {
        while (connectTask == null)
            yield return null;

        Task<SplitUserObject> task = connectTask;
        connectTask = null;
        if (task.Status != TaskStatus.RanToCompletion || task.Result == null)
        {
            Debug.LogWarning("Facebook connect failed");
            yield break;
        }

        socialDatabase.parseUserID = task.Result.ObjectId;
        ParseController.Instance.LoginUser(true);
        charSkins.OpenFacebookCharacter();

        // The panel may have gone with a scene load meanwhile.
        if (this != null)
            gameObject.SetActive(false);
    }
}

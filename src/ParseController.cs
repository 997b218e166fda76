/*
 * Keeps one persistent controller that links a Facebook login to a Parse user record held in
 * socialDatabase, and copies character, star, score and open-skin values between that record and
 * the local gameParams and charSkins. LoginUser is the entry point: it queries the stored user ID
 * as a background task, a coroutine polls a flag that the task sets, and the callback then stores
 * the user, loads friends, pushes local progress up and updates the device installation. Friend
 * loading uses the same pattern, with InvokeRepeating polling until friendArray is filled and then
 * passing Facebook IDs to Avatars. Logout, or a missing user, goes through ClearData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Parse;
using Facebook.Unity;
using System.Linq;
using System;
using System.Threading.Tasks;

public class ParseController : MonoBehaviour
{
    public SocialDatabase socialDatabase;
    public GameParameters gameParams;
    public CharacterSkins charSkins;
    public static ParseController Instance;
    /// <summary>
    /// These four fields are shared between LoadParseUser's task continuation and the chackForUser
    /// coroutine. The continuation writes _tmpUser and error first and sets loadParseUserProssesing
    /// last, and the coroutine reads the other fields only after it sees that flag.
    /// </summary>
    Action<SplitUserObject> userAction;
    bool loadParseUserProssesing = false;
    SplitUserObject _tmpUser = null;
    bool error = false;

    /// <summary>
    /// The first instance runs Init once and survives scene loads. Later copies destroy their own
    /// GameObject, so the subclass registration and push handler in Init are set up only once.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            Init();
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SaveGameCenterID(string id)
    {
        // Tags this device's installation so that PushMessageToGameCenter can find it by ID. The
        // save is not awaited.
        ParseInstallation install = ParseInstallation.CurrentInstallation;
        install["gameCenterID"] = id;
        install.SaveAsync();
    }

    public void PushMessageToGameCenter(string message, List<string> ids)
    {
        var push = new ParsePush();
        // Targets every installation whose gameCenterID is any value in ids; with ids ["a","b"],
        // devices saved with either "a" or "b" receive the push.
        push.Query = ParseInstallation.Query.WhereContainedIn("gameCenterID", ids);
        push.Data = new Dictionary<string, object>();
        push.Data.Add("aps", new Dictionary<string,object>() { { "title", message }, { "alert", message }, {"sound",string.Empty } });

        push.SendAsync();
    }

    public void ConnectWithFacebook(IDictionary<string, object> userDictionary, Action<Task<SplitUserObject>> callback = null)
    {
        // The callback gets the task whether it succeeded or faulted, so the caller has to check
        // the task's exception itself.
        ParseCloud.CallFunctionAsync<SplitUserObject>("logInWithFacebook", new Dictionary<string, object>(userDictionary)).ContinueWith(t => { if (callback != null) callback(t); });
        // The call sends a copy, as it may encode it later. This empties the caller's dictionary, so
        // the caller should not reuse it after this call.
        userDictionary.Clear();
    }

    public void RemoveInstallation(string installID, Action<Task<string>> callback = null)
    {
        IDictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["installID"] = installID;
        ParseCloud.CallFunctionAsync<string>("removeInstallation", new Dictionary<string, object>(parameters)).ContinueWith(t => { if (callback != null) callback(t); });
        parameters.Clear();
    }
	
	/// <summary>
	/// Returns without invoking result when no user ID is stored, so in that case the caller's
	/// callback never runs. The flags are reset before the coroutine starts so that a result from
	/// an earlier call is not read.
	/// </summary>
	void LoadParseUser(Action<SplitUserObject> result = null)
    {
        if(string.IsNullOrEmpty(socialDatabase.parseUserID))
            return;
        userAction = result;
        loadParseUserProssesing = false;
        error = false;
        // The coroutine starts before the query, so it is already polling when the continuation
        // sets the flag.
        StartCoroutine(chackForUser());
        ParseQuery<SplitUserObject> query = new ParseQuery<SplitUserObject>();
        query.GetAsync(socialDatabase.parseUserID).ContinueWith(t =>
        {
            Debug.Log("search for object");
            if (t.Exception == null)
            {
                _tmpUser = t.Result;
            }
            else
            {
                // Only ObjectNotFound marks error. Other failures still pass null to the callback,
                // but they leave the Facebook session logged in.
                foreach (var e in t.Exception.InnerExceptions)
                {
                    ParseException parseE = (ParseException)e;

                    if(parseE.Code == ParseException.ErrorCode.ObjectNotFound)
                    {
                        error = true;
                    }
                }

                _tmpUser = null;
            }

            loadParseUserProssesing = true;
        });
    }

    IEnumerator chackForUser()
    {
        // Polls every 0.2 seconds. Running the callback from this coroutine, rather than from the
        // task continuation, keeps it on Unity's main thread.
        while (!loadParseUserProssesing)
        {
            yield return new WaitForSeconds(0.2f);
        }

        // A user that no longer exists triggers a Facebook logout before null is passed on. This
        // is what lets ClearData, which only acts when Facebook is logged out, clear the stale ID.
        if(error)
        {
            FB.LogOut();
        }
        Debug.Log("Fetch Complited");
        userAction(_tmpUser);
    }

    public void LoadFriends()
    {
        if (socialDatabase.parseUser == null)
            return;
        
        // Polling starts before the query. friendsCallbackFunction does nothing on a tick until
        // the continuation below fills friendArray.
        InvokeRepeating("friendsCallbackFunction", 0.2f, 0.2f);
        // Sorts ascending by score and takes at most friendLimit friends.
        ParseQuery<SplitUserObject> friendQuery = socialDatabase.parseUser.friends.Query.OrderBy("score").Limit(socialDatabase.friendLimit);
        friendQuery.FindAsync().ContinueWith(t =>
        {
            if(socialDatabase.friends != null)
            {
                socialDatabase.friends = null;
                socialDatabase.friendArray = null;
            }

            socialDatabase.friends = t.Result;
            socialDatabase.friendArray = socialDatabase.friends.ToArray();
        });

    }


    /// <summary>
    /// Runs every 0.2 seconds until it cancels itself. If friendArray still equals the avatar
    /// count, for example 3 friends and 3 links, it stops without reloading; otherwise it sends
    /// each friend's facebookID, in array order, to Avatars.
    /// </summary>
    void friendsCallbackFunction()
    {
        // On logout it resets the database and returns without cancelling, so this check runs
        // again on the next tick.
        if(!FB.IsLoggedIn)
        {
            socialDatabase.ResetDatabase();
            return;
        }

        if (socialDatabase.friendArray != null)
        {
            if (socialDatabase.friendArray.Length == Avatars.Instance.links.Length)
            {
                CancelInvoke("friendsCallbackFunction");
                return;
            }
            string[] ids = new string[socialDatabase.friendArray.Length];

            for (int i = 0; i < socialDatabase.friendArray.Length; i++)
            {
                SplitUserObject obj = socialDatabase.friendArray[i];
                ids[i] = obj.facebookID;
            }

            Avatars.Instance.Load(ids);

            CancelInvoke("friendsCallbackFunction");
        }
    }

    /// <summary>
    /// Works only on friends that were already loaded. friendArray is nulled so that the poller
    /// waits for the refetch, then FetchAllAsync refreshes the same friend objects and the array is
    /// rebuilt from them.
    /// </summary>
    public void UpdateFriends()
    {
        if (socialDatabase.parseUser == null || socialDatabase.friends == null)
            return;



        if (socialDatabase.friends != null)
        {
            socialDatabase.friendArray = null;
        }

        InvokeRepeating("friendsCallbackFunction", 0.2f, 0.2f);

        ParseObject.FetchAllAsync(socialDatabase.friends).ContinueWith(t =>
              {

                  socialDatabase.friendArray = socialDatabase.friends.ToArray();
              });

    }

    /// <summary>
    /// Cloud values overwrite the local current character, star count and best score. Characters
    /// are only ever opened here, never closed, so characters already open locally stay open.
    /// </summary>
    public void SyncFromCloud()
    {
        if (socialDatabase.parseUser == null)
            return;

        if(socialDatabase.parseUser.currentCharacter != charSkins.currentCharacterId)
        {
            charSkins.currentCharacterId = socialDatabase.parseUser.currentCharacter;
        }

        if (socialDatabase.parseUser.stars != gameParams.numberOfStars)
        {
            gameParams.numberOfStars = socialDatabase.parseUser.stars;
        }


        if (socialDatabase.parseUser.score != gameParams.bestScore)
        {
            gameParams.bestScore = socialDatabase.parseUser.score;
        }

        foreach (Character c in charSkins.characters)
        {
            if (socialDatabase.parseUser.openCharacters.Contains(c.id))
            {
                c.open = true;
            }
        }   
    }

    /// <summary>
    /// Copies local values onto the cloud user and saves only when at least one field changed.
    /// </summary>
    public void SyncToCloud()
    {
        if(socialDatabase.parseUser == null)
            return;

        bool shouldSave = false;

        if(socialDatabase.parseUser.currentCharacter != charSkins.currentCharacterId)
        {
            socialDatabase.parseUser.currentCharacter = charSkins.currentCharacterId;
            shouldSave = true;
        }

        if (socialDatabase.parseUser.stars != gameParams.numberOfStars)
        {
            socialDatabase.parseUser.stars = gameParams.numberOfStars;
            shouldSave = true;
        }

        // Scores are compared by whole part. Cloud 12.3 against local 12.9 both floor to 12, so
        // nothing is saved; against local 13.1 the local value is written, in either direction.
        if (Mathf.Floor(socialDatabase.parseUser.score) != Mathf.Floor(gameParams.bestScore))
        {
            socialDatabase.parseUser.score = gameParams.bestScore;
            shouldSave = true;
        }

        // Open skins are compared as the string that GetOpenSkins produces, so any difference in
        // that string triggers a save.
        string openSkins = charSkins.GetOpenSkins();

        if(socialDatabase.parseUser.openCharacters != openSkins)
        {
            socialDatabase.parseUser.openCharacters = openSkins;
            shouldSave = true;
        }

        if (shouldSave)
        {
            socialDatabase.parseUser.SaveAsync();
        }

    }

    public void SaveStars()
    {
        if (socialDatabase.parseUser == null)
            return;

        // Skips the network save when the star count is unchanged.
        if (socialDatabase.parseUser.stars == gameParams.numberOfStars)
            return;

        socialDatabase.parseUser.stars = gameParams.numberOfStars;
        socialDatabase.parseUser.SaveAsync();

    }

    public void SaveScore(float value)
    {
        if (socialDatabase.parseUser == null)
            return;

        // Only raises the stored score. With 50 stored, a value of 40 or 50 is ignored, while 60
        // is saved.
        if (socialDatabase.parseUser.score >= value)
            return;


        socialDatabase.parseUser.score = value;
        socialDatabase.parseUser.SaveAsync();
    }

    public void UpdateUser()
    {
        if (socialDatabase.parseUser == null)
            return;


        ParseInstallation install = ParseInstallation.CurrentInstallation;
        string parseInstallID = socialDatabase.parseInstallationID;

        // A device token that differs from the stored installation ID means this device has not
        // been linked to the user yet. The previous installation, if there is one, is removed
        // through the cloud function before the current one is tagged with the user ID.
        if (install.DeviceToken != parseInstallID)
        {
            if (!string.IsNullOrEmpty(parseInstallID))
            {
                RemoveInstallation(parseInstallID);
            }

            install["userID"] = socialDatabase.parseUserID;
            install.SaveAsync();

            StartCoroutine(onSaveInstall(install));
        }
    }

    /// <summary>
    /// Waits one frame at a time until the save clears IsDirty, then records the token, so the next
    /// UpdateUser sees a match and skips.
    /// </summary>
    IEnumerator onSaveInstall(ParseInstallation install)
    {
        while(install.IsDirty)
        {
            yield return 0;
        }

        socialDatabase.parseInstallationID = install.DeviceToken;
    }

    public void RegisterNotification()
    {
    }



    public void ClearData()
    {
        Debug.Log("Parse user id: " + socialDatabase.parseUserID);

        // Clears data only when Facebook is logged out and a user ID longer than one character is
        // stored; otherwise it only logs.
        if (FB.IsLoggedIn == false && socialDatabase.parseUserID.Length > 1)
        {
            Debug.Log("FACEBOOK IS LOGD OUT");
            ParseInstallation install = ParseInstallation.CurrentInstallation;
            install["userID"] = null;
            install.SaveAsync();

            // Character unlocks are kept when GameSettings.allCharacters is set; progress
            // parameters are always reset.
            if (!GameSettings.allCharacters)
                charSkins.Reset();

            gameParams.Reset();

            socialDatabase.parseInstallationID = string.Empty;
            socialDatabase.parseUserID = string.Empty;
            socialDatabase.parseUser = null;
            socialDatabase.friends = null;
            socialDatabase.friendArray = null;
            SocialGaming.Instance.LoadScore();
            socialDatabase.ResetDatabase();



        }
        else
        {
            Debug.Log("FACEBOOK IS LOGD IN");
        }

    }


    /// <summary>
    /// false clears the session. true does nothing when a user is already loaded; otherwise it
    /// loads the stored user.
    /// </summary>
    public void LoginUser(bool value)
    {
        if(!value)
        {
            ClearData();
            return;
        }

        if (socialDatabase.parseUser != null)
            return;
        LoadParseUser(user =>
        {
            if (user != null)
            {
                print("START CORUTINE");
                // parseUser must be set first, because LoadFriends, SyncToCloud and UpdateUser
                // each return early when it is null. SyncToCloud, not SyncFromCloud, runs here, so
                // local progress overwrites the cloud record.
                socialDatabase.parseUser = user;
                LoadFriends();
                SyncToCloud();
                UpdateUser();
            }
            else
            {
                Debug.Log("User Not Found");
                ClearData();
            }
        });
    }


    void Start()
    {
        // Falls back to the cached config when the fetch fails. If the PromoCharacter key is
        // absent, promoCharacter keeps its current value.
        ParseConfig.GetAsync().ContinueWith((t) => {
            ParseConfig config = null;
            if (t.IsFaulted)
            {
                Console.WriteLine("Failed to fetch. Using Cached Config.");
                config = ParseConfig.CurrentConfig;
            }
            else
            {
                // The fetch succeeded.
                config = t.Result;
                Debug.Log("YES");
            }
            string promoChar;
            if (config.TryGetValue("PromoCharacter", out promoChar))
            {
                charSkins.promoCharacter = promoChar;
                Debug.Log("Promo Char: " + promoChar);
            }

        });
    }

    void Init()
    {
        // Registers the subclass before any query runs, so that queries and FetchAllAsync return
        // typed SplitUserObject instances.
        ParseObject.RegisterSubclass<SplitUserObject>();

        // Forwards each received push payload to the Android Java helper, together with the
        // current activity.
        ParsePush.ParsePushNotificationReceived += (object sender, ParsePushNotificationEventArgs args) => {

            // Resend the notification in Unity
            var ajc = new AndroidJavaClass("com.parse.ParsePushUnityHelper");
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            ajc.CallStatic("handleParsePushNotificationReceived", context, args.StringPayload);
        };
    }
}

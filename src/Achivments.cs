/*
 * Tracks achievements in four categories while the game is playing: foot touch height, friends
 * passed, rain count and reaching the cosmos. Each category's current stage is granted at most
 * once, when its event value meets the stage threshold. Granting a stage shows a free balloon with
 * the stage description at camera height and sets the achived flag. CalculateAchivments later
 * turns the granted stages into stars, reports them to SocialGaming and moves each category to its
 * next stage, and Collect clears the stars and saves. A static Instance also fades the text
 * material for the current language in and out.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using SpliteGameCharacter;
using UnityEngine.SocialPlatforms;
using CharacterController = SpliteGameCharacter.CharacterController;

public class Achivments : LocalizationBase
{
    /// <summary>
    /// Holds each category's current stage (feets, friends, water, cosmos), its stage index and
    /// list, and the star total; every check and count below reads and writes it.
    /// </summary>
    public AchivmentsDatabase achivmentsData;
    public GameParameters gameParams;
    public TMPro.TextMeshPro achivmentField;
    public MotionUpdater achivmentMotionUpdater;
    /// <summary>
    /// Pool of balloons; a balloon counts as free while its GameObject is inactive.
    /// </summary>
    public AchivmentBaloon[] baloons;
    [Range(0f, 1f)]
    public float opacity = 1f;
    public Material material;
    public Material graphicMaterial;
    /// <summary>
    /// Seconds one fade takes; each frame the fade step is Time.deltaTime divided by this value.
    /// </summary>
    public float materialAnimationDuration = 0f;
    /// <summary>
    /// Set when any stage is reached during the run and cleared by Reset.
    /// </summary>
    public bool achived = false;
    private Transform camTransform;
    Color showColor = Color.white;
    Color hideColor = new Color(1f, 1f, 1f, 0f);

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; AnimateMaterial and Reset both go through it.
    /// </summary>
    public static Achivments Instance;

    /// <summary>
    /// Returns the first inactive balloon. If all are active it returns the last one, which is then
    /// reused, and it returns null only when the array is empty.
    /// </summary>
    AchivmentBaloon GetFreeBaloon()
    {
        AchivmentBaloon baloon = null;
        for (int i = 0; i < baloons.Length; i++)
        {
            baloon = baloons[i];
            if (!baloon.gameObject.activeSelf) { return baloon; }
        }
        return baloon;
    }

    /// <summary>
    /// Stopping the running coroutines first keeps only one fade going, so a show and a hide never
    /// work on the same colour at once; no fade starts while this object is inactive.
    /// </summary>
    public void AnimateMaterial(bool hide)
    {
        Instance.StopAllCoroutines();
        if (gameObject.activeSelf)
        {
            Instance.StartCoroutine(Instance.FadeMaterial(hide));
        }
    }

    /// <summary>
    /// Each frame lerps from the material's current face colour toward the target by time, so the
    /// approach speeds up as time grows; with a duration of 0.5 s, time reaches 1 after about 0.5
    /// s, and then the target colour and opacity are set exactly. The graphic material's _Opacity
    /// follows the colour's alpha.
    /// </summary>
    private IEnumerator FadeMaterial(bool hide, float time = 0f)
    {
        if (hide)
        {
            while (time < 1f)
            {
                Color color = Color.Lerp(material.GetColor("_FaceColor"), hideColor, time);
                material.SetColor("_FaceColor", color);
                graphicMaterial.SetFloat("_Opacity", color.a);
                time += Time.deltaTime / materialAnimationDuration;
                yield return new WaitForEndOfFrame();
            }
            material.SetColor("_FaceColor", hideColor);
            graphicMaterial.SetFloat("_Opacity", hideColor.a);
            StopAllCoroutines();
        }
        else
        {
            while (time < 1f)
            {
                Color color = Color.Lerp(material.GetColor("_FaceColor"), showColor, time);
                material.SetColor("_FaceColor", color);
                graphicMaterial.SetFloat("_Opacity", color.a);
                time += Time.deltaTime / materialAnimationDuration;
                yield return new WaitForEndOfFrame();
            }
            material.SetColor("_FaceColor", showColor);
            graphicMaterial.SetFloat("_Opacity", showColor.a);
        }
    }

    private void OnDestroy()
    {
        Instance = null;
    }
    
    protected override void Awake()
    {
        Instance = this;
        // Cached because every granted stage places its balloon at the camera's current height.
        camTransform = Camera.main.transform;
        base.Awake();
        // Picks the entry in languageMaterials for the current language, so the fades work on that
        // language's text material.
        int index = LocalizationManager.Instance.GetCurrentLanguageIndex();
        material = languageMaterials[index];
    }

    void Start()
    {
        // An exact 4:3 aspect gets a lower start position and a smaller font; every other aspect
        // uses the larger layout.
        if (Camera.main.aspect == 0.75f)
        {
            achivmentMotionUpdater.startPosition = Vector3.up * 4.18f;
            achivmentField.fontSize = 3.5f;
        }
        else
        {
            achivmentMotionUpdater.startPosition = Vector3.up * 5.42f;
            achivmentField.fontSize = 5f;
        }

        // The text starts fully hidden until AnimateMaterial shows it.
        material.SetColor("_FaceColor", hideColor);
        graphicMaterial.SetFloat("_Opacity", hideColor.a);
        Reset();
    }

    public void HideBaloons()
    {
        for (int i = 0; i < baloons.Length; i++)
        {
            GameObject go = baloons[i].gameObject;
            if(go.activeSelf) { go.SetActive(false); }
        }
    }

    /// <summary>
    /// Resets the data, clears the achived flag, rebuilds the achievement text and hides every
    /// balloon; Start calls it once after setup.
    /// </summary>
    public void Reset()
    {
        achivmentsData.Reset();
        Instance.achived = false;
        Instance.GenerateAchivmentText();
        HideBaloons();
    }

    /// <summary>
    /// Handlers are attached while enabled and detached in OnDisable, which also stops any fade.
    /// </summary>
    void OnEnable()
    {
        CharacterController.OnPlayerFootTouch += PlayerFootTouch;
        FriendScoreUIManager.onFriendPass += FriendMarkerChanged;
        CloudsManager.OnRainEnded += WaterMarkerChanged;
        PlanetsManager.onCosmosReached += CosmosReached;
    }

    void OnDisable()
    {
        CharacterController.OnPlayerFootTouch -= PlayerFootTouch;
        FriendScoreUIManager.onFriendPass -= FriendMarkerChanged;
        CloudsManager.OnRainEnded -= WaterMarkerChanged;
        PlanetsManager.onCosmosReached -= CosmosReached;
        StopAllCoroutines();
    }

    void PlayerFootTouch(CharacterController controller= null)
    {
        // Events outside play are ignored. Once the stage index has passed the end of its list
        // there is nothing left to reach, so the handler detaches itself, and OnEnable attaches it
        // again.
        if(!gameParams.isPlaying) { return;}
        if (achivmentsData.currentFeetAchivment < achivmentsData.feetsList.Length) {  CheckForFeetsAchived(controller.touchPoint.y); }
        else { CharacterController.OnPlayerFootTouch -= PlayerFootTouch; }
    }
    /// <summary>
    /// Same pattern as PlayerFootTouch, for the number of friends passed.
    /// </summary>
    void FriendMarkerChanged(FriendScoreUIManager manager = null)
    {
        if (!gameParams.isPlaying) { return; }
        if (achivmentsData.currentFriendAchivment < achivmentsData.friendsList.Length) { CheckForFriendsAchived(manager.friendPassd); }
        else { FriendScoreUIManager.onFriendPass -= FriendMarkerChanged; }
    }
    /// <summary>
    /// Same pattern, for the rain count.
    /// </summary>
    void WaterMarkerChanged(CloudsManager manager = null)
    {
        if (!gameParams.isPlaying) { return; }
        if (achivmentsData.currentWaterAchivment < achivmentsData.waterList.Length) {  CheckForWaterAchived(manager.rainCount); }
        else { CloudsManager.OnRainEnded -= WaterMarkerChanged; }
    }

    void CosmosReached()
    {
        if (!gameParams.isPlaying) { return; }
        if (achivmentsData.currentCosmosAchivment < achivmentsData.cosmosList.Length) { CheckForCosmosAchived(); }
        else { PlanetsManager.onCosmosReached -= CosmosReached; }
    }
    void CheckForFeetsAchived(float value)
    {
        // A stage is granted at most once: after its flag is set, later calls return at once. The
        // value must be at least the stage's value, so a touch at y 12 meets a threshold of 10.
        if (achivmentsData.feets.achived) { return; }
        if (value >= achivmentsData.feets.value)
        {
            achivmentsData.feets.achived = true;
            AchivmentBaloon baloon= GetFreeBaloon();
            if (baloon != null)
            {
                baloon.Activate(achivmentsData.feets.description, camTransform.position.y);
            }
            achived = true;
        }
    }
    void CheckForFriendsAchived(int value)
    {
        if (achivmentsData.friends.achived) { return; }
        if (value >= achivmentsData.friends.value)
        {
            achivmentsData.friends.achived = true;
            AchivmentBaloon baloon = GetFreeBaloon();
            if (baloon != null)
            {
                baloon.Activate(achivmentsData.friends.description, camTransform.position.y);
            }
            achived = true;
        }
    }
    void CheckForWaterAchived(int value)
    {
        if (achivmentsData.water.achived) { return; }
        if (value >= achivmentsData.water.value)
        {
            achivmentsData.water.achived = true;
            AchivmentBaloon baloon = GetFreeBaloon();
            if (baloon != null)
            {
                baloon.Activate(achivmentsData.water.description, camTransform.position.y);
            }
            achived = true;
        }
    }
    /// <summary>
    /// Reaching the cosmos is the only condition, so there is no threshold to compare.
    /// </summary>
    void CheckForCosmosAchived()
    {
        if (achivmentsData.cosmos.achived) { return; }
        achivmentsData.cosmos.achived = true;
        AchivmentBaloon baloon = GetFreeBaloon();
        if (baloon != null)
        {
            baloon.Activate(achivmentsData.cosmos.description, camTransform.position.y);
        }
        achived = true;
    }

    /// <summary>
    /// Reports the stage to SocialGaming by its googlePlayID.
    /// </summary>
    public void RecordAchivment(Achivment achivment)
    {
        SocialGaming.Instance.CalculateAchivments(achivment.googlePlayID);
    }

    /// <summary>
    /// Each granted category whose index is still inside its list adds its stars, is recorded and
    /// moves on one stage; categories that were not granted stay as they are. For example, with 0
    /// stars, a granted foot stage worth 2 and a granted water stage worth 3 give 5. The result is
    /// the running total, not only what this call added.
    /// </summary>
    public int CalculateAchivments()
    {
        if (achivmentsData.currentFeetAchivment < achivmentsData.feetsList.Length && achivmentsData.feets.achived)
        {
            achivmentsData.achivmentStars += achivmentsData.feets.numberOfStars;
            RecordAchivment(achivmentsData.feets);
            achivmentsData.currentFeetAchivment++;
        }
        if (achivmentsData.currentWaterAchivment < achivmentsData.waterList.Length && achivmentsData.water.achived)
        {
            achivmentsData.achivmentStars += achivmentsData.water.numberOfStars;
            RecordAchivment(achivmentsData.water);
            achivmentsData.currentWaterAchivment++;
        }
        if (achivmentsData.currentFriendAchivment < achivmentsData.friendsList.Length && achivmentsData.friends.achived)
        {
            achivmentsData.achivmentStars += achivmentsData.friends.numberOfStars;
            RecordAchivment(achivmentsData.friends);
            achivmentsData.currentFriendAchivment++;
        }
        if (achivmentsData.currentCosmosAchivment < achivmentsData.cosmosList.Length && achivmentsData.cosmos.achived)
        {
            achivmentsData.achivmentStars += achivmentsData.cosmos.numberOfStars;
            RecordAchivment(achivmentsData.cosmos);
            achivmentsData.currentCosmosAchivment++;
        }

        return achivmentsData.achivmentStars;
    }
    /// <summary>
    /// Zeroes the star total first, then saves the game parameters and syncs the data to settings,
    /// in that order.
    /// </summary>
    public void Collect()
    {
        achivmentsData.achivmentStars = 0;
        gameParams.Save();
        achivmentsData.SyncToSettings();
    }
    /// <summary>
    /// The text is built by the data from its current stages.
    /// </summary>
    void GenerateAchivmentText()
    {
        achivmentField.text = achivmentsData.GenerateAchivmentText();
    }
}

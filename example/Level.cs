/*
 * Builds the game's two scenes by hand. Register gives the engine one factory per scene name:
 * Splash adds a loader and a logo scaler, and Build makes the shared ScriptableObject assets and
 * then the level's components group by group. Every object goes through Child, which records
 * parentless objects in roots. Once all groups exist, Build walks every component under those
 * roots and lets Inspect fill the public fields that are still empty. Wire then connects events
 * between components. Climb, Bump, Visibility, Step and StepUntil stand in for physics, rendering
 * and the player on the loaded level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Spine.Unity;
using SpliteGameCharacter;
using CharacterController = SpliteGameCharacter.CharacterController;

// The scenes as the engine would load them: the game's own components with their inspector values and wiring.
public class Level
{
	/// <summary>
	/// Set by the "Level" factory only after Build returns, so while Build runs it still holds the
	/// previous level, or null.
	/// </summary>
	public static Level Current;
	public GameParameters gameParams;
	public AchivmentsDatabase achivmentsData;
	public CharacterSkins skins;
	public SocialDatabase socialDatabase;
	public GameManager gameManager;
	public Camera cam;
	public CameraFollow cameraFollow;
	public CharacterController character;
	public CharacterSelector selector;
	public Markers markers;
	public Achivments achivments;
	public PlanetsManager planets;
	public BlackHoleManager blackHoles;
	public CloudsManager clouds;
	public FriendScoreUIManager friends;
	public ParseController parse;
	public Gifts gifts;
	public UIShop shop;
	public UIStarCounter starCounter;
	public UIWatchVideoForStars watchVideo;
	public GameController game;
	public Sky sky;
	// The buttons of the menus: their onClick lists, as wired in the scene.
	public UnityEvent play = new UnityEvent(), retry = new UnityEvent(), declineRevive = new UnityEvent();
	/// <summary>
	/// The four shared assets in a fixed order. Inspect gives a field the first asset its type
	/// accepts, so this order decides ties.
	/// </summary>
	object[] assets;
	/// <summary>
	/// Static and shared by both scenes. Build clears it first, so objects the splash added are
	/// never inspected and only the current build's roots are walked.
	/// </summary>
	static readonly List<GameObject> roots = new List<GameObject>();

	/// <summary>
	/// Must run before the engine is asked to load either scene name, because the engine finds each
	/// scene's content only through these registrations.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("Splash", Splash);
		Engine.RegisterScene("Level", () => Current = new Level().Build());
	}

	/// <summary>
	/// The splash scene is a loader with a one-second "FadeOut" clip and a logo scaler that has
	/// three textures to choose from.
	/// </summary>
	static void Splash()
	{
		var loader = Add<Loader>("Loader");
		loader.anim = loader.gameObject.AddComponent<Animation>();
		loader.anim.AddClip(Clip(1f), "FadeOut");
		var scale = Add<UIScale>("Logo");
		scale.logo = scale.gameObject.AddComponent<RawImage>();
		// The textures grow by whole factors of the first one: 256×128, then 512×256, then
		// 768×384.
		scale.logos = new Texture[] { new Texture2D(256, 128) { name = "logo@1x" }, new Texture2D(512, 256) { name = "logo@2x" }, new Texture2D(768, 384) { name = "logo@3x" } };
	}

	/// <summary>
	/// Assets come first because Inspect matches fields against them. The Build* groups follow in
	/// an order that other steps rely on. The Inspect pass and Wire come last, when every target
	/// component exists.
	/// </summary>
	Level Build()
	{
		roots.Clear();
		gameParams = ScriptableObject.CreateInstance<GameParameters>();
		skins = ScriptableObject.CreateInstance<CharacterSkins>();
		socialDatabase = ScriptableObject.CreateInstance<SocialDatabase>();
		achivmentsData = ScriptableObject.CreateInstance<AchivmentsDatabase>();
		// Goal takes the description, the target value, the star reward and one id. For example,
		// "Climb 150 ft" needs a value of 150 and rewards 20 stars.
		achivmentsData.feetsList = new[] { Goal("Climb 50 ft", 50, 10, "feet_50"), Goal("Climb 150 ft", 150, 20, "feet_150"), Goal("Climb 1000 ft", 1000, 50, "feet_1000") };
		achivmentsData.waterList = new[] { Goal("Survive 1 rain", 1, 10, "rain_1"), Goal("Survive 3 rains", 3, 30, "rain_3") };
		achivmentsData.friendsList = new[] { Goal("Pass 1 friend", 1, 10, "friend_1"), Goal("Pass 5 friends", 5, 30, "friend_5") };
		achivmentsData.cosmosList = new[] { Goal("Reach space", 0, 25, "space") };
		assets = new object[] { gameParams, skins, socialDatabase, achivmentsData };

		var init = Add<ParseInitializer>("ParseInitializer");
		init.applicationID = "climber";
		init.dotnetKey = "local";
		// The server host comes from the PARSE_SERVER_URL environment variable, with a fixed local
		// default when it is unset.
		init.hostURL = Environment.GetEnvironmentVariable("PARSE_SERVER_URL") ?? "http://localhost:1337/parse";
		gameManager = Add<GameManager>("GameManager");
		gameManager.mixer = new AudioMixer();
		gameManager.defaultSnepshut = new AudioMixerSnapshot();
		gameManager.underwaterSnepshut = new AudioMixerSnapshot();
		var music = Add<MusicManager>("Music");
		music.gameObject.AddComponent<AudioSource>().clip = Sound(60f);
		music.CrismessMusicClip = Sound(60f);
		parse = Add<ParseController>("ParseController");
		Add<SocialGaming>("SocialGaming").leaderboardID = "best_height";
		Add<HayZapObject>("Ads").publisherID = "publisher";
		Add<Avatars>("Avatars");
		game = Add<GameController>("GameController");

		cam = Add<Camera>("Main Camera");
		cam.gameObject.tag = "MainCamera";
		// 0.5625 is 9/16, a portrait frame.
		cam.aspect = 0.5625f;
		cameraFollow = cam.gameObject.AddComponent<CameraFollow>();
		cameraFollow.speed = 5f;
		// Vector3 is a struct, so the initial and play positions get equal but separate values.
		// The tutorial position sits 2 units lower.
		cameraFollow.inicialPosition = cameraFollow.playPosition = new Vector3(0, 3, -10);
		cameraFollow.tutorialPosition = new Vector3(0, 1, -10);
		// The camera's collider is what Program triggers with OnTriggerEnter2D to report the
		// character dropping out of view.
		cam.gameObject.AddComponent<Collider2D>();
		cam.gameObject.AddComponent<EnableCameraDepthInForward>();
		sky = Add<Sky>("Sky");
		sky.ratio = 0.5f;

		// BuildSelector must come before BuildCharacter, which writes selector.interactiveBox.
		BuildSelector();
		BuildMarkers();
		BuildAchivments();
		BuildSpace();
		BuildUI();
		// The character comes last in the execution order: its Start resets it, and the reset brings up
		// the menu over objects that have all started.
		BuildCharacter();
		// The true flag includes inactive children, such as the hidden gift panels. Fields that
		// earlier code already set are skipped by Inspect.
		foreach (var root in roots)
			foreach (var c in root.GetComponentsInChildren<Component>(true))
				Inspect(c);
		// Runs after Inspect so that listeners attach to fully filled components.
		Wire();
		return this;
	}

	/// <summary>
	/// Builds the character with its physics body, input and sounds, then one child per body part.
	/// The IK links list the parts in the order body, left toe, right toe, head.
	/// </summary>
	void BuildCharacter()
	{
		character = Add<CharacterController>("Character");
		var go = character.gameObject;
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<CharacterInput>();
		go.AddComponent<CharacterSounds>();
		character.horizontalForce = 40f;
		character.verticalForce = 120f;
		character.initialForce = 150f;
		// The force curve eases from 1 at time 0 down to 0 at time 1.
		character.forceCurve = AnimationCurve.EaseInOut(0, 1, 1, 0);
		character.bodyPosition = Vector3.zero;
		character.leftFootPosition = new Vector3(-0.5f, -1f, 0);
		character.rightFootPosition = new Vector3(0.5f, -1f, 0);
		character.headPosition = new Vector3(0, 1f, 0);
		character.body = Add<Body>("Body", go);
		character.body.animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
		character.body.direction = 1;
		// The feet differ only in name and direction: 1 for the left foot, -1 for the right.
		character.leftToe = Foot("LeftFoot", go, 1);
		character.rightToe = Foot("RightFoot", go, -1);
		character.head = Add<Rigidbody2D>("Head", go);
		character.leftSpring = go.AddComponent<SpringJoint2D>();
		character.rightSpring = go.AddComponent<SpringJoint2D>();
		character.audioSourceFollDown = go.AddComponent<AudioSource>();
		character.audioSourceFollDown.clip = Sound(1f);
		var links = go.AddComponent<IKLinks>();
		links.links = new[] { character.body.transform, character.leftToe.transform, character.rightToe.transform, character.head.transform };
		// Hands the character's links to the selector, which already exists because BuildSelector
		// ran first.
		selector.interactiveBox = links;
	}

	/// <summary>
	/// Each toe gets its own Rigidbody2D and a child "Toe" transform stored in toe.toe.
	/// </summary>
	SpliteGameCharacter.Toe Foot(string name, GameObject parent, float direction)
	{
		var toe = Add<SpliteGameCharacter.Toe>(name, parent);
		toe.gameObject.AddComponent<Rigidbody2D>();
		toe.toe = new GameObject("Toe").transform;
		toe.toe.SetParent(toe.transform);
		toe.animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
		toe.direction = direction;
		return toe;
	}

	void BuildSelector()
	{
		selector = Add<CharacterSelector>("CharacterSelector");
		selector.gameObject.AddComponent<AudioSource>().clip = Sound(0.5f);
		selector.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
		selector.animationTime = 0.5f;
		// The animation box is a four-link rig with 0.5-second "FlyIn" and "FlyOut" clips.
		selector.animationBox = Rig("AnimationBox", selector.gameObject);
		var anim = selector.animationBox.gameObject.AddComponent<Animation>();
		anim.AddClip(Clip(0.5f), "FlyIn");
		anim.AddClip(Clip(0.5f), "FlyOut");
		selector.animationBox.gameObject.AddComponent<AnimationRigController>();
		selector.characterBoxes = new CharacterSelectBox[3];
		for (int i = 0; i < 3; i++)
		{
			var box = Rig("Box" + i, selector.gameObject);
			// Each box is placed at offset × (i − 1). Box0 lands at −offset, Box1 at 0 and Box2 at
			// +offset.
			box.transform.localPosition = Vector3.right * selector.offset * (i - 1);
			selector.characterBoxes[i] = box.gameObject.AddComponent<CharacterSelectBox>();
		}
		selector.charSkins = skins;
		// Skin takes id, name, price in stars, the facebook flag and the reviwable flag, in that
		// order.
		skins.characters = new[] {
			Skin("char_1", "Climber", 0, false, true), Skin("char_2", "Robot", 50, false, false),
			Skin("char_3", "Friend", 0, true, false), Skin("char_15", "Snowman", 100, false, true) };
	}

	/// <summary>
	/// An IKLinks component whose four links are fresh child transforms named Link0 to Link3.
	/// </summary>
	IKLinks Rig(string name, GameObject parent)
	{
		var rig = Add<IKLinks>(name, parent);
		rig.links = new Transform[4];
		for (int i = 0; i < 4; i++)
			(rig.links[i] = new GameObject("Link" + i).transform).SetParent(rig.transform);
		return rig;
	}

	/// <summary>
	/// Builds a skin object with animator, skeleton, bone links and revive parts, then returns its
	/// Character entry with the object passed through Engine.Prefab. The skin root comes from new
	/// GameObject rather than Child, so it is not in roots and Build's Inspect pass does not reach
	/// it.
	/// </summary>
	Character Skin(string id, string name, int price, bool facebook, bool reviwable)
	{
		var skin = new GameObject(name);
		var animator = skin.AddComponent<CharacterAnimator>();
		skin.AddComponent<SkeletonAnimation>();
		animator.characterMaterial = new Material();
		animator.stars = Child("Stars", skin);
		animator.death = "death";
		animator.ayesOpen = "eyes_open";
		animator.ayesClose = "eyes_close";
		animator.ayeBrowsOpen = "brows_open";
		animator.ayeBrowsClose = "brows_close";
		var updater = skin.AddComponent<TransformLinkUpdater>();
		updater.links = new TransformLink[4];
		for (int i = 0; i < 4; i++)
			updater.links[i] = new TransformLink { childTransform = Child("Bone" + i, skin).transform };
		var reviweSkin = skin.AddComponent<CharacterReviwe>();
		reviweSkin.had = "head";
		reviweSkin.helmet = "helmet";
		// The revive head transform is the fourth bone link, Bone3.
		reviweSkin.hadTransform = updater.links[3].childTransform;
		reviweSkin.helmetController = Add<HelmetController>("Helmet", skin);
		return new Character { id = id, name = name, price = price, facebook = facebook, reviwable = reviwable, Skin = Engine.Prefab(skin) };
	}

	/// <summary>
	/// One high-score marker labelled "Best Score", plus five MarkerPro children. Each MarkerPro
	/// has a text field and left and right line transforms.
	/// </summary>
	void BuildMarkers()
	{
		markers = Add<Markers>("Markers");
		markers.fontMaterial = new Material();
		markers.geometryMaterial = new Material();
		markers.highScoreMarker = Child("HighScore", markers.gameObject);
		markers.textMeshObjects = new[] { Text("Best Score", markers.highScoreMarker) };
		markers.markers = new MarkerPro[5];
		for (int i = 0; i < 5; i++)
		{
			var marker = Add<MarkerPro>("Marker" + i, markers.gameObject);
			marker.textField = Text("", marker.gameObject);
			marker.leftLine = Child("Left", marker.gameObject).transform;
			marker.rightLine = Child("Right", marker.gameObject).transform;
			markers.markers[i] = marker;
		}
	}

	void BuildAchivments()
	{
		// The balloons come first in the execution order: they take their places before the panel hides them.
		var panel = Child("Achivments", null);
		// Child with a null parent makes the panel a root. The balloons are added before the
		// panel's Achivments component.
		var baloons = new[] { Add<AchivmentBaloon>("Baloon0", panel), Add<AchivmentBaloon>("Baloon1", panel) };
		achivments = panel.AddComponent<Achivments>();
		achivments.baloons = baloons;
		achivments.graphicMaterial = new Material();
		achivments.materialAnimationDuration = 0.5f;
		achivments.achivmentMotionUpdater = Add<MotionUpdater>("Panel", panel);
		Add<UIMotionEffect>("MotionEffect");
	}

	void BuildSpace()
	{
		planets = Add<PlanetsManager>("Planets");
		planets.offsetX = 3f;
		planets.offsetY = 10f;
		planets.starMaterial = new Material();
		planets.starsAnimCurve = AnimationCurve.Linear(0, 0, 1, 1);
		// Six 64×64 sprites, each pivoted at its centre. All four planets share the same array.
		var sprites = new Sprite[6];
		for (int i = 0; i < 6; i++)
			sprites[i] = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), Vector2.one * 0.5f);
		planets.planets = new Planet[4];
		for (int i = 0; i < 4; i++)
		{
			planets.planets[i] = Add<Planet>("Planet" + i, planets.gameObject);
			planets.planets[i].gameObject.AddComponent<SpriteRenderer>();
			planets.planets[i].sprites = sprites;
		}
		planets.starFields = new[] { Add<StarField>("Stars", planets.gameObject) };
		Add<Rotator>("Stars/Rotator", planets.starFields[0].gameObject);
		blackHoles = Add<BlackHoleManager>("BlackHoles");
		blackHoles.blackHoleStart = 100f;
		blackHoles.blackHoleInterval = 50f;
		blackHoles.blackHoleDistance = 20f;
		blackHoles.blackHole = Add<BlackHole>("BlackHole", blackHoles.gameObject);
		clouds = Add<CloudsManager>("Clouds");
		clouds.rainStart = 40f;
		clouds.rainInterval = 60f;
		clouds.rainDistance = 20f;
		clouds.rain = Child("Rain", clouds.gameObject);
		friends = Add<FriendScoreUIManager>("Friends");
		// Three friend markers, each with its own SpriteRenderer for the avatar.
		friends.markers = new FriendScoreUI[3];
		for (int i = 0; i < 3; i++)
		{
			var marker = friends.markers[i] = Add<FriendScoreUI>("FriendMarker" + i, friends.gameObject);
			marker.avatarRenderer = marker.gameObject.AddComponent<SpriteRenderer>();
		}
	}

	/// <summary>
	/// Builds the star counter, the gift pop-ups, the shop with its purchase buttons, the
	/// watch-video button and the tutorial.
	/// </summary>
	void BuildUI()
	{
		starCounter = Add<UIStarCounter>("Stars");
		starCounter.starAudio = starCounter.gameObject.AddComponent<AudioSource>();
		gifts = Add<Gifts>("Gifts");
		gifts.button = Add<Button>("Button", gifts.gameObject);
		gifts.bestScore = Add<UIShareBestScore>("ShareBestScore", gifts.gameObject);
		gifts.bestScore.shareLink = "https://example.com/climb";
		gifts.giftBox = Add<UIGiftBox>("GiftBox", gifts.gameObject);
		gifts.videoGift = Add<UIVideoGift>("VideoGift", gifts.gameObject);
		gifts.charUnlock = Add<UICharacterUnlock>("CharacterUnlock", gifts.gameObject);
		gifts.fbConnect = Add<UIGiftFacebookConect>("FacebookConnect", gifts.gameObject);
		gifts.rateUs = Add<UIGiftRateUs>("RateUs", gifts.gameObject);
		gifts.rateUs.storeURL = "https://example.com/store/climb";
		gifts.likeUs = Add<UIGiftLikeUs>("LikeUs", gifts.gameObject);
		gifts.likeUs.pageURL = "https://example.com/page/climb";
		gifts.achivments = Add<UIGiftAchivments>("Achivments", gifts.gameObject);
		// Starts at 1 because child 0 is the Button added first, which stays active. Every panel
		// after it is hidden, and then the whole Gifts object is hidden too.
		for (int i = 1; i < gifts.transform.childCount; i++)
			gifts.transform.GetChild(i).gameObject.SetActive(false);
		gifts.gameObject.SetActive(false);

		shop = Add<UIShop>("Shop");
		shop.noAdsItem = Child("NoAdsItem", shop.gameObject);
		shop.charactersAndAdsItem = Child("CharactersItem", shop.gameObject);
		shop.textMeshObjectsUI = new[] { UIText("Shop", shop.gameObject) };
		var iap = Add<IAP>("IAP");
		// Three purchase buttons, each bound to one IAP action.
		shop.buttons = new[] { Buy("NoAds", iap.BuyNoAds), Buy("CharactersAndAds", iap.BuyCharactersAndAds), Buy("Restore", iap.RestorePurchases) };
		watchVideo = Add<UIWatchVideoForStars>("WatchVideo");
		watchVideo.gameObject.AddComponent<Button>().onClick.AddListener(watchVideo.WatchVideo);
		watchVideo.numberOfReward = 10;
		watchVideo.playGraphics = Child("Play", watchVideo.gameObject);
		watchVideo.counterField = UIText("", Child("Counter", watchVideo.gameObject));
		// Stars received for a video refresh the counter display.
		watchVideo.OnResivedStars.AddListener(starCounter.UpdateUI);
		Add<UITutorial>("Tutorial");
	}

	/// <summary>
	/// Adds a Button with an IAPButton under the shop, plus "Graphic" and "Progress" children; the
	/// progress graphic starts hidden. Pressing calls the given action, and a successful purchase
	/// refreshes the shop.
	/// </summary>
	IAPButton Buy(string name, UnityAction action)
	{
		var button = Add<Button>(name, shop.gameObject).gameObject.AddComponent<IAPButton>();
		button.buttonGraphic = Child("Graphic", button.gameObject);
		button.progressGraphic = Child("Progress", button.gameObject);
		button.progressGraphic.SetActive(false);
		button.OnBuyAction.AddListener(action);
		button.OnPurchaseSuccess.AddListener(shop.UpdateUI);
		return button;
	}

	// The persistent listeners of the scene's events.
	void Wire()
	{
		// Each grounded foot moves the camera's vertical position. The first step shows the goals
		// panel and the markers.
		character.onFootGrounded.AddListener(cameraFollow.SetVerticalPosition);
		character.onFirstStep.AddListener(() => achivments.AnimateMaterial(true));
		character.onFirstStep.AddListener(() => markers.HideMarkers(false));
		// The menu, at the level's start and on retry.
		character.onReset.AddListener(() => selector.Activate());
		character.onReset.AddListener(() => achivments.AnimateMaterial(false));
		character.onReset.AddListener(starCounter.UpdateUI);
		character.onReset.AddListener(shop.UpdateUI);
		character.onReset.AddListener(() => markers.HideMarkers(true));
		// Each of the five markers hands itself back to markers.ResetMarker when it becomes
		// available.
		foreach (var marker in markers.markers)
			marker.OnAvailable.AddListener(markers.ResetMarker);
		// Reflection finds any gift panel, active or not, that has a public field named
		// "onResiveCoins". That field is treated as a FloatEvent, and its coins go to the star
		// counter.
		foreach (var panel in gifts.GetComponentsInChildren<MonoBehaviour>(true))
		{
			var coins = panel.GetType().GetField("onResiveCoins");
			if (coins != null) ((FloatEvent)coins.GetValue(panel)).AddListener(starCounter.ResiveCoins);
		}
		selector.onGameStartWithCharacter.AddListener(game.StartGame);
		cameraFollow.onPlayerDie.AddListener(selector.Deactivate);
		// A pressed pop-up button stays unclickable until the pop-up shows again, or the video fails.
		gifts.button.onClick.AddPersistentListener(() => gifts.button.interactable = false);
		gifts.videoGift.onFailed.AddListener(() => gifts.button.interactable = true);
		// Play first changes the camera offset and then starts the game through the selector, in
		// the order added.
		play.AddListener(cameraFollow.ChangeOffset);
		play.AddListener(selector.StartGame);
		declineRevive.AddListener(() => gameManager.setReviwe(false));
		// The camera is reset by how far it has risen above the play height. For example, a camera
		// y of 103 with a play y of 3 passes 100.
		declineRevive.AddListener(() => cameraFollow.Restet(cam.transform.position.y - cameraFollow.playPosition.y));
		declineRevive.AddListener(cameraFollow.PlayerDie);
		// Retry resets the character first and then every other system, ending with the revive
		// flag and the sky.
		retry.AddListener(() => character.Reset());
		retry.AddListener(() => cameraFollow.Restet());
		retry.AddListener(markers.Reset);
		retry.AddListener(achivments.Reset);
		retry.AddListener(() => planets.Reset());
		retry.AddListener(() => blackHoles.Reset(true));
		retry.AddListener(clouds.Reset);
		retry.AddListener(friends.Reset);
		retry.AddListener(() => gameManager.setReviwe(true));
		retry.AddListener(sky.Reset);
	}

	// What the inspector holds for every component: the shared assets and the text objects, by their type.
	void Inspect(Component c)
	{
		foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.GetValue(c) != null && !(f.GetValue(c) is UnityEngine.Object o && o == null)) continue;
			var asset = Array.Find(assets, a => f.FieldType.IsInstanceOfType(a));
			if (asset != null) f.SetValue(c, asset);
			else if (f.FieldType == typeof(TextMeshPro)) f.SetValue(c, Text("", Child(f.Name, c.gameObject)));
			else if (f.FieldType == typeof(TextMeshProUGUI)) f.SetValue(c, UIText("", Child(f.Name, c.gameObject)));
			else if (f.FieldType == typeof(Material[])) f.SetValue(c, Many(() => new Material()));
			else if (f.FieldType == typeof(TextMeshProFont[])) f.SetValue(c, Many(ScriptableObject.CreateInstance<TextMeshProFont>));
			else if (f.FieldType == typeof(AudioClip[])) f.SetValue(c, new[] { Sound(0.5f), Sound(0.7f) });
		}
	}

	/// <summary>
	/// Calls make once per slot and always returns seven items.
	/// </summary>
	static T[] Many<T>(Func<T> make)
	{
		var all = new T[7];
		for (int i = 0; i < all.Length; i++) all[i] = make();
		return all;
	}

	/// <summary>
	/// The same id is stored as both the Game Center id and the Google Play id.
	/// </summary>
	static Achivment Goal(string description, float value, int stars, string id)
	{
		return new Achivment { description = description, value = value, numberOfStars = stars, gameCenterID = id, googlePlayID = id };
	}

	static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Child(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// Only parentless objects are added to roots, so Build's Inspect pass reaches children through
	/// their roots.
	/// </summary>
	static GameObject Child(string name, GameObject parent)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform);
		else roots.Add(go);
		return go;
	}

	static TextMeshPro Text(string text, GameObject go)
	{
		// The renderer gets bounds of 2 × 0.6 units around the origin before the TextMeshPro
		// component is added.
		go.AddComponent<MeshRenderer>().bounds = new Bounds(Vector3.zero, new Vector3(2f, 0.6f, 0));
		var field = go.AddComponent<TextMeshPro>();
		field.text = text;
		return field;
	}

	static TextMeshProUGUI UIText(string text, GameObject go)
	{
		var field = go.AddComponent<TextMeshProUGUI>();
		field.text = text;
		return field;
	}

	static AnimationClip Clip(float length)
	{
		return new AnimationClip { length = length };
	}

	/// <summary>
	/// Mono clip at 8000 samples per second, so the sample count is seconds × 8000. For example,
	/// 0.5 gives 4000 samples and 60 gives 480000.
	/// </summary>
	static AudioClip Sound(float seconds)
	{
		return AudioClip.Create("sound", (int)(seconds * 8000), 1, 8000, false);
	}

	// One tap, the step it makes and its landing: the part of the engine's physics and the player.
	public void Climb(float height = 2.5f)
	{
		Input.Tap();
		Engine.Step();
		var body = character.transform;
		body.position += Vector3.up * height;
		character.FootTouch(new Collision2D(new Vector2(body.position.x, body.position.y - 1f)));
		Step(0.3f);
		Visibility();
	}

	// The head hits an obstacle.
	public void Bump()
	{
		var head = character.head.transform.position;
		character.SetFolling(new Collision2D(new Vector2(head.x, head.y)));
		Step(0.5f);
	}

	// What the renderer reports: markers, friends and planets that leave the camera's view below.
	public void Visibility()
	{
		// The bottom edge of the orthographic view is the camera's y minus its orthographicSize.
		float bottom = cam.transform.position.y - cam.orthographicSize;
		// Starting from a Component[] lets covariance accept the three arrays of different
		// component types. ToList takes a snapshot before any message is sent. Only active objects
		// more than one unit below the edge get OnBecameInvisible.
		foreach (var c in new Component[0].Concat(markers.markers).Concat(friends.markers).Concat(planets.planets).ToList())
			if (c.gameObject.activeInHierarchy && c.transform.position.y < bottom - 1f) c.SendMessage("OnBecameInvisible");
	}

	/// <summary>
	/// Converts seconds to frames at 60 per second, rounding and running at least one frame. For
	/// example, 0.3 gives 18, 1.1 gives 66 and 0.001 gives 1.
	/// </summary>
	public static void Step(float seconds)
	{
		Engine.Step(Math.Max(1, (int)Math.Round(seconds * 60)));
	}

	// Steps until done, giving the server's answers (on pool threads) up to that many seconds of real time.
	public static void StepUntil(Func<bool> done, float seconds = 10f)
	{
		for (var clock = System.Diagnostics.Stopwatch.StartNew(); !done() && clock.Elapsed.TotalSeconds < seconds; )
		{
			Engine.Step();
			// The one-millisecond sleep per frame lets thread-pool callbacks run between frames.
			System.Threading.Thread.Sleep(1);
		}
	}
}

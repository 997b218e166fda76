/*
 * Tests the character carousel, buying and the played skin on a loaded level. The carousel tests
 * move it, start a game with the chosen character, and rebuild it after game over and retry.
 * Others check prices and unlock rules and the skin that follows the rig's links through bumps.
 * Smaller components are built directly with Engine.Build: link updaters, animation actions and
 * skeleton slots.
 */
using System.Linq;
using UnityEngine;
using Spine.Unity;
using Xunit;

public class CharacterTests : SceneTest
{
	/// <summary>
	/// Box character names ordered left to right by local x, so the middle entry is the current
	/// character.
	/// </summary>
	string[] Strip() => level.selector.characterBoxes.OrderBy(b => b.transform.localPosition.x).Select(b => b.character.name).ToArray();

	[Fact]
	public void TheCarouselShowsTheCurrentCharacterAndStartsTheGameWithThePickedOne()
	{
		LoadLevel();
		var s = level.selector;
		Character shown = null;
		GameObject started = null;
		s.onCharacterDidChange.AddListener(c => shown = c);
		s.onGameStartWithCharacter.AddListener(g => started = g);
		// The three boxes show the neighbours of index 0, with the current character in the
		// middle.
		Assert.Equal(new[] { "Snowman(Clone)", "Climber(Clone)", "Robot(Clone)" }, Strip());
		Level.Step(1f);
		s.MoveLeft();
		Level.Step(1f);
		Assert.Equal("char_2", shown.id);
		level.play.Invoke();
		Engine.Step();
		Assert.Equal("char_2", level.skins.currentCharacterId);
		Assert.Equal("Robot(Clone)", started.name);
		// Once the game starts only the started skin remains, and its first link follows the
		// character's body.
		Assert.Same(started, Object.FindObjectsOfType<CharacterAnimator>().Single().gameObject);
		Assert.Same(level.character.body.transform, started.GetComponent<TransformLinkUpdater>().links[0].parentTransform);
		Assert.False(s.gameObject.activeSelf || level.character.reviwe || !level.character.gameObject.activeSelf);
	}

	[Fact]
	public void MovesWrapBothWaysOneAtATimeKeepingTheNeighboursBeside()
	{
		LoadLevel();
		var s = level.selector;
		var chars = level.skins.characters;
		s.MoveRight(); // during the fly-in: ignored
		Level.Step(1f);
		// Each pair is (direction, expected index). Index 0 moved right lands on 3 and then 2, so
		// a right move lowers the index and wraps below zero. The left moves then go 3, 0, 1.
		foreach (var (right, index) in new[] { (true, 3), (true, 2), (false, 3), (false, 0), (false, 1) })
		{
			// Two presses 0.25 s apart still move only one place, as the expected indexes show.
			for (int i = 0; i < 2; i++, Level.Step(0.25f))
				if (right) s.MoveRight(); else s.MoveLeft();
			Level.Step(1f);
			Assert.Equal(index, s.currentCaracterIndex);
			// For index 3 this expects characters 2, 3 and 0, wrapping through % 4.
			Assert.Equal(new[] { index + 3, index, index + 1 }.Select(i => chars[i % 4].name + "(Clone)"), Strip());
		}
	}

	[Theory]
	[InlineData("char_2", "char_15", 150)]
	[InlineData("char_15", "char_15", 200)]
	[InlineData("char_15", "char_2", 100)]
	public void BuyingSpendsThePriceUnlessItIsThePromoCharacter(string id, string promo, int stars)
	{
		GameSettings.currentCharacterId = id;
		LoadLevel();
		level.gameParams.numberOfStars = 200;
		level.skins.promoCharacter = promo;
		Level.Step(1f);
		var ch = level.skins.GetCharacterById(id);
		var look = ch.Skin.GetComponent<CharacterAnimator>();
		Assert.Equal(0f, look.desaturation);
		level.selector.BuyCurrentCharacter();
		Assert.True(ch.open && level.selector.isAnimating);
		Assert.Equal((stars, stars, id), (level.gameParams.numberOfStars, GameSettings.numberOfStars, level.skins.currentCharacterId));
		// The look starts at desaturation 0 and reads 1 once the 0.6 s buy animation has ended.
		Level.Step(0.6f);
		Assert.False(level.selector.isAnimating || look.desaturation != 1f);
	}

	[Fact]
	public void AtGameOverThePlayedCharacterFliesOutAndRetryBringsBackOneCarousel()
	{
		LoadLevel();
		Play();
		level.Climb();
		var s = level.selector;
		var played = Object.FindObjectOfType<CharacterAnimator>().gameObject;
		Die();
		// At death, the played skin's third link is moved onto the carousel's fly-out box.
		Assert.Same(s.animationBox.links[2], played.GetComponent<TransformLinkUpdater>().links[2].parentTransform);
		Assert.True(s.animationBox.GetComponent<Animation>().IsPlaying("FlyOut"));
		Level.Step(0.4f);
		Assert.True(played != null);
		Level.Step(0.2f);
		// The skin is still there at 0.4 s and gone by 0.6 s, along with the hidden carousel.
		Assert.True(played == null && !s.gameObject.activeSelf);
		level.retry.Invoke();
		Level.Step(1f);
		// Retry rebuilds the three carousel characters; starting again leaves a single skin tied
		// to the body.
		Assert.Equal(3, Object.FindObjectsOfType<CharacterAnimator>().Length);
		level.play.Invoke();
		Engine.Step();
		Assert.Same(level.character.body.transform, Object.FindObjectsOfType<CharacterAnimator>().Single().GetComponent<TransformLinkUpdater>().links[0].parentTransform);
	}

	[Fact]
	public void CharactersAreOpenWhenFreeOrUnlockedAndFacebookOnesOpenTogether()
	{
		LoadLevel();
		var skins = level.skins;
		// Closing the first character has no effect on its open state.
		skins.characters[0].open = false;
		Assert.Equal(new[] { true, false, false, false }, skins.characters.Select(c => c.open));
		skins.OpenFacebookCharacter();
		// Opening the second by hand, after OpenFacebookCharacter, leaves the third open as well.
		skins.characters[1].open = true;
		Assert.Equal(new[] { true, true, true, false }, skins.characters.Select(c => c.open));
		Assert.Equal("char_1,char_2,char_3", skins.GetOpenSkins());
		skins.currentCharacterId = "char_3";
		// Reset returns the current character to char_1 and closes all but the first.
		skins.Reset();
		Assert.Equal("char_1", skins.currentCharacterId);
		Assert.Equal(new[] { true, false, false, false }, skins.characters.Select(c => c.open));
	}

	[Fact]
	public void ThePlayedSkinFollowsTheRigLosesItsHelmetToARevivingBumpAndShowsBumpsAndDeath()
	{
		LoadLevel();
		Play();
		level.Climb();
		var look = Object.FindObjectOfType<CharacterAnimator>();
		var skeleton = look.GetComponent<SkeletonAnimation>();
		var helmet = look.GetComponentInChildren<HelmetController>(true);
		var links = look.GetComponent<TransformLinkUpdater>().links;
		// Before any bump, each skin bone stands where its rig link is.
		Assert.Equal(level.character.GetComponent<IKLinks>().links.Select(t => t.position), links.Select(l => l.childTransform.position));
		Assert.Equal("helmet", skeleton.skeleton.Skin.Name);
		Assert.False(helmet.gameObject.activeSelf);
		level.Bump();
		Assert.Equal("head", skeleton.skeleton.Skin.Name);
		Assert.True(helmet.gameObject.activeSelf && helmet.transform.position.y > level.character.head.transform.position.y);
		Level.Step(1f);
		Assert.False(helmet.gameObject.activeSelf);
		// Hiding the stars first shows that the second bump is what turns them on.
		look.stars.SetActive(false);
		level.Bump();
		Assert.True(look.stars.activeSelf);
		Assert.Equal("death", skeleton.state.GetCurrent(1).AnimationName);
	}

	[Theory]
	[InlineData("o", "brows_open")]
	[InlineData("c", "brows_close")]
	[InlineData("d", "death")]
	[InlineData(null, "brows_close")]
	public void KeysAndTheAliveAnimationPlayOnTrackOne(string key, string animation)
	{
		LoadLevel();
		Play();
		var look = Object.FindObjectOfType<CharacterAnimator>();
		// The null case plays the alive animation directly instead of pressing a key.
		if (key == null) look.AliveAnimation(level.game);
		else Input.PressKey(key);
		Engine.Step();
		Assert.Equal(animation, look.GetComponent<SkeletonAnimation>().state.GetCurrent(1).AnimationName);
	}

	[Fact]
	public void LinksFollowTheirRigWithOffsetRotateOnlyWhenAskedAndSkipMissingEnds()
	{
		IKLinks rig = null;
		TransformLink[] links = null;
		Engine.Build(() =>
		{
			rig = new GameObject("Rig").AddComponent<IKLinks>();
			// The null third end checks that a missing rig transform is skipped.
			rig.links = new[] { new GameObject("A").transform, new GameObject("B").transform, null };
			var u = new GameObject("Skin").AddComponent<TransformLinkUpdater>();
			u.iKController = rig;
			u.links = links = new[] { new TransformLink { offset = Vector3.up, rotation = true }, new TransformLink(), new TransformLink() };
			foreach (var l in links) l.childTransform = new GameObject("Bone").transform;
		});
		foreach (var t in rig.links.Take(2)) { t.position = new Vector3(1, 2, 0); t.eulerAngles = Vector3.forward * 30; }
		Engine.Step();
		// The first bone sits one unit above its rig link because of its offset. The third has no
		// end and stays at zero.
		Assert.Equal(new[] { new Vector3(1, 3, 0), new Vector3(1, 2, 0), Vector3.zero }, links.Select(l => l.childTransform.position));
		// Only the link asked to rotate copies the rig's 30 degrees; the other keeps 0.
		Assert.Equal(new[] { 30f, 0f }, links.Take(2).Select(l => (float)System.Math.Round(l.childTransform.eulerAngles.z)));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TheRigControllerRewindsItsFlightsAndStandsAtTheGivenHeight()
	{
		LoadLevel();
		var rig = AnimationRigController.Instance;
		Level.Step(0.4f);
		rig.Reset(4f);
		Level.Step(0.3f);
		Assert.True(rig.GetComponent<Animation>().IsPlaying("FlyIn") && rig.transform.position == Vector3.up * 4f);
	}

	[Fact]
	public void AnimationActionsFireEveryEntryOfTheNameAndSlotsAreReadFromTheSkeleton()
	{
		AnimationActions actions = null;
		SkeletonSlots slots = null;
		Engine.Build(() =>
		{
			actions = new GameObject("Actions").AddComponent<AnimationActions>();
			slots = new GameObject("Skeleton").AddComponent<SkeletonSlots>();
			slots.gameObject.AddComponent<SkeletonAnimation>().skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
			slots.gameObject.AddComponent<SkeletonUtility>();
		});
		string fired = "";
		// The null entry is skipped, and both "step" entries fire in array order, giving "ac".
		actions.events = new[] { new AnimationAction { name = "step" }, null, new AnimationAction { name = "jump" }, new AnimationAction { name = "step" } };
		actions.events[0].actionEvent.AddListener(() => fired += "a");
		actions.events[2].actionEvent.AddListener(() => fired += "b");
		actions.events[3].actionEvent.AddListener(() => fired += "c");
		actions.InvokeAnimationAction("step");
		Assert.Equal("ac", fired);
		var data = slots.GetComponent<SkeletonAnimation>().skeletonDataAsset.GetSkeletonData(true);
		// A slot added to the skeleton data only shows up in slots.slots after the next frame.
		data.Slots.Add(new Spine.SlotData("head") { AttachmentName = "helmet" });
		Engine.Step();
		Assert.Equal(new[] { "head" }, slots.slots.Select(s => s.name));
	}
}

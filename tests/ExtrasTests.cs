/*
 * Tests for the smaller components: the music singleton, character sounds, the speech jaw, mesh
 * and colour helpers, camera depth, the SVG transform and utility classes, the tutorial panel and
 * a sample event. Components made in Engine.Build are created outside a scene and then driven
 * frame by frame with Engine.Step. Engine.exceptions is checked to show that no update threw.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using SVGImporter.Rendering;
using SVGImporter.Utils;
using Xunit;

public class ExtrasTests : SceneTest
{
	[Fact]
	public void MusicPlaysThePromoClipFromOneInstanceAcrossLoads()
	{
		LoadLevel();
		var music = MusicManager.Instance;
		var source = music.GetComponent<AudioSource>();
		// The music plays the promo clip held in CrismessMusicClip.
		Assert.Same(music.CrismessMusicClip, source.clip);
		Assert.True(source.isPlaying);
		for (int i = 0; i < 2; i++)
		{
			SceneManager.LoadScene("Level");
			Engine.Step(2);
		}
		// Loading the level scene twice more still leaves a single MusicManager, so the copies
		// made by each load are removed.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<MusicManager>());
	}

	[Fact]
	public void CharacterSoundsPlayOnPushStepAndBump()
	{
		LoadLevel();
		Play();
		var sounds = level.character.GetComponent<CharacterSounds>();
		// The first audio source is skipped; the rest are, in order, the voice, bump and foot
		// sources.
		var sources = level.character.GetComponentsInChildren<AudioSource>().Skip(1).ToArray();
		level.Climb();
		Assert.Contains(sources[0].clip, sounds.voices);
		Assert.Null(sources[2].clip);
		// The first climb leaves the foot source empty; a footstep clip appears only after later
		// climbs.
		level.Climb();
		level.Climb();
		Assert.Contains(sources[2].clip, sounds.footSteps);
		Assert.Null(sources[1].clip);
		level.Bump();
		Assert.Contains(sources[1].clip, sounds.hadBumps);
	}

	[Fact]
	public void SpeachSaysADifferentQuoteEvery20SecondsAndMovesTheJaw()
	{
		SpeachController speach = null;
		Engine.Build(() =>
		{
			speach = new GameObject("Jaw").AddComponent<SpeachController>();
			speach.speachSource = speach.gameObject.AddComponent<AudioSource>();
			speach.quotes = Enumerable.Range(0, 2).Select(_ => AudioClip.Create("quote", 16000, 1, 8000, false)).ToArray();
			// Every sample after the first is 0.5, so a playing quote reads loud enough to open
			// the jaw.
			foreach (var q in speach.quotes) q.SetData(Enumerable.Range(0, 16000).Select(i => i == 0 ? 0f : 0.5f).ToArray(), 0);
		});
		// At 0.5 s per frame, 40 frames are 20 s with no quote yet; after that, each 2 plus 38
		// frames make one 20 s cycle.
		Engine.frameTime = 0.5f;
		Engine.Step(40);
		Assert.False(speach.speachSource.isPlaying);
		AudioClip last = null;
		for (int i = 0; i < 12; i++)
		{
			Engine.Step(2);
			Assert.True(speach.speachSource.isPlaying);
			// Each quote differs from the previous one, so with two clips they alternate.
			Assert.NotSame(last, last = speach.speachSource.clip);
			// While speaking the jaw sits at -0.1, and it returns to 0 once the quote ends.
			Assert.Equal(-0.1f, speach.transform.localPosition.y, 4);
			Engine.Step(38);
			Assert.Equal(0f, speach.transform.localPosition.y);
		}
	}

	[Fact]
	public void GraphicsHelpersBuildTheirMeshesColoursAndCameraDepth()
	{
		GameObject circle = null, desaturate = null, rig = null;
		Engine.Build(() =>
		{
			circle = new GameObject("Circle");
			circle.AddComponent<MeshFilter>();
			circle.AddComponent<DrawCircle>();
			desaturate = new GameObject("Desaturate");
			desaturate.AddComponent<MeshFilter>().mesh.vertices = new[] { Vector3.zero, new Vector3(0, 0.5f, 0), Vector3.up };
			desaturate.AddComponent<CharacterDesaturate>();
			desaturate.AddComponent<ChangeVertexColor>();
			rig = new GameObject("Rig");
			var debug = rig.AddComponent<DrawDebugGraphics>();
			debug.Body = debug.Had = debug.leftFoot = debug.rightFoot = rig.transform;
			rig.AddComponent<Camera>().depthTextureMode = DepthTextureMode.None;
			rig.AddComponent<EnableCameraDepthInForward>();
			rig.AddComponent<BasicPostProssessor>();
		});
		Engine.Step();
		rig.SendMessage("OnDrawGizmos");
		Assert.Empty(Engine.exceptions);

		var mesh = circle.GetComponent<MeshFilter>().mesh;
		// The circle is a fan of 15 triangles, 45 indices. The last triangle closes on vertex 16,
		// which repeats vertex 1. Every rim point is 0.5 from the centre at (-0.5, -0.5).
		Assert.Equal(45, mesh.triangles.Length);
		Assert.Equal(new[] { 0, 15, 16 }, mesh.triangles.Skip(42));
		Assert.True(mesh.vertices[16] == mesh.vertices[1]);
		var centre = mesh.vertices[0];
		Assert.Equal(new Vector3(-0.5f, -0.5f, 0), centre);
		Assert.All(mesh.vertices.Skip(1), v => Assert.Equal(0.5f, (v - centre).magnitude, 4));

		var colors = desaturate.GetComponent<MeshFilter>().mesh.colors;
		// Vertex colours follow height: red at y 0, (0.5, 0.5, 0) at y 0.5 and green at y 1.
		Assert.Equal(new[] { Color.red, new Color(0.5f, 0.5f, 0, 1), Color.green }, colors);
		Assert.Equal(Color.blue, Gizmos.color);
		// EnableCameraDepthInForward switches the camera from no depth texture to Depth.
		Assert.Equal(DepthTextureMode.Depth, rig.GetComponent<Camera>().depthTextureMode);
	}

	[Fact]
	public void SvgTransformsArraysDelegatesAndPropertySetters()
	{
		var t = new SVGTransform2D(new Vector2(2, 3), 90, new Vector2(2, 1));
		var m = t.matrix;
		// Position (2, 3), 90 degrees and scale (2, 1) give a first column of (0, 2), a second of
		// (-1, 0) and a translation of (2, 3).
		Assert.Equal(new[] { 0f, 2f, 2f }, new[] { m[0, 0], m[1, 0], m[0, 3] }.Select(v => (float)Math.Round(v, 4)));
		Assert.Equal(new[] { -1f, 0f, 3f }, new[] { m[0, 1], m[1, 1], m[1, 3] }.Select(v => (float)Math.Round(v, 4)));
		var back = SVGTransform2D.DecomposeMatrix(m);
		Assert.True(back.position == t.position && back.scale == t.scale);
		Assert.Equal(90f, back.rotation, 3);
		// Decomposition returns scale magnitudes, so an x scale of -2 comes back as 2.
		Assert.Equal(new Vector2(2, 3), SVGTransform2D.DecomposeMatrix(new SVGTransform2D(Vector2.zero, 0, new Vector2(-2, 3)).matrix).scale);

		var copy = (SVGTransform2D)t.Clone();
		Assert.True(copy.Compare(t));
		copy.position += new Vector2(1e-6f, 0);
		// Compare tolerates a 1e-6 shift in position but not 1e-3 in rotation, and it is false for
		// null.
		Assert.True(copy.Compare(t));
		copy.rotation += 1e-3f;
		Assert.False(copy.Compare(t));
		Assert.False(t.Compare(null));
		copy.Reset();
		Assert.True(copy.Compare(new SVGTransform2D(null)));

		var shared = new object();
		// Every slot holds the same instance, not copies.
		Assert.All(SVGArrayUtils.CreatePreinitializedArray(shared, 3), o => Assert.Same(shared, o));

		Action a = Handler, b = () => { };
		Action<int> c = Handler;
		Delegate both = a + b;
		// IsRegistered finds a method inside a multicast delegate. A new lambda, the combined
		// delegate itself and a null list are not found.
		Assert.True(SVGDeleagate.IsRegistered(both, Handler));
		Assert.True(SVGDeleagate.IsRegistered<int>(c, Handler));
		Assert.False(SVGDeleagate.IsRegistered(both, () => { }));
		Assert.False(SVGDeleagate.IsRegistered(both, (Action)both));
		Assert.False(SVGDeleagate.IsRegistered(null, a));

		var color = Color.red;
		Assert.False(SVGPropertyUtility.SetColor(ref color, Color.red));
		// SetColor returns true only on a change, even one of 0.001 in alpha, and then stores the
		// new value.
		Assert.True(SVGPropertyUtility.SetColor(ref color, new Color(1, 0, 0, 0.999f)));
		Assert.Equal(0.999f, color.a);
		var v = Vector2.one;
		Assert.False(SVGPropertyUtility.SetStruct(ref v, Vector2.one));
		Assert.True(SVGPropertyUtility.SetStruct(ref v, Vector2.zero));
		string s = null;
		// SetClass treats null to null, and a string equal to the stored one, as no change.
		Assert.False(SVGPropertyUtility.SetClass(ref s, null));
		Assert.True(SVGPropertyUtility.SetClass(ref s, "x"));
		Assert.False(SVGPropertyUtility.SetClass(ref s, "x"));
	}

	void Handler() { }
	void Handler(int value) { }

	[Fact]
	public void TutorialClearsTheLevelFlagAndTheDebugEventCallsItsListenerEachFrame()
	{
		LoadLevel();
		var tutorial = UnityEngine.Object.FindObjectOfType<UITutorial>();
		level.gameParams.levelIsSet = true;
		// UpdateUI clears levelIsSet.
		tutorial.UpdateUI();
		Assert.False(level.gameParams.levelIsSet);

		EventTest source = null;
		int calls = 0;
		Engine.Build(() =>
		{
			source = new GameObject("EventTest").AddComponent<EventTest>();
			var listener = source.gameObject.AddComponent<ListenerTest>();
			source.e.AddListener(listener.blaBla);
			source.e.AddListener(() => calls++);
		});
		Engine.Step(3);
		// Three frames call each listener three times, once per frame.
		Assert.Equal(3, calls);
		Assert.Empty(Engine.exceptions);
	}
}

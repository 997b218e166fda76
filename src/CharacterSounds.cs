/*
 * Plays a random clip for each character moment: head and revive bumps share the bump clips, a
 * push plays a voice clip and a foot touch plays a footstep clip. Each category gets its own
 * AudioSource, added at runtime and routed to its own mixer group, so a footstep never cuts off a
 * voice. Handlers are attached to the controller's static events only while the component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.Audio;

public class CharacterSounds : MonoBehaviour
{
    /// <summary>
    /// Each mixer group and clip array pair feeds one AudioSource; every array needs at least one
    /// clip, because Random.Range(0, 0) returns 0 and indexing an empty array then throws.
    /// </summary>
    [Space(20)] public AudioMixerGroup voiceMixer;
    public AudioClip[] voices;
    /// <summary>
    /// Created in Start rather than assigned in the inspector.
    /// </summary>
    private AudioSource characterVoiceSources;

    [Space(20)] public AudioMixerGroup hadBumpMixer;
    public AudioClip[] hadBumps;
    private AudioSource hadBumpSources;

    [Space(20)] public AudioMixerGroup footStepMixer;
    public AudioClip[] footSteps;
    private AudioSource footStepSources;

    void OnEnable()
    {
        SpliteGameCharacter.CharacterController.OnPlayerHadBump += PlayHadBump;
        SpliteGameCharacter.CharacterController.OnPlayerReviweBump += PlayHadBump;
        SpliteGameCharacter.CharacterController.OnPlayerPush += PlayVoice;
        SpliteGameCharacter.CharacterController.OnPlayerFootTouch += PlayFootVoice;
    }

    void OnDisable()
    {
        SpliteGameCharacter.CharacterController.OnPlayerHadBump -= PlayHadBump;
        SpliteGameCharacter.CharacterController.OnPlayerReviweBump -= PlayHadBump;
        SpliteGameCharacter.CharacterController.OnPlayerPush -= PlayVoice;
        SpliteGameCharacter.CharacterController.OnPlayerFootTouch -= PlayFootVoice;
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so with three clips the index is
    /// 0, 1 or 2.
    /// </summary>
    private void PlayHadBump(SpliteGameCharacter.CharacterController controller = null)
    {
        hadBumpSources.clip = hadBumps[Random.Range(0, hadBumps.Length)];
        hadBumpSources.Play();
    }

    private void PlayVoice(SpliteGameCharacter.CharacterController controller = null)
    {
        characterVoiceSources.clip = voices[Random.Range(0, voices.Length)];
        characterVoiceSources.Play();
    }

    private void PlayFootVoice(SpliteGameCharacter.CharacterController controller = null)
    {
        footStepSources.clip = footSteps[Random.Range(0, footSteps.Length)];
        footStepSources.Play();
    }

    // Use this for initialization
    void Start()
    {
        // playOnAwake is turned off so the sources stay silent until an event assigns a clip.
        // HideInInspector keeps these generated sources out of the inspector.
        characterVoiceSources = gameObject.AddComponent<AudioSource>();
        characterVoiceSources.playOnAwake = false;
        characterVoiceSources.outputAudioMixerGroup = voiceMixer;
        characterVoiceSources.hideFlags = HideFlags.HideInInspector;

        hadBumpSources = gameObject.AddComponent<AudioSource>();
        hadBumpSources.playOnAwake = false;
        hadBumpSources.outputAudioMixerGroup = hadBumpMixer;
        hadBumpSources.hideFlags = HideFlags.HideInInspector;

        footStepSources = gameObject.AddComponent<AudioSource>();
        footStepSources.playOnAwake = false;
        footStepSources.outputAudioMixerGroup = footStepMixer;
        footStepSources.hideFlags = HideFlags.HideInInspector;
    }

    // Update is called once per frame
    void Update()
    {
    }
}

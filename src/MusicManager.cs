/*
 * Keeps one persistent music player across scenes: the first instance claims Instance, starts its
 * AudioSource and survives loads, while later copies destroy themselves.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {

	public static MusicManager Instance;

    public AudioClip CrismessMusicClip;
    public CharacterSkins skins; 

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }
    // Use this for initialization
    void Awake () {
	
		if (Instance == null)
		{
			Instance = this;

			AudioSource audioSource = GetComponent<AudioSource>();

            // Promo character char_15 swaps in CrismessMusicClip before playback.
            if (skins.promoCharacter == "char_15")
            {
                audioSource.clip = CrismessMusicClip;
            }
                audioSource.Play();

			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}
	
	void Start () {
		
	}
}

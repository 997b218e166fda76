using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Profile pictures of the friends by Facebook id; links holds the ids of the last Load.
/// </summary>
public class Avatars : MonoBehaviour
{
    public static Avatars Instance;
    public Dictionary<string, Sprite> avatarDictionary = new Dictionary<string, Sprite>();
    public string[] links = new string[0];
    public int size = 128;

    void Awake()
    {
        Instance = this;
    }

    // The cache owns its sprites and their textures, so they go with it.
    void OnDestroy()
    {
        if (Instance == this) { Instance = null; }
        foreach (Sprite sprite in avatarDictionary.Values)
        {
            if (sprite != null) { Destroy(sprite.texture); Destroy(sprite); }
        }
    }

    public void Load(string[] ids)
    {
        links = ids ?? new string[0];
        foreach (string id in links)
        {
            // An id whose sprite is missing or destroyed is fetched again.
            if (string.IsNullOrEmpty(id) || (avatarDictionary.ContainsKey(id) && avatarDictionary[id] != null)) { continue; }
            string key = id;
            FB.API(string.Format("/{0}/picture?type=square&width={1}&height={1}", id, size), HttpMethod.GET, result =>
            {
                Texture2D texture = result.Texture;
                if (texture == null) { return; }
                avatarDictionary[key] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            });
        }
    }
}

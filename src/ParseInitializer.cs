/*
 * Initializes the Parse client once, using the inspector's application ID, Windows key and server
 * URL. The first instance persists across scenes, and later copies destroy their own GameObject
 * after running the base Awake.
 */
using UnityEngine;

using Parse;

public class ParseInitializer : ParseInitializeBehaviour {
  [SerializeField]
  public string hostURL;
  public static ParseInitializer instance;

  public override void Awake() {
    base.Awake();
      if (instance == null)
      {
          instance = this;
          ParseClient.Initialize(new ParseClient.Configuration
          {
              ApplicationId = applicationID,
              WindowsKey = dotnetKey,
              Server = hostURL,
          });

          DontDestroyOnLoad(gameObject);
      }
      else
      {
          Destroy(gameObject);
      }
      
  }
}

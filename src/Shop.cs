/*
 * A MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class Shop : MonoBehaviour {
    
    void Start () {
        
    }

    void Update () {
        
    }
}

/*
 * An empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class DotGraphics : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }
}

using UnityEngine;

public class ListenerTest : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Public methods can be chosen as UnityEvent listeners in the Inspector.
    /// </summary>
    public void blaBla()
    {
        Debug.Log("Bla Bla");
    }

    public void blaBla2()
    {
        Debug.Log("Bla Bla 2");
    }

    public void blaBlaValue(int value)
    {
        Debug.Log("Bla Bla: " + value);
    }
}

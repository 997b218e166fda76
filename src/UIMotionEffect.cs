using UnityEngine;
using System.Runtime.InteropServices;

public class UIMotionEffect : MonoBehaviour
{
    public delegate void UIMotionEffectDelegate(Vector2 offset);
    public static UIMotionEffectDelegate onMotionUpdate;

    public Vector2 offset;

    [DllImport("__Internal")]
    private static extern void UIMotionEffect_Unity_Activate();

    [DllImport("__Internal")]
    private static extern void UIMotionEffect_Unity_Deactivate();

    [DllImport("__Internal")]
    private static extern Vector2 UIMotionEffect_Unity_Offset();

    void Start()
    {
        Activate();
    }

    void OnDestroy()
    {
        Deactivate();
    }

    public void Activate()
    {
        #if UNITY_IOS && !UNITY_EDITOR
        UIMotionEffect_Unity_Activate();
        #endif
    }

    public void Deactivate()
    {
        #if UNITY_IOS && !UNITY_EDITOR
        UIMotionEffect_Unity_Deactivate();
        #endif
    }

    public void UpdateOffset()
    {
        #if UNITY_IOS && !UNITY_EDITOR
        Vector2 v = UIMotionEffect_Unity_Offset();
        if (onMotionUpdate != null)
        {
            onMotionUpdate(v);
        }
        #endif
    }

    void LateUpdate()
    {
        UpdateOffset();
    }
}

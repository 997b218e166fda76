/*
 * Serializable UnityEvent passing a MarkerPro, so Inspector listeners receive the sender.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class MarkerProEvent : UnityEvent<MarkerPro>
{
}

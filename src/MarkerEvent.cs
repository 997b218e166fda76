/*
 * Serializable UnityEvent passing a Marker, so Inspector listeners receive the sender.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class MarkerEvent : UnityEvent<Marker>
{
}

/*
 * A serializable UnityEvent with one int argument, assignable in the Unity inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

using SpliteGameCharacter;

[Serializable]
public class IntEvent: UnityEvent<int> {
}

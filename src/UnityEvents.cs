/*
 * Serializable UnityEvent subclasses with a string, Character or GameObject argument, usable as
 * inspector event fields.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class StringEvent : UnityEvent<string>
{
}

[Serializable]
public class CharacterEvent : UnityEvent<Character>
{
}
 [Serializable]
public class GameObjectEvent : UnityEvent<GameObject>
{
}

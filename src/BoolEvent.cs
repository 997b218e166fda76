/*
 * Serializable UnityEvent with a bool argument, bindable in the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Serializable]
public class BoolEvent : UnityEvent<bool>
{
   
}

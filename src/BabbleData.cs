/*
 * Serializable text entry with a left flag, position, font size and per-language scales.
 */
using UnityEngine;
using System;

[System.Serializable]
public struct BabbleData
{
	[TextArea(3,10)]
	public string text;
	public bool left;
	public Vector3 position;
	public float fontSize;
	public float[] languageScales;
}

// Stand-in for TextMesh Pro: text components hold their text, size, font and material.
using UnityEngine;

namespace TMPro
{
	public class TextMeshProFont : ScriptableObject { }

	public class TextMeshPro : Component
	{
		Material _fontMaterial;
		public string text;
		public float fontSize = 36f;
		public TextMeshProFont font;
		// This text's own material, made on first use.
		public Material fontMaterial { get => _fontMaterial ?? (_fontMaterial = new Material()); set => _fontMaterial = value; }
	}

	public class TextMeshProUGUI : Component
	{
		public string text;
		public float fontSize = 36f;
		public TextMeshProFont font;
	}
}

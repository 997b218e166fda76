/*
 * Checks that LocalizationManager takes the language from Application.systemLanguage and stores
 * its code in the "RegionName" pref. It translates text from a JSON file under Resources/Languages
 * and gives scene texts the font, material and size scale at that language's index. Only a Russian
 * file exists, written before each test and deleted after it, so every other language falls back
 * to English.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class LocalizationTests : SceneTest, IDisposable
{
	readonly string russian = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", "ru.json");

	public LocalizationTests()
	{
		// Two keys only, Best Score and Climb, which the tests below translate.
		File.WriteAllText(russian, "{\"Best Score\": \"Лучший счёт\", \"Climb\": \"Подъём\"}");
	}

	/// <summary>
	/// Declared with new, but because the class lists IDisposable again, the interface call lands
	/// here: it removes the file and then runs the base cleanup.
	/// </summary>
	public new void Dispose()
	{
		File.Delete(russian);
		base.Dispose();
	}

	[Fact]
	public void TheLevelSpeaksTheSystemLanguageInItsFontAndMaterial()
	{
		Application.systemLanguage = SystemLanguage.Russian;
		LoadLevel();
		var best = level.markers.textMeshObjects[0];
		Assert.Equal("ru", PlayerPrefs.GetString("RegionName"));
		Assert.Equal("Лучший счёт", best.text);
		// Russian sits at index 1 of the font and material arrays.
		Assert.Same(level.markers.languageAssets[1], best.font);
		Assert.Same(level.markers.languageMaterials[1], best.GetComponent<MeshRenderer>().material);
		// The achievement line is translated too: Climb becomes Подъём while "50 ft" stays as it
		// is.
		Assert.StartsWith("· Подъём 50 ft ·", level.achivments.achivmentField.text);
		Assert.True(LocalizationManager.Instance.UseDefaultFont);
	}

	[Theory]
	[InlineData(SystemLanguage.German, "de", 5, true)]
	[InlineData(SystemLanguage.ChineseTraditional, "zh", 4, true)]
	[InlineData(SystemLanguage.English, "en", 0, false)]
	public void ALanguageWithoutItsFileFallsBackToEnglish(SystemLanguage language, string code, int index, bool defaultFont)
	{
		Application.systemLanguage = language;
		var words = LocalizationManager.Instance;
		// Each language has a fixed index even with no file: German 5, Traditional Chinese 4,
		// English 0. Only English turns the default font off.
		Assert.Equal((code, index, defaultFont), (PlayerPrefs.GetString("RegionName"), words.GetCurrentLanguageIndex(), words.UseDefaultFont));
		// With no file, the key comes back in its stored casing, Best Score, not in the upper-case
		// input.
		Assert.Equal("Best Score", words.ApplyLocalizationToWords("BEST SCORE"));
	}

	[Theory]
	[InlineData("best score", "Лучший счёт")]
	[InlineData("Climb 50 ft", "Подъём 50 ft")]
	[InlineData("Best Score Climb", "Best Score Подъём")]
	[InlineData("CLIMB  now", "Подъём  now")]
	public void TheWholePhraseIsTriedFirstThenEachWord(string words, string translated)
	{
		Application.systemLanguage = SystemLanguage.Russian;
		Assert.Equal(translated, LocalizationManager.Instance.ApplyLocalizationToWords(words));
	}

	[Theory]
	[InlineData(SystemLanguage.Japanese, 3, 4f)]
	[InlineData(SystemLanguage.French, 6, 10f)]
	public void TextsTakeTheLanguagesFontMaterialAndScale(SystemLanguage language, int index, float size)
	{
		Application.systemLanguage = language;
		LocalizationBase texts = null;
		TextMeshPro world = null;
		TextMeshProUGUI ui = null;
		Engine.Build(() =>
		{
			texts = new GameObject("Texts").AddComponent<LocalizationBase>();
			texts.languageAssets = Enumerable.Range(0, 7).Select(_ => ScriptableObject.CreateInstance<TextMeshProFont>()).ToArray();
			texts.languageMaterials = Enumerable.Range(0, 7).Select(_ => new Material()).ToArray();
			// Four scale entries: indexes 0 to 3 hold 0.1, 0.2, 0.3 and 0.4.
			texts.textMeshObjectScales = Enumerable.Range(0, 4).Select(i => new LocalizationBase.ScaleParameters { textScales = new[] { 0.1f * (i + 1) } }).ToArray();
			var go = new GameObject("World");
			go.AddComponent<MeshRenderer>();
			texts.textMeshObjects = new[] { world = go.AddComponent<TextMeshPro>() };
			texts.textMeshObjectsUI = new[] { ui = new GameObject("UI").AddComponent<TextMeshProUGUI>() };
			world.fontSize = ui.fontSize = 10f;
		});
		Assert.Equal((texts.languageAssets[index], texts.languageAssets[index]), (world.font, ui.font));
		Assert.Same(texts.languageMaterials[index], world.GetComponent<MeshRenderer>().material);
		// Japanese at index 3 scales 10 by 0.4 to 4. French at index 6 has no scale entry among
		// the four and stays at 10.
		Assert.Equal(size, world.fontSize, 4);
		Assert.Equal(size, ui.fontSize, 4);
	}
}

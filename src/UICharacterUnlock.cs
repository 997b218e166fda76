/*
 * Shows an unlock panel for one character and returns Unlock as the button's action; pressing it
 * opens that character, makes it current and saves.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class UICharacterUnlock : MonoBehaviour {
    public TextMeshProUGUI nameField;
    public GameParameters gameParams;
    public CharacterSkins charSkins;
    Character character;

    public UnityAction Activate(Character character)
    {
        gameObject.SetActive(true);
        this.character = character;
        nameField.text = string.Format("{0}: {1}", LocalizationManager.Instance.ApplyLocalizationToWords("Unlock"), LocalizationManager.Instance.ApplyLocalizationToWords(character.name));
        // Unlock uses the character stored above, so the panel must be activated before its action
        // runs.
        return Unlock;
    }

    void Unlock()
    {
        // The unlocked character also becomes the current one, as a bought one does.
        character.open = true;
        charSkins.currentCharacterId = character.id;
        gameParams.Save();

        gameObject.SetActive(false);
    }
}

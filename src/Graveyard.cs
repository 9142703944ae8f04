/*
 * Keeps a saved list of at most 50 memories of past characters, loaded from the "graveyard" save
 * file on construction and rewritten after each addition. When the list is full, a new character
 * replaces the lowest-glory memory unless its career glory is lower still. On disk the list is a
 * JSON object mapping index strings to each memory's own JSON text. GetCharactersSorted returns a
 * copy ordered by descending glory and leaves the stored order unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using SaveManagers;
using UnityEngine;

public class Graveyard {
    public const int maxMemories = 50;
    public List<CharacterMemory> characters;

    public Graveyard() {
        this.characters = LoadJson();
    }

    public void AddCharacter(CharacterData character, CareerData career) {
        if (characters.Count >= maxMemories) {
            // A linear scan finds the minimum, and on ties the earliest entry is kept.
            var worstMemory = characters[0];
            for (int i = 0; i < characters.Count; i++) {
                if (characters[i].Glory < worstMemory.Glory) worstMemory = characters[i];
            }
            // A career whose glory equals the worst memory's still replaces it.
            if (career.glory < worstMemory.Glory) return;
            characters.Remove(worstMemory);
        }
        characters.Add(new CharacterMemory(character, career));
        if (Debug.isDebugBuild) Debug.Log("Character added to graveyard. Characters in graveyard: " + characters.Count);

        // The whole list is rewritten on every addition.
        SaveJson();
    }

    private List<CharacterMemory> LoadJson() {
        if (SaveManagerLegacy.FileExists("graveyard")) {
            var json = SaveManagerLegacy.ReadFileContents("graveyard");
            var jsonObject = Json.Deserialize(json);
            var jsonTable = jsonObject as Hashtable;
            var c = new List<CharacterMemory>();
            // Anything other than a JSON object gives an empty list; keys are ignored and each
            // value is parsed as one memory.
            if (jsonTable != null) {
                foreach (DictionaryEntry entry in jsonTable) {
                    c.Add(new CharacterMemory(entry.Value as string));
                }
            }
            return c;
        }
        return new List<CharacterMemory>();
    }

    private void SaveJson() {
        var saveDictionary = new Dictionary<string, string>();
        for (int i = 0; i < characters.Count; i++) {
            var memoryJson = characters[i].ToJson();
            // Keys are list positions, "0", "1" and so on.
            saveDictionary.Add(i.ToString(), memoryJson);
        }
        var json = Json.Serialize(saveDictionary);
        if (json != null && json != string.Empty) {
            SaveManagerLegacy.WriteSaveFile("graveyard" , json);
        }

    }

    public List<CharacterMemory> GetCharactersSorted() {
        // This is an insertion sort: each memory goes before the first entry with strictly lower
        // glory, so equal glories keep their original order. For example, glories 5, 9, 5 become
        // [5], then [9, 5], then [9, 5, 5].
        var sortedCharacters = new List<CharacterMemory>();
        CharacterMemory character;
        var j = 0;
        for (var i = 0; i < characters.Count; i++) {
            character = characters[i];
            j = sortedCharacters.Count;
            for (var k = 0; k < sortedCharacters.Count; k++) {
                if (character.Glory > sortedCharacters[k].Glory) {
                    j = k;
                    break;
                }
            }
            sortedCharacters.Insert(j, character);
        }
        return sortedCharacters;
    }
}

/*
 * Start reads the current character and career, and the graveyard's sorted memories, once. OnGUI
 * then draws from those every frame: the epitaph, a summary of the career and a scrolling list of
 * the dead. The single button stores the CharacterSelect state, saves, shows the loading screen
 * and loads the MainMenu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// The funeral scene's object (the scene holds only this and a camera): it honours the fallen
/// character, lists the remembered dead of the Graveyard, most glorious first, and leads back to
/// the title menu, where a new character is made.
/// </summary>
public class Funeral : MonoBehaviour
{
    public const string funeralScene = "Funeral";

    CharacterData character;
    CareerData career;
    List<CharacterMemory> remembered;
    Vector2 scrollPos;

    /// <summary>
    /// Every career ends in the same funeral scene.
    /// </summary>
    public static string GetFuneralScene(CareerData career)
    {
        return funeralScene;
    }

    void Start()
    {
        character = Player.GetCharacterData();
        career = Player.GetCareerData();
        remembered = new Graveyard().GetCharactersSorted();
    }

    void OnGUI()
    {
        if (!ScreenManager.RenderOnGUI || LoadingScreen.loading)
        {
            return;
        }

        ScreenManager.SetGUISkin();
        useGUILayout = false;

        // Trim removes the trailing space when the title is empty, so a name "A" with no title
        // stays "A".
        string name = (character.name + " " + career.title.title).Trim();
        GUI.Label(new Rect(0, 0, Screen.width, Screen.height * 0.1f), "Here lies " + name, "title");
        GUI.Label(new Rect(Screen.width * 0.05f, Screen.height * 0.11f, Screen.width * 0.9f, Screen.height * 0.15f),
            character.name + " fell at level " + character.level + " after " + career.victories + (career.victories == 1 ? " victory" : " victories")
            + ", with " + career.glory + " glory (" + Glory.GetGloryDescription(career.glory) + ").", "adventureText");

        string list = "The remembered dead:";
        for (int i = 0; i < remembered.Count; i++)
        {
            if (remembered[i].isValid)
            {
                // The number comes from the position in the full list, so skipped invalid memories
                // leave gaps. If the second memory is invalid, the list reads 1, 3.
                list += "\n" + (i + 1) + ". " + remembered[i].Name + ", level " + remembered[i].Level + ", " + remembered[i].Glory + " glory";
            }
        }
        Rect listRect = new Rect(Screen.width * 0.05f, Screen.height * 0.28f, Screen.width * 0.9f, Screen.height * 0.55f);
        // The height is measured with the same style and width as the label, so the scroll content
        // fits the text exactly and scrolls only when it is taller than the view.
        float listHeight = GUI.skin.GetStyle("adventureText").CalcHeight(new GUIContent(list), listRect.width);
        scrollPos = GUI.BeginScrollView(listRect, scrollPos, new Rect(0, 0, listRect.width, listHeight));
        GUI.Label(new Rect(0, 0, listRect.width, listHeight), list, "adventureText");
        GUI.EndScrollView();

        if (GUI.Button(new Rect(Screen.width * 0.5f - Screen.height * 0.36f, Screen.height * 0.86f, Screen.height * 0.72f, Screen.height * 0.09f), "A new warrior", "btn_8x1"))
        {
            SoundManager.PlaySound(SoundManager.SoundEffect.ClickBig);
            // The state is saved before the scene changes, so MainMenu starts from character
            // selection.
            Player.GetPlayerData().playerState = PlayerData.State.CharacterSelect;
            Player.Save();
            LoadingScreen.SetLoading(true, "Title Menu");
            SceneManager.LoadScene("MainMenu");
        }
    }
}

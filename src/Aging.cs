using UnityEngine;

/// <summary>
/// A character ages once for every victoriesPerAge won fights of its career. After the fight that
/// brings the next age the aging screen shows, and its button adds the year.
/// </summary>
public static class Aging
{
    public const int victoriesPerAge = 3;
    /// <summary>
    /// The character's age in years at aging 0.
    /// </summary>
    public const int baseAge = 18;
    public const int yearsPerAge = 5;

    public static bool IsAging(CareerData career, CharacterData character)
    {
        return career.victories >= (character.aging + 1) * victoriesPerAge;
    }

    public static void DrawAgingScreen(CharacterData character)
    {
        AdventureManager.Instance.DrawBackground();
        if (AdventureManager.Instance.agingScreenImage != null)
        {
            GUI.DrawTexture(new Rect(Screen.width * 0.65f, Screen.height * 0.5f - Screen.width * 0.175f, Screen.width * 0.35f, Screen.width * 0.35f), AdventureManager.Instance.agingScreenImage);
        }

        int newAge = baseAge + (character.aging + 1) * yearsPerAge;
        GUI.Label(new Rect(0, 0, Screen.width * 0.65f, Screen.height * 0.1f), "The years pass", "title");
        GUI.Label(new Rect(Screen.width * 0.02f, Screen.height * 0.11f, Screen.width * 0.62f, Screen.height * 0.4f),
            "Winters come and go between the fights. " + character.name + " is now " + newAge + " years old, and the scars of every duel are remembered in the village.", "adventureText");

        if (GUI.Button(new Rect(Screen.width * 0.02f, Screen.height * 0.55f, Screen.height * 0.72f, Screen.height * 0.09f), "Continue", "btn_8x1"))
        {
            SoundManager.PlaySound(SoundManager.SoundEffect.Click);
            character.aging++;
            AdventureManager.Instance.ContinueAfterAging();
        }
    }
}

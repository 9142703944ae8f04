/*
 * Init stores the two fighters, and Draw, called each GUI frame by its owner, paints the adventure
 * background, a title and a text column per side from Describe. Below them, two buttons hand
 * control back to AdventureManager, to start the combat or to cancel the preview. Draw reads the
 * stored fighters, so Init must come first.
 */
using UnityEngine;

/// <summary>
/// Shown before a fight: both fighters side by side, then "Fight!" or "Step back".
/// </summary>
public class CombatPreview
{
    CharacterData player;
    CharacterData opponent;

    public void Init(CharacterData player, CharacterData opponent)
    {
        this.player = player;
        this.opponent = opponent;
    }

    public void Draw()
    {
        AdventureManager.Instance.DrawBackground();

        GUI.Label(new Rect(0, 0, Screen.width, Screen.height * 0.1f), player.name + " vs " + opponent.name, "title");
        GUI.Label(new Rect(Screen.width * 0.05f, Screen.height * 0.15f, Screen.width * 0.4f, Screen.height * 0.5f), Describe(player), "adventureText");
        GUI.Label(new Rect(Screen.width * 0.55f, Screen.height * 0.15f, Screen.width * 0.4f, Screen.height * 0.5f), Describe(opponent), "adventureText");

        if (GUI.Button(new Rect(Screen.width * 0.5f - Screen.height * 0.36f, Screen.height * 0.7f, Screen.height * 0.72f, Screen.height * 0.09f), "Fight!", "btn_8x1"))
        {
            SoundManager.PlaySound(SoundManager.SoundEffect.ClickBig);
            AdventureManager.Instance.StartCombat();
        }
        else if (GUI.Button(new Rect(Screen.width * 0.5f - Screen.height * 0.36f, Screen.height * 0.8f, Screen.height * 0.72f, Screen.height * 0.09f), "Step back", "btn_8x1"))
        {
            SoundManager.PlaySound(SoundManager.SoundEffect.Click);
            AdventureManager.Instance.CancelCombatPreview();
        }
    }

    /// <summary>
    /// Wounds appear only when above zero. Perk ids that Perk.Get cannot resolve are left out of
    /// the text.
    /// </summary>
    static string Describe(CharacterData character)
    {
        string text = character.name + "\nLevel " + character.level + "\n" + character.clan + ", " + character.religion;
        if (character.wounds > 0)
        {
            text += "\nWounds: " + character.wounds;
        }
        for (int i = 0; i < character.perks.Count; i++)
        {
            Perk perk = Perk.Get(character.perks[i]);
            if (perk != null)
            {
                text += "\n" + perk.name;
            }
        }
        return text;
    }
}

/*
 * Init gathers the listed perks that exist, whose tier the character's Tier reaches and that the
 * character lacks. It then draws up to offerCount of them at random, without repeats. Draw lists
 * the offers; a pick makes LevelUp raise the level, add the perk, keep the player's highest level
 * record and hand back to AdventureManager. When nothing is left to offer, a Continue button
 * levels up without a perk.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shown when the experience allows a new level: the character rises one level and takes one of
/// up to three perks it does not have yet, of a tier its level allows (CharacterData.Tier).
/// </summary>
public class LevelupScreen
{
    /// <summary>
    /// The most offers shown; fewer appear when fewer candidates qualify.
    /// </summary>
    public const int offerCount = 3;

    /// <summary>
    /// The perks a level-up can give.
    /// </summary>
    static readonly string[] levelUpPerks = {
        "quick_feet", "thick_skin", "heavy_hand", "shield_wall", "shield_breaker", "deep_lungs", "second_wind",
        "fresh_fury", "battle_trance", "giant_slayer", "spear_dancer", "sword_breaker", "bully", "duelist",
        "patient", "tough", "famous", "death_wish"
    };

    List<Perk> offers = new List<Perk>();
    bool isInitialized;

    public void Init()
    {
        isInitialized = true;
        CharacterData character = Player.GetCharacterData();
        List<Perk> candidates = new List<Perk>();
        for (int i = 0; i < levelUpPerks.Length; i++)
        {
            Perk perk = Perk.Get(levelUpPerks[i]);
            if (perk != null && perk.tier <= character.Tier && !character.perks.Contains(perk.id))
            {
                candidates.Add(perk);
            }
        }
        offers.Clear();
        // Each pick is removed from candidates, so nothing is offered twice. Five candidates give
        // three random offers; two candidates give both.
        while (offers.Count < offerCount && candidates.Count > 0)
        {
            // Unity's integer Random.Range excludes its upper bound, so pick always falls between
            // 0 and Count - 1.
            int pick = Random.Range(0, candidates.Count);
            offers.Add(candidates[pick]);
            candidates.RemoveAt(pick);
        }
    }

    /// <summary>
    /// A screen made anew after Init (AdventureManager.Start when resuming a save) picks its
    /// offers on the first draw.
    /// </summary>
    public void Draw()
    {
        if (!isInitialized)
        {
            Init();
        }
        AdventureManager.Instance.DrawBackground();
        CharacterData character = Player.GetCharacterData();

        GUI.Label(new Rect(0, 0, Screen.width, Screen.height * 0.1f), "Level up!", "title");
        // The level shown is one above the current one because the level only rises in LevelUp.
        string text = character.name + " reaches level " + (character.level + 1) + ".";
        if (offers.Count > 0)
        {
            text += " Choose a new perk.";
        }
        GUI.Label(new Rect(Screen.width * 0.05f, Screen.height * 0.12f, Screen.width * 0.9f, Screen.height * 0.1f), text, "adventureText");

        float y = Screen.height * 0.25f;
        for (int i = 0; i < offers.Count; i++)
        {
            // The text starts 0.75 screen height to the right, just past the 0.72-wide button
            // beside it.
            GUI.Label(new Rect(Screen.width * 0.05f + Screen.height * 0.75f, y, Screen.width * 0.9f - Screen.height * 0.75f, Screen.height * 0.15f), Perk.GetEffectText(offers[i], Perk.EffectTextFormat.Full) + "\n" + offers[i].description, "adventureText");
            if (GUI.Button(new Rect(Screen.width * 0.05f, y, Screen.height * 0.72f, Screen.height * 0.09f), offers[i].name, "btn_8x1"))
            {
                LevelUp(offers[i]);
                // Stops this frame's drawing once a perk is taken, so no other offer or Continue
                // is handled in the same frame.
                return;
            }
            y += Screen.height * 0.16f;
        }
        // Continue exists only when there are no offers, which is the one way to level up without
        // a perk.
        if (offers.Count == 0 && GUI.Button(new Rect(Screen.width * 0.05f, y, Screen.height * 0.72f, Screen.height * 0.09f), "Continue", "btn_8x1"))
        {
            LevelUp(null);
        }
    }

    void LevelUp(Perk perk)
    {
        SoundManager.PlaySound(SoundManager.SoundEffect.ClickBig);
        CharacterData character = Player.GetCharacterData();
        character.level++;
        if (perk != null)
        {
            character.AddPerk(perk.id);
        }
        // The record only ever rises, never falls.
        if (character.level > Player.Instance.totalStats.maxLevel)
        {
            Player.Instance.totalStats.maxLevel = character.level;
        }
        AdventureManager.Instance.ContinueAfterLevelUp();
    }
}

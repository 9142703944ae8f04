using UnityEngine;
using System;

/// <summary>
/// The part of the character menu that tells about the perk last picked from the list.
/// DetailsPanelUpdated is raised whenever it shows another one, so layouts can refit.
/// </summary>
public class CharacterMenuDetailsPanel
{
    public static event Action DetailsPanelUpdated;

    Perk perk;

    public void Show(Perk perk)
    {
        this.perk = perk;
        if (DetailsPanelUpdated != null)
        {
            DetailsPanelUpdated();
        }
    }

    public void Draw(Rect rect)
    {
        if (perk == null)
        {
            GUI.Label(rect, "Tap a perk to read about it.", "adventureText");
            return;
        }
        string effect = Perk.GetEffectText(perk, Perk.EffectTextFormat.Full);
        GUI.Label(rect, perk.name + "\n" + (effect != string.Empty ? effect + "\n" : string.Empty) + perk.description, "adventureText");
    }
}

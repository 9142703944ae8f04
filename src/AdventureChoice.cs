using UnityEngine;

/// <summary>
/// One choice on an adventure screen. A fight applies its first part (the cost and the choice
/// itself) before the combat and its second part (the rewards) after a won fight; any other choice
/// applies both at once.
/// </summary>
public class AdventureChoice
{
    public int id;
    public string text;
    public int nextScreenId;
    public bool isFight;
    public int characterId;
    public int costMoney;
    public int money;
    public int glory;
    public string memory;
    public Adventure.Tag[] tags = new Adventure.Tag[0];
    /// <summary>
    /// Multiplies the glory of the fight this choice starts (Combat.GetTotalCombatGlory).
    /// </summary>
    public float gloryCombat = 1f;
    /// <summary>
    /// A death in this choice's fight counts as a glorious death.
    /// </summary>
    public bool isGlorious;

    public string requiredMemory;
    public Adventure.Tag requiredTag = Adventure.Tag.None;
    public string requiredPerk;

    /// <summary>
    /// A choice whose requirements are unmet is not shown at all.
    /// </summary>
    public bool RequirementsMet()
    {
        if (!string.IsNullOrEmpty(requiredMemory) && !Player.HasMemory(requiredMemory))
        {
            return false;
        }
        if (requiredTag != Adventure.Tag.None && !Player.HasTag(requiredTag))
        {
            return false;
        }
        if (!string.IsNullOrEmpty(requiredPerk) && !Player.HasPerk(requiredPerk))
        {
            return false;
        }
        return true;
    }

    public bool CanAfford()
    {
        return costMoney <= 0 || Player.HasMoney(costMoney);
    }

    public void Apply()
    {
        ApplyPartOne();
        ApplyPartTwo();
    }

    /// <summary>
    /// Pays the cost and records the choice.
    /// </summary>
    public void ApplyPartOne()
    {
        if (costMoney > 0)
        {
            PlayerController.Instance.PaySilver(costMoney);
        }
        PlayerController.Instance.AddChoice(id);
    }

    /// <summary>
    /// Gives the rewards: silver and glory with the perks' factors, the memory and the tags.
    /// </summary>
    public void ApplyPartTwo()
    {
        PlayerController.Instance.AddMoney(money, true);
        PlayerController.Instance.AddGlory(glory, true);
        PlayerController.Instance.AddMemory(memory);
        for (int i = 0; i < tags.Length; i++)
        {
            PlayerController.Instance.AddTag(tags[i]);
        }
    }
}

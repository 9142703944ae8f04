/// <summary>
/// Describes one selectable skin for a character model and whether the current player may use it. A
/// skin applies only when the player's character model matches its model. A Perk requirement makes
/// it free if the character has the named perk, while EpicPoints and Money requirements make it
/// purchasable once epic points or career money reach the amount.
/// </summary>
public class CharacterSkin
{
	public string id = string.Empty;
	public string model = string.Empty;
	public string name = string.Empty;
	public string description = string.Empty;
	
	public CharacterSkin(string id, string model, string name, string description, RequirementType requirementType, int requirementAmount, string requirementId)
	{
		this.id = id;
		this.model = model;
		this.name = name;
		this.requirementType = requirementType;
		this.requirementAmount = requirementAmount;
		this.requirementId = requirementId;
		this.description = description;
	}
	
	public RequirementType requirementType = RequirementType.None;
	public int requirementAmount = 0;
	public string requirementId = string.Empty;
	
	public enum RequirementType
	{
		None, EpicPoints, Money, Perk, Unallowed
	}

	/// <summary>
	/// None and Unallowed requirements give false here and in IsAvailableToPurchase.
	/// </summary>
	public bool IsAvailableFree()
	{
		if (Player.GetCharacterData().model != this.model)
		{
			return false;
		}
		if (this.requirementType == RequirementType.Perk)
		{
			return Player.GetCharacterData().perks.Contains(this.requirementId);
		}
		return false;
	}

	public bool IsAvailableToPurchase()
	{
		if (Player.GetCharacterData().model != this.model)
		{
			return false;
		}
		if (this.requirementType == RequirementType.EpicPoints)
		{
			return Player.GetPlayerData().epicPoints >= this.requirementAmount;
		}
		else if (this.requirementType == RequirementType.Money)
		{
			return Player.GetCareerData().money >= this.requirementAmount;
		}
		return false;
	}

	public UnityEngine.Material GetMaterial()
	{
		// Loads the Material at "Materials/" plus the skin id from Resources, giving null if no
		// Material exists there.
		return UnityEngine.Resources.Load("Materials/" + this.id) as UnityEngine.Material;
	}
}

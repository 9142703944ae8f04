/*
 * Draws one warrior's stamina as three layered bars, normal, tired and exhausted, plus a status
 * label. On each warrior init event it picks player one or two from Combat and, if that warrior
 * was the one initialised, scales the bars' width to its base stamina. Each frame it then picks
 * which bars to show from the warrior's tired and exhausted states and fills them from local
 * thresholds at 50% and 20% of base stamina.
 */
using UnityEngine;
using UnityEngine.UI;

public class StaminaDisplay : MonoBehaviour {
	[SerializeField] private bool isPlayerOne = false;
	[SerializeField] private Image barNormal = null;
	[SerializeField] private Image barTired = null;
	[SerializeField] private Image barExhausted = null;
	[SerializeField] private GameObject statusTextObject;
    [SerializeField] private Text statusTextLabel;
	/// <summary>
	/// This stays null until a matching init event arrives, and until then Update keeps every bar
	/// hidden.
	/// </summary>
	private Warrior _warrior;
	
	private const float minWidth = 20f;
	private const float maxWidth = 180f;
	private const float staminaAtMinWidth = 14;
	private const float staminaAtMaxWidth = 40;
	
    private void OnEnable() {
		Warrior.OnWarriorInit += Warrior_OnWarriorInit;
	}

	private void OnDisable() {
		Warrior.OnWarriorInit -= Warrior_OnWarriorInit;
	}
	
	private void Warrior_OnWarriorInit(Warrior warrior) {
		if (!Combat.Instance) {
			return;
		}
		if (isPlayerOne) {
			_warrior = Combat.Instance.warriorOne;
		} else {			
			_warrior = Combat.Instance.warriorTwo;
		}
		
		// Init events for the other warrior are ignored, so each display sizes itself only for its
		// own side.
		if (warrior != _warrior || _warrior == null) {
			return;
		}
		
		SetSize();
		
	}
	
	private void SetSize() {
		// e.g. base stamina 27 gives 0.5, so 20 + 0.5 * 160 is 100 wide.
		float percentComplete = (_warrior.combatData.baseStamina - staminaAtMinWidth) / (staminaAtMaxWidth - staminaAtMinWidth);
		// Base stamina below 14 keeps the bar at 20 wide and above 40 caps it at 180.
		float width = Mathf.Clamp(minWidth + percentComplete * (maxWidth - minWidth), minWidth, maxWidth);
		Vector2 size = barNormal.rectTransform.sizeDelta;
		size.x = width;
		barNormal.rectTransform.sizeDelta = size;
		
		size = barTired.rectTransform.sizeDelta;
		size.x = width;
		barTired.rectTransform.sizeDelta = size;
		
		size = barExhausted.rectTransform.sizeDelta;
		size.x = width;
		barExhausted.rectTransform.sizeDelta = size;
	}
	
	private void Update() {

		if (_warrior && _warrior.IsAlive) {
			// With base stamina 40, tired is 20 and exhausted is 8; the state flags come from the
			// warrior, and these values only scale the fills.
			float tired = _warrior.combatData.baseStamina * 0.5f;
			float exhausted = _warrior.combatData.baseStamina * 0.2f;

			if (_warrior.IsExhausted) {
				barExhausted.enabled = true;
				barTired.enabled = false;
				barNormal.enabled = false;
				// With exhausted at 8, stamina 4 fills half of the exhausted bar.
				barExhausted.fillAmount = _warrior.combatData.stamina /exhausted;
                statusTextObject.SetActive(true);
                statusTextLabel.text = "Exhausted";
                statusTextLabel.color = Color.red;
			}  else if (_warrior.IsTired) {
				barExhausted.enabled = true;
				barTired.enabled = true;
				barNormal.enabled = false;
				barExhausted.fillAmount = 1;
				// Stamina 14 fills (14 - 8) / (20 - 8) = 0.5 of the tired bar.
				barTired.fillAmount = (_warrior.combatData.stamina - exhausted)/(tired - exhausted);
                statusTextObject.SetActive(true);
                statusTextLabel.text = "Tired";
                statusTextLabel.color = Color.black;
				
			} else {
				barExhausted.enabled = true;
				barTired.enabled = true;
				barNormal.enabled = true;
				barExhausted.fillAmount = 1f;
				barTired.fillAmount = 1f;
				// Stamina 30 fills (30 - 20) / (40 - 20) = 0.5 of the normal bar.
				barNormal.fillAmount = (_warrior.combatData.stamina - tired)/(_warrior.combatData.baseStamina - tired);

                statusTextObject.SetActive(false);
			}
			
		}  else {
			// A dead warrior, or none found yet, hides all three bars and the status label.
			barExhausted.enabled = false;
			barTired.enabled = false;
			barNormal.enabled = false;
            statusTextObject.SetActive(false); 
		}
	}
}

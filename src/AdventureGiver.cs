using UnityEngine;

/// <summary>
/// A giver of adventures at home: the object needs a collider tagged "AdventureSource", which the
/// character walks to (PlayerController.HandleTouch, AdventureList) and then sends
/// OnPlayerActivate. giverId is the slot the adventure data names in "giver".
/// </summary>
public class AdventureGiver : MonoBehaviour
{
    public int giverId;

    void OnEnable()
    {
        AdventureFactory.entryPointSlots[giverId] = transform;
    }

    void OnDisable()
    {
        if (AdventureFactory.entryPointSlots.ContainsKey(giverId) && AdventureFactory.entryPointSlots[giverId] == transform)
        {
            AdventureFactory.entryPointSlots.Remove(giverId);
        }
    }

    /// <summary>
    /// Starts the adventure this giver offers now; a giver with none does nothing.
    /// </summary>
    void OnPlayerActivate()
    {
        if (giverId < AdventureFactory.availableAdventures.Count && AdventureFactory.availableAdventures[giverId] != null)
        {
            Adventure adventure = AdventureFactory.availableAdventures[giverId];
            AdventureManager.Instance.StartAdventure(adventure.id, AdventureFactory.GetScreen(adventure.startScreenId, adventure.id));
        }
    }
}

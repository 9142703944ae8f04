/*
 * Draws an "Adventures" button at the top centre of the screen that opens a list of destinations,
 * using immediate-mode GUI; picking an entry points a direction indicator at the target and sends
 * the character walking there. Init rebuilds the list on each home load from a customization entry
 * plus the available adventures. Update keeps a healing entry at the top while the character is
 * wounded, and closes the list on clicks outside it. OnGUI and IsMouseOver compute the same
 * rectangles, so the two must be changed together.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdventureList : MonoBehaviour {
	/// <summary>
	/// Pairs a label with a transform that is used as the indicator target, the walk destination
	/// and the place to look for a collider.
	/// </summary>
	class ListEntry
	{
		public string name;
		public Transform position;
		
		public ListEntry(string name, Transform position)
		{
			this.name = name;
			this.position = position;
		}
	}
	
	public string buttonStyle = "button8x1white";
	public string buttonStyleHL = "button8x1white";
	
	/// <summary>
	/// Stays null until the first home load runs Init.
	/// </summary>
	List<ListEntry> entries;
	
	public static AdventureList Instance { get; set; }
	
	public Transform customizationEntry;
	public DirectionIndicator indicator;
	
	public bool isOpen;
	
	/// <summary>
	/// Holds the inserted healing entry so that it can be removed by reference and is not inserted
	/// a second time.
	/// </summary>
	ListEntry saunaEntry = null;
	
	void OnEnable()
	{
		Instance = this;
		// The list is rebuilt only while this component is enabled, because it unsubscribes in
		// OnDisable.
		Home.OnLoadHome += this.Init;
	}
	
	void OnDisable()
	{
		Instance = null;
		Home.OnLoadHome -= this.Init;
	}
	
	void Init()
	{
		// Rebuilt on every home load, which drops any sauna entry; saunaEntry is cleared with it,
		// so Update adds it again while wounds remain.
		if (entries == null) entries = new List<ListEntry>();
		else entries.Clear();
		saunaEntry = null;
		
		// first entry is customization of character
		entries.Add (new ListEntry("Customize Character", customizationEntry));
		// Null adventure slots are skipped, and each entry's position is looked up in
		// entryPointSlots by the adventure's giverId.
		for (int i = 0; i < AdventureFactory.availableAdventures.Count; i++)
        {
            if (AdventureFactory.availableAdventures[i] != null)
            {
                entries.Add(new ListEntry(AdventureFactory.availableAdventures[i].adventureName, AdventureFactory.entryPointSlots[AdventureFactory.availableAdventures[i].giverId]));
            }
        }

		if (Debug.isDebugBuild) Debug.Log("AdventureList loaded with "+entries.Count+" entries");
	}
	
	void Update()
	{
		if (saunaEntry == null && Player.GetCharacterData().wounds > 0)
		{
			if (HealingScreen.Instance == null)
			{
				if (Debug.isDebugBuild) Debug.LogWarning("Sauna not found!");
			}
			else
			{
				saunaEntry = new ListEntry("Sauna (Heal)", HealingScreen.Instance.transform);
				// Inserting at index 0 draws the entry as the first row under the button and moves
				// every other row down by one.
				entries.Insert(0, saunaEntry);
			}
		}
		else if (saunaEntry != null && Player.GetCharacterData().wounds <= 0)
		{
			entries.Remove(saunaEntry);
			saunaEntry = null;
		}

        if (isOpen && Input.GetMouseButtonUp(0) && !IsMouseOver())
		{
			// delay so that a click on a button doesn't close the list first
            Invoke("Close", 0.05f);
        }
	}

	void OnGUI()
	{
		// return if mini map is off
		if (!ScreenManager.RenderOnGUI) return;
		
		// The list is drawn only in Play state, when the game is not paused, no adventure is
		// running and nothing is loading.
		if (!Game.IsPaused && Game.Instance.State == Gamestate.Play && 
			!AdventureManager.Instance.enabled &&
			!LoadingScreen.loading)
		{
			useGUILayout = false;
			
			ScreenManager.SetGUISkin();
			
			// show menu button
            if (GUI.Button(new Rect(Screen.width * 0.5f - Screen.height * 0.25f, 0, Screen.height * 0.5f, Screen.height * 0.0625f), "Adventures", buttonStyleHL))
				isOpen = !isOpen;

            if (isOpen)
			{
				// actual list
				for (int i = 0; i < entries.Count; i++)
				{
					// Rows are one sixteenth of the screen height tall and half the height wide.
					// On an 800-pixel-tall screen they are 400 wide and 50 high, and entry 2 sits
					// at y 150.
					if (GUI.Button(new Rect(Screen.width * 0.5f - Screen.height * 0.25f, Screen.height*0.0625f*(i+1), Screen.height * 0.5f, Screen.height * 0.0625f), entries[i].name, buttonStyle))
					{
						if (Debug.isDebugBuild) Debug.Log("AdventureList entry "+entries[i].name+" at "+entries[i].position);
						indicator.MoveTo (Player.Instance.controller.character.transform.position + Vector3.up * 2f,
							entries[i].position);
						// delay so that you can click again
						Invoke("Close", 0.05f);

						// The collider is taken from the entry's transform first and then from its
						// children; the character walks only if one of them has a collider.
						PlayerController.Instance.character.targetCollider = entries[i].position.GetComponent<Collider>();
						if (PlayerController.Instance.character.targetCollider == null)
						{
							if (Debug.isDebugBuild) Debug.Log("No collider in "+entries[i].name);
							PlayerController.Instance.character.targetCollider = entries[i].position.GetComponentInChildren<Collider>();
						
							if (PlayerController.Instance.character.targetCollider == null && Debug.isDebugBuild)
								Debug.Log("No collider in "+entries[i].name);
						}
						
						if (PlayerController.Instance.character.targetCollider != null)
							PlayerController.Instance.character.MoveTo(entries[i].position.position,false);
					}
				}
			}
		}
	}

	public bool IsMouseOver()
	{
		// Returns false before the first Init, outside Play state or while paused.
		if (entries == null || Game.Instance.State != Gamestate.Play || Game.IsPaused)
			return false;
		
		Rect mouseRect = new Rect();
		
		// When the list is closed, the area is only the button. When it is open, it grows by one
		// row per entry: 3 entries on an 800-pixel-tall screen give a height of 200.
		if (!isOpen)
			mouseRect = new Rect(Screen.width * 0.5f - Screen.height * 0.25f, 0, Screen.height * 0.5f, Screen.height * 0.0625f);
		else mouseRect = new Rect(Screen.width * 0.5f - Screen.height * 0.25f, 0, Screen.height * 0.5f, Screen.height * 0.0625f*(entries.Count+1));
		
		// Input.mousePosition counts y from the bottom, but GUI rectangles count it from the top,
		// so y is flipped.
		return mouseRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
	}

	/// <summary>
	/// Called by name through Invoke, so renaming this method breaks the delayed closes.
	/// </summary>
	public void Close()
	{
		isOpen = false;
	}
}

/*
 * Connects scene loading and player input to the spawned player character and to the career,
 * character and player data. Awake publishes the instance, and OnEnable subscribes OnEnterHome and
 * OnEnterCombat to the static Home and Combat load events. Each handler asks CharacterFactory for
 * a character, places it, and sets up the camera and the Warrior and CharacterMover components for
 * that mode. HandleTouch reads per-frame button state and adds Time.deltaTime, so its caller has
 * to run it every frame. The remaining public methods add or take glory, experience, silver, epic
 * points, equipment and story records on the data objects.
 */
using UnityEngine;
using System;

public class PlayerController : MonoBehaviour {

    /// <summary>
    /// Raised at the end of OnEnterCombat, and only when a combat character was found and set up;
    /// entering Home does not raise it.
    /// </summary>
    public static event Action OnInitialized;

    /// <summary>
    /// Set in Awake, so the most recently awakened instance wins; Region.LoadRegion reads its
    /// character to save the player's position.
    /// </summary>
    public static PlayerController Instance { get; private set; }

    /// <summary>
    /// The mover of the currently spawned character, replaced on each scene entry; it is enabled at
    /// Home and disabled in combat.
    /// </summary>
    public CharacterMover character;
    /// <summary>
    /// The Warrior on the same spawned object; it is enabled in combat and disabled at Home with
    /// its hit box off.
    /// </summary>
    public Warrior combatController;
    public CameraController cameraController;
    public ParticleSystem cursorParticles;
    public GUISkin charInfoSkin;

    /// <summary>
    /// Created in Start when nothing was assigned, so once Start has run the career methods below
    /// have an object to write to.
    /// </summary>
    public CareerData careerData;
    /// <summary>
    /// Passed to CharacterFactory to build the character, then handed to the spawned Warrior.
    /// </summary>
    public CharacterData characterData;

    /// <summary>
    /// Static, so every PlayerController shares it: while it is set, Register(true) from any
    /// instance does nothing, which keeps the static Home and Combat events from getting a second
    /// subscription.
    /// </summary>
    private static bool hasRegistered = false;

    /// <summary>
    /// Reused by HandleTouch for the pointer ray and its hit, so between calls both hold the values
    /// of the last raycast.
    /// </summary>
    private Ray ray;
    private RaycastHit hit;

    /// <summary>
    /// Seconds the pointer must be held before a move becomes a run. holdTimer counts up while the
    /// button is down and is reset on each press and release.
    /// </summary>
    private const float holdRunThreshold = 1f;
    private float holdTimer;

    /// <summary>
    /// Scales cursor particle bursts by frame time: with 4 and a 0.016 s frame, 4 × 0.016 = 0.064
    /// rounds up to 1 particle. A burst is therefore one particle per frame unless a frame lasts
    /// longer than 1/cursorEmission seconds, here 0.25 s.
    /// </summary>
    public float cursorEmission = 4;

    void Start()
    {
        if (careerData == null)
        {
            careerData = new CareerData();
        }
    }

    /// <summary>
    /// Writes to the Unity console only in development builds, so release builds skip these
    /// messages.
    /// </summary>
    void Log(string text)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log(text);
        }
    }

    /// <summary>
    /// Attaches or detaches this instance's home and combat handlers. Asking for the state already
    /// recorded in hasRegistered is a no-op, so repeated enables or disables change nothing.
    /// </summary>
    private void Register(bool doRegister)
    {
        if (doRegister && !hasRegistered)
        {
            Home.OnLoadHome += OnEnterHome;
            Combat.OnLoadCombat += OnEnterCombat;
            hasRegistered = true;
            Log("Registered");
        }
        else if (!doRegister && hasRegistered)
        {
            Home.OnLoadHome -= OnEnterHome;
            Combat.OnLoadCombat -= OnEnterCombat;
            hasRegistered = false;
            Log("Deregistered");
        }
    }

    private void Awake()
    {
        // Links the Player to this controller only if Player.Instance already exists when Awake
        // runs; otherwise no link is made here.
        Instance = this;

        if (Player.Instance)
        {
            Player.Instance.controller = this;
        }
    }

    private void OnEnable()
    {
        if (!hasRegistered)
        {
            Register(true);
        }
    }

    void OnDisable()
    {
        if (hasRegistered)
        {
            Register(false);
        }
    }

    /// <summary>
    /// Fills characterData with a fixed level 1 character for the combat prototype scene. The perk
    /// cap is level + 3 = 4. Starting from no perks, both guarded adds run and honor_code is then
    /// added regardless, giving three perks. A character already holding four perks gets only
    /// honor_code.
    /// </summary>
    void SetTestData()
    {
        if (characterData == null)
        {
            characterData = new CharacterData();
        }
        
        characterData.level = 1;

        if (characterData.perks.Count < characterData.level + 3)
            characterData.AddPerk("clanless");

        if (characterData.perks.Count < characterData.level + 3)
            characterData.AddPerk("christian");

        characterData.AddPerk("honor_code");
        
        characterData.equipment.Add("sword_basic");

        characterData.AutoSelectEquipment();

        characterData.name = "Nil the Test-Player";
    }

    /// <summary>
    /// Spawns the home character and sets it up for walking: mover on, Warrior and its hit box off,
    /// camera following it.
    /// </summary>
    private void OnEnterHome()
    {
        GameObject go = CharacterFactory.Instance.GetHomeCharacter(characterData);

        character = go.GetComponent<CharacterMover>();

        combatController = go.GetComponent<Warrior>();
        
        // Adds the offset stored for the current region to the spawn point. Region.LoadRegion
        // saves that offset as character position minus spawn position, so the player reappears
        // where they left this region.
        go.transform.position = Home.Instance.playerSpawnPos.position + Player.GetCareerData().GetRegionPosition(Region.current);
        
        go.transform.rotation = Home.Instance.playerSpawnPos.rotation;
        
        combatController.hitBox.enabled = false;

        cameraController = Camera.main.GetComponent<CameraController>();

        if (Camera.main.GetComponent<CameraFollowCharacter>())
        {
            Camera.main.GetComponent<CameraFollowCharacter>().target = character.transform;
        }

        character.enabled = true;
        combatController.enabled = false;

        combatController.characterData = characterData;

        // The delayed call below is found by name through Invoke, so renaming InitHomeDelayed
        // breaks it without a compile error.
        combatController.InitEquipment(true);

        // slight delay between creating character and spawning a shield
        Invoke("InitHomeDelayed", 0.1f);
    }

    /// <summary>
    /// Runs 0.1 s after OnEnterHome, through Invoke.
    /// </summary>
    public void InitHomeDelayed()
    {
        SetHomeShield();
    }

    /// <summary>
    /// Looks up an active scene object named ShieldRestPos. When it exists, the Warrior's shield is
    /// shown and moved onto it; when it is absent, the shield is hidden. Nothing happens in either
    /// case if there is no Warrior or no shield.
    /// </summary>
    public void SetHomeShield()
    {
        GameObject shieldPos = GameObject.Find("ShieldRestPos");
        if (shieldPos)
        {
            if (combatController && combatController.shield)
            {
                combatController.shield.gameObject.SetActive(true);
                combatController.shield.transform.position = shieldPos.transform.position;
                combatController.shield.transform.rotation = shieldPos.transform.rotation;
            }
        }
        else
        {
            if (combatController && combatController.shield)
            {
                combatController.shield.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Spawns the player's fighter at the first player slot, hands it to Combat as warriorOne, and
    /// subscribes Combat to its death.
    /// </summary>
    private void OnEnterCombat()
    {
        Log("Player entering combat");
        
        // Only the prototype scene fills characterData with test data; other combat scenes use
        // whatever data is already set.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "CombatProto")
        {
            SetTestData();
        }

        GameObject go = CharacterFactory.Instance.GetCombatCharacter(characterData);

        // Without a character the method stops before touching the camera or Combat, and
        // OnInitialized is not raised.
        if (go == null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("No character found for player!");
            }
            return;
        }

        character = go.GetComponent<CharacterMover>();

        combatController = go.GetComponent<Warrior>();
        go.transform.position = Combat.Instance.playerOnePos.position;
        go.transform.rotation = Combat.Instance.playerOnePos.rotation;

        cameraController = Camera.main.GetComponent<CameraController>();

        if (Camera.main.GetComponent<CameraFollowCharacter>())
        {
            Camera.main.GetComponent<CameraFollowCharacter>().target = character.transform;
        }

        character.enabled = false;
        combatController.enabled = true;
        Combat.Instance.warriorOne = combatController;
        combatController.OnWarriorDeath += Combat.Instance.OnWarriorDeath;

        // Makes idleBattle the default clip and registers it under its own name when the Animation
        // has no state by that name, so the argument-less Play() below has a state to play.
        combatController.GetComponent<Animation>().clip = combatController.idleBattle;
        if (combatController.GetComponent<Animation>()[combatController.GetComponent<Animation>().clip.name] == null)
        {
            combatController.GetComponent<Animation>().AddClip(combatController.GetComponent<Animation>().clip, combatController.GetComponent<Animation>().clip.name);
        }
        combatController.GetComponent<Animation>().Play();
        
        combatController.characterData = characterData;

        combatController.InitEquipment(false);

        if (OnInitialized != null)
        {
            OnInitialized();
        }
    }

    /// <summary>
    /// Handles the left button or touch for the current frame. Moves happen only when all of these
    /// hold: game state is Play, frame time is nonzero, the adventure manager is disabled, a camera
    /// controller and the Home scene exist, the pointer is not over the adventure list, the camera
    /// is in Overview, a raycast hits within 100 units, and the hit object is not on the GUI layer.
    /// </summary>
    public void HandleTouch()
    {
        // The camera controller is fetched again only at Home; in other scenes it stays as
        // OnEnterCombat left it.
        if (cameraController == null && Home.Instance != null)
        {
            cameraController = Camera.main.GetComponent<CameraController>();
        }

        // Each press starts a new hold, wherever the last one was released.
        if (Input.GetMouseButtonDown(0))
        {
            holdTimer = 0;
        }

        // A zero Time.deltaTime, as when time is paused, falls through to the else branch, as do
        // non-Play states and an enabled adventure manager.
        if (Game.Instance.State == Gamestate.Play && Time.deltaTime > 0 && !AdventureManager.Instance.enabled)
        {
            if (cameraController && Home.Instance != null)
            {
                if (AdventureList.Instance != null && AdventureList.Instance.IsMouseOver())
                {
                    return;
                }

                if (cameraController.mode == CameraController.Mode.Overview && Camera.main != null)
                {
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				    if (Physics.Raycast(ray, out hit, 100))
				    {
                        // Hits on GUI layer objects are ignored, so neither a release nor a hold
                        // moves the character through interface colliders.
                        if (hit.collider.gameObject.layer != LayerMask.NameToLayer("GUI"))
                        {
						    // On release, a tap on the character's own rigidbody does nothing. A
						    // tap on an AdventureSource selects it as the target, pulses it, and
						    // walks or runs there. Releases on anything else are not acted on. The
						    // hold timer is reset after any release that reaches this branch.
						    if (Input.GetMouseButtonUp (0) )
                                {
							    if ((hit.collider.attachedRigidbody
                                    && hit.collider.attachedRigidbody.gameObject == character.gameObject)
                                    ||
                                    (hit.collider.GetComponent<Rigidbody>()
                                    && hit.collider.GetComponent<Rigidbody>().gameObject == character.gameObject)
                                    )
                                {
                                    // Pressed on character. Ignore.
                                }
                                else
                                {
                                    if (hit.collider.tag == "AdventureSource")
                                    {
                                        // When the collider belongs to a rigidbody, the target is
                                        // that body's collider and the destination is its
                                        // transform position; otherwise the hit collider itself
                                        // and the hit point are used.
                                        if (hit.collider.attachedRigidbody != null)
                                        {
                                            character.targetCollider = hit.collider.attachedRigidbody.GetComponent<Collider>();
                                            hit.collider.attachedRigidbody.gameObject.SendMessage("Pulse", SendMessageOptions.DontRequireReceiver);

                                            // holdTimer grows only on held frames that pass every
                                            // guard and hit a collider. A 1.5 s hold that spends
                                            // part of its time over nothing can still end below
                                            // the 1 s threshold and walk.
                                            if (holdTimer > holdRunThreshold)
                                            {
                                                character.MoveTo(hit.collider.attachedRigidbody.transform.position, true);
                                            }
                                            else
                                            {
                                                character.MoveTo(hit.collider.attachedRigidbody.transform.position, false);
                                            }
                                        }
                                        else
                                        {
                                            character.targetCollider = hit.collider;
                                            hit.collider.gameObject.SendMessage("Pulse", SendMessageOptions.DontRequireReceiver);
                                            if (holdTimer > holdRunThreshold)
                                            {
                                                character.MoveTo(hit.point, true);
                                            }
                                            else
                                            {
                                                character.MoveTo(hit.point, false);
                                            }
                                        }

                                        cursorParticles.transform.position = hit.point;
                                        cursorParticles.Emit(Mathf.CeilToInt(cursorEmission * Time.deltaTime));


                                    }
                                    
                                }                                

                                holdTimer = 0;
                            } 
                            else if (Input.GetMouseButton(0))
                            {
                                // While the button stays down over a non-GUI collider, the
                                // character is sent to the hit point every frame. It switches to
                                // running once holdTimer passes holdRunThreshold, after about 61
                                // frames at 60 fps.
                                holdTimer += Time.deltaTime;

                                if (hit.collider.gameObject != character.gameObject)
                                {
                                    if (holdTimer > holdRunThreshold)
                                    {
                                        character.MoveTo(hit.point, true);
                                    }
                                    else
                                    {
                                        character.MoveTo(hit.point, false);
                                    }

                                    if (cursorParticles)
                                    {
                                        cursorParticles.transform.position = hit.point;
                                        cursorParticles.Emit(Mathf.CeilToInt(cursorEmission * Time.deltaTime));
                                    }
                                }
                                
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Outside the guarded play case, a release on the left half of the screen while zoomed
            // on the character unzooms it; at 1920 pixels wide, that is any release with x below
            // 960.
            if (cameraController && cameraController.mode == CameraController.Mode.CharacterZoom)
            {                
                
                if (Input.GetMouseButtonUp(0))
                {
                    if (Input.mousePosition.x < (Screen.width * 0.5f))
                    {                        
                        cameraController.UnZoom(); // Returning from cut-scene should be unzoom not cut
                    }
                }
            }            
        }
    }

    /// <summary>
    /// Scales glory by 1 plus the three values Perk.GetMaximumEffectStrength returns for AllGlory
    /// across perks, home upgrades and equipment perks, then rounds to the nearest int. For
    /// example, 20 glory with values 0.1, 0.15 and 0 gives 20 × 1.25 = 25. The scaled amount goes
    /// to career glory, the lifetime total, and, through AddExperience, experience.
    /// </summary>
    public void AddGlory(int amount, bool applyAllGloryModifiers)
    {   
        if (applyAllGloryModifiers)
        {
            // All Glory
            float modifier = 1;
            modifier += Perk.GetMaximumEffectStrength(Perk.EffectType.AllGlory, Player.GetCharacterData().perks);
            modifier += Perk.GetMaximumEffectStrength(Perk.EffectType.AllGlory, Player.GetCharacterData().homeUpgrades);
            modifier += Perk.GetMaximumEffectStrength(Perk.EffectType.AllGlory, Player.GetCharacterData().equipmentPerks);
            amount = Mathf.RoundToInt(amount * modifier);
        }

        // Give no glory, if negative or zero
        if (amount <= 0)
        {
            return;
        }

        careerData.AddGlory(amount);
        Player.Instance.totalStats.totalGlory += amount;
        AddExperience(amount);
    }

    /// <summary>
    /// Adds glory without any perk modifiers.
    /// </summary>
    public void AddGlory(int amount)
    {
        AddGlory(amount, false);
    }

    public void AddExperience(int amount)
    {
        // Give no experience, if negative or zero
        if (amount <= 0)
        {
            return;
        }
        careerData.experience += amount;
    }

    public void AddMoney(int amount)
    {
        AddMoney(amount, false);
    }

    /// <summary>
    /// The money factor is 1 plus the Money values from perks and home upgrades only, and the
    /// result is rounded: 10 silver with 0.5 and 0.2 gives 17. Results of zero or below, including
    /// any negative input, add nothing.
    /// </summary>
    public void AddMoney(int amount, bool applyFactors)
    {
        if (applyFactors)
        {
            float factor = 1;
            factor = 1 + Perk.GetMaximumEffectStrength(Perk.EffectType.Money, Player.GetCharacterData().perks);
            factor += Perk.GetMaximumEffectStrength(Perk.EffectType.Money, Player.GetCharacterData().homeUpgrades);
            amount = Mathf.RoundToInt(amount * factor);
        }
        if (amount > 0)
        {
            careerData.money += amount;
        }
    }

    /// <summary>
    /// Returns true and deducts when the career holds at least amount silver; otherwise it returns
    /// false and changes nothing. A negative amount is approved without any deduction. Unlike
    /// PayEpic, nothing is saved here.
    /// </summary>
    public bool PaySilver(int amount)
    {
        if (amount < 0)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("Trying to pay negative amount. Transaction approved, but no money deducted");
            }
            return true;
        }

        if (careerData.money >= amount)
        {
            careerData.money -= amount;
            SoundManager.PlaySound(SoundManager.SoundEffect.PayMoney);
            Player.Instance.totalStats.moneySpent += amount;
            return true;
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("Buying stuff with Silver player can't afford!");
            }
            return false;
        }
    }

    /// <summary>
    /// Uses the same approval rules as PaySilver, but checks the player-wide epic points in
    /// PlayerData rather than the career, and saves a successful payment at once through
    /// SaveManager.
    /// </summary>
    public bool PayEpic(int amount)
    {
        if (amount < 0)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("Trying to use negative amount of epic points. Transaction approved, but no points deducted");
            }
            return true;
        }

        if ((Player.GetPlayerData().epicPoints) >= amount)
        {
            Player.GetPlayerData().epicPoints -= amount;
            SoundManager.PlaySound(SoundManager.SoundEffect.PayEpic);
            Player.Instance.totalStats.epicPointsSpent += amount;
            // Save the epic points
            SaveManager.Instance.Save(false);
            return true;
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("Buying stuff with Epic Points player can't afford!");
            }
            return false;
        }
    }

    /// <summary>
    /// Negative amounts are refused; any other amount, zero included, is added and triggers a save.
    /// </summary>
    public void AddEpic(int amount)
    {
        if (amount < 0)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("Trying to add negative Epic Points!");
            }
            return;
        }

        Player.GetPlayerData().epicPoints += amount;
        // Save epic points
        SaveManager.Instance.Save(false);
    }

    /// <summary>
    /// Adds an equipment id once; a save happens only when the id was new.
    /// </summary>
    public void AddEquipment(string id)
    {
        if (!characterData.equipment.Contains(id))
        {
            characterData.equipment.Add(id);
            SaveManager.Instance.Save(false);
        }
    }

    /// <summary>
    /// Empty, null or whitespace-only memories are ignored. Achievements are reported only the
    /// first time a given memory is recorded, but the memory is added on every call.
    /// </summary>
    public void AddMemory(string memory)
    {
        if (memory != string.Empty && memory != null && memory.Trim().Length > 0)
        {

            // Check for all first time hunted achievements
            if (!careerData.memories.Contains(memory))
            {
                if (memory == "HUNTED_ANY")
                {
                    SocialManager.ReportAchievement(SocialManager.Achievement.Hunter, 100);
                }
                else if (memory == "HUNTED_BEAR")
                {
                    SocialManager.ReportAchievement(SocialManager.Achievement.HuntedBear, 100);
                }

            }
            
            careerData.memories.Add(memory);
        }
    }

    /// <summary>
    /// Tag None is never stored; other tags are added with no Contains check.
    /// </summary>
    public void AddTag(Adventure.Tag newTag)
    {
        if (newTag != Adventure.Tag.None)
        {
            careerData.tags.Add(newTag);
        }
    }

    /// <summary>
    /// Zero and negative ids are dropped; unlike AddAdventure, there is no Contains check here.
    /// </summary>
    public void AddChoice(int choiceId)
    {
        if (choiceId > 0)
        {
            Log("Added choice " + choiceId);
            careerData.choices.Add(choiceId);
        }
    }

    /// <summary>
    /// Stores each positive adventure id once. The log line is written in every build, unlike the
    /// Log helper.
    /// </summary>
    public void AddAdventure(int id)
    {
        Debug.Log("Add adventure " + id);
        if (id > 0 && !careerData.adventures.Contains(id))
        {
            careerData.adventures.Add(id);
        }
    }
}

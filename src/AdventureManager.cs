/*
 * Runs the text-adventure mode. It draws the current screen's text, image and choice buttons with
 * immediate-mode GUI, and turns a clicked choice into one of these: the next screen, a combat
 * preview, a level-up, aging or healing step, or a return home. It writes progress into the player
 * data so a session can resume. StartAdventure or LoadFromSave enter the flow, LoadScreen sets the
 * shown screen, and NextScreen routes screen-to-screen moves, checking level-up and sauna first.
 * AdventureState selects what OnGUI draws, and the component's enabled flag drives OnEnable and
 * OnDisable. Exits go through Exit or ExitImmediate into FinishExit, and scene changes go through
 * LoadLevel, which loads the named scene 0.1 s later.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using UnityEngine.SceneManagement;

public class AdventureManager : MonoBehaviour {

    /// <summary>
    /// Selects what OnGUI draws: Adventure draws the screen and its choices, and CombatPreview,
    /// Levelup and Aging hand drawing to their own screens; the other states draw nothing here but
    /// the character button.
    /// </summary>
    public enum State {Closed, Adventure, CombatPreview, Levelup, Aging, Healing};

    /// <summary>
    /// Raised from the AdventureState setter with the new state, only when the value actually
    /// changes; setting the same state again notifies no one.
    /// </summary>
    public static event Action<State> StateChanged;
    State adventureState;
    public State AdventureState
    {
        get { return adventureState; }
        set {
            if (value != adventureState) {
                adventureState = value;
                if (StateChanged != null) {
                    StateChanged(adventureState);
                }
            }
        }
    }

    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one other code reaches.
    /// </summary>
    public static AdventureManager Instance { get; private set; }

    public Texture background;
    public Texture previewImage;
    public Texture topOrnament;
    public Texture fightSymbol;
    public Texture whiteImage;
    public Texture2D screenOrnament;
    public Texture agingScreenImage;
    public Texture wealthBg;

    /// <summary>
    /// Scene name read by Load when the Invoke set up in LoadLevel fires; LoadLevel overwrites it
    /// before each load.
    /// </summary>
    string nextLevel = "arena";

    /// <summary>
    /// Screen being shown; it is null after returning home or Clear, and SaveState then records
    /// lastScreen as -10.
    /// </summary>
    public AdventureScreen currentScreen { get; private set; }
    /// <summary>
    /// Key into AdventureFactory.entryPoints for analytics and the entry point passed to every
    /// screen lookup; Clear sets it to -1.
    /// </summary>
    public int currentEntryPointId { get; private set; }
    /// <summary>
    /// Computed in LoadScreen from the image's wrap mode; the other rects are laid out in Init as
    /// fractions of the screen, and OnGUI resizes textRect and choicesRect every frame to fit the
    /// text.
    /// </summary>
    Rect imageRect;
    Rect titleRect;
    Rect textRect;
    Rect textBounds;
    Rect choicesRect;

    Vector3 campos;
    /// <summary>
    /// Scroll offset of the full-screen scroll view, updated each frame by
    /// ScreenManager.GetScrollPos.
    /// </summary>
    Vector2 scrollPosAdventure = Vector2.zero;

    /// <summary>
    /// Number of screens moved through since the adventure started. 0 means the player is still on
    /// the entry screen, the only case where the cancel button and Escape are offered. LoadFromSave
    /// rebuilds it only as 0 or 1.
    /// </summary>
    int pathCount;

    /// <summary>
    /// Alpha of these tints is set to 0 by LoadScreen and raised back to 1 by Update, fading the
    /// text and image in.
    /// </summary>
    Color mainTextTint = Color.white;
    Color imageTint = Color.white;

    public GUIStyle characterButtonStyle;

    AdventureChoice _lastChoice;
    /// <summary>
    /// Mirrors the choice id into the player data on every set, so a save holds the last choice;
    /// null is written as -10. The default choices write their negative ids, which SetLastChoice
    /// and LoadFromSave never look up because they require an id above 0.
    /// </summary>
    public AdventureChoice LastChoice { get { return _lastChoice; } private set {
            _lastChoice = value;
            if (value != null) {
                Player.GetPlayerData().lastChoice = _lastChoice.id;
            } else {
                Player.GetPlayerData().lastChoice = -10;
            }
        }
    }

    /// <summary>
    /// Shared placeholder choices built in Init with ids -2 for return home and -1 for cancel; each
    /// Init call replaces them with new instances.
    /// </summary>
    AdventureChoice defaultReturnHomeChoice;
    AdventureChoice defaultCancelChoice;

    /// <summary>
    /// Created in Init; StartLevelUp calls Init first if levelUpScreen is still null, as when it
    /// runs before Start.
    /// </summary>
    CombatPreview combatPreview;
    LevelupScreen levelUpScreen;

    /// <summary>
    /// Mouse position from the end of the previous OnGUI call, passed to GetScrollPos together with
    /// the current frame.
    /// </summary>
    Vector3 lastMousePos;

    /// <summary>
    /// Extra text appended under the screen text by OnGUI; SetMessage adds lines and ClearMessage
    /// empties it before moving on.
    /// </summary>
    string message;

    Texture screenBg;

    /// <summary>
    /// True between StartLoggingAdventure and EndLoggingAdventure, so each timed 'adventurescreen'
    /// event is begun and ended once.
    /// </summary>
    bool isLoggingStats = false;

    /// <summary>
    /// Set when NextScreen opens healing for a SAUNA choice. It stops the NextScreen pass that
    /// follows the sauna closing from opening healing again, and is cleared once that pass goes on
    /// to a screen or an exit.
    /// </summary>
    bool visitedSauna = false;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Init runs in Start, after every Awake, so the layout uses the screen size at that point;
        // LoadFromSave and StartLevelUp call it again.
        Init();
    }

    /// <summary>
    /// Writes to the Unity console only in development builds.
    /// </summary>
    void Log(string text)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log(text);
        }
    }

    /// <summary>
    /// Lays out the fixed rectangles as fractions of the current screen. At 1920x1080 the title is
    /// 1248x108, the text area starts at y 118.8 with width 1190.4, and the choices start at (38.4,
    /// 594). It also creates the default choices and the preview and level-up screens.
    /// </summary>
    void Init()
    {
        Log("AdventureManager initializing");
        titleRect = new Rect(0, 0, Screen.width * 0.65f, Screen.height * 0.1f);
        textBounds = new Rect(0, Screen.height * 0.11f, Screen.width * 0.62f, Screen.height * 0.24f);
        textRect = new Rect(Screen.width * 0.02f, textBounds.y, textBounds.width, textBounds.height);
        choicesRect = new Rect(Screen.width * 0.02f, Screen.height * 0.55f, Screen.width * 0.64f, Screen.height * 0.45f);

        defaultReturnHomeChoice = new AdventureChoice();
        defaultReturnHomeChoice.id = -2;
        defaultCancelChoice = new AdventureChoice();
        defaultCancelChoice.id = -1;

        combatPreview = new CombatPreview();
        levelUpScreen = new LevelupScreen();
    }

    /// <summary>
    /// Runs whenever the component or its object becomes enabled, including StartAdventure's
    /// enabled = true when it was off and the return from the character menu, so every step here
    /// repeats on each such enable. OnDisable unsubscribes the sauna handler again; unused assets
    /// are released and the world is hidden while the adventure covers the screen.
    /// </summary>
    void OnEnable()
    {
        Log("AdventureManager enabled");
        HealingScreen.OnSaunaOpen += OnSaunaOpen;
        StartLoggingAdventure();
        // This position is restored in FinishExit when the adventure closes.
        if (Camera.main) {
            campos = Camera.main.transform.position;
        }
        if (Game.Instance) {
            // FinishExit sets the state back to Play.
            Game.Instance.State = Gamestate.Uninteractive;
        }
        Resources.UnloadUnusedAssets();
        GC.Collect();
        ScreenManager.HideWorld();
    }

    /// <summary>
    /// The healing screen reports closing with false. If the adventure is waiting in Healing,
    /// NextScreen() resumes from LastChoice, and visitedSauna keeps the sauna from opening a second
    /// time.
    /// </summary>
    void OnSaunaOpen(bool isOpened)
    {
        if (!isOpened && AdventureState == State.Healing)
        {
            NextScreen();
        }
    }


    bool isOpenForStatPurposes = false;
    bool wasOpenForStatPurposes = false;
    /// <summary>
    /// Detects edges of the Adventure state. isOpenForStatPurposes follows whether the state is
    /// Adventure, and comparing it with last frame's wasOpenForStatPurposes starts the timed event
    /// on entering and ends it on leaving, for example when a combat preview opens. The guard flags
    /// in the logging methods return early on a repeated start or end.
    /// </summary>
    void Update()
    {
        if (AdventureState == State.Adventure && !wasOpenForStatPurposes)
        {
            isOpenForStatPurposes = true;
        }
        else if (AdventureState != State.Adventure && wasOpenForStatPurposes)
        {
            isOpenForStatPurposes = false;
        }

        if (isOpenForStatPurposes && !wasOpenForStatPurposes)
        {
            StartLoggingAdventure();
        }
        else if (!isOpenForStatPurposes && wasOpenForStatPurposes)
        {
            EndLoggingAdventure();
        }

        // Escape cancels only on the entry screen (pathCount 0) while OnGUI rendering is on,
        // matching the 'I'll think about it...' button.
        if (AdventureState == State.Adventure && pathCount == 0 && Input.GetKeyUp(KeyCode.Escape) && ScreenManager.RenderOnGUI) {
            ChooseCancel();
            
            
        }

        // Stored after both comparisons so the next frame compares against this frame's value.
        wasOpenForStatPurposes = isOpenForStatPurposes;
        // MoveTowards raises alpha by 6 per second for text and 4 for the image, so a fade from 0
        // takes about 0.17 s and 0.25 s.
        mainTextTint.a = Mathf.MoveTowards(mainTextTint.a, 1f, Time.deltaTime * 6f);
        imageTint.a = Mathf.MoveTowards(imageTint.a, 1f, Time.deltaTime * 4f);
        
        
    }

    /// <summary>
    /// Begins the timed 'adventurescreen' analytics event with the player's total glory and level;
    /// the final true marks it as timed, and EndLoggingAdventure closes it.
    /// </summary>
    void StartLoggingAdventure()
    {
        // The guard keeps a running event from being started again, as when Update sees the
        // first screen after OnEnable has started it.
        if(isLoggingStats)
        {
            return; //This can get called when we 'pause the game' to open any other screens (from clicking char portrait).  That's NOT the end of the adventure  :)
        }

        string eventName = "adventurescreen";
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("totalglory", Player.Instance.totalStats.totalGlory.ToString());
        parameters.Add("characterlevel", Player.GetCharacterData().level.ToString());

        GameStats.Log(eventName, parameters, true);
        isLoggingStats = true;
    }
    /// <summary>
    /// Closes the timed event under the same name with current values; Update and OnDisable both
    /// call it.
    /// </summary>
    void EndLoggingAdventure()
    {
        if(!isLoggingStats)
        {
            return; //Can get called when we get to funeral
        }

        string eventName = "adventurescreen";
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("totalglory", Player.Instance.totalStats.totalGlory.ToString());
        parameters.Add("characterlevel", Player.GetCharacterData().level.ToString());
        GameStats.EndTimedEvent(eventName, parameters);
        isLoggingStats = false;
    }
	
	/// <summary>
	/// Draws according to the state on each GUI event. It bails out when ScreenManager turns OnGUI
	/// rendering off, while loading, or while the store is open, so no adventure button can be
	/// pressed under those screens.
	/// </summary>
	void OnGUI () {

		if(!ScreenManager.RenderOnGUI){
			return;
		}

        if (LoadingScreen.loading || (Store.Instance != null && Store.Instance.isOpen)) {
			return;
		}

        ScreenManager.SetGUISkin();
        GUI.depth = 3;
        // Turning off useGUILayout skips the layout pass; everything here is placed with explicit
        // rects.
        useGUILayout = false;

        if (AdventureState == State.Adventure && enabled) {
            if (currentScreen != null) {

                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background);
                // Loads the image lazily when a screen has an image id but no texture, such as
                // after ReleaseImage.
                if (currentScreen.image == null && currentScreen.imageId != null && currentScreen.imageId != string.Empty)
                {
                    currentScreen.LoadImage();
                }
                if (currentScreen.image != null) {
                    GUI.color = imageTint;
                    GUI.DrawTexture(imageRect, currentScreen.image);
                    GUI.color = Color.white;
                }

                string txt = currentScreen.text;
                if (message != null) {
                    txt += "\n\n" + message;
                }

                // Text height is measured with the adventureText style every frame, so font scale
                // changes and added messages push the choices down; the choices start 0.1 screen
                // heights below the text.
                textRect.height = GUI.skin.GetStyle("adventureText").CalcHeight(new GUIContent(txt), textRect.width);

                choicesRect.y = textRect.y + textRect.height + Screen.height * 0.1f;

                float allHeight = currentScreen.choices.Count + 2; // 2 is roughly room need for "Return home" and "Cancel"
                choicesRect.height = Screen.height * 0.45f;
                if (pathCount == 0) {
                    allHeight += 1; // Make room for "Cancel" choice
                    choicesRect.height += Screen.height * 0.09f;
                }
                // Converts rows into pixels at 0.09 screen heights per row: 3 choices on the entry
                // screen give 3 + 2 + 1 = 6 rows, 0.54 of the screen height.
                allHeight = allHeight * Screen.height * 0.09f;
                // The scrollable height covers the text, the 0.1 gap and all choice rows.
                scrollPosAdventure = ScreenManager.GetScrollPos(scrollPosAdventure, new Rect(0, 0, Screen.width, Screen.height), lastMousePos, choicesRect.y + Screen.height * 0.1f + allHeight);

                // Font size buttons sit in the bottom-right corner, sized by screen height.
                if (GUI.Button(new Rect(Screen.width - Screen.height * 0.22f, Screen.height * 0.89f, Screen.height * 0.1f, Screen.height * 0.1f), "-")) {
                    ScreenManager.Instance.DecreaseFontScale();
                }
                if (GUI.Button(new Rect(Screen.width - Screen.height * 0.11f, Screen.height * 0.89f, Screen.height * 0.1f, Screen.height * 0.1f), "+")) {
                    ScreenManager.Instance.IncreaseFontScale();
                }

                GUI.BeginScrollView(new Rect(0, 0, Screen.width, Screen.height), scrollPosAdventure, new Rect(0, 0, textBounds.width, textRect.height + allHeight + Screen.height * 0.1f));
                
                GUI.Label(titleRect, currentScreen.title, "title");

                GUI.color = mainTextTint;
                GUI.Label(textRect, txt, "adventureText");
                GUI.color = Color.white;

                GUI.BeginGroup(choicesRect);
                // A screen without choices shows only Leave, which records the adventure, releases
                // the image and returns home. Every branch that returns after a click ends the
                // group and scroll view first so Begin and End calls stay paired.
                if (currentScreen.choices.Count == 0 && GUI.Button(new Rect(0, 0, Screen.height * 0.72f, Screen.height * 0.09f), "Leave", "btn_8x1")) {
                    string eventName = "choose_return";
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("adventureId", currentEntryPointId.ToString());
                    parameters.Add("adventureName", AdventureFactory.entryPoints[currentEntryPointId].adventureName);
                    parameters.Add("screen", currentScreen.title);
                    parameters.Add("level_player", Player.GetCharacterData().level.ToString());
                    GameStats.Log(eventName, parameters, false);

                    PlayerController.Instance.AddAdventure(currentEntryPointId);
                    SoundManager.PlaySound(SoundManager.SoundEffect.Click);
                    if (currentScreen != null) {
                        currentScreen.ReleaseImage();
                    }
                    ClearMessage();
                    ChooseReturnHome();
                    GUI.EndGroup();
                    GUI.EndScrollView();
                    return;
                }
                else if(currentScreen.choices == null){
                    if(GameVersion.ShouldDebug()){
                        Debug.LogError("NULL choices for " + currentScreen.title);
                    }
                    return;
                }else {
                    // choicesId counts only choices that pass RequirementsMet, so hidden choices
                    // leave no gap and the cancel button lands right after the last shown one.
                    int choicesId = 0;
                    foreach (AdventureChoice choice in currentScreen.choices) {
                        if (choice == null) {
                            return;
                        }
                        if (!choice.RequirementsMet()) {
                            continue;
                        }

                        // Fight choices get a symbol drawn just right of the button, which is 0.72
                        // screen heights wide.
                        if (choice.isFight) {
                            GUI.DrawTexture(new Rect(Screen.height * 0.72f, choicesId * Screen.height * 0.1f + Screen.height * 0.01f, Screen.height * 0.07f, Screen.height * 0.07f), fightSymbol);
                        }
                        if (GUI.Button(new Rect(0, choicesId * Screen.height * 0.1f, Screen.height * 0.72f, Screen.height * 0.09f), choice.text, "btn_8x1"))
                        {
                            // A click is taken only if the player can pay; otherwise 'Not enough
                            // $' is shown under the text and the screen stays.
                            if (choice.CanAfford())
                            {
                                string eventName = "choose_choice";
                                Dictionary<string, string> parameters = new Dictionary<string, string>();
                                parameters.Add("adventureId", currentEntryPointId.ToString());
                                parameters.Add("adventureName", AdventureFactory.entryPoints[currentEntryPointId].adventureName);
                                parameters.Add("choiceId", choice.id.ToString());
                                parameters.Add("choiceName", choice.text);
                                parameters.Add("price", choice.costMoney.ToString());
                                parameters.Add("screen", currentScreen.title);
                                parameters.Add("level_player", Player.GetCharacterData().level.ToString());
                                GameStats.Log(eventName, parameters, false);

                                ClearMessage();
                                SoundManager.PlaySound(SoundManager.SoundEffect.Click);
                                // LastChoice is set before branching so the level-up, healing,
                                // combat and resume paths can read its nextScreenId, memory and
                                // tags later.
                                LastChoice = choice;
                                if (currentScreen != null)
                                {
                                    currentScreen.ReleaseImage();
                                }
                                // Three outcomes: a fight sets the opponent and opens the preview
                                // without applying the choice yet, a positive nextScreenId applies
                                // it and advances, and anything else applies it and returns home.
                                if (choice.isFight)
                                {
                                    if (currentScreen.choices == null && GameVersion.ShouldDebug())
                                    {
                                        Debug.Log("NULL currentScreen.choices");
                                    }
                                    Combat.opponent = AdventureFactory.GetCharacter(choice.characterId);
                                    StartCombatPreview();
                                }
                                else if (choice.nextScreenId > 0)
                                {
                                    PlayerController.Instance.AddAdventure(currentEntryPointId);
                                    LastChoice.Apply();
                                    NextScreen(AdventureFactory.GetScreen(choice.nextScreenId, currentEntryPointId));
                                }
                                else
                                {
                                    ClearMessage();
                                    LastChoice.Apply();
                                    PlayerController.Instance.AddAdventure(currentEntryPointId);
                                    ChooseReturnHome();
                                }
                            }
                            else
                            {
                                string eventName = "choose_cantaford";
                                Dictionary<string, string> parameters = new Dictionary<string, string>();
                                parameters.Add("adventureId", currentEntryPointId.ToString());
                                parameters.Add("adventureName", AdventureFactory.entryPoints[currentEntryPointId].adventureName);
                                parameters.Add("choiceId", choice.id.ToString());
                                parameters.Add("choiceName", choice.text);
                                parameters.Add("price", choice.costMoney.ToString());
                                parameters.Add("screen", currentScreen.title);
                                parameters.Add("level_player", Player.GetCharacterData().level.ToString());
                                GameStats.Log(eventName, parameters, false);

                                SoundManager.PlaySound(SoundManager.SoundEffect.Break);
                                message = "Not enough $";
                            }
                            GUI.EndGroup();
                            GUI.EndScrollView();
                            return;
                        }
                        choicesId++;
                    }
                    // Return/cancel button
                    if (currentScreen != null && currentScreen.id == 122)
                    {
                        // On the screen with id 122, a 'Leave the tournament' button replaces the
                        // cancel button. It is placed by the total choice count rather than by
                        // choicesId, and it cancels on the entry screen or returns home otherwise.
                        if (GUI.Button(new Rect(0, currentScreen.choices.Count * Screen.height * 0.1f, Screen.height * 0.72f, Screen.height * 0.09f), "Leave the tournament", "btn_8x1"))
                        {
                            SoundManager.PlaySound(SoundManager.SoundEffect.Click);
                            if (pathCount == 0)
                            {
                                ChooseCancel();
                            }
                            else
                            {
                                string eventName = "choose_return";
                                Dictionary<string, string> parameters = new Dictionary<string, string>();
                                parameters.Add("adventureId", currentEntryPointId.ToString());
                                parameters.Add("adventureName", AdventureFactory.entryPoints[currentEntryPointId].adventureName);
                                parameters.Add("screen", currentScreen.title);
                                parameters.Add("level_player", Player.GetCharacterData().level.ToString());
                                GameStats.Log(eventName, parameters, false);

                                ChooseReturnHome();
                            }
                            GUI.EndGroup();
                            GUI.EndScrollView();
                            return;
                        }
                    }
                    else if (pathCount == 0 && GUI.Button(new Rect(0, choicesId * Screen.height * 0.1f, Screen.height * 0.72f, Screen.height * 0.09f), "I'll think about it...", "btn_8x1")) {
                        // Reached only on the entry screen, where pathCount is 0; cancelling
                        // applies the default cancel choice and leaves.
                        SoundManager.PlaySound(SoundManager.SoundEffect.Click);
                        ChooseCancel();
                        GUI.EndGroup();
                        GUI.EndScrollView();
                        return;
                    }
                }
            }
            // Closes the group and scroll view when the choice loop ends without a click.
            GUI.EndGroup();
            GUI.EndScrollView();
        }else if (AdventureState == State.CombatPreview) {
            // In these states the matching screen object draws itself; neither the background nor
            // the choices are drawn.
            combatPreview.Draw();
        } else if (AdventureState == State.Levelup) {
            levelUpScreen.Draw();
        } else if (AdventureState == State.Aging) {
            Aging.DrawAgingScreen(Player.GetCharacterData());
        }

        // The character portrait button is hidden during the combat preview. Deactivating the
        // object runs OnDisable, and the callback reactivates it, which runs OnEnable again, so
        // the timed event and the camera capture restart on return.
        if (AdventureState != State.CombatPreview && GUI.Button(new Rect(Screen.width - Screen.height * 0.21f, Screen.height * 0.01f, Screen.height * 0.2f, Screen.height * 0.2f), GUIContent.none, characterButtonStyle))
        {
            gameObject.SetActive(false);

            CharacterMenu.Open(Player.GetCareerData(), Player.GetCharacterData(), () => gameObject.SetActive(true), false, null);
        }

        // Stored for GetScrollPos on the next call.
        lastMousePos = Input.mousePosition;
    }

    /// <summary>
    /// Returns straight to the region. It stores the default return choice id in the player data,
    /// marks the player Home, saves, starts the region load and closes without the delay Exit uses.
    /// </summary>
    void ChooseReturnHome() {
        Log("AdventureManager.ChooseReturnHome()");
        LastChoice = defaultReturnHomeChoice;
        Player.GetPlayerData().playerState = PlayerData.State.Home;
        pathCount = 0;
        currentScreen = null;
        Player.Save();
        Region.LoadRegion(Region.current);
        ExitImmediate();
    }

    /// <summary>
    /// Logs the cancel, applies the default cancel choice and saves the player at Home. With a Home
    /// instance present it uses the delayed Exit and starts no region load; otherwise it loads the
    /// region and exits at once.
    /// </summary>
    void ChooseCancel() {
        if (currentScreen != null) {
            string eventName = "choose_cancel";
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("adventureId", currentEntryPointId.ToString());
            parameters.Add("adventureName", AdventureFactory.entryPoints[currentEntryPointId].adventureName);
            parameters.Add("screen", currentScreen.title);
            parameters.Add("level_player", Player.GetCharacterData().level.ToString());
            GameStats.Log(eventName, parameters, false);

            currentScreen.ReleaseImage();
        }
        ClearMessage();
        pathCount = 0;
        LastChoice = defaultCancelChoice;
        LastChoice.Apply();
        Player.GetPlayerData().playerState = PlayerData.State.Home;
        Player.Save();
        if (Home.Instance == null) {
            Region.LoadRegion(Region.current);
            ExitImmediate();
        }else {
            Exit();
        }
    }

    /// <summary>
    /// The state closes at once so OnGUI stops drawing the adventure. The rest runs 0.05 s later
    /// through Invoke, which looks the method up by name, so renaming FinishExit breaks this.
    /// </summary>
    void Exit() {
        Log("AdventureManager.Exit");
        AdventureState = State.Closed;
        Invoke("FinishExit", 0.05f);
    }

    /// <summary>
    /// Restores the camera and disables the component, which runs OnDisable. It hands control back
    /// to the game, records the current player state once more and saves with Save(true). Update
    /// and OnGUI stop only once this has run.
    /// </summary>
    void FinishExit() {
        Log("AdventureManager.FinishExit");
        if (Camera.main) {
            Camera.main.transform.position = campos;
        }
        enabled = false;

        Game.Instance.State = Gamestate.Play;

        SaveState(Player.GetPlayerData().playerState);
        SaveManager.Instance.Save(true);

        ScreenManager.ShowWorld();
    }

    /// <summary>
    /// Same as Exit without the Invoke delay; both callers start a region load just before calling
    /// it.
    /// </summary>
    void ExitImmediate() {
         
        Log("AdventureManager.ExitImmediate");
        AdventureState = State.Closed;
        FinishExit();
    }

    /// <summary>
    /// Pairs with OnEnable: ends the timed event and drops the sauna handler added there.
    /// </summary>
    void OnDisable() {//Called when we close the adventure AND when we paused pops to open another screen
        EndLoggingAdventure();
        Log("AdventureManager disabled");
        HealingScreen.OnSaunaOpen -= OnSaunaOpen;
        Resources.UnloadUnusedAssets();
        GC.Collect();
        
    }


    /// <summary>
    /// Entry for a new adventure. With a Home scene present, it saves the player's position
    /// relative to the home spawn point for the current region. It resets pathCount so the entry
    /// screen offers cancel, enables the component, logs the start and shows the first screen.
    /// </summary>
    public void StartAdventure(int entrypointId, AdventureScreen screen) {
        Log("AdventureManager Starting adventure " + screen.title);
        if (Home.Instance != null) {
            Player.GetCareerData().SetRegionPosition(Region.current, PlayerController.Instance.character.transform.position - Home.Instance.playerSpawnPos.position);
        }
        pathCount = 0;
        currentEntryPointId = entrypointId;
        enabled = true;

        Log("Starting adventure " + currentEntryPointId);

        string eventName = "start_adventure";
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("adventureId", entrypointId.ToString());
        parameters.Add("adventureName", AdventureFactory.entryPoints[entrypointId].adventureName);
        parameters.Add("firstscreen", screen.title);
        parameters.Add("level_player", Player.GetCharacterData().level.ToString());
        GameStats.Log(eventName, parameters, false);

        LoadScreen(screen);
    }

    /// <summary>
    /// Each move forward counts one step. Level-up takes priority and parks the adventure in
    /// Levelup, and ContinueAfterLevelUp later calls back in, counting again. Otherwise, a last
    /// choice whose memory is SAUNA opens healing once. Otherwise, a null screen sends the player
    /// Home and loads the current region, and a real screen is shown. SaveManager saves with false
    /// in every case.
    /// </summary>
    void NextScreen(AdventureScreen screen) {
        pathCount++;
        Log("Next screen, screen id, canlevelup: " + Experience.CanLevelUp(Player.GetCareerData(), Player.GetCharacterData()));

        if (Experience.CanLevelUp(Player.GetCareerData(), Player.GetCharacterData()))
        {
            enabled = true;
            levelUpScreen.Init();
            AdventureState = State.Levelup;
            SaveState(PlayerData.State.Levelup);
        } else if (!visitedSauna && LastChoice != null && LastChoice.memory == "SAUNA")
        {
            OpenHealing();
        }
        else
        {
            visitedSauna = false;
            if (screen == null)
            {
                Player.GetPlayerData().playerState = PlayerData.State.Home;
                Exit();
                LoadLevel(Region.current.ToString());
            }
            else
            {
                enabled = true;
                LoadScreen(screen);
            }
        }
		SaveManager.Instance.Save(false);
    }

    /// <summary>
    /// Rebuilds the target from LastChoice: a positive nextScreenId fetches that screen for the
    /// current entry point, and anything else passes null, which ends the adventure.
    /// </summary>
    void NextScreen()
    {
        if (LastChoice != null && LastChoice.nextScreenId > 0)
        {
            NextScreen(AdventureFactory.GetScreen(LastChoice.nextScreenId, currentEntryPointId));
        } else {
            NextScreen(null);
        }
    }

    /// <summary>
    /// While the healing screen is open, OnGUI draws only the character button; OnSaunaOpen resumes
    /// when it closes.
    /// </summary>
    void OpenHealing()
    {
        AdventureState = State.Healing;
        visitedSauna = true;
        HealingScreen.Instance.Open();
    }

    /// <summary>
    /// Returns to Adventure and either advances to LastChoice's next screen or sends the player
    /// home and loads the current region.
    /// </summary>
    void ContinueAfterHealing()
    {
        AdventureState = State.Adventure;
        if (LastChoice.nextScreenId > 0)
        {
            enabled = true;
            NextScreen(AdventureFactory.GetScreen(LastChoice.nextScreenId, currentEntryPointId));
        }
        else
        {
            Player.GetPlayerData().playerState = PlayerData.State.Home;
            Exit();
            LoadLevel(Region.current.ToString());
        }
    }

    /// <summary>
    /// Opponent names beginning with an underscore are replaced by a generic opponent picked for
    /// the current entry point. The timed 'combatpreview' event starts here, and
    /// CancelCombatPreview or StartCombat closes it.
    /// </summary>
    void StartCombatPreview() {
        if (Combat.opponent.name.Substring(0,1) == "_")
        {
            Combat.opponent = GenericOpponent.GetOpponent(currentEntryPointId, Combat.opponent);
        }

        string eventName = "combatpreview";
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("totalglory", Player.Instance.totalStats.totalGlory.ToString());
        parameters.Add("characterlevel", Player.GetCharacterData().level.ToString());

        GameStats.Log(eventName, parameters, true);

        AdventureState = State.CombatPreview;
        combatPreview.Init(Player.GetCharacterData(), Combat.opponent);
    }

    /// <summary>
    /// Goes back to the choice list of the same screen; LastChoice keeps the fight choice until
    /// another click replaces it.
    /// </summary>
    public void CancelCombatPreview() {
        AdventureState = State.Adventure;
        string eventName = "combatpreview";
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("totalglory", Player.Instance.totalStats.totalGlory.ToString());
        parameters.Add("characterlevel", Player.GetCharacterData().level.ToString());

        GameStats.EndTimedEvent(eventName, parameters);
        
    }

    /// <summary>
    /// The preview's default path applies the first part of the choice.
    /// </summary>
    public void StartCombat() {
        StartCombat(true);
    }

    /// <summary>
    /// Ends the preview event, clears adventure memory and listens for the player's death so the
    /// adventure is cleared. It saves the state as CombatIntro, then loads the arena chosen from
    /// the choice's tags. LoadLevel fires Load after 0.1 s and Exit runs FinishExit after 0.05 s,
    /// so the exit and its full save finish before the scene changes. LoadFromSave passes false, so
    /// a resumed combat skips ApplyPartOne.
    /// </summary>
    public void StartCombat(bool doApplyChoice) {

        #region Logging

        string eventName = "combatpreview";
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("totalglory", Player.Instance.totalStats.totalGlory.ToString());
        parameters.Add("characterlevel", Player.GetCharacterData().level.ToString());
        GameStats.EndTimedEvent(eventName, parameters);

        #endregion

        AdventureFactory.ClearMemory();
        if (Player.Instance.CombatController != null) {
            Player.Instance.CombatController.OnWarriorDeath += OnPlayerKilled;
        }
        AdventureState = State.Closed;
        PlayerController.Instance.AddAdventure(currentEntryPointId);
        if (doApplyChoice) {
            LastChoice.ApplyPartOne();
        }

        SaveState(PlayerData.State.CombatIntro);
        SaveManager.Instance.Save(false);
		LoadLevel(GetCombatScene(new List<Adventure.Tag>(LastChoice.tags)));
        Exit();
    }

    /// <summary>
    /// Called after the aging screen; it advances to the next screen when LastChoice has one and
    /// otherwise returns home to the current region.
    /// </summary>
    public void ContinueAfterAging()
    {
        AdventureState = State.Adventure;
        if (LastChoice.nextScreenId > 0)
        {
            enabled = true;
            NextScreen(AdventureFactory.GetScreen(LastChoice.nextScreenId, currentEntryPointId));
        }
        else
        {
            Player.GetPlayerData().playerState = PlayerData.State.Home;
            Exit();
            LoadLevel(Region.current.ToString());
        }
    }

    /// <summary>
    /// Same routing as ContinueAfterAging, but a null LastChoice also returns home. Going through
    /// NextScreen checks for level-up again, so several pending levels are taken one after another.
    /// </summary>
    public void ContinueAfterLevelUp() {
        AdventureState = State.Adventure;
        if (LastChoice != null && LastChoice.nextScreenId > 0)  {
            enabled = true;
            if (LastChoice != null) {
                Debug.Log("CONTINUING game after levelup with screenid " + LastChoice.nextScreenId);
            }
            NextScreen(AdventureFactory.GetScreen(LastChoice.nextScreenId, currentEntryPointId));
        } else {
            Player.GetPlayerData().playerState = PlayerData.State.Home;
            Exit();
            LoadLevel(Region.current.ToString());
        }
    }

    /// <summary>
    /// In the CombatProto scene it only reloads that scene. Otherwise a dead character goes to the
    /// funeral scene. A living one gets ApplyPartTwo, then aging takes priority, followed by the
    /// next screen or NextScreen(null), which returns home. Aging with an aging value of 2 or more
    /// reports the Survivor achievement at 100.
    /// </summary>
    public void ContinueAfterCombat() {
        if (Player.Instance.CombatController != null) {
            Player.Instance.CombatController.OnWarriorDeath -= OnPlayerKilled;
        }
        if (SceneManager.GetActiveScene().name == "CombatProto") {
            LoadLevel(SceneManager.GetActiveScene().name);
        } else {
            Game.Instance.State = Gamestate.Uninteractive;

            if (!Player.GetCharacterData().isAlive) {
                Log("The player is dead, loading funeral scene.");
                LoadLevel(Funeral.GetFuneralScene(Player.GetCareerData()));
            } else {
                LastChoice.ApplyPartTwo();
                if (Aging.IsAging(Player.GetCareerData(), Player.GetCharacterData()))
                {
                    Log("Player won, aging");
                    enabled = true;
                    AdventureState = State.Aging;

                    if (Player.GetCharacterData().aging >= 2) {
                        SocialManager.ReportAchievement(SocialManager.Achievement.Survivor, 100.0);
                    }
                    SaveState(PlayerData.State.Aging);
                } else if (LastChoice.nextScreenId > 0) {
                    Log("Player won, loading next screen.");
                    NextScreen(AdventureFactory.GetScreen(LastChoice.nextScreenId, currentEntryPointId));
                } else {
                    Log("Player won, returning home.");
                    NextScreen(null);
                }
            }
        }
    }

    //Animate options for the adventure
    void LoadScreen(AdventureScreen screen) {
        // Text always fades in again; the image fades only when the image id differs, so screens
        // sharing an image keep it steady.
        mainTextTint.a = 0f;
        if (currentScreen == null || currentScreen.imageId != screen.imageId)
        {
            imageTint.a = 0f;
        }

        Log("AdventureManager loading screen " + screen.title);
        currentScreen = screen;
        AdventureState = State.Adventure;
        // Saving the state here lets LoadFromSave reopen this screen.
        SaveState(PlayerData.State.Adventure);

        if (currentScreen.image == null) {
            currentScreen.LoadImage();
        }
        // The image box is a square 0.35 of the screen width, doubled in height for clamped
        // textures, and centred vertically on the right. At 1920x1080 it is 672 wide and 672 or
        // 1344 high, with y 204 or -132.
        if (currentScreen.image != null) {
            float height = Screen.width * 0.35f;
            float width = Screen.width * 0.35f;
            if (currentScreen.image.wrapMode.Equals(TextureWrapMode.Clamp))
            {
                height *= 2;
            }
            imageRect = new Rect(Screen.width * 0.65f, Screen.height * 0.5f - height * 0.5f, width, height);
        }
    }

    /// <summary>
    /// Shows the loading screen, which also stops OnGUI here, and loads by name 0.1 s later through
    /// Invoke. Load reads nextLevel when it fires, so a later LoadLevel in the meantime decides
    /// which scene opens.
    /// </summary>
    void LoadLevel(string level) {
        LoadingScreen.SetLoading(true, null);
        nextLevel = level;
        Invoke("Load", 0.1f);
    }

    /// <summary>
    /// Walks every tag and overwrites the result on each recognised combat tag, so the last one
    /// wins. Unrecognised tags keep the previous value, and a list with no tags gives 'Arena'.
    /// </summary>
    string GetCombatScene(List<Adventure.Tag> tags)
    {
        string combatScene = "Arena";
        for (int i = 0; i < tags.Count; i++)
        {
            if (tags[i] == Adventure.Tag.CombatForest)
            {
                combatScene = "Arena-Forest";
            } else if (tags[i] == Adventure.Tag.CombatHill)
            {
                combatScene = "Arena-Hill";
            } else if (tags[i] == Adventure.Tag.CombatSmallVillage)
            {
                combatScene = "Arena-SmallVillage";
            } else if (tags[i] == Adventure.Tag.CombatCliffside)
            {
                combatScene = "Arena-Cliffside";
            } else if (tags[i] == Adventure.Tag.CombatCampsite)
            {
                combatScene = "Arena-Campsite";
            } else if (tags[i] == Adventure.Tag.CombatHillfort)
            {
                combatScene = "Arena-Hillfort";
            } else if (tags[i] == Adventure.Tag.CombatNight) { 
                combatScene = "Arena-Night";
            } else if (tags[i] == Adventure.Tag.CombatDarkForest)
            {
                combatScene = "Arena-DarkForest";
            } else if (tags[i] == Adventure.Tag.CombatKantele)
            {
                combatScene = "Arena-Kantele";
            } else if (tags[i] == Adventure.Tag.CombatCursedForest)
            {
                combatScene = "Arena-CursedForest";
            } else if (tags[i] == Adventure.Tag.CombatVillage)
            {
                combatScene = "Arena-Village";
            } else if (tags[i] == Adventure.Tag.CombatHuntingCabin)
            {
                combatScene = "Arena-HuntingCabin";
            } else if (tags[i] == Adventure.Tag.CombatHome)
            {
                combatScene = "Arena-Home";
            } else if (tags[i] == Adventure.Tag.CombatGathering)
            {
                combatScene = "Arena-Gathering";
            } else if (tags[i] == Adventure.Tag.CombatBroadhouse)
            {
                combatScene = "Arena-Broadhouse";
            } else if (tags[i] == Adventure.Tag.CombatThickwoodBridge || tags[i] == Adventure.Tag.CombatThickwoodClearing || tags[i] == Adventure.Tag.CombatThickwoodHill || tags[i] == Adventure.Tag.CombatThickwoodHuntingCabin || tags[i] == Adventure.Tag.CombatThickwoodLoneCabin || tags[i] == Adventure.Tag.CombatThickwoodPit)
            {
                combatScene = "Arena-Thickwood";
            } else if (tags[i] == Adventure.Tag.CombatForeignChieftainsHall || tags[i] == Adventure.Tag.CombatForeignPlatform || tags[i] == Adventure.Tag.CombatForeignSacredStones || tags[i] == Adventure.Tag.CombatForeignWild)
            {
                combatScene = "Arena-ForeignStronghold";
            } else if (tags[i] == Adventure.Tag.CombatRuinsCabin || tags[i] == Adventure.Tag.CombatRuinsEastForest || tags[i] == Adventure.Tag.CombatRuinsEastRuins || tags[i] == Adventure.Tag.CombatRuinsEastShelter || tags[i] == Adventure.Tag.CombatRuinsHarbor || tags[i] == Adventure.Tag.CombatRuinsWestForest || tags[i] == Adventure.Tag.CombatRuinsWestRuins || tags[i] == Adventure.Tag.CombatRuinsWestShelter)
            {
                combatScene = "Arena-RuinedVillage";
            } else if (tags[i] == Adventure.Tag.CombatEmpty) {
                combatScene = "Arena";
            } else if (tags[i] == Adventure.Tag.CombatRandom){
                // CombatRandom rolls per quality level. At level 1, Range(0, 104) returns 0 to
                // 103. A roll of 0 or 1 gives Kantele at tier 2 and up, or Forest below it;
                // otherwise the ranges apply, so 20 gives Night. Rolls above 39, 64 of the 104,
                // keep the previous value. Quality levels below 1 roll nothing.
                if (QualitySettings.GetQualityLevel() == 1) {
                    int result = UnityEngine.Random.Range(0, 104);
                    if(Player.GetCharacterData().Tier >= 2 && result <= 1) {
                        combatScene = "Arena-Kantele";
                    } else if (result <= 3) {
                        combatScene = "Arena-Forest";
                    } else if (result <= 6) {
                        combatScene = "Arena-Village";
                    } else if (result <= 8) {
                        combatScene = "Arena-HuntingCabin";
                    } else if (result <= 10) {
                        combatScene = "Arena-Hill";
                    } else if (result <= 11) {
                        combatScene = "Arena-Hillfort";
                    } else if (result <= 13) {
                        combatScene = "Arena-Home";
                    } else if (result <= 14) {
                        combatScene = "Arena-Thickwood";
                    } else if (result <= 15) {
                        combatScene = "Arena-ForeignStronghold";
                    } else if (result <= 16) {
                        combatScene = "Arena-RuinedVillage";
                    } else if (result <= 30) {
                        combatScene = "Arena-Night";
                    } else if (result <= 31) {
                        combatScene = "Arena-DarkForest";
                    } else if (result <= 35) {
                        combatScene = "Arena-Campsite";
                    } else if (result <= 36) {
                        combatScene = "Arena-CursedForest";
                    } else if (result <= 39) {
                        combatScene = "Arena-Gathering";
                    }
                } else if (QualitySettings.GetQualityLevel() == 2) {
                    // Level 2 rolls 0 to 72 and adds Cliffside and SmallVillage; rolls above 48,
                    // 24 of the 73, keep the previous value.
                    int result = UnityEngine.Random.Range(0, 73);
                    if (Player.GetCharacterData().Tier >= 2 && result <= 1) {
                        combatScene = "Arena-Kantele";
                    } else if (result <= 3) {
                        combatScene = "Arena-Forest";
                    } else if (result <= 6) {
                        combatScene = "Arena-Village";
                    } else if (result <= 8) {
                        combatScene = "Arena-HuntingCabin";
                    } else if (result <= 10) {
                        combatScene = "Arena-Hill";
                    } else if (result <= 11) {
                        combatScene = "Arena-Hillfort";
                    } else if (result <= 13) {
                        combatScene = "Arena-Home";
                    } else if (result <= 15) {
                        combatScene = "Arena-Thickwood";
                    } else if (result <= 17) {
                        combatScene = "Arena-ForeignStronghold";
                    } else if (result <= 19) {
                        combatScene = "Arena-RuinedVillage";
                    } else if (result <= 25) {
                        combatScene = "Arena-Night";
                    } else if (result <= 27) {
                        combatScene = "Arena-DarkForest";
                    } else if (result <= 31) {
                        combatScene = "Arena-Cliffside";
                    } else if (result <= 40) {
                        combatScene = "Arena-Campsite";
                    } else if (result <= 43) {
                        combatScene = "Arena-SmallVillage";
                    } else if (result <= 45) {
                        combatScene = "Arena-CursedForest";
                    } else if (result <= 48) {
                        combatScene = "Arena-Gathering";
                    }
                } else if (QualitySettings.GetQualityLevel() > 2) {
                    // Above level 2 the roll is 0 to 62 and adds Broadhouse; rolls 53 to 62, 10 of
                    // the 63, keep the previous value.
                    int result = UnityEngine.Random.Range(0, 63);
                    if (Player.GetCharacterData().Tier >= 2 && result <= 1) {
                        combatScene = "Arena-Kantele";
                    } else if (result <= 3) {
                        combatScene = "Arena-Forest";
                    } else if (result <= 6) {
                        combatScene = "Arena-Village";
                    } else if (result <= 8) {
                        combatScene = "Arena-HuntingCabin";
                    } else if (result <= 10) {
                        combatScene = "Arena-Hill";
                    } else if (result <= 11) {
                        combatScene = "Arena-Hillfort";
                    } else if (result <= 13) {
                        combatScene = "Arena-Home";
                    } else if (result <= 17) {
                        combatScene = "Arena-Thickwood";
                    } else if (result <= 21) {
                        combatScene = "Arena-ForeignStronghold";
                    } else if (result <= 25) {
                        combatScene = "Arena-RuinedVillage";
                    } else if (result <= 27) {
                        combatScene = "Arena-Night";
                    } else if (result <= 30) {
                        combatScene = "Arena-DarkForest";
                    } else if (result <= 35) {
                        combatScene = "Arena-Cliffside";
                    } else if (result <= 40) {
                        combatScene = "Arena-Campsite";
                    } else if (result <= 45) {
                        combatScene = "Arena-SmallVillage";
                    } else if (result <= 47) {
                        combatScene = "Arena-CursedForest";
                    } else if (result <= 50) {
                        combatScene = "Arena-Gathering";
                    } else if (result <= 52) {
                        combatScene = "Arena-Broadhouse";
                    }
                }
            }
        }

        return combatScene;
    }

    /// <summary>
    /// A null or 'undefined' name, compared case-insensitively, falls back to the Home scene.
    /// </summary>
    void Load() {
        if (nextLevel == null || nextLevel.ToLower() == "undefined") {
            nextLevel = "Home";
        }
        Log("AdventureManger.Load(), nextLevel=" + nextLevel);
        SceneManager.LoadScene(nextLevel);
    }

    /// <summary>
    /// Appends on a new line, so messages set during one screen accumulate until ClearMessage.
    /// </summary>
    public void SetMessage(string message) {
        if (this.message == null) {
            this.message = message;
        }else {
            this.message += "\n" + message;
        }
    }

    public void ClearMessage() {
        message = null;
    }

    /// <summary>
    /// Lets other screens draw the same full-screen background.
    /// </summary>
    public void DrawBackground() {
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background);
    }

    // This is called when pops are loaded with the pops
    public void SetLastChoice(int lastChoiceId) {
        // Only positive ids are looked up, using the last adventure and screen saved in the player
        // data; otherwise LastChoice is left unchanged.
        if (lastChoiceId > 0) {
            LastChoice = AdventureFactory.GetChoice(Player.GetPlayerData().lastAdventureId, Player.GetPlayerData().lastScreen, lastChoiceId);
        }
    }

    // This is called when player's home is loaded with the stuff from the player data
    public void LoadFromSave(int currentEntryPoint, int currentScreenId, int lastChoiceId) {

        #region Logging

        Log("Loading AdventureManager from save with " + currentEntryPoint + "-" + currentScreenId + "-" + lastChoiceId);
        #endregion

        // Only positive saved ids replace the current values. Init rebuilds the layout and default
        // choices. The Empty scene load is queued before the state branches, and a branch that
        // queues another scene within 0.1 s decides which scene opens.
        if (currentEntryPoint > 0) {
            currentEntryPointId = currentEntryPoint;
        }
        if (currentScreenId > 0) {
            currentScreen = AdventureFactory.GetScreen(currentScreenId, currentEntryPointId);
        }
        if (lastChoiceId > 0) {
            LastChoice = AdventureFactory.GetChoice(Player.GetPlayerData().lastAdventureId, Player.GetPlayerData().lastScreen, lastChoiceId);
        }
        Init();
        LoadLevel("Empty");

        // pathCount 1 hides cancel when the saved choice leads onward; 0 keeps it for an entry
        // screen.
        if (LastChoice == null || LastChoice.nextScreenId <= 0) {
            pathCount = 0;
        } else {
            pathCount = 1;
        }

        PlayerData playerData = Player.GetPlayerData();
        CareerData careerData = Player.GetCareerData();
        // The region comes from the career data, so later return-home loads go to the saved
        // region.
        Region.current = careerData.lastRegion;

        // Each saved state resumes its step: Adventure shows the saved screen again, and Aging
        // draws the aging screen. Levelup reopens level-up, CombatOutro runs the aftermath of the
        // fight, and CombatIntro or Combat restarts the fight without reapplying the choice.
        if (playerData.playerState == PlayerData.State.Adventure) {
            if (LastChoice == null || LastChoice.nextScreenId <= 0) {
                pathCount = 0;
            } else {
                pathCount = 1;
            }
            AdventureState = State.Adventure;
            LoadScreen(currentScreen);
            enabled = true;
        }else if (playerData.playerState == PlayerData.State.Aging) {
            enabled = true;
            AdventureState = State.Aging;
        }else if(playerData.playerState == PlayerData.State.Levelup) {
            StartLevelUp();
        }else if(playerData.playerState == PlayerData.State.CombatOutro) {
            pathCount = 1;
            Combat.opponent = AdventureFactory.GetCharacter(LastChoice.characterId);
            ContinueAfterCombat();
            enabled = true;
        }else if(playerData.playerState == PlayerData.State.CombatIntro || playerData.playerState == PlayerData.State.Combat) {
            pathCount = 1;
            if (LastChoice == null && GameVersion.ShouldDebug())
            {
                Debug.Log("lastChoice is NULL");
            }
            Combat.opponent = AdventureFactory.GetCharacter(LastChoice.characterId);
            StartCombat(false);
        }
    }

    /// <summary>
    /// Opens the level-up screen, running Init first if Start has not run yet; unlike NextScreen it
    /// does not save the Levelup state.
    /// </summary>
    public void StartLevelUp() {
        if (levelUpScreen == null) {
            Init();
        }
        enabled = true;
        levelUpScreen.Init();
        AdventureState = State.Levelup;
    }

    /// <summary>
    /// Writes the state and, except for Funeral, the entry point and screen id, so the save points
    /// at where to resume.
    /// </summary>
    public void SaveState(PlayerData.State saveState) {
        Player.GetPlayerData().playerState = saveState;
        // Allow funeral during screen change (after combat they won't be reset to 0)
        if (saveState != PlayerData.State.Funeral) {
            Player.GetPlayerData().lastAdventureId = currentEntryPointId;
            if (currentScreen != null) { // can become null after "Leave" (e.g. funeral after leave visit to Home)
                Player.GetPlayerData().lastScreen = currentScreen.id;
            }else {
                Player.GetPlayerData().lastScreen = -10;
            }
        }
    }

    /// <summary>
    /// Forgets the adventure; the LastChoice setter writes -10 into the player data.
    /// </summary>
    public void Clear() {
        LastChoice = null;
        ClearMessage();
        currentEntryPointId = -1;
        currentScreen = null;
    }

    /// <summary>
    /// Subscribed in StartCombat and removed in ContinueAfterCombat.
    /// </summary>
    void OnPlayerKilled(Warrior warrior) {
        Clear();
    }

    /// <summary>
    /// Returns the shared instance Init created, with id -1; it is replaced whenever Init runs
    /// again.
    /// </summary>
    public AdventureChoice GetDefaultCancelChoice() {
        return defaultCancelChoice;
    }
}

/*
 * Runs one duel between the player's warriorOne and a spawned opponent, warriorTwo, from the intro
 * screen through the fight to the results. Start builds the opponent from the static opponent
 * data, places both fighters through SetPlayerPositions, and wires up the wound, attack and death
 * events. The Fight button in OnGUI then moves the shared static state from Intro to Play. While
 * in Play, Update checks each weapon's reach against the other fighter every frame and routes
 * contacts through Hit, ResolveHit and GetHitResult, which decide who lands the blow and feed the
 * CombatStats counters. A death calls EndCombat, which totals glory, updates the player's records
 * and saves; the Continue button then calls Quit to hand control back to AdventureManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Combat : MonoBehaviour {
	/// <summary>
	/// Read by Start. When it is null on entry, Start fills it with a built-in test opponent, and a
	/// name that begins with "_" is replaced by a GenericOpponent entry.
	/// </summary>
	public static CharacterData opponent;
	/// <summary>
	/// Set in OnEnable and cleared in OnDisable, so it is null whenever no combat component is
	/// enabled.
	/// </summary>
	public static Combat Instance;
	/// <summary>
	/// Static phase shared by OnGUI and Update. Intro shows the Help and Fight buttons, Play runs
	/// hit detection, and Over shows Continue. Every change here is copied into Game.Instance.State
	/// as well.
	/// </summary>
	public static Gamestate state = Gamestate.Uninteractive;

	/// <summary>
	/// Created fresh in Start, so every counter begins at zero for each fight; EndCombat adds it
	/// into the player's totals and the career totals.
	/// </summary>
	public CombatStats stats { get; private set; }				//ストーリーイベントと統合し、特殊戦闘専用ではなく、すべての戦闘の情報を保有する。
	public CombatLocation currentLocation{ get; private set; }		// 現在のマップ

	public static event Action OnLoadCombat;					//外部リスナー

	public CombatCamera combatCamera;
	public Camera guiCamera;						//カメラに違いが生じるため、Mainカメラ以外に違いカメラにGUI用品をセットアップ
	public Transform playerOnePos;					//テスト戦でタッチ位置指針が必要である
	public Transform playerTwoPos ;						//テスト戦でタッチ位置指針が必要である
	/// <summary>
	/// Filled from CombatLocation.Locations on the first SetPlayerPositions call and reused after
	/// that.
	/// </summary>
	CombatLocation[] locations;						//外部 location設定客体


	/// <summary>
	/// Not assigned anywhere in this class, yet Start dereferences it right after OnLoadCombat
	/// fires, so it must be set by then.
	/// </summary>
	public Warrior warriorOne;						//重要なユニット。　playerは自らセットアップが必要
	public Warrior warriorTwo;						//対戦英雄
	public TextMesh statusTextObject;				//戦闘状態テキスト
	public TouchToMouseEvent touchToMouse;
	public CombatStatusDisplayText statusDisplayText;//重要なのは、戦場で流れているログ。HIT侍表示、loglineなど
	public TextMesh nameTextPlayerOne ;				//player name表示
	public TextMesh nameTextPlayerTwo ;				//対戦英雄 name表示
	public HealthDisplay healthDisplayOne ;			//戦場中の体力バー
	public HealthDisplay healthDisplayTwo ;
	public GenericButton pauseButton;				//体力バーの横にあるボタン
	public Renderer shieldSymbolOne ;				//体力バーにある央(player)
	public Renderer shieldSymbolTwo ;				//体力バー左にある円

	public Texture characterStatBg ;					//ストーリーイベント、陳情など時本物
	private CharacterStatDisplay playerStatsDisplay ;
	private CharacterStatDisplay opponentStatsDisplay ;
	private CombatSceneNameRenderer _sceneNameRenderer ;	//ストーリーイベント、陳情など時本物

	//ゲームプレイ設定
	public const bool isRPS = true;
	public const bool useCarefulPower = false;
	//UI
	private Rect startButtonPos ;				//Battleの始動button
	private Rect tipsButtonPos ;


	/// <summary>
	/// Every Play frame, Update adds the distance from this point to the current position into
	/// playerMovement and then moves the point, so playerMovement is the path length walked, not
	/// the net displacement.
	/// </summary>
	public Vector3 playerLastPos ;				// player 過去の変位
	public float playerMovement ;				// player 総変位
	/// <summary>
	/// Seconds spent in Play. It is rounded into the match-time stats and sent with the
	/// end-of-combat event.
	/// </summary>
	public float combatTime ;					//	戦闘時間


	public Texture defenseTexture ;				//threeDee-small-tutorial。
	/// <summary>
	/// Time.time when EndCombat ran. OnGUI waits two seconds after it before a key press can snap
	/// the Continue button into place.
	/// </summary>
	public float combatEndedTime ;				// 戦闘が終わった時間
	public CombatHitDisplay combatHitDisplay ;	// HIT、ドミネートdisplay


	//
	private CombatTutorial tutorialScreen ;

	/// <summary>
	/// Counts only the unpaused Play frames, whereas combatTime adds time on every Play frame.
	/// </summary>
	private int combatFrames ; 

	//プロトタイピング Youtube動画撮影のため、好まずソースです。
	bool recording ;
	bool recordingDone ;
	/// <summary>
	/// Set by Quit so that OnGUI draws nothing more.
	/// </summary>
	bool isQuitting ;
	bool recordingWasStartedSuccessfully ;

	/// <summary>
	/// Registers this component as Instance and subscribes to pause events and pause-button
	/// presses; OnDisable removes both subscriptions. Player.Save runs on every enable.
	/// </summary>
	private void OnEnable ( ) {
		Instance = this;
		Game.OnPauseGame += OnPause;

		if ( pauseButton ) {
			pauseButton.OnButtonPress += HandleGenericButtonPress;
		}
		Player.Save ( );
	}

	private void OnDisable ( ) {
		Instance = null ;
		Game.OnPauseGame -= OnPause;
		if ( pauseButton ) {
			pauseButton.OnButtonPress -= HandleGenericButtonPress;
		}
	}


	/// <summary>
	/// The stat panels stay null until Start builds them, so a pause that comes earlier does
	/// nothing here.
	/// </summary>
	private void OnPause ( bool isPaused ) { //ポーズ時　情報を表示
		if ( isPaused ) {
			if ( playerStatsDisplay != null )
				playerStatsDisplay.Open ( );
			if ( opponentStatsDisplay != null )
				opponentStatsDisplay.Open ( );
		} else {
			if ( playerStatsDisplay != null )
				playerStatsDisplay.Close ( );
			if ( opponentStatsDisplay != null )
				opponentStatsDisplay.Close ( );
		}
	}


	private void HandleGenericButtonPress ( GenericButton btn ) {
		// The button only pauses the game; a press while already paused has no effect.
		if ( (btn == pauseButton) && !Game.IsPaused ) {
			Game.IsPaused = true ;
		}
	}

	/// <summary>
	/// Messages are printed only in debug builds.
	/// </summary>
	private void Log ( string text ) {
		if ( Debug.isDebugBuild ) {
			Debug.Log ( text );
		}
	}

	void Start ( ) {

		stats = new CombatStats ( );		//標準情報
		// Example: on a 1920×1080 screen the button is 432×108 pixels at x 744 and y 1350, which
		// is below the visible area. OnGUI slides it up during Intro.
		startButtonPos = new Rect ( Screen.width * 0.5f - Screen.height * 0.2f , Screen.height * 1.25f , Screen.height * 0.4f , Screen.height * 0.1f );//スタートボタンの標準ポジション戦闘


		// A fallback opponent for scenes started without opponent data; it then goes through the
		// same setup below as a real opponent.
		if ( opponent == null ) {			//テストコード　     戦闘
			opponent = new CharacterData ( );
			opponent.AddPerk ( "christian" );
			opponent.AddPerk ( "elk_clan" );
			opponent.Texture = "warrior_warrior";
			opponent.aging = 0;
			opponent.model = "brother_test";
			opponent.level = 1;
			opponent.name = "Null the Test Opponent";
			opponent.equipment.Add ( "spear_hunting" );
		}

		// Must run before the opponent is placed, because it moves playerTwoPos onto the chosen
		// location's marker.
		SetPlayerPositions ( );


		// Spawns the scene-name overlay, which StartCombat later hides.
		ShowSceneName ( );


		//***************************
		//***** Handle Opponent *****
		//***************************

		if ( opponent.name.Substring ( 0 , 1 ) == "_" ) {
			// A name that starts with an underscore is looked up through GenericOpponent with the
			// last adventure id, and the result replaces the static opponent.
			opponent = GenericOpponent.GetOpponent ( Player.GetPlayerData ( ).lastAdventureId , opponent );
		}

		GameObject opponentCharacter = CharacterFactory.Instance.GetCombatCharacter ( opponent );


		//Getting Components and Materials
		opponentCharacter.transform.position = GetPositionAtTerrainLevel ( playerTwoPos.position );
		// The opponent is dropped onto the surface under playerTwoPos and faces the way that
		// marker faces.
		opponentCharacter.transform.rotation = playerTwoPos.rotation;


		// The mover is turned off and an AIWarrior is added, so the AI drives the opponent
		// instead.
		opponentCharacter.GetComponent<CharacterMover> ( ).enabled = false;
		warriorTwo = opponentCharacter.GetComponent<Warrior> ( );


		opponentCharacter.AddComponent<AIWarrior> ( );
		opponentCharacter.GetComponent<AIWarrior> ( ).warrior = warriorTwo;
		warriorTwo.enabled = true;
		warriorTwo.characterData = opponent;
		warriorTwo.animator.clip = warriorTwo.idleBattle;


		// The opponent's death ends the combat through OnWarriorDeath.
		warriorTwo.OnWarriorDeath += OnWarriorDeath;


		//***************************

		state = Gamestate.Intro;
		Game.Instance.State = Gamestate.Intro;
		Game.IsPaused = false;

		// Equipment is chosen on the data first, so the warrior builds its gear from that choice.
		opponent.AutoSelectEquipment ( );
		warriorTwo.InitEquipment ( false );


		//メッセージ受取先設定
		if ( OnLoadCombat != null ) {
			Log ( "OnLoadCombat" );
			OnLoadCombat ( );
		} else {
			Log ( "OnLoadCombat == null" );
		}


		// warriorOne is first dereferenced here, just after any OnLoadCombat listeners have run.
		healthDisplayOne.warrior = warriorOne;
		healthDisplayTwo.warrior = warriorTwo;

		nameTextPlayerTwo.text = opponent.name;
		nameTextPlayerOne.text = warriorOne.characterData.name;

		playerLastPos = warriorOne.transform.position;
		// These handlers feed the stats counters; OnStartAttack listens only to the player, so
		// only the player's attacks are counted. EndCombat removes all three subscriptions.
		warriorOne.OnWound += OnWoundPlayer;
		warriorTwo.OnWound += OnWoundOpponent;
		warriorOne.OnStartAttack += OnStartAttack;

		//States画面初期化
		playerStatsDisplay = new CharacterStatDisplay ( warriorOne.characterData , warriorTwo.characterData , CharacterStatDisplay.Orientation.Left , characterStatBg );
		opponentStatsDisplay = new CharacterStatDisplay ( warriorTwo.characterData , warriorOne.characterData , CharacterStatDisplay.Orientation.Right , characterStatBg );

		//Aiの開始時刻
		warriorTwo.GetComponent<AIWarrior> ( ).Init ( );


		//***************************

		statusDisplayText.Init ( warriorOne , warriorTwo );

		// Players with more than 10000 total glory get a smaller Help button placed higher. On a
		// 1080-pixel-high screen it sits at y 167 and is 43 pixels tall, against y 356 and 65
		// pixels tall otherwise.
		if ( Player.Instance != null && Player.Instance.totalStats != null && Player.Instance.totalStats.totalGlory > 10000 ) {
			tipsButtonPos = new Rect ( Screen.width * .5f - Screen.height * 0.08f , Screen.height * 0.155f , Screen.height * 0.16f , Screen.height * 0.04f ); //Help screenの標準ポジション
		} else {
			tipsButtonPos = new Rect ( Screen.width * 0.5f - Screen.height * 0.1f , Screen.height * 0.33f , Screen.height * 0.2f , Screen.height * 0.06f );
		}
	}


	/// <summary>
	/// Picks the combat location for the last adventure choice and copies its two spawn markers,
	/// and optionally its camera settings, into playerOnePos and playerTwoPos. Without an
	/// AdventureManager or a last choice it returns at once, and the markers stay where they were
	/// placed in the scene.
	/// </summary>
	private void SetPlayerPositions ( ) {

		//*********************************
		//***** Handle Player Position *****
		//*********************************

		//Show the location if the tag is available.
		if ( AdventureManager.Instance == null )
			return;

		if ( AdventureManager.Instance.LastChoice == null ) {
			return;
		}

		if ( locations == null ) {
			locations = CombatLocation.Locations.ToArray ( );
		}



		//Check for random spawn location.
		int randomLocation = -1;
		for ( int i = 0 ; i < AdventureManager.Instance.LastChoice.tags.Length ; i++ ) {
			if ( AdventureManager.Instance.LastChoice.tags[i] == Adventure.Tag.CombatRandom ) {
				// Any CombatRandom tag picks a random index into locations; the loop below treats
				// that index as a match.
				randomLocation = UnityEngine.Random.Range ( 0 , locations.Length - 1 ); //0 is generic array
			}
		}

		// Make position markers if we don't have them
		if ( playerOnePos == null ) {
			playerOnePos = new GameObject ( "Player One Pos" ).transform;
		}
		if ( playerTwoPos == null ) {
			playerTwoPos = new GameObject ( "Player TWo Pos" ).transform;
		}

		//テスト起動があり、調整情報が並ばない時、　正しい戦闘(location)場所検索
		if ( locations.Length == 0 ) {
			// With no registered locations, the existing markers are only moved down onto the
			// ground.
			playerOnePos.position = GetPositionAtTerrainLevel ( playerOnePos.position );
			playerTwoPos.position = GetPositionAtTerrainLevel ( playerTwoPos.position );
		} else {
			// The first non-null location in array order wins and ends the method: one whose id
			// equals any tag of the last choice, or whose index is the random pick. If none match,
			// currentLocation is not set and the markers keep their positions.
			for ( int i = 0 ; i < locations.Length ; i++ ) {
				if ( locations[i] == null ) {          //empty in array list do not set it complete
					continue;
				}
				for ( int j = 0 ; j < AdventureManager.Instance.LastChoice.tags.Length ; j++ ) {
					if ( AdventureManager.Instance.LastChoice.tags[j] == locations[i].id || randomLocation == i ) {
						currentLocation = locations[i];

						playerOnePos.position = GetPositionAtTerrainLevel ( locations[i].playerOnePos.position );
						playerOnePos.rotation = locations[i].playerOnePos.rotation;
						playerTwoPos.position = GetPositionAtTerrainLevel ( locations[i].playerTwoPos.position );
						playerTwoPos.rotation = locations[i].playerTwoPos.rotation;

						// Camera values are copied only when the location asks for it and a combat
						// camera is assigned.
						if ( combatCamera != null && locations[i].overrideCameraSettings ) {
							combatCamera.baseDistance = locations[i].cameraBaseDistance;
							combatCamera.baseFocusHeight = locations[i].cameraFocusHeight;
							combatCamera.moveSpeedIntro = locations[i].cameraIntroSpeed;
						}


						locations[i].EnableLocationDetails ( ); //Enable extra details if needed
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Loads the SceneNameRender prefab from Resources, instantiates it and passes it this combat.
	/// The renderer is kept so that StartCombat can hide it.
	/// </summary>
	private void ShowSceneName ( ) {
		UnityEngine.Object nameRenderRes = Resources.Load ( "SceneNameRender" );
		GameObject sceneGo = Instantiate ( nameRenderRes ) as GameObject;
		_sceneNameRenderer = sceneGo.GetComponent<CombatSceneNameRenderer> ( );
		_sceneNameRenderer.Init ( this );
	}

	//プレイ曲面を得る
	private Vector3 GetPositionAtTerrainLevel ( Vector3 pos ) {
		// Casts straight down from 5 units above pos against any collider and returns the hit
		// point raised by 0.001. Example: pos (2,0,3) over ground at height 1.2 gives (2,1.201,3).
		// If nothing is hit, pos comes back unchanged.
		RaycastHit hit;
		if ( Physics.Raycast ( pos + Vector3.up * 5 , -Vector3.up , out hit ) ) {
			return hit.point + Vector3.up*0.001f;
		}

		if ( GameVersion.ShouldDebug ( ) ) {
			Debug.LogError ( "No hit on ground!" , this );
		}

		return pos;
	}

	
	/// <summary>
	/// Together with OnWoundOpponent, counts wounds taken by the player and wounds dealt to the
	/// opponent.
	/// </summary>
	private void OnWoundPlayer() {
		stats.wounds++;
	}

	private void OnWoundOpponent() {
		stats.woundsInflicted++;
	}
	/// <summary>
	/// Opens both stat panels, but only while paused or in Intro.
	/// </summary>
	void OpenStatsDisplays() {
		if ( Game.IsPaused || state == Gamestate.Intro ) {	//ポーズ停止、始動時の状態時ステータスの表示
			playerStatsDisplay.Open();
			opponentStatsDisplay.Open();
		}
	}


	void Update ( ) {
		// These checks only log; they do not stop the frame.
		if ( nameTextPlayerOne == null ) {
			Log ( "nameTextPlayerOne is NULL" );
		} else if ( nameTextPlayerOne.text == null ) {
			Log ( "nameTextPlayerOne.text is NULL" );
		}

		if ( Player.GetCharacterData ( ) == null ) {
			Log ( "Player.GetCharacterData() is NULL" );
		}

		
		if ( state == Gamestate.Play ) {


			combatTime += Time.deltaTime;

			if ( !Game.IsPaused ) {		// prototype準備
				combatFrames++;
			}

			// Each flag is set to 1 the first time its condition is seen and is not cleared again
			// during the fight.
			if ( warriorOne.IsTired ) {
				stats.wasTired = 1;
			}

			if ( warriorOne.IsExhausted ) {
				stats.wasExhaustedPlayer = 1;
			}

			if ( warriorTwo.IsExhausted ) {
				stats.wasExhaustedOpponent = 1;
			}

			if ( warriorOne.IsGuardUp ) {
				stats.hasBlocked = 1;
			}

			float distanceMoved = Vector3.Distance(warriorOne.transformPointer.position, playerLastPos);
			playerMovement += distanceMoved;
			playerLastPos = warriorOne.transformPointer.position;

			// This is the squared distance between the two fighters; DetectHit compares it against
			// squared thresholds.
			float distance = Vector3.SqrMagnitude(warriorOne.transformPointer.position - warriorTwo.transformPointer.position);

			// warriorOne is tested first. When both swings connect in the same frame, its hit is
			// resolved while the opponent's attack.hasHit is still false.
			DetectHit ( warriorOne , warriorTwo , distance );
			DetectHit ( warriorTwo , warriorOne , distance );
		}

		// The shield icons follow IsBroken on every frame, whatever the state.
		if(warriorOne && shieldSymbolOne)
		{
			if(warriorOne.IsBroken)
			{
				shieldSymbolOne.enabled = false;
			}
			else
			{
				shieldSymbolOne.enabled = true;
			}
		}

		if(warriorTwo && shieldSymbolTwo)
		{
			if(warriorTwo.IsBroken)
			{
				shieldSymbolTwo.enabled = false;
			}
			else
			{
				shieldSymbolTwo.enabled = true;
			}
		}
	}

	/// <summary>
	/// Tests whether the attacker's current swing reaches the target and, if it does, passes the
	/// target's hit box to Hit. It returns early unless the attacker has an attack, a weapon and
	/// the Attacking state. A Bash also needs a shield and measures from the shield instead of the
	/// weapon's hit collider.
	/// </summary>
	void DetectHit ( Warrior attacker , Warrior target , float distance ) {
		if ( attacker == null || target == null || attacker.attack == null ) {
			return;
		}

		if ( !attacker.weapon ) {
			return;
		}

		if ( attacker.state != Warrior.State.Attacking )
			return;

		Weapon weapon;
		Vector3 attPos;
		// Reach limit in world units, compared as a square: 1.4 gives 1.96 for weapons and 1.27
		// gives about 1.61 for bashes.
		float distanceModifier = 1.4f;

		//Bash Attack
		if ( attacker.attack.type == Attack.Type.Bash ) {
			if ( !attacker.shield )
				return;

			weapon = attacker.shield.GetComponent<Weapon> ( );
			attPos = attacker.shield.transform.position;
			distanceModifier = 1.27f;
		} else {
			weapon = attacker.weapon;
			attPos = weapon.hitCol.transform.position;
		}



		float weaponToWarriorDistance = CalculateWeaponToWarriorDistanceSqr(attPos, target.transformPointer.position, attacker.transformPointer.position, distance);


		// Standing very close also counts as a hit. With minMoveDistance 1 the squared separation
		// must be below 1.1, which is about 1.05 units apart.
		if ( weaponToWarriorDistance < distanceModifier * distanceModifier || distance < attacker.minMoveDistance * attacker.minMoveDistance + 0.1f )
		{
			Hit ( target.hitBox , attacker.weapon );
		}
	}

	//メインキャラクタの武器とメインキャラクタ側の距離を計算*******
	float CalculateWeaponToWarriorDistanceSqr ( Vector3 weaponPos , Vector3 enemyPos , Vector3 pos , float distance ) {
        // Works in the XZ plane only, so height differences are ignored. Example: attacker at
        // (0,0), enemy at (2,0) and weapon at (1.5,0.5) project to (1.5,0), giving 0.25. A weapon
        // behind the attacker clamps to the attacker's position and gives the full squared
        // separation, 4.
        Vector2 point = GetClosestPointOnSegment(new Vector2(pos.x, pos.z), new Vector2(enemyPos.x, enemyPos.z), new Vector2(weaponPos.x, weaponPos.z));

        return Vector2.SqrMagnitude ( point - new Vector2 ( enemyPos.x , enemyPos.z ) );
	}

    /// <summary>
    /// Projects P onto AB and clamps the parameter to 0..1, so the point never leaves the segment.
    /// Example: A (0,0), B (4,0), P (1,3) gives a dot product of 4 over a squared length of 16, so
    /// t is 0.25 and the point is (1,0). P (6,1) gives t 1.5, which is clamped to 1, returning B.
    /// </summary>
    public static Vector2 GetClosestPointOnSegment(Vector2 A, Vector2 B, Vector2 P)
    {
        Vector2 AP = P - A;     // Vector AP
        Vector2 AB = B - A;     // Vector AB
        float ab2 = AB.sqrMagnitude;     // SquareMagnitude of AB vector
        float ap_ab = Vector2.Dot(AP, AB);   // Dot product of AP and AB vector
        float t = ap_ab / ab2;  // The normalized "distance" from a to your closest point
        t = Mathf.Clamp01(t);
        Vector2 closestPoint = A + AB * t;
        return closestPoint;
    }

	/// <summary>
	/// Either warrior's death ends the combat; EndCombat later reads which one died from
	/// warriorOne.IsAlive.
	/// </summary>
	public void OnWarriorDeath ( Warrior dead ) {
		EndCombat ( );
	}

	/// <summary>
	/// Draws the intro buttons, the Continue button or the defense bars, depending on state.
	/// Nothing is drawn when ScreenManager disables OnGUI rendering, while a help tutorial is open,
	/// or after Quit.
	/// </summary>
	private void OnGUI ( ) {
		if ( !ScreenManager.RenderOnGUI )
			return;

		if ( tutorialScreen != null && !tutorialScreen.isDone )
			return;
		if ( isQuitting ) {
			return;
		}

		ScreenManager.SetGUISkin ( );

		useGUILayout = false;
		if ( state == Gamestate.Intro ) {

			// Example: on a 1080-pixel-high screen the button starts at y 1350 and rises 540
			// pixels per second. It stops once y is at or below 918, after about 0.8 seconds.
			if ( startButtonPos.y > Screen.height * 0.85f ) {
				startButtonPos.y -= Time.deltaTime * Screen.height * 0.5f;
			}
			// Help button
			if ( GUI.Button ( tipsButtonPos , "Help" ) ) {
				// The help event is logged only when player stats and character data exist; the
				// tutorial opens either way.
				if ( Player.Instance && Player.Instance.totalStats != null && Player.GetCharacterData ( ) != null ) {
					string eventName = "helpscreen";
					Dictionary<string , string> parameters = new Dictionary<string , string> ( );
					parameters.Add ( "deaths" , Player.Instance.totalStats.deaths.ToString ( ) );
					parameters.Add ( "level" , Player.GetCharacterData ( ).level.ToString ( ) );
					GameStats.Log ( eventName , parameters );
				}
				// A new CombatTutorial component is added on each press. Until it is done, OnGUI
				// returns early, so no buttons are drawn behind it.
				tutorialScreen = gameObject.AddComponent<CombatTutorial> ( );
				tutorialScreen.LoadScreen ( );
			}

			if ( GUI.Button ( startButtonPos , "Fight" ) ) {
				if ( playerStatsDisplay != null ) {
					playerStatsDisplay.Close ( );
				}

				if ( opponentStatsDisplay != null ) {
					opponentStatsDisplay.Close ( );
				}

				StartCombat ( );
			}
		} else if ( state == Gamestate.Over ) {
			// Example: EndCombat parks the button at 3× screen height, and it rises 0.25 screen
			// heights per second, so it needs 8.6 seconds to reach 0.85. Any key pressed more than
			// two seconds after the end skips the slide.
			if ( Input.anyKey && (Time.time - combatEndedTime > 2f) ) {
				startButtonPos.y = Screen.height * 0.85f;
			}
			if ( startButtonPos.y > Screen.height * 0.85f ) {
				startButtonPos.y -= Time.deltaTime * Screen.height * 0.25f;
			}

			// Keeps a per-frame step from overshooting past the resting height.
			if ( startButtonPos.y < Screen.height * 0.85f ) {
				startButtonPos.y = Screen.height * 0.85f;
			}
			if ( GUI.Button ( startButtonPos , "Continue" ) ) {
				Quit ( );
			}
		} else if ( warriorOne != null ) {
			if ( !Game.IsPaused ) {

				// In this branch state is neither Intro nor Over, so the bars are drawn only when
				// the game state is Play.
				if ( Game.Instance.State == Gamestate.Play || state == Gamestate.Over ) {
					DrawDefenseBoxes ( );
				}
			}
		}
	}

	/// <summary>
	/// Bar widths scale with defense values at 0.3/60 = 0.005 of screen width per point. Example:
	/// defense 20 on a 1920-pixel-wide screen is 192 pixels, so the player's bar runs from x 576 to
	/// 768, ending 0.1 screen widths left of centre. The opponent's bar grows rightward from 0.1
	/// screen widths right of centre.
	/// </summary>
	void DrawDefenseBoxes ( ) {


		float boxThickness = 0.3f;
		float boxAF = 60f;
		float boxFactor = boxThickness / boxAF;
		float boxMidDist = 0.1f;


		//1 DRAW PLAYER
		//Defense
		float boxWidth = warriorOne.combatData.defense * boxFactor * Screen.width;
		GUI.color = Color.black;
		GUI.DrawTexture ( new Rect ( Screen.width * (0.5f - boxMidDist) - boxWidth , Screen.height * 0.105f , boxWidth , Screen.height * 0.02f ) , defenseTexture );

		//Shield box
		if ( warriorOne.IsGuardUp ) {
			GUI.color = ScreenManager.brown;
			float boxStartAdd = warriorOne.combatData.shieldDefense * boxFactor * Screen.width;
			GUI.DrawTexture ( new Rect ( Screen.width * (0.5f - boxMidDist) - boxWidth - boxStartAdd , Screen.height * 0.105f , boxStartAdd , Screen.height * 0.02f ) , defenseTexture );
		}


		//2 DRAW OPPONENT
		//Defense box
		boxWidth = warriorTwo.combatData.defense * boxFactor * Screen.width;
		GUI.color = Color.black;
		GUI.DrawTexture ( new Rect ( Screen.width * (0.5f + boxMidDist) , Screen.height * 0.105f , boxWidth , Screen.height * 0.02f ) , defenseTexture );

		//Shield box
		if ( warriorTwo.IsGuardUp ) {
			GUI.color = ScreenManager.brown;
			float boxStartAdd = warriorTwo.combatData.shieldDefense * boxFactor * Screen.width;
			GUI.DrawTexture ( new Rect ( Screen.width * (0.5f + boxMidDist) + boxWidth , Screen.height * 0.105f , boxStartAdd , Screen.height * 0.02f ) , defenseTexture );
		}
	}


	/// <summary>
	/// Works out which fighter owns the collider and ignores colliders that belong to neither. A
	/// swing resolves once only: it needs attack.hasHit false and attack.isLethal, and ResolveHit
	/// sets hasHit straight away.
	/// </summary>
	public void Hit ( Collider target , Weapon weapon ) {
		Warrior warriorHit = null;
		Warrior warriorHitting = null;

		if ( target == warriorOne.hitBox ) {
			warriorHit = warriorOne;
			warriorHitting = warriorTwo;
		} else if ( target == warriorTwo.hitBox ) {
			warriorHit = warriorTwo;
			warriorHitting = warriorOne;
		}

		if ( warriorHit != null && warriorHitting != null ) {
			if ( warriorHitting.attack.hasHit == false && warriorHitting.attack.isLethal ) {
				ResolveHit ( warriorHitting , warriorHit );
			}
		}
	}


	/// <summary>
	/// Six winning pairs: Power beats Fast, Fast beats both careful types, CarefulPower beats
	/// CarefulFast, and both careful types beat Power. No pair appears in both directions, so at
	/// most one side wins, and Bash is in no pair.
	/// </summary>
	private static bool IsAutoDomination ( Attack.Type attacker , Attack.Type defender ) {
		return attacker == Attack.Type.Power && defender == Attack.Type.Fast ||
				attacker == Attack.Type.Fast && defender == Attack.Type.CarefulFast ||
				attacker == Attack.Type.Fast && defender == Attack.Type.CarefulPower ||
				attacker == Attack.Type.CarefulPower && defender == Attack.Type.CarefulFast ||
				attacker == Attack.Type.CarefulFast && defender == Attack.Type.Power ||
				attacker == Attack.Type.CarefulPower && defender == Attack.Type.Power;
	}

	/// <summary>
	/// hasHit is set before the outcome is known, so the swing cannot land again whatever the
	/// result. Dominance, Beat and Unopposed record stats, damage the victim by the domination
	/// difference and show the hit banner. Draw only plays a clang and makes both fighters
	/// quick-block.
	/// </summary>
	private void ResolveHit ( Warrior killer , Warrior victim ) {
		if ( killer == null || victim == null )
			return;

		killer.attack.hasHit = true;
		AttackResult result = GetHitResult ( killer , victim );

		if ( result.resultType != CombatHitDisplay.HitResultType.None && result.resultType != CombatHitDisplay.HitResultType.Draw ) {
			RegisterHit ( killer , victim , result );
			victim.TakeHit ( killer , result.dominationDifference );		// Register Damage with the victim


			combatHitDisplay.Show ( result.resultType ,
									warriorOne == killer ? CombatHitDisplay.Winner.Player : CombatHitDisplay.Winner.Opponent ,
									warriorOne.attack.type ,
									warriorTwo.attack.type ,
									warriorOne.combatData.dominance ,
									warriorTwo.combatData.dominance );
		}
		else if (result.resultType == CombatHitDisplay.HitResultType.Draw ) {
			SoundManager.PlaySound (SoundManager.SoundEffect.SwordClang);

			killer.QuickBlock ();
			victim.QuickBlock ();
		}
	}

	/// <summary>
	/// When the victim is mid-swing with an unspent attack, the same type compares dominance:
	/// killer 0.5 against victim 0.3 gives Dominance with difference 0.2, while a gap under 0.01
	/// gives Draw. Different types give Beat only when the killer's type wins. Otherwise resultType
	/// keeps its default value.
	/// </summary>
	public static AttackResult GetHitResult ( IWarrior killer , IWarrior victim ) {
		AttackResult result = new AttackResult ( );

		if ( victim.state == Warrior.State.Attacking && victim.attack.hasHit == false ) {
			if ( victim.attack.type == killer.attack.type ) {
				if ( killer.combatData.dominance - victim.combatData.dominance >= 0.01f ) {
					result.dominationDifference = killer.combatData.dominance - victim.combatData.dominance;
					result.resultType = CombatHitDisplay.HitResultType.Dominance;
				} else if ( Mathf.Abs ( killer.combatData.dominance - victim.combatData.dominance ) < 0.01f ) {
					result.resultType = CombatHitDisplay.HitResultType.Draw;
				}
			} else if ( IsAutoDomination ( killer.attack.type , victim.attack.type ) ) {
				result.resultType = CombatHitDisplay.HitResultType.Beat;
			}
		} else if ( victim.state == Warrior.State.Attacking && victim.attack.type == killer.attack.type ) {
			result.resultType = CombatHitDisplay.HitResultType.Dominance;
		} else if ( victim.state == Warrior.State.Attacking && victim.attack.hasHit == true && IsAutoDomination ( killer.attack.type , victim.attack.type ) ) {
			result.resultType = CombatHitDisplay.HitResultType.Beat;
		} else {
			result.resultType = CombatHitDisplay.HitResultType.Unopposed;
		}
		return result;
	}

	/// <summary>
	/// dominationDifference is set only by the first Dominance case and stays 0 in every other
	/// case.
	/// </summary>
	public struct AttackResult {
		public float dominationDifference;
		public CombatHitDisplay.HitResultType resultType;
	}


	/// <summary>
	/// Returns warriorOne only for warriorTwo; any other argument, null included, gets warriorTwo.
	/// </summary>
	public Warrior GetOther ( Warrior me ) {
		if (me == warriorTwo) {
			return warriorOne;
		}
		return warriorTwo;
	}

	//戦闘ボタン(fight) touch時
	private void StartCombat ( ) {
		// Hides the scene-name overlay, enters Play, unpauses, parks the Fight button at 3× screen
		// height and stops the ambient music.
		if ( _sceneNameRenderer ) {
			_sceneNameRenderer.ForceHide ( );
		}
		state = Gamestate.Play;
		Game.Instance.State = Gamestate.Play;
		Game.IsPaused = false;
		combatEndedTime = 0;
		startButtonPos.y = Screen.height * 3; //Put the button out of screen.
		if ( AmbientMusic.Instance ) {
			var source = AmbientMusic.Instance.GetComponent<AudioSource> ( );
			if ( source != null ) {
				source.Stop ( );
			}
		}
	}


	/// <summary>
	/// Runs once: the Over guard ignores later calls, such as a second death event. It unsubscribes
	/// the stat handlers so the stats freeze, pulls the camera back, fills in the final stats and
	/// computes glory. It then shows the win or death outcome and, outside the CombatProto scene,
	/// records the result in the player's profile before saving.
	/// </summary>
	public void EndCombat ( ) {
		if ( state == Gamestate.Over ) {
			return;
		}

		combatEndedTime = Time.time;
		warriorOne.OnWound -= OnWoundPlayer;
		warriorTwo.OnWound -= OnWoundOpponent;
		warriorOne.OnStartAttack -= OnStartAttack;


		Log ( "Ending combat" );
		state = Gamestate.Over;
		Game.Instance.State = Gamestate.Over;
		startButtonPos.y = Screen.height * 3; //Put the button out of screen.

		// Moves the main camera backwards along its view direction at speed 0.1 while tilting it
		// to -90 degrees on x over 120 seconds.
		iTween.MoveTo ( Camera.main.gameObject , iTween.Hash ( "speed" , 0.1f , "position" , Camera.main.transform.position - Camera.main.transform.forward * 2000f , "easetype" , iTween.EaseType.linear ) );
		iTween.RotateTo ( Camera.main.gameObject , iTween.Hash ( "time" , 120 , "x" , -90 , "easetype" , iTween.EaseType.linear ) );

		// All three match-time fields take the same rounded combatTime; for example, 42.6 seconds
		// gives 43.
		stats.matchTimeTotal = Mathf.RoundToInt ( combatTime );
		stats.matchTimeMin = Mathf.RoundToInt ( combatTime );
		stats.matchTimeMax = Mathf.RoundToInt ( combatTime );
		stats.maxGloryOpponent = warriorTwo.characterData.name;
		stats.maxMovement = Mathf.RoundToInt ( playerMovement );
		stats.movement = Mathf.RoundToInt ( playerMovement );

		// RegisterHit stores -1 when the player was hit first. It becomes 0 here, so the stored
		// value is 1 only when the player drew first blood.
		if ( stats.wasFirstBlood < 0 )
			stats.wasFirstBlood = 0;

		// MakeRewards runs before GetTotalCombatGlory, which reads GetRewardGlory from the same
		// component.
		GetComponent<StyleRewardManager> ( ).MakeRewards ( warriorOne.IsAlive );
		stats.maxGlory = GetTotalCombatGlory ( );
		stats.totalGlory = stats.maxGlory;


		//Player is dead
		if ( !warriorOne.IsAlive ) {
			healthDisplayOne.gameObject.SetActive ( false );

			if ( AmbientMusic.Instance ) {
				AmbientMusic.Instance.PlayMusic ( AmbientMusic.Instance.funeralMusic );
			}
			warriorTwo.Celebrate ( );


			if ( AdventureManager.Instance != null && AdventureManager.Instance.LastChoice != null && AdventureManager.Instance.LastChoice.isGlorious ) {
				statusTextObject.text = "Glorious Death!";
			} else {
				statusTextObject.text = "You have died";
			}

			GetComponent<StyleRewardManager> ( ).ShowRewards ( false );
		} else {
			//Player won

			healthDisplayTwo.gameObject.SetActive ( false );

			if ( AmbientMusic.Instance ) {
				AmbientMusic.Instance.PlayMusic ( AmbientMusic.Instance.combatOutroWin );
			}

			// Career tallies are indexed by the integer value of the opponent's clan and religion
			// enums.
			Player.GetCareerData ( ).defeatedClans[ (int)warriorTwo.characterData.clan ]++;
			Player.GetCareerData ( ).defeatedReligions[ (int)warriorTwo.characterData.religion ]++;



			if ( GetComponent<StyleRewardManager> ( ) != null ) {
				GetComponent<StyleRewardManager> ( ).ShowRewards ( true );
			}


			warriorOne.Celebrate ( );

			statusTextObject.text = "Victory!";
		}



		// In the CombatProto scene nothing in this block runs, so glory, deaths, victories and
		// adventure state are left untouched; the save at the end still runs.
		if ( UnityEngine.SceneManagement.SceneManager.GetActiveScene ( ).name != "CombatProto" ) {
			Player.AddGlory ( stats.totalGlory );

			if ( !warriorOne.IsAlive ) { //Player dies
				stats.killHitDamage = 0;
				warriorOne.characterData.isAlive = false;

				Player.Instance.totalStats.AddDeath ( Player.GetCareerData ( ) , stats.totalGlory );

				SocialManager.ReportDeathScore ( Player.Instance.totalStats.bestCharacter , Player.Instance.totalStats.bestCharacterDeath , Player.Instance.totalStats.totalGlory , Player.Instance.totalStats.bestCareerGlory , Player.Instance.totalStats.bestDeath );
				CheckDeathAchievements ( );
				UnlockManager.CheckUnlocks ( Player.Instance.totalStats.totalGlory );

				// The dead character is added to the graveyard together with its career data.
				Graveyard gy = new Graveyard ( );
				gy.AddCharacter ( Player.GetCharacterData ( ) , Player.GetCareerData ( ) );

				FlurryDeath ( );
			} else {	//Player wins
				GenericOpponent.RemoveOpponent ( warriorTwo.characterData );
				Player.GetCareerData ( ).victories++;

				Player.Instance.totalStats.AddVictory ( stats.totalGlory );
				Player.Instance.totalStats.defeatedClans[ (int)warriorTwo.characterData.clan ]++;
				Player.Instance.totalStats.defeatedReligions[ (int)warriorTwo.characterData.religion ]++;

				SocialManager.ReportWinScore ( Player.Instance.totalStats.bestWin , Player.Instance.totalStats.totalGlory );
			}

			FlurryCombatEnd ( );

			// CombatStats supports +, so this fight's counters are added to both the player's
			// totals and the career totals.
			Player.Instance.combatStats += stats;
			Player.GetCareerData ( ).combatStats += stats;


			if ( !warriorOne.IsAlive ) {
				// Death saves the adventure in the Funeral state and a win saves it in
				// CombatOutro.
				AdventureManager.Instance.SaveState ( PlayerData.State.Funeral );
			} else {
				AdventureManager.Instance.SaveState ( PlayerData.State.CombatOutro );
			}

			// Calls StopRecording by name ten seconds later.
			Invoke ( "StopRecording" , 10 );
		}
		// The save flag is true when the player died.
		SaveManager.Instance.Save ( !warriorOne.IsAlive );
	}

	private void FlurryCombatEnd ( ) {
		// Sends a combat_stats event through GameStats.Log with the fight's duration, scene,
		// outcome, attack and wound counts, accuracy, both fighters' details and the final glory.
		// EndCombat calls it after glory has been computed.
		string eventName = "combat_stats";
		Dictionary<string , string> parameters = new Dictionary<string , string> ( );
		parameters.Add ( "combattime" , combatTime.ToString ( ) );
		parameters.Add ( "scene" , UnityEngine.SceneManagement.SceneManager.GetActiveScene ( ).name );
		parameters.Add ( "isvictory" , warriorOne.IsAlive.ToString ( ) );
		parameters.Add ( "attacks_bash" , stats.attacksBash.ToString ( ) );
		parameters.Add ( "attacks_fast" , stats.attacksFast.ToString ( ) );
		parameters.Add ( "attacks_power" , stats.attacksPower.ToString ( ) );
		parameters.Add ( "attacks_cfast" , stats.attacksCFast.ToString ( ) );
		parameters.Add ( "wounds" , stats.wounds.ToString ( ) );
		parameters.Add ( "accuracy" , stats.GetAccuracy ( ).ToString ( ) );
		parameters.Add ( "level_player" , warriorOne.characterData.level.ToString ( ) );
		parameters.Add ( "opponent_name" , warriorTwo.characterData.name );
		parameters.Add ( "opponent_level" , warriorTwo.characterData.level.ToString ( ) );
		parameters.Add ( "opponent_clan" , warriorTwo.characterData.clan.ToString ( ) );
		parameters.Add ( "opponent_religion" , warriorTwo.characterData.religion.ToString ( ) );
		parameters.Add ( "opponent_id" , warriorTwo.characterData.id.ToString ( ) );
		parameters.Add ( "glory" , stats.totalGlory.ToString ( ) );
		GameStats.Log ( eventName , parameters , false );
	}

	private void FlurryDeath ( ) {
		string eventName = "death";
		Dictionary<string , string> parameters = new Dictionary<string , string> ( );
		parameters.Add ( "glory" , Player.GetCareerData ( ).glory.ToString ( ) );
		parameters.Add ( "level" , Player.GetCharacterData ( ).level.ToString ( ) );
		parameters.Add ( "clan" , Player.GetCharacterData ( ).clan.ToString ( ) );
		parameters.Add ( "religion" , Player.GetCharacterData ( ).religion.ToString ( ) );
		parameters.Add ( "title" , GetComponent<StyleRewardManager> ( ).lifeTitle.title );
		// Adds one to the victories so that the fatal fight is counted too.
		parameters.Add ( "fights" , (Player.GetCareerData ( ).victories + 1).ToString ( ) );
		parameters.Add ( "wounds" , Player.GetCareerData ( ).combatStats.wounds.ToString ( ) );
		parameters.Add ( "movement" , Player.GetCareerData ( ).combatStats.movement.ToString ( ) );
		GameStats.Log ( eventName , parameters );
	}

	public void CheckDeathAchievements ( ) {
		// Memory tags from the career unlock their achievements at full progress.
		if ( Player.GetCareerData ( ).memories.Contains ( "TRIBAL_KING" ) ) {
			SocialManager.ReportAchievement ( SocialManager.Achievement.TribalKing , 100 );
		}

		if ( Player.GetCareerData ( ).memories.Contains ( "MIKLAGARD" ) ) {
			SocialManager.ReportAchievement ( SocialManager.Achievement.SeeMiklagardAndDie , 100 );
		}

		// The cause perk comes from the character's perks and the tags of the last adventure
		// choice, which is rebuilt from the saved adventure id, screen and choice.
		string causeTag = AutomaticPerkManager.GetCausePerkId ( Player.GetCharacterData ( ).perks , AdventureFactory.GetChoice ( Player.GetPlayerData ( ).lastAdventureId , Player.GetPlayerData ( ).lastScreen , Player.GetPlayerData ( ).lastChoice ).tags );
		if ( causeTag != null ) {
			if ( causeTag == "for_wealth" ) {
				SocialManager.ReportAchievement ( SocialManager.Achievement.ForAFewSilverCoins , 100 );
			} else if ( causeTag == "for_pride" ) {
				SocialManager.ReportAchievement ( SocialManager.Achievement.Vainglorious , 100 );
			}
		}

		if ( Player.GetCareerData ( ).money >= 1000 ) {
			SocialManager.ReportAchievement ( SocialManager.Achievement.Hoarder , 100 );
		}



		SocialManager.ReportAchievement ( SocialManager.Achievement.Mortality , 100 );
		// Progress is the total deaths divided by 3.0; for example, 150 deaths report 50.
		SocialManager.ReportAchievement ( SocialManager.Achievement.Spartan , (Player.Instance.totalStats.deaths) / 3.0 );

		if ( Player.HasTag ( Adventure.Tag.Married ) ) {
			SocialManager.ReportAchievement ( SocialManager.Achievement.FamilyMan , 100 );
		}

		if ( Glory.GetGloryLevel ( Player.GetCareerData ( ).glory ) >= 6 ) {
			SocialManager.ReportAchievement ( SocialManager.Achievement.TheLegend , 100 );
		}

		if ( UnityEngine.SceneManagement.SceneManager.GetActiveScene ( ).name == "Arena-Hillfort" ) {
			SocialManager.ReportAchievement ( SocialManager.Achievement.VictimOfStagPeak , 100 );
		}
	}

	/// <summary>
	/// Example: style glory 100 plus combat glory 50, a choice factor of 0.5 and a perk factor of
	/// 0.2 give round(150 × 0.5 × 1.2) = 90. The choice factor is floored at 0.25 and is 1 when
	/// there is no last choice. Combat glory is added only when the player survives.
	/// </summary>
	public int GetTotalCombatGlory ( ) {
		float globalFactor = 1;
		if ( AdventureManager.Instance != null && AdventureManager.Instance.LastChoice != null ) {
			globalFactor = Mathf.Max ( 0.25f , AdventureManager.Instance.LastChoice.gloryCombat );
		}

		int totalGlory = GetComponent<StyleRewardManager> ( ).GetRewardGlory ( );

		if ( warriorOne.IsAlive ) {
			totalGlory += Glory.GetCombatGlory ( warriorOne.characterData , warriorTwo.characterData , 1 , warriorOne.IsAlive );
		}

		bool isGlorious = false;
		if ( AdventureManager.Instance != null && AdventureManager.Instance.LastChoice != null ) {
			isGlorious = AdventureManager.Instance.LastChoice.isGlorious;
		}

		totalGlory = Mathf.RoundToInt ( totalGlory * globalFactor * (1 + Glory.GetPerkGloryFactor ( warriorOne.characterData , warriorTwo.characterData , warriorOne.IsAlive , isGlorious )) );

		return totalGlory;
	}


	/// <summary>
	/// Reached from the Continue button. It disables this component, so Update and OnGUI stop, and
	/// removes the death handlers. It then returns control to AdventureManager, detaches the touch
	/// input from its camera and turns off both cameras.
	/// </summary>
	public void Quit ( ) {
		isQuitting = true;
		Game.IsPaused = false;

		enabled = false;

		state = Gamestate.Over;
		warriorOne.OnWarriorDeath -= OnWarriorDeath;
		warriorTwo.OnWarriorDeath -= OnWarriorDeath;

		AdventureManager.Instance.ContinueAfterCombat ( );


		touchToMouse.transform.parent = null;
		touchToMouse.cam = null;


		if ( combatCamera && combatCamera.GetComponent<Camera> ( ) ) {
			combatCamera.GetComponent<Camera> ( ).enabled = false;
		}
		if ( guiCamera ) {
			guiCamera.enabled = false;
		}
	}


	/// <summary>
	/// Counts the player's attacks by type; any other type is ignored.
	/// </summary>
	private void OnStartAttack ( Attack.Type attackType ) {
		if ( attackType == Attack.Type.Bash ) {
			stats.attacksBash++;
		} else if ( attackType == Attack.Type.CarefulFast ) {
			stats.attacksCFast++;
		} else if ( attackType == Attack.Type.CarefulPower ) {
			stats.attacksCPower++;
		} else if ( attackType == Attack.Type.Fast ) {
			stats.attacksFast++;
		} else if ( attackType == Attack.Type.Power ) {
			stats.attacksPower++;
		}
	}
	/// <summary>
	/// Only a Dominance result counts as a domination hit.
	/// </summary>
	private void RegisterHit ( Warrior attacker , Warrior receiver , AttackResult result ) {
		RegisterHit ( attacker , receiver , result.resultType == CombatHitDisplay.HitResultType.Dominance , result.dominationDifference );
	}

	/// <summary>
	/// Hits on warriorOne count as received. Any other receiver counts as a hit by the player and
	/// also stores killHitDamage, which is overwritten on every such hit.
	/// </summary>
	private void RegisterHit ( Warrior attacker , Warrior receiver , bool isDominance , float domDiff ) {
		//what you just got hit with
		if ( receiver == warriorOne ) {
			if ( stats.wasFirstBlood == 0 )
				stats.wasFirstBlood = -1;
			if ( attacker.attack.type == Attack.Type.Bash ) {
				stats.hitsReceivedBash++;
			} else if ( attacker.attack.type == Attack.Type.CarefulFast ) {
				stats.hitsReceivedCFast++;
			} else if ( attacker.attack.type == Attack.Type.CarefulPower ) {
				stats.hitsReceivedCPower++;
			} else if ( attacker.attack.type == Attack.Type.Fast ) {
				stats.hitsReceivedFast++;
			} else if ( attacker.attack.type == Attack.Type.Power ) {
				stats.hitsReceivedPower++;
			}
			if ( isDominance ) {
				stats.hitReceivedCountDomination++;
			}
		}
		//stuff I hit with
		else {
			if ( stats.wasFirstBlood == 0 ) {
				stats.wasFirstBlood = 1;
			}
			if ( attacker.attack.type == Attack.Type.Bash ) {
				stats.hitsBash++;
			} else if ( attacker.attack.type == Attack.Type.CarefulFast ) {
				stats.hitsCFast++;
			} else if ( attacker.attack.type == Attack.Type.CarefulPower ) {
				stats.hitsCPower++;
			} else if ( attacker.attack.type == Attack.Type.Fast ) {
				stats.hitsFast++;
			} else if ( attacker.attack.type == Attack.Type.Power ) {
				stats.hitsPower++;
			}
			if ( isDominance ) {
				stats.hitCountDomination++;
			}

			// Example: damage 10 plus attack damage 5, minus defense 8, plus domDiff 0.2 rounds to
			// 7. A raised guard with shieldDefense 3 lowers it to 4.
			stats.killHitDamage = Mathf.RoundToInt ( attacker.combatData.damage + attacker.attack.damage - receiver.combatData.defense + domDiff );

			if ( receiver.IsGuardUp ) {
				stats.killHitDamage -= Mathf.RoundToInt ( receiver.combatData.shieldDefense );
			}
		}
	}

	/// <summary>
	/// Hands the fallen object's Warrior and the message to the status display.
	/// </summary>
	public void RegisterCollisionDeath ( GameObject victim , string message ) {
		statusDisplayText.RegisterCliffFall ( victim.GetComponent<Warrior> ( ) , message );
	}
}

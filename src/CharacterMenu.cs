/*
 * Open makes a GameObject carrying the menu and fills its fields, and from then on Unity's Start
 * and OnGUI run it. Each frame OnGUI draws one of two views, chosen by isNewCharacter: the sheet
 * of an existing character, or the choices for a new one. On the sheet, perk buttons feed the
 * details panel, and Close destroys the object before calling back. When choosing, clanIndex,
 * religionIndex, gender and perks hold the current choice until Begin builds a CharacterData from
 * them. It then stores that character with the Home state, saves, and loads the Home region.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The character sheet: level, age, clan, religion, glory, silver, wounds and the perks, each perk
/// told about in the details panel. Open shows it over the adventure and calls onClose when it is
/// closed. The MainMenu scene holds one with isNewCharacter set: there it is the choice of a new
/// character (clan, religion, gender and the unlocked perks it takes, named by the player's default
/// name), who then goes home. Darkness and Foreigner are among the clans once unlocked.
/// </summary>
public class CharacterMenu : MonoBehaviour
{
    /// <summary>
    /// Picks the view OnGUI draws. A scene object can set it directly, and Open sets it for the
    /// menus it creates.
    /// </summary>
    public bool isNewCharacter;

    /// <summary>
    /// clans and clanPerks are parallel arrays: clanIndex indexes both, so they must keep the same
    /// length and order. A clan perk id also serves as the unlockable id that decides whether the
    /// clan button is shown.
    /// </summary>
    static readonly Clan[] clans = {Clan.Elk, Clan.Eagle, Clan.Darkness, Clan.Bear, Clan.Clanless, Clan.Foreigner};
    static readonly string[] clanPerks = {"elk_clan", "eagle_clan", "darkness_clan", "bear_clan", "clanless", "foreigner"};
    /// <summary>
    /// religions and religionPerks are parallel in the same way, both indexed by religionIndex.
    /// </summary>
    static readonly Religion[] religions = {Religion.Christian, Religion.Pagan, Religion.Worldly};
    static readonly string[] religionPerks = {"christian", "pagan", "worldly"};
    static readonly Gender[] genders = {Gender.Male, Gender.Female};

    CareerData career;
    CharacterData character;
    Action onClose;
    Texture portrait;
    /// <summary>
    /// Kept across frames, so the perk last pressed stays shown until another one is pressed.
    /// </summary>
    CharacterMenuDetailsPanel details = new CharacterMenuDetailsPanel();
    /// <summary>
    /// GUI.BeginScrollView returns the moved position, so it must be stored back here each frame or
    /// the list would snap back to the top.
    /// </summary>
    Vector2 scrollPos;

    /// <summary>
    /// Starts at 0, the first clan in the array, Elk.
    /// </summary>
    int clanIndex;
    /// <summary>
    /// Starts at 1, so a new character is Pagan until another religion is pressed.
    /// </summary>
    int religionIndex = 1;
    Gender gender;
    /// <summary>
    /// The extra unlockables picked for the new character. They are added in the order picked, and
    /// that order is used both in the label and in BeginNewCharacter.
    /// </summary>
    List<UnlockManager.Unlockable> perks = new List<UnlockManager.Unlockable>();

    public static void Open(CareerData career, CharacterData character, Action onClose, bool isNewCharacter, Texture portrait)
    {
        // In Unity, AddComponent runs Awake and OnEnable at once, but Start only runs before the
        // first frame update. So the fields set below are already in place when Start reads
        // isNewCharacter.
        CharacterMenu menu = new GameObject("CharacterMenu").AddComponent<CharacterMenu>();
        menu.career = career;
        menu.character = character;
        menu.onClose = onClose;
        menu.isNewCharacter = isNewCharacter;
        menu.portrait = portrait;
    }

    void Start()
    {
        if (isNewCharacter)
        {
            // Only the starting value: the gender buttons can change it afterwards. An existing
            // sheet never reads gender.
            gender = Player.GetPlayerData().preferredGender;
        }
    }

    void OnGUI()
    {
        // Draws nothing while the screen manager has OnGUI rendering off or a load is under way.
        if (!ScreenManager.RenderOnGUI || LoadingScreen.loading)
        {
            return;
        }

        ScreenManager.SetGUISkin();
        // Everything is placed with fixed Rects through GUI rather than GUILayout, so Unity's
        // layout pass is switched off.
        useGUILayout = false;

        if (isNewCharacter)
        {
            DrawNewCharacter();
        }
        else
        {
            DrawCharacter();
        }
    }

    void DrawCharacter()
    {
        // All sizes are fractions of the screen. At 1920x1080, x starts at 96 and the portrait is
        // 216 square; x then moves on by 237.6 to 333.6, which leaves a 21.6 gap before the name.
        float x = Screen.width * 0.05f;
        if (portrait != null)
        {
            GUI.DrawTexture(new Rect(x, Screen.height * 0.02f, Screen.height * 0.2f, Screen.height * 0.2f), portrait);
            x += Screen.height * 0.22f;
        }
        GUI.Label(new Rect(x, Screen.height * 0.02f, Screen.width * 0.9f, Screen.height * 0.1f), character.name, "title");

        // The age grows in steps: each unit of character.aging adds Aging.yearsPerAge to
        // Aging.baseAge.
        string text = "Level " + character.level + ", " + (Aging.baseAge + character.aging * Aging.yearsPerAge) + " years old"
            + "\n" + character.clan + ", " + character.religion
            + "\nGlory: " + career.glory + " (" + Glory.GetGloryDescription(career.glory) + ")"
            + "\nExperience: " + career.experience + " / " + Experience.GetExpForNextLevel(character.level, career.version)
            + "\nSilver: " + career.money
            + "\nVictories: " + career.victories
            + "\nWounds: " + character.wounds;
        GUI.Label(new Rect(Screen.width * 0.05f, Screen.height * 0.14f, Screen.width * 0.45f, Screen.height * 0.4f), text, "adventureText");

        // The perks, each a button that shows it in the details panel.
        Rect listRect = new Rect(Screen.width * 0.55f, Screen.height * 0.14f, Screen.height * 0.72f, Screen.height * 0.5f);
        // The content is 0.1 screen height per perk, and each button is 0.09 high, leaving a 0.01
        // gap. With 6 perks the content is 0.6 high, more than the 0.5 view, so the list scrolls.
        scrollPos = GUI.BeginScrollView(listRect, scrollPos, new Rect(0, 0, listRect.width, character.perks.Count * Screen.height * 0.1f));
        for (int i = 0; i < character.perks.Count; i++)
        {
            // A perk id that Perk.Get cannot resolve gets no button, but its slot stays empty
            // because positions use i.
            Perk perk = Perk.Get(character.perks[i]);
            if (perk != null && GUI.Button(new Rect(0, i * Screen.height * 0.1f, listRect.width, Screen.height * 0.09f), perk.name, "btn_8x1"))
            {
                SoundManager.PlaySound(SoundManager.SoundEffect.Click);
                details.Show(perk);
            }
        }
        GUI.EndScrollView();

        details.Draw(new Rect(Screen.width * 0.05f, Screen.height * 0.56f, Screen.width * 0.45f, Screen.height * 0.3f));

        if (GUI.Button(new Rect(Screen.width * 0.55f, Screen.height * 0.88f, Screen.height * 0.72f, Screen.height * 0.09f), "Close", "btn_8x1"))
        {
            SoundManager.PlaySound(SoundManager.SoundEffect.Click);
            Close();
        }
    }

    /// <summary>
    /// In Unity, Destroy only removes the object at the end of the frame, so onClose still runs
    /// after it. A null onClose is skipped.
    /// </summary>
    void Close()
    {
        Destroy(gameObject);
        if (onClose != null)
        {
            onClose();
        }
    }

    void DrawNewCharacter()
    {
        // The rows are 1.2 button heights apart. At 1080 high, buttonHeight is 75.6, so the rows
        // sit at 324, 414.72, 505.44 and so on.
        float buttonWidth = Screen.width * 0.15f;
        float buttonHeight = Screen.height * 0.07f;
        Rect row = new Rect(Screen.width * 0.05f, Screen.height * 0.3f, Screen.width * 0.9f, buttonHeight);

        // The name is worked out afresh each frame from the current religion and gender, so it
        // follows every press. BeginNewCharacter makes the same call to store it.
        GUI.Label(new Rect(row.x, Screen.height * 0.2f, row.width, buttonHeight), "A new warrior: " + Player.GetPlayerData().GetDefaultName(religions[religionIndex], gender)
            + ", " + gender + ", " + clans[clanIndex] + ", " + religions[religionIndex] + string.Concat(perks.ConvertAll(p => ", " + p.name)), "adventureText");

        int column = 0;
        for (int i = 0; i < clans.Length; i++)
        {
            // A clan with no unlockable entry is always offered; one that has an entry is offered
            // only once unlocked. column advances only for offered clans, so their buttons pack
            // left with no gaps, while clanIndex still takes the array index i. For example, with
            // Darkness locked, Bear sits in the third column but sets clanIndex to 3.
            bool offered = !UnlockManager.unlockables.Exists(u => u.id == clanPerks[i]) || UnlockManager.IsUnlocked(clanPerks[i]);
            if (offered && GUI.Button(new Rect(row.x + column++ * buttonWidth, row.y, buttonWidth * 0.95f, buttonHeight), clans[i].ToString()))
            {
                SoundManager.PlaySound(SoundManager.SoundEffect.Click);
                clanIndex = i;
            }
        }
        row.y += buttonHeight * 1.2f;
        for (int i = 0; i < religions.Length; i++)
        {
            if (GUI.Button(new Rect(row.x + i * buttonWidth, row.y, buttonWidth * 0.95f, buttonHeight), religions[i].ToString()))
            {
                SoundManager.PlaySound(SoundManager.SoundEffect.Click);
                religionIndex = i;
            }
        }
        row.y += buttonHeight * 1.2f;
        for (int i = 0; i < genders.Length; i++)
        {
            if (GUI.Button(new Rect(row.x + i * buttonWidth, row.y, buttonWidth * 0.95f, buttonHeight), genders[i].ToString()))
            {
                SoundManager.PlaySound(SoundManager.SoundEffect.Click);
                gender = genders[i];
            }
        }
        row.y += buttonHeight * 1.2f;
        // The unlocked perks that are no clan, each taken or dropped by its button.
        column = 0;
        // Every unlocked entry whose id is not a clan perk gets a toggle button, packed left by
        // column in the same way.
        foreach (UnlockManager.Unlockable unlock in UnlockManager.Instance.Unlocks)
        {
            if (Array.IndexOf(clanPerks, unlock.id) < 0 && GUI.Button(new Rect(row.x + column++ * buttonWidth, row.y, buttonWidth * 0.95f, buttonHeight), unlock.name))
            {
                SoundManager.PlaySound(SoundManager.SoundEffect.Click);
                // Remove returns false when the unlockable was not picked, so one press adds it
                // and the next press drops it again.
                if (!perks.Remove(unlock))
                {
                    perks.Add(unlock);
                }
            }
        }
        row.y += buttonHeight * 1.2f;
        if (GUI.Button(new Rect(row.x, row.y, buttonWidth * 2f, buttonHeight), "Begin"))
        {
            SoundManager.PlaySound(SoundManager.SoundEffect.ClickBig);
            BeginNewCharacter();
        }
    }

    /// <summary>
    /// The new character takes the fallen one's level, so that Player.SetNewCharacter carries its
    /// experience over, and starts with the basic sword and shield.
    /// </summary>
    void BeginNewCharacter()
    {
        CharacterData data = new CharacterData();
        data.gender = gender;
        // Perks go in a fixed order: clan first, then religion, then the extras in the order they
        // were picked.
        data.AddPerk(clanPerks[clanIndex]);
        data.AddPerk(religionPerks[religionIndex]);
        perks.ForEach(p => data.AddPerk(p.id));
        data.name = Player.GetPlayerData().GetDefaultName(religions[religionIndex], gender);
        // The current character is read here, before SetNewCharacter replaces it. With no current
        // character the level is 1.
        data.level = Player.GetCharacterData() != null ? Player.GetCharacterData().level : 1;
        data.AutoSelectEquipment();

        Player.SetNewCharacter(data);
        Player.GetPlayerData().playerState = PlayerData.State.Home;
        // The save is written before the region loads, so it already holds the new character and
        // the Home state.
        Player.Save();
        Region.LoadRegion(RegionId.Home);
        // In Unity a disabled behaviour gets no OnGUI calls, so Begin cannot be pressed again
        // while the region loads.
        enabled = false;
    }
}

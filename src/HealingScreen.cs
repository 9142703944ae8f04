using UnityEngine;
using System;

/// <summary>
/// The sauna at home, where wounds are healed for silver. It sits on the sauna's object (a collider
/// tagged "AdventureSource"), so walking there opens it; an adventure opens it through a "SAUNA"
/// choice. OnSaunaOpen tells when it opens (true) and closes (false).
/// </summary>
public class HealingScreen : MonoBehaviour
{
    public static event Action<bool> OnSaunaOpen;

    public static HealingScreen Instance { get; private set; }

    public int pricePerWound = 20;

    bool isOpen;
    Gamestate stateBeforeOpen;

    void Awake()
    {
        Instance = this;
    }

    void OnPlayerActivate()
    {
        Open();
    }

    /// <summary>
    /// The player cannot walk around while the sauna is open; the game state is given back on close.
    /// </summary>
    public void Open()
    {
        isOpen = true;
        stateBeforeOpen = Game.Instance.State;
        Game.Instance.State = Gamestate.Uninteractive;
        if (OnSaunaOpen != null)
        {
            OnSaunaOpen(true);
        }
    }

    public void Close()
    {
        isOpen = false;
        Game.Instance.State = stateBeforeOpen;
        Player.Save();
        if (OnSaunaOpen != null)
        {
            OnSaunaOpen(false);
        }
    }

    void OnGUI()
    {
        if (!isOpen || !ScreenManager.RenderOnGUI || LoadingScreen.loading)
        {
            return;
        }

        ScreenManager.SetGUISkin();
        useGUILayout = false;

        CharacterData character = Player.GetCharacterData();
        GUI.Label(new Rect(Screen.width * 0.1f, Screen.height * 0.05f, Screen.width * 0.8f, Screen.height * 0.1f), "Sauna", "title");
        string text;
        if (character.wounds > 0)
        {
            text = "The steam eases your body. You have " + character.wounds + (character.wounds == 1 ? " wound." : " wounds.") + "\nSilver: " + Player.GetCareerData().money;
        }
        else
        {
            text = "You have no wounds to heal.";
        }
        GUI.Label(new Rect(Screen.width * 0.1f, Screen.height * 0.2f, Screen.width * 0.8f, Screen.height * 0.3f), text, "adventureText");

        float y = Screen.height * 0.55f;
        if (character.wounds > 0)
        {
            if (GUI.Button(new Rect(Screen.width * 0.5f - Screen.height * 0.36f, y, Screen.height * 0.72f, Screen.height * 0.09f), "Heal a wound (" + pricePerWound + " silver)", "btn_8x1"))
            {
                if (Player.HasMoney(pricePerWound) && Player.PaySilver(pricePerWound))
                {
                    character.wounds--;
                }
                else
                {
                    SoundManager.PlaySound(SoundManager.SoundEffect.Break);
                }
            }
            y += Screen.height * 0.1f;
        }
        if (GUI.Button(new Rect(Screen.width * 0.5f - Screen.height * 0.36f, y, Screen.height * 0.72f, Screen.height * 0.09f), "Leave the sauna", "btn_8x1"))
        {
            SoundManager.PlaySound(SoundManager.SoundEffect.Click);
            Close();
        }
    }
}

using UnityEngine;

/// <summary>
/// Quality menu with minus, plus and auto buttons; level changes that touch index 4 or above are
/// saved to PlayerPrefs and only take effect after a restart, with a notification shown.
/// </summary>
public class QualityMenu : MonoBehaviour
{
	public static event System.Action OnQualityChange;
	
	public GenericButton minusButton;
	public GenericButton plusButton;
	public GenericButton autoButton;
    public GenericButton closeButton;
    public GameObject notification;
    public TextMesh currentText;

    //The quality level selected in the menu
    private int targetQuality;

    private void Start()
    {
		notification.SetActive(false);
        // QualitySettings.names is indexed by the current level, so the label always matches the
        // active level at startup.
        currentText.text = "Quality: "+ QualitySettings.names[QualitySettings.GetQualityLevel()];
        targetQuality = QualitySettings.GetQualityLevel();
        SetButtonVisibility();
    }

	private void OnEnable()
	{
		if (minusButton)
		{
			minusButton.OnButtonPress += ButtonPress;
        }
		
		if (plusButton)
		{
			plusButton.OnButtonPress += ButtonPress;
		}
		
		if (autoButton)
		{
			autoButton.OnButtonPress += ButtonPress;
		}
        
        if (closeButton)
        {
            closeButton.OnButtonPress += ButtonPress;
        }
		
		// The auto button is dereferenced without the null check the handlers use, so it must
		// always be assigned; it is only shown on iOS and Android.
		autoButton.gameObject.SetActive(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android);
	}
	
	private void OnDisable()
	{
		if (minusButton)
		{
			minusButton.OnButtonPress -= ButtonPress;
        }
		
		if (plusButton)
		{
			plusButton.OnButtonPress -= ButtonPress;
		}
		
		if (autoButton)
		{
			autoButton.OnButtonPress -= ButtonPress;
		}
        
        if (closeButton)
        {
            closeButton.OnButtonPress -= ButtonPress;
        }
	}
	
	public void AutoDetect()
	{
		// GetAutoQuality can only lower the level, so AutoDetect never raises quality above 4.
        SetQuality(GetAutoQuality());
        // Saved here as well because SetQuality skips saving when the detected level equals the
        // current one.
        PlayerPrefs.SetInt("quality_level", QualitySettings.GetQualityLevel());
        targetQuality = QualitySettings.GetQualityLevel();
        notification.SetActive(false);
        currentText.text = "Quality: "+QualitySettings.names[QualitySettings.GetQualityLevel()];
		if (OnQualityChange != null) OnQualityChange();
	}
	
	/// <summary>
	/// Starts at level 4 and each hardware check caps it with Mathf.Min, so the lowest cap wins.
	/// Example: 1024 MB RAM caps it at 2, then a 4096 texture limit keeps it at 2.
	/// </summary>
	public static int GetAutoQuality()
	{
		int autoLevel = 4; // standard
		
		if (Application.isWebPlayer || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
			autoLevel = 4;

        // Zero or negative sizes are skipped so an unknown value does not force the lowest level.
        if (SystemInfo.systemMemorySize > 0)
        {
			// Concurrency Labs C830
            if (SystemInfo.systemMemorySize <= 386)
                autoLevel = Mathf.Min(autoLevel, 0);
			else if (SystemInfo.systemMemorySize <= 512)
				autoLevel = Mathf.Min(autoLevel, 1);
			// Asus Noiseblaster, iMac Dual core G5-1.8GHz
			else if (SystemInfo.systemMemorySize <= 1024)
				autoLevel = Mathf.Min(autoLevel, 2);
			// AppleTV 3 (w 768 of those)
			else if (SystemInfo.systemMemorySize <= 1300)
				autoLevel = Mathf.Min(autoLevel, 3);
			// AppleTV 4 (w 1536 of those)
			else if (SystemInfo.systemMemorySize <= 1600)
				autoLevel = Mathf.Min(autoLevel, 4);
        }

        if (SystemInfo.graphicsMemorySize > 0)
        {
			// GEForce 4 MX
            if (SystemInfo.graphicsMemorySize <= 128)
                autoLevel = Mathf.Min(autoLevel, 0);
			// AppleTV
			else if (SystemInfo.graphicsMemorySize < 256)
				autoLevel = Mathf.Min(autoLevel, 1);
			// Intel® Grafikkarte
			else if (SystemInfo.graphicsMemorySize < 386)
				autoLevel = Mathf.Min(autoLevel, 2);
			// Intel® HD-Grafikkarte
			else if (SystemInfo.graphicsMemorySize < 512)
				autoLevel = Mathf.Min(autoLevel, 3);
			// ok, more than 512MB is very generous for mobile machines.
        }

        if (!SystemInfo.graphicsMultiThreaded)
        {
            //nintendo wii, 3rd gen ipod touch
            autoLevel = Mathf.Min(autoLevel, 3);
        }

        if (SystemInfo.maxTextureSize > 0)
        {
            if (SystemInfo.maxTextureSize <= 2048)
                autoLevel = Mathf.Min(autoLevel, 0);
            else if (SystemInfo.maxTextureSize <= 4096)
                autoLevel = Mathf.Min(autoLevel, 2);
			else if (SystemInfo.maxTextureSize <= 8192)
				autoLevel = Mathf.Min(autoLevel, 3);
        }

        // A count of 0 or less also lands in the second branch and caps the level at 3.
        if (SystemInfo.processorCount == 1)
        {
            autoLevel = Mathf.Min(autoLevel, 1);
        }
		else if (SystemInfo.processorCount <= 3)
		{
			//nintendo wii, l ibook 2.8ghz core duo; 3rd gen ipod touch
			autoLevel = Mathf.Min(autoLevel, 3);
		}

        if (SystemInfo.processorFrequency > 0)
        {
            if (SystemInfo.processorFrequency <= 900)
                autoLevel = Mathf.Min(autoLevel, 0);
			else if (SystemInfo.processorFrequency <= 1100)
				autoLevel = Mathf.Min(autoLevel, 1);
			//ibooks 2,8Ghz
			else if (SystemInfo.processorFrequency <= 1300)
				autoLevel = Mathf.Min(autoLevel, 2);
			//ipod touch 3gen
			else if (SystemInfo.processorFrequency <= 1500)
				autoLevel = Mathf.Min(autoLevel, 3);
			else if (SystemInfo.processorFrequency <= 1800)
				autoLevel = Mathf.Min(autoLevel, 4);
        }

        if (!SystemInfo.supportsShadows)
        {
            autoLevel = Mathf.Min(autoLevel, 1);
        }
		
		if (GameVersion.ShouldDebug())
			Debug.Log("Autodetected quality: " + autoLevel + " systemMemorySize: " + SystemInfo.systemMemorySize + " graphicsMemorySize: " + SystemInfo.graphicsMemorySize + 
			" graphicsMultiThreaded: " + SystemInfo.graphicsMultiThreaded + " maxTextureSize: " + SystemInfo.maxTextureSize + " processorCount: "  + SystemInfo.processorCount +
			" processorFrequency: " + SystemInfo.processorFrequency + " supportsShadows: " + SystemInfo.supportsShadows);

        return autoLevel;
    }

    public void ButtonPress(GenericButton button)
    {
        if (button == plusButton)
        {
            //Quality Setting Cap
            if (targetQuality < (QualitySettings.names.Length - 1))
            {
                targetQuality++;
                //If you're going from within set 1 to another value OR leaving set 1
                if ((QualitySettings.GetQualityLevel() >= 4 && QualitySettings.GetQualityLevel() != targetQuality) || (QualitySettings.GetQualityLevel() < 4 && targetQuality >= 4))
                {
                    //Instead of setting quality, set quality flag and restart game
                    PlayerPrefs.SetInt("quality_level", targetQuality);
                    notification.SetActive(true);
                }
                else
                {
                    notification.SetActive(false);
                    //Set the quality setting
                    SetQuality(targetQuality);
                    // Saved even when the level is already active, replacing a deferred level saved earlier.
                    PlayerPrefs.SetInt("quality_level", targetQuality);
                }
                // Shows the target rather than the active level, so after a deferred change the
                // label names the level used after restart.
                currentText.text = "Quality: " + QualitySettings.names[targetQuality];
            }
        }
        else if (button == minusButton)
        {
            if (targetQuality > 0)
            {
                targetQuality--;
                //If you're going from within set 1 to another value OR leaving set 1
                if ((QualitySettings.GetQualityLevel() >= 4 && QualitySettings.GetQualityLevel() != targetQuality) || (QualitySettings.GetQualityLevel() < 4 && targetQuality >= 4))
                {
                    //Instead of setting quality, set quality flag and restart game
                    PlayerPrefs.SetInt("quality_level", targetQuality);
                    notification.SetActive(true);
                } else
                {
                    notification.SetActive(false);
                    //Set the quality setting
                    SetQuality(targetQuality);
                    // Saved even when the level is already active, replacing a deferred level saved earlier.
                    PlayerPrefs.SetInt("quality_level", targetQuality);
                }
                currentText.text = "Quality: " + QualitySettings.names[targetQuality];
            }
        }
        else if (button == autoButton)
        {
            AutoDetect();
        }
        else if (button == closeButton)
        {
            ModalDialogManager.Instance.ShowPopup("QUIT", "Are you sure you want to quit?", "QUIT", () =>
            {
                //Quit the game
                Application.Quit();
            }, "Cancel", null, null, null);
        }


        // Runs after every press so the minus or plus button hides once the target reaches either
        // end of the list.
        SetButtonVisibility();
    }

    /// <summary>
    /// Assumes more than one quality level; with only one, both checks match the first branch and
    /// plus stays visible.
    /// </summary>
    private void SetButtonVisibility()
    {
        //If the only setting you can select is the lowest
        if (targetQuality == 0)
        {
            minusButton.gameObject.SetActive(false);
            plusButton.gameObject.SetActive(true);
        }
        //If the only setting you can select is the higest
        else if (targetQuality == QualitySettings.names.Length - 1)
        {
            minusButton.gameObject.SetActive(true);
            plusButton.gameObject.SetActive(false);
        }
        else
        {
            minusButton.gameObject.SetActive(true);
            plusButton.gameObject.SetActive(true);
        }
    }

    //Sets the quality
    public static void SetQuality(int level)
    {
        if (level != QualitySettings.GetQualityLevel())
        {
            // Passing false skips applying expensive changes such as antialiasing right away.
            QualitySettings.SetQualityLevel(level,false);
            // Remember the quality level between restarts.
            PlayerPrefs.SetInt("quality_level", QualitySettings.GetQualityLevel());

            //Disable AA
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                QualitySettings.antiAliasing = 0;

            if (OnQualityChange != null) OnQualityChange();
        }
    }
}

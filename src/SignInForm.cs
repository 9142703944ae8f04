/*
 * Validates an email and password locally, then either creates an account or logs in through the
 * email account provider or a Facebook provider. Login runs as a coroutine: it starts the
 * provider's asynchronous call and polls flags set by the callbacks once per frame. It stops after
 * loginTimeout seconds and then shows a success popup or a retry popup. isLoggingIn prevents
 * overlapping attempts and lets OnDisable clear the spinner. Open turns off OnGUI drawing and
 * Close turns it back on.
 */
using System.Collections;
using UnityEngine;
using SelsavexMedia.Authentication;

public class SignInForm : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.InputField emailField;

    [SerializeField]
    private UnityEngine.UI.InputField passwordField;

    /// <summary>
    /// True from the start of the coroutine until a result arrives or the wait times out.
    /// </summary>
    private bool isLoggingIn;
    /// <summary>
    /// Measured in seconds of unscaled time, so the timeout still advances when Time.timeScale is
    /// zero.
    /// </summary>
    private float loginTimeout = 50.0f;

    /// <summary>
    /// Close deactivates the object, which stops the running coroutine. The spinner is therefore
    /// hidden here, and the flag is cleared so that the next attempt is not skipped.
    /// </summary>
    void OnDisable()
    {
        if (isLoggingIn)
        {
            isLoggingIn = false;
            LoadingSpinner.Instance.Hide();
        }
    }

    public void Open()
    {
        ScreenManager.RenderOnGUI = false;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        ScreenManager.RenderOnGUI = true;
        gameObject.SetActive(false);
    }

    public void ShowPrivacyPolicy()
    {
        Application.OpenURL("https://www.studio.example/about/privacy.php");
    }

    public void ForgotPassword()
    {
        Application.OpenURL(SelsavexAPI.GetAccountsUrl("forgotmypassword"));
    }

    public void ConnectWithFacebook()
    {
        LogIn(SelsavexMedia.Authentication.Provider.Facebook);
    }

    public void CreateAccount()
    {
        RegexUtilities regex = new RegexUtilities();
        // Checks run in this order: email format, then password length from 8 to 24 characters. A
        // 7- or 25-character password fails, while 8 or 24 passes; the password field is cleared
        // on a length error.
        if (!regex.IsValidEmail(emailField.text))
        {
            ModalDialogManager.Instance.ShowPopup("Invalid email address", "Please enter a valid email address.", "OK");
            emailField.Select();
            return;
        }

        if (passwordField.text.Length < 8)
        {
            ModalDialogManager.Instance.ShowPopup("Too short password", "Password must contain at least 8 characters.", "OK");
            passwordField.text = string.Empty;
            passwordField.Select();
            return;
        }
        
        if (passwordField.text.Length > 24)
        {
            ModalDialogManager.Instance.ShowPopup("Too long password", "Password cannot contain more than 24 characters.", "OK");
            passwordField.text = string.Empty;
            passwordField.Select();
            return;
        }

        CreateSelsavexAccount();
    }

    private void CreateSelsavexAccount()
    {
        LoadingSpinner.Instance.Show();

        // The email is trimmed before it is sent, and the password is sent exactly as typed.
        string email = emailField.text.Trim();
        string password = passwordField.text;
        SelsavexMediaAccountAuthenticationProvider provider = Authenticator.GetProvider<SelsavexMediaAccountAuthenticationProvider>();

        provider.CreateAccount(email, password, accessToken =>
        {
            LoadingSpinner.Instance.Hide();
            // The form closes and the game unpauses only after the player dismisses this popup.
            ModalDialogManager.Instance.ShowPopup("Account created", "Please check your inbox for a verification link. The game will sync once the account has been verified.", "OK", () =>
            {
                Close();
                Game.IsPaused = false;
            });
        }, error =>
        {
            LoadingSpinner.Instance.Hide();
            ModalDialogManager.Instance.ShowPopup("Account creation failed", error, "OK");
        });
    }

    public void SignIn()
    {
        RegexUtilities regex = new RegexUtilities();
        if (!regex.IsValidEmail(emailField.text))
        {
            ModalDialogManager.Instance.ShowPopup("Invalid email address", "Please enter a valid email address.", "OK");
            emailField.Select();
            return;
        }

        // Applies the same 8 to 24 bounds as account creation, but with one generic message for
        // both cases.
        if (passwordField.text.Length < 8 || passwordField.text.Length > 24)
        {
            ModalDialogManager.Instance.ShowPopup("Incorrect password", "Please check your password and try again.", "OK");
            passwordField.text = string.Empty;
            passwordField.Select();
            return;
        }

        LogIn(SelsavexMedia.Authentication.Provider.SelsavexMedia);
    }

    private void LogIn(SelsavexMedia.Authentication.Provider provider)
    {
        // Connectivity is checked before any coroutine starts; Retry comes back through here and
        // checks it again.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            LoadingSpinner.Instance.Hide();
            ModalDialogManager.Instance.ShowPopup("No Internet connection", "Please connect to the Internet and try again.", "OK");
            isLoggingIn = false;
        }
        else
        {
            StartCoroutine(LogIn_Coroutine(provider));
        }
    }

    private IEnumerator LogIn_Coroutine(SelsavexMedia.Authentication.Provider provider)
    {
        // A call made while an attempt is already running ends at once.
        if (isLoggingIn) yield break;

        if (GameVersion.ShouldDebug())
            Debug.Log("LogIn_Coroutine");
        isLoggingIn = true;
        LoadingSpinner.Instance.Show();
        // Waits one frame so that the spinner is drawn before the provider call starts.
        yield return null; // wait for loading spinner to render

        float elapsedTime = 0f;
        bool loginReturned = false;
        bool loginSuccess = false;
        string errorMsg = null;

        if (provider == Provider.Facebook)
        {
            FacebookAuthenticationProvider facebook = Authenticator.GetProvider<FacebookAuthenticationProvider>();
            // Only the success flag is taken from this response, so errorMsg stays null and the
            // failure popup shows just its fixed text.
            facebook.Login(response =>
            {
                loginReturned = true;
                loginSuccess = response.loginSuccess;
            });
        }
        else if (provider == Provider.SelsavexMedia) {
            SelsavexMediaAccountAuthenticationProvider selsavex = Authenticator.GetProvider<SelsavexMediaAccountAuthenticationProvider>();
            selsavex.Login(emailField.text.Trim(), passwordField.text, success =>
            {
                loginSuccess = true;
                loginReturned = true;
            }, error => {
                loginSuccess = false;
                loginReturned = true;
                errorMsg = error;
            });
        }
        else
        {
            Debug.Log("Unsupported login provider " + provider);
            LoadingSpinner.Instance.Hide();
            isLoggingIn = false;
        }

        // Wait until the login has returned or timed out
        while (!loginReturned && elapsedTime < loginTimeout)
        {
            // Counts unscaled frame time; at 60 frames per second the 50-second limit is about
            // 3000 frames.
            elapsedTime+= Time.unscaledDeltaTime;
            yield return null;
        }

        // Reached after a callback or a timeout; a timeout leaves loginSuccess false, so it is
        // reported as a failure.
        isLoggingIn = false;
        LoadingSpinner.Instance.Hide();

        if (loginSuccess)
        {
            ModalDialogManager.Instance.ShowPopup("Login succeeded", "Cloud save is now enabled.", "OK", () => {
                Close();
                Game.IsPaused = false;
            });
        }
        else
        {
            // Retry calls LogIn, which checks the connection again and starts a new coroutine.
            ModalDialogManager.Instance.ShowPopup("Login failed", "Could not log in. " + errorMsg, "RETRY", () => {
                LogIn(provider);
            }, "Cancel");
        }
    }
}

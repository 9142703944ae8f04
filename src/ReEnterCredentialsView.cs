/*
 * Shows a re-login panel when the account provider reports that it has been de-authorized, fills
 * in the stored email, and pauses the game and turns off OnGUI drawing while the panel is open.
 * SignIn checks the password length and then logs in with the entered credentials. It closes the
 * panel on success and keeps it open with an error popup on failure. _isOpen stops a further
 * de-authorization from opening the panel again while it is already open.
 */
using UnityEngine;
using SelsavexMedia.Authentication;

public class ReEnterCredentialsView : MonoBehaviour {
    [SerializeField]
    private Canvas _canvas;

    [SerializeField]
    private GameObject _root;

    [SerializeField]
    private UnityEngine.UI.InputField _emailField;

    [SerializeField]
    private UnityEngine.UI.InputField _passwordField;

    private bool _isOpen;

    void OnEnable () {
        Authenticator.ProviderDeAuthorized += Authenticator_ProviderDeAuthorized;
    }

    void OnDisable()
    {
        Authenticator.ProviderDeAuthorized -= Authenticator_ProviderDeAuthorized;
    }

    private void Authenticator_ProviderDeAuthorized(IAuthenticationProvider provider)
    {
        Debug.Log("Authenticator_ProviderDeAuthorized " + provider.ProviderType + " " + _isOpen);
        // De-authorizations from other provider types are ignored.
        if (!_isOpen && provider.ProviderType == Provider.SelsavexMedia) {
            Show();
        }
    }

    public void Show()
    {
        SelsavexMediaAccountAuthenticationProvider provider = Authenticator.GetProvider<SelsavexMediaAccountAuthenticationProvider>();
        // If no email is stored, the panel still appears, but pausing, GUI suppression and _isOpen
        // are left as they were.
        if (!string.IsNullOrEmpty(provider.Email)) {
            ScreenManager.RenderOnGUI = false;
            Game.IsPaused = true;
            _isOpen = true;
            _emailField.text = provider.Email;
        }

        _canvas.enabled = true;
        _root.SetActive(true);
    }

    /// <summary>
    /// Reverses every flag that Show sets.
    /// </summary>
    public void Close()
    {
        ScreenManager.RenderOnGUI = true;
        Game.IsPaused = false;
        _isOpen = false;
        _canvas.enabled = false;
        _root.SetActive(false);
    }

    public void SignIn()
    {
        // Passwords shorter than 8 characters are rejected locally, without a login request.
        if (_passwordField.text.Length < 8)
        {
            ModalDialogManager.Instance.ShowPopup("Too short password", "Please enter valid password", "OK", null);
            return;
        }

        LoadingSpinner.Instance.Show();

        SelsavexMediaAccountAuthenticationProvider provider = Authenticator.GetProvider<SelsavexMediaAccountAuthenticationProvider>();
        // The spinner is hidden in both callbacks; only success closes the panel.
        provider.Login(_emailField.text, _passwordField.text, success => {
            OverlayMessageManager.Instance.AddMessage("Signed in", string.Empty);
            LoadingSpinner.Instance.Hide();
            Close();
        }, errorMsg =>
        {
            ModalDialogManager.Instance.ShowPopup("Sign in failed", errorMsg, "OK");
            LoadingSpinner.Instance.Hide();
        });
    }

    public void ForgotPassword()
    {
        Application.OpenURL(SelsavexAPI.GetAccountsUrl("forgotmypassword"));
    }
}

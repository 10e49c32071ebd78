/*
 * Manages the settings popup: on/off button pairs for music and sound effects that drive
 * AudioManager, a login/logout pair tied to Facebook state, and links to policy pages. OnEnable
 * syncs the pairs from AudioManager each time the popup opens, and the Close event saves audio
 * settings.
 */
using UnityEngine;
using UnityEngine.UI;
using LocalizedString;

public class SettingsPopup : MonoBehaviour
{
    private GameObject musicOn;
    private GameObject musicOff;

    private GameObject soundsOn;
    private GameObject soundsOff;

    private GameObject fbOn;
    private GameObject fbOff;

    void Awake ()
    {
        this.musicOn = transform.FindDeepChild("MusicOnBtn").gameObject;
        this.musicOff = transform.FindDeepChild("MusicOffBtn").gameObject;

        this.soundsOn = transform.FindDeepChild("SFXOnBtn").gameObject;
        this.soundsOff = transform.FindDeepChild("SFXOffBtn").gameObject;

        this.fbOn = transform.FindDeepChild("FacebookOnBtn").gameObject;
        this.fbOff = transform.FindDeepChild("FacebookOffBtn").gameObject;

		// Settings are saved when the popup closes, not on each toggle.
		GetComponent<Popup> ().Close += OnClose;
    }

    void OnEnable ()
    {
        this.ApplySettings();

        // fbOn is active while logged out and fbOff while logged in.
        this.fbOn.SetActive(!GameContext.Instance.FB.isLoggedIn);
        this.fbOff.SetActive(GameContext.Instance.FB.isLoggedIn);
    }

	public void OnMusicClick()
    {
        this.musicOn.SetActive(!this.musicOn.activeSelf);
        this.musicOff.SetActive(!this.musicOff.activeSelf);
        // Turning music on or off also re-enables sound effects if they were off.
        if (this.soundsOff.activeSelf)
        {
            this.soundsOn.SetActive(true);
            this.soundsOff.SetActive(false);
            AudioManager.Instance.SetSoundsEnabled(this.soundsOn.activeSelf);
        }
        AudioManager.Instance.SetMusicEnabled(this.musicOn.activeSelf);
    }

    public void OnSoundsClick()
    {
        this.soundsOn.SetActive(!this.soundsOn.activeSelf);
        this.soundsOff.SetActive(!this.soundsOff.activeSelf);
        // Any sound-effects toggle forces music off, even when sound effects are turned back on.
        this.musicOn.SetActive(false);
        this.musicOff.SetActive(true);
        AudioManager.Instance.SetMusicEnabled(this.musicOn.activeSelf);
        AudioManager.Instance.SetSoundsEnabled(this.soundsOn.activeSelf);
    }

    public void OnFacebookLoginClick()
    {
        // The handler is attached before Login so the result is caught; OnFacebookLoggedIn
        // detaches it after each result.
        GameContext.Instance.FB.onLoggedIn += OnFacebookLoggedIn;
        GameContext.Instance.FB.Login();
    }

    public void OnFacebookLogoutClick()
    {
        GameContext.Instance.FB.Logout();
        this.fbOn.SetActive(true);
        this.fbOff.SetActive(false);
    }

    public void OnClose()
    {
        AudioManager.Instance.SaveSettings();
    }

    public void OnPrivacyClick()
    {
        Application.OpenURL("https://www.publisher.example/privacy-policy");
    }

    public void OnTermsOfServiceClick()
    {
        Application.OpenURL("https://www.publisher.example/terms-of-service");
    }

    private void ApplySettings()
    {
        // Music shows as on only when both music and sounds are enabled.
        this.musicOn.SetActive(AudioManager.Instance.musicEnabled && AudioManager.Instance.soundsEnabled);
        this.musicOff.SetActive(!(AudioManager.Instance.musicEnabled && AudioManager.Instance.soundsEnabled));
        this.soundsOn.SetActive(AudioManager.Instance.soundsEnabled);
        this.soundsOff.SetActive(!AudioManager.Instance.soundsEnabled);
    }

    private void OnFacebookLoggedIn(bool isSuccess)
    {
        if (isSuccess)
        {
            // On success, the player's displayed name is set from the Facebook user name.
            GameContext.Instance.ui.SetPlayersName(GameContext.Instance.FB.userName);

            this.fbOn.SetActive(false);
            this.fbOff.SetActive(true);
        }
        else
        {
            this.fbOn.SetActive(true);
            this.fbOff.SetActive(false);
        }

        GameContext.Instance.FB.onLoggedIn -= OnFacebookLoggedIn;
    }
}

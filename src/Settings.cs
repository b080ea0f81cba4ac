/*
 * Backs the settings screen. Awake seeds both toggles from stored user data, takes the shared
 * modal, shows the logout button only when a Facebook session exists, and subscribes to the
 * restore callback, which OnDestroy removes. Toggle handlers write changes back to user data.
 * Logout, data reset and restore results are all reported through the shared modal.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

using Facebook.Unity;

public class Settings : MonoBehaviour
{
	public ModalUI modalUI = null;
	public Toggle toggleButton;
	public Toggle bananaToggle;

	public GameObject logoutButton;

	public LoadingModalUI loadingModal;

	void Awake()
	{
		toggleButton.isOn = UserData.BatterySaverEnabled;
		bananaToggle.isOn = UserData.SecretBananaMode;

		modalUI = ModalUI.singleton;

		if(FB.IsLoggedIn){
			logoutButton.SetActive(true);
		}

		// Restore is asynchronous: RestorePurchases shows the loading modal and this handler hides
		// it when the result arrives. Unsubscribing in OnDestroy stops a destroyed screen from
		// receiving the callback.
		UM_InAppPurchaseManager.Client.OnRestoreFinished += OnRestoreFinished;
	}

	void OnDestroy(){
		UM_InAppPurchaseManager.Client.OnRestoreFinished -= OnRestoreFinished;
	}

	void OnRestoreFinished(UM_BaseResult umBaseResult){
		loadingModal.HideLoadingModal();
		// If the result is neither succeeded nor failed, the modal keeps its previous text but is
		// still shown.
		if(umBaseResult.IsSucceeded){
			modalUI.SetModalText(Localisation.StringForKey(LocaleKey.RestorePurchasesButtonTitle), Localisation.StringForKey(LocaleKey.RestorePurchaseMessageSuccess), Localisation.StringForKey(LocaleKey.ModalConfirmButtonTitleOk));
		}else if(umBaseResult.IsFailed){
			modalUI.SetModalText(Localisation.StringForKey(LocaleKey.RestorePurchasesButtonTitle), Localisation.StringForKey(LocaleKey.RestorePurchaseMessageFail), Localisation.StringForKey(LocaleKey.ModalConfirmButtonTitleOk));
		}

		modalUI.ShowModal();
	}

	/// <summary>
	/// Change secret banana mode's state.
	/// </summary>
	public void BananaToggleChanged(bool newValue){
		// Setting isOn in Awake can fire this handler with the stored value, and this equality
		// check turns that call into a no-op.
		if (UserData.SecretBananaMode == newValue)
			return;

		UserData.SecretBananaMode = newValue;
	}

	public void LogoutSocial()
	{
		UserData.LogoutSocial();
		modalUI.SetModalText( Localisation.StringForKey(LocaleKey.LogOutSocialSuccessTitle), Localisation.StringForKey(LocaleKey.LogOutSocialSuccessMessage), Localisation.StringForKey(LocaleKey.ModalConfirmButtonTitleOk));
		modalUI.ShowModal ();
		logoutButton.SetActive (false);
	}

	/// <summary>
	/// Change battery saver's state.
	/// </summary>
	public void BatterySaverToggleChanged(bool newValue){
		// The same check means the frame rate is reapplied only when the setting really changes.
		if (UserData.BatterySaverEnabled == newValue)
			return;

		UserData.BatterySaverEnabled = newValue;
		BatterySaver.SetFrameRate();
	}

	public void ResetAllData(){
		modalUI.SetModalText( Localisation.StringForKey(LocaleKey.SettingsResetUserDataAreYouSureTitle), Localisation.StringForKey(LocaleKey.SettingsResetUserDataAreYouSureMessage) ,Localisation.StringForKey(LocaleKey.ModalConfirmButtonTitle));

		// Data is deleted only if the user confirms in the modal, after which the title screen
		// scene is loaded.
		modalUI.confirmAction = delegate
		{
			UserData.DeleteAll();
			SceneManager.LoadScene(R.Scene.TitleScreen);
		};

		modalUI.ShowModal();
	}

	/// <summary>
	/// Iap support
	/// </summary>
	public void RestorePurchases(){
		loadingModal.ShowLoadingModal();
		UM_InAppPurchaseManager.Client.RestorePurchases();
	}
}

/*
 * Drives the main menu scene: on start it restores normal time, reads the saved unlock count to
 * enable level buttons, and plays the menu's intro animations. Button handlers play a click sound
 * and start timed coroutines. These toggle the shared fade panel in pairs, swap the menu, loading
 * and level select panels, and ask the ad singleton for banners and interstitials. Picking a level
 * fades out, shows the loading panel and loads the scene whose build index was passed in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
	public int LevelsUnlocked;
	public AudioClip Button_Sound;
	public GameObject[] MMItems;
	public GameObject MMPanel;
	public GameObject[] LSItems;
	public GameObject LSPanel;
	public GameObject FadePanel;
	public GameObject[] allLevels;
	public GameObject loading;
	public GameObject NG_Splash;
	public GameObject SettingsPanel;
	public Button lowQ, highQ;
	public int graphicsQuality;

	public static bool DirectLS = false;
	public static MainMenuController MMC = null;

void OnEnable ()
	{

				}

	// Use this for initialization
	void Start ()
	{
		// Stores this instance in the static MMC so other scripts can reach the menu; it holds
		// null until Start has run.
		MMC = GetComponent<MainMenuController> ();
		Screen.SetResolution (1024, 576, true);
		// Time.timeScale is global and survives scene loads, so coming back from a paused level
		// would otherwise leave the menu frozen.
		Time.timeScale = 1;
		
		// Defaults to 1 on first launch, so only the first level button is enabled.
		LevelsUnlocked = PlayerPrefs.GetInt ("LevelsUnlocked", 1);


		FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();

		for (int i = 0; i < MMItems.Length; i++) {
			// Each item runs its own PlayAnim after its configured delay, so the items animate in
			// a staggered order.
			MMItems [i].GetComponent<PlayUIAnim> ().Invoke ("PlayAnim", MMItems [i].GetComponent<PlayUIAnim> ().delay);
		}

		// allLevels must hold at least LevelsUnlocked buttons. With a saved value of 4, buttons 0
		// to 3 become clickable and the rest keep their scene setting.
		for (int i = 0; i < LevelsUnlocked; i++) {
			allLevels [i].GetComponent<Button> ().interactable = true;
		}

	}

	public void CallMainMenuAd ()
	{
		StartCoroutine (MainMenuAd ());

	}
	public IEnumerator MainMenuAd ()
	{
		Debug.Log ("Main MEnu");

		ConsoliAds.Instance.ShowBanner (7);
		yield return new WaitForSeconds (0);
		ConsoliAds.Instance.ShowInterstitial (0);
	}
	public void PlayButton ()
	{
		gameObject.GetComponent<AudioSource> ().PlayOneShot (Button_Sound);
		StartCoroutine ("MMToLS");
	}

	public void More ()
	{
		gameObject.GetComponent<AudioSource> ().PlayOneShot (Button_Sound);
		Application.OpenURL ("https://play.google.com/store/apps/dev?id=0000000000000000000");
	}

	public void Rate ()
	{
		gameObject.GetComponent<AudioSource> ().PlayOneShot (Button_Sound);
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.game");
	}

	public void NinjaWarLord ()
	{
		gameObject.GetComponent<AudioSource> ().PlayOneShot (Button_Sound);
	}

	public void PrivacyPolicy ()
	{
		gameObject.GetComponent<AudioSource> ().PlayOneShot (Button_Sound);
		Application.OpenURL ("http://games.example/privacy.html");
	}

	public IEnumerator MMToLS ()
	{
		for (int i = 0; i < MMItems.Length; i++) {
			MMItems [i].GetComponent<PlayUIAnim> ().Invoke ("PlayAnim", MMItems [i].GetComponent<PlayUIAnim> ().delay);
		}
		// Every OpenCloseObjectAnimation call toggles the fade panel, so the calls come in pairs:
		// cover the screen, swap panels while covered, then uncover. The whole switch takes about
		// three seconds.
		FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
		yield return new WaitForSeconds (1);
		FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
		// The interstitial runs as a separate coroutine, so the panel swap continues without
		// waiting for it.
		StartCoroutine("loading1Ad");
		loading.SetActive (true);
		MMPanel.SetActive (false);
		yield return new WaitForSeconds (1);
		FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
		yield return new WaitForSeconds (1);
		LSPanel.SetActive (true);
		loading.SetActive (false);
		FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
	}
	public IEnumerator loading1Ad()
	{
		yield return new WaitForSeconds (0);
		ConsoliAds.Instance.ShowInterstitial( 1);
		Debug.Log ("Loading 1");
	}
	public void ExitFromMain ()
	{
		FindObjectOfType<Exit> ().ExitFunc ();
	}

	public void BackToMM ()
	{
		gameObject.GetComponent<AudioSource> ().PlayOneShot (Button_Sound);
		StartCoroutine ("LSToMM");
	}

	public IEnumerator LSToMM ()
	{
		for (int i = 0; i < LSItems.Length; i++) {
		}
		FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
		yield return new WaitForSeconds (1);
		LSPanel.SetActive (false);
		MMPanel.SetActive (true);
		for (int i = 0; i < MMItems.Length; i++) {
			MMItems [i].GetComponent<PlayUIAnim> ().Invoke ("PlayAnim", MMItems [i].GetComponent<PlayUIAnim> ().delay);
		}
		FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
	}

	public void LoadLevel (int levelno)
	{
		// Started by name, which allows a single argument; levelno is used as a scene build index.
		StartCoroutine ("LoadingLevel", levelno);
	}

	public IEnumerator LoadingLevel (int levelno)
	{
		FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
		yield return new WaitForSeconds (1);
		FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
		LSPanel.SetActive (false);
		MMPanel.SetActive (false);
		loading.SetActive (true);
		yield return new WaitForSeconds (1);
		// The ad coroutine starts one second before the scene load, so the interstitial is
		// requested while the loading panel is still on screen.
		StartCoroutine("loading2Ad");
		yield return new WaitForSeconds (1);
		SceneManager.LoadScene (levelno);
	}
	public IEnumerator loading2Ad()
	{
		ConsoliAds.Instance.HideBanner ();
		yield return new WaitForSeconds (0);
		ConsoliAds.Instance.ShowInterstitial (2);
		Debug.Log ("Loading 2");
	}
	public void Settings ()
	{
		SettingsPanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
	}

	public void LowQ ()
	{
		// Saves 0 for low and 1 for high under the Graphics key, and disables the button of the
		// current choice so only the other one can be pressed.
		PlayerPrefs.SetInt ("Graphics", 0);
		lowQ.interactable = false;
		highQ.interactable = true;
	}

	public void HighQ ()
	{
		PlayerPrefs.SetInt ("Graphics", 1);
		lowQ.interactable = true;
		highQ.interactable = false;
	}
}

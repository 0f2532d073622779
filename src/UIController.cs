/*
 * Runs the in-game interface of a level scene and exposes itself through the static UC set in
 * Awake. Start stops time, picks the drive controls and launches an opening sequence that either
 * fades into the player camera with an intro panel or starts cutscene 0. The pause, inventory,
 * complete and failed handlers hide or show HUD parts, switch Time.timeScale and the player's
 * input pause together, and request interstitials. Update animates a hold-to-fill bar for the game
 * manager's current interactable object. The loading coroutines fade out and load scenes by build
 * index.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour
{
	/// <summary>
	/// Cached from GameManager.GM in Start, so Update and the handlers rely on Start having run
	/// first.
	/// </summary>
	private GameManager gm;

	// Singleton
	//==========
	public static UIController UC;
	void Awake ()
	{
		UC = gameObject.GetComponent<UIController> ();
	}
	//==========
	[Header ("==================== Controls UI ====================")]
	public GameObject controls;
	public GameObject InGameUI;
	public GameObject vehicleControls;
	public static bool isSteering = true;
	public GameObject steerUI_Car;
	public GameObject buttonUI_Car;

	[Header ("==================== Important Panels ====================")]
	public GameObject LevelCompletePanel;
	public GameObject LevelFailedPanel;
	public GameObject PausePanel;
	public GameObject FadePanel;
	public GameObject loadingPanel;
	public GameObject levelTitle;
	public GameObject Tutorial_Intro_Panel;
	public GameObject blockedAreaText;

	public GameObject cash_text_UI;
	public GameObject people_text_UI;
	public GameObject lockPick_Count_UI;
	public Text throw_Count_UI;
	public Text gunAmmo_Count_UI;
	public GameObject EnterCarDoor_UI;
	public GameObject ExitCarDoor_UI;
	public GameObject LockPick_UI;
	public GameObject SummaryPoint;


	public GameObject zoomIn;
	public GameObject zoomOut;

	[Header ("==================== Inventory UI ====================")]
	public GameObject InventoryPanel;
	public Image[] Detail_Section;
	public Sprite noWeaponImage;
	public AudioClip buttonPress;

	public GameObject unityad;

	//================================================
	[Header ("========== Virtual Simulator ==========")]
	public GameObject InteractionButton;
	public GameObject LB_LoadingBarBG;
	public Image LB_LoadingBarImage;
	/// <summary>
	/// Change in LB_tParam per second: at 0.2 a full bar takes five seconds to fill, and it drains
	/// ten times faster.
	/// </summary>
	private float LB_LoadingBarSpeed = 0.2f;
	public GameObject timer;

	//================================================
	[HideInInspector]
	public bool LB_Loading;
	[HideInInspector]
	public bool LB_LoadingBarFull;
	[HideInInspector]
	public float LB_LoadingFillAmount;
	/// <summary>
	/// LB_tParam runs from 0 to 1 and drives the bar fill. While LB_Loading is true the bar fills,
	/// otherwise it drains, and LB_LoadingBarFull latches once the bar completes.
	/// </summary>
	[HideInInspector]
	public float LB_tParam;



	void Start ()
	{
		// isSteering is static, so it is reset first; ChangeDriveInput then flips it and the shown
		// controls together.
		isSteering = true;
		// With the reset above, the level always starts with isSteering false: the button controls
		// are shown and the steering wheel is hidden.
		ChangeDriveInput ();

		// Gameplay starts with time stopped; ResumeGame and OpenCloseInventory are the handlers
		// here that set it back to 1.
		Time.timeScale = 0;

		// For MM
		PlayerPrefs.SetInt ("GPToLS", 0);

		gm = GameManager.GM;

		StartCoroutine ("StartingShashka");

		Cursor.visible = true;
	}


	//=================================================
	void Update ()
	{
		// Nothing happens without a current interactable object, so the bar keeps its last value
		// until one is set.
		if (gm.CurrentInteractableObject) {
			if (LB_Loading) {
				if (LB_tParam < 1 && !LB_LoadingBarFull) {
					// Uses scaled delta time, so the bar does not move while Time.timeScale is 0.
					LB_tParam += Time.deltaTime * LB_LoadingBarSpeed;
					LB_LoadingFillAmount = Mathf.Lerp (0f, 1f, LB_tParam);
					LB_LoadingBarImage.fillAmount = LB_LoadingFillAmount;
				} else if (LB_tParam >= 1 && !LB_LoadingBarFull) {
					// The latch stops both branches, so WorkingOnTable_LB_Complete is called once
					// per fill. Starting from 0 at rate 0.2, that happens after five seconds of
					// holding.
					LB_LoadingBarFull = true;
					gm.CurrentInteractableObject.WorkingOnTable_LB_Complete ();
				}
			} else {
				if (LB_tParam > 0 && !LB_LoadingBarFull) {
					// Draining runs at 2 per second, so a full bar empties in half a second, and
					// partial progress is lost when the hold stops.
					LB_tParam -= Time.deltaTime * (LB_LoadingBarSpeed * 10);
					LB_LoadingFillAmount = Mathf.Lerp (0f, 1f, LB_tParam);
					LB_LoadingBarImage.fillAmount = LB_LoadingFillAmount;
				} else if (LB_tParam <= 0 && !LB_LoadingBarFull) {
					// Once the bar is empty its background hides and the object's sound stops if
					// it has an audio source. This repeats every frame while the bar stays empty.
					LB_LoadingBarBG.SetActive (false);

					if (gm.CurrentInteractableObject.audioS)
						gm.CurrentInteractableObject.audioS.Stop ();
				}
			}
		}
	}
	//=================================================
	public IEnumerator StartingShashka ()
	{

				// Without a cutscene the player camera is enabled and the intro panel is opened;
				// with one, only the fade runs and cutscene 0 starts.
				if (!gm.GetComponent<CutSceneManager_New> ().hasCutscene) {
						FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
						yield return new WaitForSeconds (0f);
						gm.player_Cam.GetComponent<Camera> ().enabled = true;
						Tutorial_Intro_Panel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
				} else {
						yield return new WaitForSeconds (0f);
						FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
						gm.GetComponent<CutSceneManager_New> ().StartCutScenes (0);
				}





	}

	public void PauseGame ()
	{
        SummaryPoint.SetActive(false);
        gm.minimapCam.SetActive(false);
		controls.SetActive (false);
		Time.timeScale = 0;
		// Time and the player's input are paused together; ResumeGame undoes each of these steps,
		// passing 1 in place of 0.
		gm.player.GetComponent<vThirdPersonInput>().PauseGame(0);
		StartCoroutine("PauseAd");
		// Looked up by name each time, so the step is skipped when no object called CarCamera is
		// in the scene.
		if (GameObject.Find ("CarCamera") != null) {
			GameObject.Find ("CarCamera").GetComponent<AudioListener> ().enabled = false;
		}
		GetComponent<AudioSource> ().PlayOneShot (buttonPress);
		PausePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
	}
	public IEnumerator PauseAd()
	{
		yield return new WaitForSeconds (0);
		ConsoliAds.Instance.ShowInterstitial(3);
		Debug.Log ("Pause Ad");
	}
	public void ResumeGame ()
	{
        SummaryPoint.SetActive(true);
        gm.minimapCam.SetActive(true);
		controls.SetActive (true);
		Time.timeScale = 1;
		gm.player.GetComponent<vThirdPersonInput>().PauseGame(1);
		if (GameObject.Find ("CarCamera") != null) {
			GameObject.Find ("CarCamera").GetComponent<AudioListener> ().enabled = true;
		}
		GetComponent<AudioSource> ().PlayOneShot (buttonPress);
		PausePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
	}

	public void LevelComplete ()
	{
		SummaryPoint.SetActive(false);
		gm.minimapCam.SetActive(false);
		InGameUI.SetActive (false);
		vehicleControls.SetActive (false);
		LevelCompletePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
		// Rate Us
		SC_Manager.SC_Instance.RateUsPanelEvent ();
		// GetInt without a default returns 0 here. Unlocking only moves forward and stops at 10:
		// finishing build index 3 with a saved 3 stores 4, while replaying index 2 leaves 4
		// unchanged.
		if (PlayerPrefs.GetInt ("LevelsUnlocked") <= Application.loadedLevel && Application.loadedLevel < 10) {
			PlayerPrefs.SetInt ("LevelsUnlocked", Application.loadedLevel + 1);
		}
		StartCoroutine ("LevelCompleteAd");

	}
	public IEnumerator LevelCompleteAd()
	{
		yield return new WaitForSeconds (0);
		ConsoliAds.Instance.ShowInterstitial(4);
		Debug.Log ("LevelComplete Ad");
	}

	public void LevelFailed ()
	{
		SummaryPoint.SetActive(false);
		gm.minimapCam.SetActive(false);
		InGameUI.SetActive (false);
		vehicleControls.SetActive (false);
		StartCoroutine ("LevelFailedAd");
		LevelFailedPanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
	}
	public IEnumerator LevelFailedAd()
	{
		yield return new WaitForSeconds (0);
		ConsoliAds.Instance.ShowInterstitial(4);
		Debug.Log ("LevelFailed Ad");
	}

	public void LoadNextLevel ()
	{
		GetComponent<AudioSource> ().PlayOneShot (buttonPress);

		// Build index 10 takes the game-finish path; both paths end by loading scene 0.
		if (SceneManager.GetActiveScene ().buildIndex == 10) {
			StartCoroutine ("GameFinishLoading");
		} else {
			StartCoroutine ("Loading");
		}
	}

	public IEnumerator Loading ()
	{
		// Unscaled animation and realtime waits keep this sequence running even when
		// Time.timeScale is 0.
		FadePanel.GetComponent<EasyTween> ().SetUnscaledTimeAnimation (true);
		FadePanel.GetComponent<EasyTween> ().SetAnimatioDuration (1);
		FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
		yield return new WaitForSecondsRealtime (1);
		FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
		loadingPanel.SetActive (true);
		yield return new WaitForSecondsRealtime (2);
		StartCoroutine(loading1Ad());
		yield return new WaitForSecondsRealtime (2);
		// The static flag survives the scene load, so code in scene 0 can read it after the load.
		MainMenuController.DirectLS = true;
		SceneManager.LoadScene (0);
	}
	public IEnumerator loading1Ad()
	{
		yield return new WaitForSeconds (0);
		ConsoliAds.Instance.ShowInterstitial(1);
		Debug.Log ("Loading 1");
	}

	public IEnumerator GameFinishLoading ()
	{
		FadePanel.GetComponent<EasyTween> ().SetUnscaledTimeAnimation (true);
		FadePanel.GetComponent<EasyTween> ().SetAnimatioDuration (1);
		FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
		yield return new WaitForSecondsRealtime (1);
		FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
		loadingPanel.SetActive (true);
		// Clears the static isSecondLoad flag before returning to scene 0.
		loading.isSecondLoad = false;
		yield return new WaitForSecondsRealtime (2);
		SceneManager.LoadScene (0);
	}

	public void Restart ()
	{
		GetComponent<AudioSource> ().PlayOneShot (buttonPress);
		// Reloading by build index runs this scene's Awake and Start again, so time is stopped
		// again on restart.
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex);
	}

	public void GoToMainMenu ()
	{
		GetComponent<AudioSource> ().PlayOneShot (buttonPress);
		SceneManager.LoadScene (0);
	}

	#region Vehicle

	public void ChangeDriveInput ()
	{
		if (isSteering) {
			isSteering = false;
			steerUI_Car.SetActive (false);
			buttonUI_Car.SetActive (true);
		} else {
			isSteering = true;
			steerUI_Car.SetActive (true);
			buttonUI_Car.SetActive (false);
		}
	}

	#endregion


	public void OpenCloseInventory ()
	{
		GetComponent<AudioSource> ().PlayOneShot (buttonPress);

		// Toggles on the exact value 1. At level start timeScale is 0, so the first press sets it
		// to 1 and resumes play while still toggling the panel.
		if (Time.timeScale == 1) {
			gm.player.GetComponent<vThirdPersonInput>().PauseGame(0);
			Time.timeScale = 0;
		} else {
			gm.player.GetComponent<vThirdPersonInput>().PauseGame(1);
			Time.timeScale = 1;
		}

		InventoryPanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
	}

	public void CloseAllDetailPanels ()
	{
		GetComponent<AudioSource> ().PlayOneShot (buttonPress);

		// Hides every image in Detail_Section by deactivating its GameObject.
		foreach (Image im in Detail_Section) {
			im.gameObject.SetActive (false);
		}
	}
}

/*
 * Plays the intro cutscene objects in sequence on a fixed timeline, hiding the third-person camera
 * while each runs. Each run shows the scene, shows and then hides a camera caption around its
 * audio, fades out, shows a black-screen caption, then restores the camera and fades back in. The
 * three index fields advance together after every scene, so they choose both the next scene and
 * its captions. After the last scene, control passes to the GameManager on the same object and to
 * the tutorial panel.
 */
using UnityEngine;
using System.Collections;

public class CutSceneManager_New : MonoBehaviour {

	public bool hasCutscene;
	public GameObject[] Intro_CutScenes;
	public GameObject[] cutscenes_Texts_Black;
	public GameObject[] cutscenes_Texts_Cam;
	public int currentCutScene;
	public int currentText;
	public int currentTextCam;
	UIController uicontroller;
	public GameObject thirdPersonCamera;

	void Start () {
		uicontroller = UIController.UC;

	}

	public void StartCutScenes(int cutSceneNo){
		StartCoroutine("PlayCutScene", cutSceneNo);
	}

	/// <summary>
	/// Each scene takes about nine seconds (1 + 4 + 2 + 2). The caption arrays may be shorter than
	/// the scene list, and the length checks skip captions that don't exist.
	/// </summary>
	public IEnumerator PlayCutScene(int cutSceneNo){
		Intro_CutScenes[cutSceneNo].SetActive(true);
		thirdPersonCamera.SetActive (false);
		yield return new WaitForSeconds(1);
		if (cutscenes_Texts_Cam.Length != 0 && currentTextCam < cutscenes_Texts_Cam.Length) {
			cutscenes_Texts_Cam [currentTextCam].GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
		}
		if (Intro_CutScenes [cutSceneNo].GetComponent<AudioSource> ()) {
			Intro_CutScenes [cutSceneNo].GetComponent<AudioSource>().Play ();
		}
		yield return new WaitForSeconds(4);
		// This second call of the same tween closes the caption that was opened after the first
		// second.
		if (cutscenes_Texts_Cam.Length != 0 && currentTextCam < cutscenes_Texts_Cam.Length) {
			cutscenes_Texts_Cam [currentTextCam].GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
		}
		uicontroller.FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
		yield return new WaitForSeconds(2);
		if (cutscenes_Texts_Black.Length != 0 && currentText < cutscenes_Texts_Black.Length) {
			cutscenes_Texts_Black [currentText].SetActive (true);
		}
		yield return new WaitForSeconds(2);
		if (cutscenes_Texts_Black.Length != 0 && currentText < cutscenes_Texts_Black.Length) {
			cutscenes_Texts_Black [currentText].SetActive (false);
		}
		Intro_CutScenes[cutSceneNo].SetActive(false);
		thirdPersonCamera.SetActive (true);
		uicontroller.FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
		currentCutScene += 1;
		currentText += 1;
		currentTextCam += 1;
		// The next scene is started by name with the updated index, so the chain stops once every
		// scene has played.
		if(currentCutScene <= Intro_CutScenes.Length - 1){
			StartCoroutine("PlayCutScene",currentCutScene);
		}else{
			gameObject.GetComponent<GameManager>().player_Cam.GetComponent<Camera>().enabled = true;
			uicontroller.Tutorial_Intro_Panel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
			if(GameObject.Find("CutScenes_Samaan")){
				GameObject.Find("CutScenes_Samaan").SetActive(false);
			}
			RenderSettings.fog = false;
		}
	}
}

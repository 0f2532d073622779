/*
 * The player entering or leaving this object's trigger adds it to or removes it from GameManager's
 * shared InteractableObjectsInRange list, and the interaction button shows while that list is
 * non-empty. ObjectInteraction starts GameManager's piano or guitar coroutine. The table's bar
 * completion resets UIController's loading-bar state before raising workDone.
 */
using UnityEngine;

/// <summary>
/// An object the player can use while in its trigger: the table's loading bar, the piano or the
/// guitar.
/// </summary>
public class InteractableObjectScript : MonoBehaviour
{
	public enum ActionType { WorkingOnTable, Piano, Guitar }

	public ActionType A_Type;
	public AudioSource audioS;
	public CustomEvents workDone;

	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject == GameManager.GM.player) {
			// The list allows duplicates: two enters leave two entries, one exit removes one, so
			// the button stays shown.
			GameManager.GM.InteractableObjectsInRange.Add (this);
			UpdateInRange ();
		}
	}

	void OnTriggerExit (Collider other)
	{
		if (other.gameObject == GameManager.GM.player) {
			GameManager.GM.InteractableObjectsInRange.Remove (this);
			UpdateInRange ();
		}
	}

	void UpdateInRange ()
	{
		GameManager.GM.SetCurrentInteractableObject ();
		UIController.UC.InteractionButton.SetActive (GameManager.GM.InteractableObjectsInRange.Count > 0);
	}

	public void ObjectInteraction ()
	{
		if (A_Type == ActionType.Piano) {
			GameManager.GM.StartCoroutine (GameManager.GM.gotoPiano ());
		} else if (A_Type == ActionType.Guitar) {
			GameManager.GM.StartCoroutine (GameManager.GM.gotoGuitar ());
		}
	}

	public void WorkingOnTable_LB_Start (bool isLoading)
	{
		UIController.UC.LB_Loading = isLoading;
		if (isLoading) {
			UIController.UC.LB_LoadingBarBG.SetActive (true);
			audioS.Play ();
		}
	}

	public void WorkingOnTable_LB_Complete ()
	{
		UIController uc = UIController.UC;
		uc.LB_LoadingBarBG.SetActive (false);
		audioS.Stop ();
		uc.LB_Loading = false;
		uc.LB_tParam = 0;
		uc.LB_LoadingFillAmount = 0;
		uc.LB_LoadingBarFull = false;
		workDone.Invoke ();
	}
}

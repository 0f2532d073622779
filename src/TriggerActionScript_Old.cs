using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The break area: entering it makes it GameManager's currentAreaOfBreak, which counts the
/// conversation's points and completes it.
/// </summary>
public class TriggerActionScript_Old : MonoBehaviour
{
	public int points;
	public Text pointText;
	public CustomEvents conversationCompleted;

	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject == GameManager.GM.player) {
			GameManager.GM.currentAreaOfBreak = this;
		}
	}

	public void UpdatePointText ()
	{
		points += 1;
		pointText.text = points.ToString ();
	}

	public void ConversationCompleted_OK ()
	{
		conversationCompleted.Invoke ();
		gameObject.SetActive (false);
	}
}

using UnityEngine;

/// <summary>
/// Plays the object's UI animation; MainMenuController invokes PlayAnim after delay.
/// </summary>
public class PlayUIAnim : MonoBehaviour
{
	public float delay;

	public void PlayAnim ()
	{
		GetComponent<Animation> ().Play ();
	}
}

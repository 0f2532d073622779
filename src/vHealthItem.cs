using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Invector
{
	/// <summary>
	/// A shop item: while the player stands in its trigger it is GameManager's currentItem and its
	/// buy button shows its cost. GameManager.UseItem buys it.
	/// </summary>
	public class vHealthItem : MonoBehaviour
	{
		public enum ItemType { Health, LockPick, MeleeWeapon, ThrowWeapon, RangedWeapon }

		public ItemType Item_Type;
		public float value;
		public float item_cost;
		public int buyid;
		public int noOfBought;
		public GameObject hud;
		public GameObject buyButton;
		public Text buyText;
		public UnityEvent NoOfBought;
		public UnityEvent ThisBought;

		void OnTriggerEnter (Collider other)
		{
			if (other.gameObject == GameManager.GM.player) {
				GameManager.GM.currentItem = this;
				buyButton.SetActive (true);
				buyText.text = item_cost + "$";
			}
		}

		void OnTriggerExit (Collider other)
		{
			if (other.gameObject == GameManager.GM.player) {
				GameManager.GM.currentItem = null;
				buyButton.SetActive (false);
				buyText.text = string.Empty;
			}
		}

		public void ActivateItemUse ()
		{
			GetComponent<Collider> ().enabled = true;
		}
	}
}

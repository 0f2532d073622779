using UnityEngine;

public class PlayerScript : MonoBehaviour
{
	[System.Serializable]
	public class Weapon
	{
		public bool isAvailable;
		public int roundLeft;
		public int maxRounds;
	}

	public Weapon[] MeleeWeaponMeshes;
	public Weapon[] ThrowWeaponPrefabs;
	public Weapon[] RangedWeaponMeshes;

	/// <summary>
	/// Buys the shop item in range, else uses the interactable object in range.
	/// </summary>
	public void DynamicActionButton ()
	{
		if (GameManager.GM.currentItem) {
			GameManager.GM.UseItem ();
		} else if (GameManager.GM.CurrentInteractableObject) {
			GameManager.GM.InteractWithObject ();
		}
	}
}

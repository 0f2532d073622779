/*
 * Awake keeps the latest instance statically, and RateUsPanelEvent shows its panel.
 */
using UnityEngine;

public class SC_Manager : MonoBehaviour
{
	public static SC_Manager SC_Instance;
	public GameObject RateUsPanel;

	void Awake ()
	{
		SC_Instance = this;
	}

	public void RateUsPanelEvent ()
	{
		RateUsPanel.SetActive (true);
	}
}

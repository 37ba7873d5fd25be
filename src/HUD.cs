/*
 * Shows or hides the assigned inventory object.
 */
using UnityEngine;

public class HUD : MonoBehaviour {
	public GameObject Inventory;

	public void ShowInventory(){
		this.Inventory.SetActive (true);
	}

	public void CloseInventory(){
		this.Inventory.SetActive (false);
	}
	
}

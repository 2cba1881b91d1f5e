/*
 * Keeps a list of item objects without duplicates and exposes the last started instance through a
 * static field.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inventory : MonoBehaviour {
    public static Inventory instance;
    public List<GameObject> inventoryItems = new List<GameObject>(); 

	// Use this for initialization
	private void Start () {
	    // This is set in Start, so code in other scripts' Awake still finds it unassigned by this
	    // instance.
	    instance = this;
	}
	
	// Update is called once per frame
	private void Update () {
	
	}

    public void AddItemToBags(GameObject o) {
        if (!inventoryItems.Contains(o)) {
            inventoryItems.Add(o);
        }
    }

    public void RemoveItemFromBags(GameObject o) {
        if (inventoryItems.Contains(o)) {
            inventoryItems.Remove(o);
        }        
    }
}

/*
 * Holds an item's left, right, top and bottom margins and a condition tied to whether it is first
 * or last.
 */
using UnityEngine;

[AddComponentMenu("RPG and MMO UI/Table Extended Item Margin")]

public class UITable_ItemMargin : MonoBehaviour 
{
	[System.Serializable]
	public enum Condition
	{
		None,
		IfFirst,
		IfLast,
		IgnoreIfFirst,
		IgnoreIfLast,
	}
	
	public Condition contidion = Condition.None;
	
	public int left;
	public int right;
	public int top;
	public int bottom;
}

/*
 * Holds a bench's upgrade level and copies its upgrade cost, sell value and upgradeable flag into
 * data at Start and after each level-up.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bench : MonoBehaviour {
	private int sellValue;
	private int upgradeCost;
	private int level;
	public int maxLevel;
	
	public List<int> upgradeCosts = new List<int>();
	public List<int> sellValues = new List<int>();
	
	public UpgradeData data;
	private bool upgradeable;
	
	// Use this for initialization
	void Start () {
		upgradeable = true;
		level = 0;
		maxLevel = sellValues.Count;
		sellValue = sellValues[level];
		upgradeCost = upgradeCosts[level];
		updateData();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// With three sellValues, maxLevel is 3; the second upgrade reaches level 2, clears upgradeable
	/// and sets the cost to 0, so upgradeCosts needs only two entries.
	/// </summary>
	private void UpgradeLevel(){
		level++;
		transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y+1, transform.localScale.z);
		sellValue = sellValues[level];
		if(level == maxLevel-1){
			upgradeable = false;
			upgradeCost = 0;
		} else {
			upgradeCost = upgradeCosts[level];
		}
		updateData();
	}
	
	private void updateData(){
		data.setCost(upgradeCost);
		data.setValue(sellValue);
		data.setUpgradable(upgradeable);
	}
	
	
}

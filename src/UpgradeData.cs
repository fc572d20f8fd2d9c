/*
 * Holds an upgrade level, sell value, upgrade cost and upgradeable flag behind getter and setter
 * pairs; Start resets level and sell value to 1.
 */
using UnityEngine;

public class UpgradeData : MonoBehaviour {

	int level;
	int sellValue;
	int upgradeCost;
	bool upgradeable;
	// Use this for initialization
	void Start () {
		level = 1;
		sellValue = 1;
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Private, so the level can only change from inside this class.
	/// </summary>
	void setLevel(int lev)
	{
		level = lev;
	}

	public int getLevel()
	{
		return level;
	}

	public void setValue(int val)
	{
		sellValue = val;
	}
	public int getValue()
	{
		return sellValue;
	}

	public void setCost(int val)
	{
		upgradeCost = val;
	}
	public int getCost()
	{
		return upgradeCost;
	}


	public void setUpgradable(bool val)
	{
		upgradeable = val;
	}
	public bool getUpgradable()
	{
		return upgradeable;
	}
}

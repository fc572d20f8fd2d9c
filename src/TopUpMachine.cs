/*
 * Usable point of interest of type TOP_UP whose every use lasts duration seconds.
 */
using UnityEngine;

public class TopUpMachine : AbstractUsable {
	
	public int duration;

	protected override float getUseDuration()
	{
		return duration;
	}

	public override PointOfInterestType getType()
	{
		return PointOfInterestType.TOP_UP;
	}
}

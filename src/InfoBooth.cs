using UnityEngine;

/// <summary>
/// The timetable passengers queue at to learn their platform. Each use takes a fixed duration in
/// seconds.
/// </summary>
public class InfoBooth : AbstractUsable {
	
	public float duration;

	protected override float getUseDuration()
	{
		return duration;
	}

	public override PointOfInterestType getType()
	{
		return PointOfInterestType.TIMETABLE;
	}
}

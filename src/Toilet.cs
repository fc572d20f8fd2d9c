/*
 * Usable toilet whose visits last either duration or, with 10% chance, longDuration.
 */
using UnityEngine;

public class Toilet : AbstractUsable {
	
	public float duration;
	public float longDuration;
	public const float LONG_PROBABILITY = 0.1f;
	
	public override float estimateQueueTime()
	{
		int vicinity = getQueueCount();
		if(isInUse())
		{
			vicinity += 1;
		}
		// Expected time per visit times the number of people ahead; e.g. duration 10, longDuration
		// 60, three queued plus one inside gives (9 + 6) * 4 = 60.
		return ((1-LONG_PROBABILITY)*duration + LONG_PROBABILITY*longDuration)*vicinity;
	}
	
	public override float startUsing(IQueuer user)
	{
		if (isCurrentUser(user))
		{
			audio.Play ();
		}
		return base.startUsing(user);
	}

	protected override float getUseDuration()
	{
		float v = Random.value;
		if (v < LONG_PROBABILITY)
		{
			return longDuration;
		}
		return duration;
	}

	public override PointOfInterestType getType()
	{
		return PointOfInterestType.TOILET;
	}
	
}

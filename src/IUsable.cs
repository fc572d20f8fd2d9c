/*
 * A point of interest that can be used, queued for and timed.
 */
using UnityEngine;

public interface IUsable: PointOfInterest{

	float startUsing(IQueuer user);
	
	void stopUsing(IQueuer user);
	
	bool isInUse();

	float estimateQueueTime();

	void joinQueue(IQueuer queuer);

	void leaveUsable(IQueuer queuer);
}

/*
 * Callbacks for train approach, arrival and departure, and for whether there is a jumper.
 */
using UnityEngine;

public interface TrainArrivalListener {
	void notifyIncoming(Train train);
	void notifyOfArrival(Train train);
	void notifyOfDeparture(Train train);
	void notifyJumper();
	void notifyNoJumper();
}

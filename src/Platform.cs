/*
 * Models one platform slot that a train reserves, occupies and leaves, notifying registered
 * listeners at each step. TrainIncoming reserves the platform and records the train. arrive must
 * be called with that same train, and depart clears both flags and the train. Listeners also
 * receive jumper and no-jumper signals. The wait offset is applied only once yellow line research
 * is done.
 */
using UnityEngine;
using System.Collections.Generic;

public class Platform {

    private int _id;
    private bool _isReserved;
    private bool _isTrainOnPlatform;
    private Vector3[] _doorLocations;
    private Vector3 _waitOffset;
    private float _incidentLocationZ;
    private Train _train;
    /// <summary>
    /// New listeners are added at the front, so notification runs from the most recently added
    /// listener backwards.
    /// </summary>
    private LinkedList<TrainArrivalListener> _listeners;

    public int id {
        get { return _id; }
    }

    public bool isReserved {
        get { return _isReserved; }
    }

    public bool isTrainOnPlatform {
        get { return _isTrainOnPlatform; }
    }

	public GameObject waypoint1, waypoint2, waypoint3, waypoint4;

    public float incidentLocationZ {
        get { return _incidentLocationZ; }
    }

    public Platform(int id, Vector3[] doorLocations, Vector3 waitOffset, GameObject wp1, GameObject wp2, GameObject wp3, GameObject wp4, float incidentLocationZ) {
        _id = id;
        _doorLocations = doorLocations;
        _waitOffset = waitOffset;
        _incidentLocationZ = incidentLocationZ;
        _train = null;
        _listeners = new LinkedList<TrainArrivalListener>();
		waypoint1 = wp1;
		waypoint2 = wp2;
		waypoint3 = wp3;
		waypoint4 = wp4;
    }

    public Vector3[] getDoorLocations() {
        return _doorLocations;
    }

    public Vector3 getWaitOffset() {
        // Returns Vector3.zero until the yellow line is researched, so waiting passengers stand at
        // door positions unshifted.
        return ResearchController.instance.isYellowLineResearched ? _waitOffset : Vector3.zero;
    }

    public void TrainIncoming(Train train) {
        _isReserved = true;
        _train = train;
        // Listeners must not add or remove listeners while being notified, since changing a
        // LinkedList during foreach makes the enumerator throw.
        foreach (TrainArrivalListener listener in _listeners) {
            listener.notifyIncoming(train);
        }
    }

    public void arrive(Train train) {
        // A train must be the one passed to TrainIncoming. Arriving with no reservation also
        // throws, because _train is then null.
        if (_train == train) {
            _isTrainOnPlatform = true;
            foreach (TrainArrivalListener listener in _listeners) {
                listener.notifyOfArrival(train);
            }
        } else {
            throw new System.InvalidOperationException("Train cannot arrive at an already occupied platform");
        }
    }

    public void depart() {
        // Listeners receive the departing train before the reference is cleared. Calling depart
        // with no train passes them null.
        _isTrainOnPlatform = false;
        _isReserved = false;
        foreach (TrainArrivalListener listener in _listeners) {
            listener.notifyOfDeparture(_train);
        }
        _train = null;
    }

    public Train getCurrentTrainOrNull() {
        return _train;
    }

    public void notifyNoJumper() {
        foreach (TrainArrivalListener listener in _listeners) {
            listener.notifyNoJumper();
        }
    }

    public void notifyJumper() {
        foreach (TrainArrivalListener listener in _listeners) {
            listener.notifyJumper();
        }
    }

    public void addListener(TrainArrivalListener listener) {
        if (listener != null) {
            // Null is ignored. A listener added twice is notified twice, and removeListener
            // removes only one occurrence.
            _listeners.AddFirst(listener);
        }
    }

    public void removeListener(TrainArrivalListener listener) {
        if (listener != null) {
            _listeners.Remove(listener);
        }
    }
}

/*
 * Declares point kinds and a contract giving each point's position, range and kind.
 */
using UnityEngine;

public enum PointOfInterestType{
	EXIT,
	PAYMENT,
	EPAYMENT,
	TIMETABLE,
	VENDING,
	TOILET,
	TOP_UP,	
	CHAIR
}

public interface PointOfInterest {
	
	Vector3 getPosition();

	float getRange();

	PointOfInterestType getType();
}

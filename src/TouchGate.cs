/*
 * Payment place that reports the EPAYMENT type and counts as an e-ticket device.
 */
using UnityEngine;

public class TouchGate : PaymentPlace {

	public override PointOfInterestType getType()
	{return PointOfInterestType.EPAYMENT;}
	
	public override bool isETicketDevice() {
		return true;
	}

}

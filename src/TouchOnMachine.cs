/*
 * E-ticket payment place of type EPAYMENT that plays its sound when its current user stops using
 * it.
 */
using UnityEngine;

public class TouchOnMachine : PaymentPlace {

	public override void stopUsing(IQueuer user)
	{
		if(isCurrentUser(user))
		{
			audio.Play();
			print("playsound!");
		}
		base.stopUsing(user);
	}
	
	public override PointOfInterestType getType()
	{
		return PointOfInterestType.EPAYMENT;
	}

	public override bool isETicketDevice() {
		return true;
	}
}

/*
 * A usable payment point: when its current user stops using it, the world price is added to money,
 * booked as e-ticket or paper revenue, and reported to that user.
 */
using UnityEngine;

public class PaymentPlace : AbstractUsable {
	public float useDuration;
	
	public override PointOfInterestType getType ()
	{
		return PointOfInterestType.PAYMENT;
	}

	override public void stopUsing (IQueuer user) {
		if (isCurrentUser(user)) {
			float price = WorldController.instance.GetPrice();
			WorldController.instance.addMoney(price);
			if(isETicketDevice()) {
				FinanceController.instance.UpdateETicket(price);
			} else {
				FinanceController.instance.UpdatePaper(price);
			}
			user.NotifyCashGiven(price);
		}
		// The base cleanup runs for every caller, including users that were not the current user.
		base.stopUsing (user);
	}
	
	virtual public bool isETicketDevice () {
		// Returns false here, so revenue is booked as paper unless a subclass overrides this.
		return false;
	}

	protected override float getUseDuration ()
	{
		return useDuration;
	}
}

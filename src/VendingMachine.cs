/*
 * Usable point of interest that plays a sound for its current user and pays out the world's
 * vending price when that user finishes.
 */
using UnityEngine;

public class VendingMachine : AbstractUsable {
    public int price;
    public float duration;

    public override void stopUsing(IQueuer user)
    {
        // The payout goes to world money, finance records and the user before the base class
        // releases the user.
        if (isCurrentUser(user))
        {
            float cash = WorldController.instance.getVendingPrice();
            WorldController.instance.addMoney(cash);
            FinanceController.instance.UpdateVending(cash);
            user.NotifyCashGiven(cash);
        }

        base.stopUsing(user);
    }

    public override float startUsing(IQueuer user)
    {
        if (isCurrentUser(user)) {
            audio.Play();
        }
        return base.startUsing(user);
    }

    /// <summary>
    /// The use time comes from the serialized duration field.
    /// </summary>
    protected override float getUseDuration() {
        return duration;
    }

    public override PointOfInterestType getType()
    {
        return PointOfInterestType.VENDING;
    }


}

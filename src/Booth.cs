/*
 * Plays its audio when user is still current after the base stopUsing handling.
 */
using UnityEngine;

public class Booth : PaymentPlace {

	public override void stopUsing(IQueuer user) {
		base.stopUsing(user);

		if (isCurrentUser(user)) {
			audio.Play();
		}
	}
}

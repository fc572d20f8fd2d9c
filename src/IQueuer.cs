/// <summary>
/// Declares callbacks for a waiter on usables: availability, cancellation, appearance, visibility
/// and cash received.
/// </summary>
public interface IQueuer {

	void notifyUsableIsAvailable(IUsable usable);
	void cancelQueue(IUsable usable);
	int GetColour();
	bool GetGender();
	void Invisible();
	void Visible();
	void stopWaiting();
	IUsable getCurrentUsable();
	void NotifyCashGiven(float amount);
}

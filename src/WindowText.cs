/*
 * Scrolls a text window by slider value and hides text entries outside a vertical band bounded by
 * the depth mask.
 */
using UnityEngine;

public class WindowText : MonoBehaviour {
	private float paperTickets;
	private float eTickets;
	private float ticketFines;
	private float growth;
	private float totalIncome;
	private float staff;
	private float maint;
	private float evasion;
	private float accidents;
	private float totalExpenditure;
	public GameObject textWindow;
	private float current;
	public float scope = 0.1f;
	public GameObject[] text;
	public GameObject depthMask;


	private float minPos;
	private float maxPos;
	void Start () 
	{
		// The upper bound is the mask's own y and the lower bound is its first child's y, read
		// once at start.
		maxPos = depthMask.transform.position.y;
		minPos = depthMask.transform.GetChild(0).position.y;
	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	public void SliderValue(float i)
	{
		// The slider is inverted and the window moves by the change since the last call, for
		// example 80 then 60 with scope 0.1 gives i from 20 to 40 and moves 0.02 along local y.
		i = 100 - i;
		float move = (i-current) * scope/100;
		textWindow.transform.Translate(0f,move,0f);
		current = i;
		for (int j = 0; j<text.Length;j++)
		{

			// Both child renderers of an entry are hidden when it leaves the band.
			if (text[j].transform.position.y>maxPos || text[j].transform.position.y <minPos)
			{
				text[j].transform.GetChild(0).renderer.enabled = false;
				text[j].transform.GetChild(1).renderer.enabled = false;
			}
			else
			{
				text[j].transform.GetChild(0).renderer.enabled = true;
				text[j].transform.GetChild(1).renderer.enabled = true;
			}
		}
	}
}

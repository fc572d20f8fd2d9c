/*
 * Keeps the running income and expense totals for the current day, adding each amount passed to an
 * Update method to its category and at once rewriting that category's label and the matching total
 * label. Totals are summed from the categories on request rather than stored. resetAfterDay zeroes
 * every category and redraws the whole display; SaveGame and LoadGame write and read the same
 * figures plus two slider values through PlayerPrefs. The single instance is reached through the
 * static instance property.
 */
using UnityEngine;

public class FinanceController : MonoBehaviour {
	private const string NUMBER_FORMAT = "0.00";

	/// <summary>
	/// Last values handed in by setTicketBar and setFreqBar; they are only read when saving.
	/// </summary>
	float freqBar;
	float ticketBar;

    public SliderBar freqB;
    public SliderBar ticketB;

	public tk2dTextMesh eTickets;
	public tk2dTextMesh stuffSold;
	public tk2dTextMesh paperTickets;
	public tk2dTextMesh ticketFines;
	public tk2dTextMesh vendingIncome;
	public tk2dTextMesh inTotal;
	
	public tk2dTextMesh accidents;
	public tk2dTextMesh trains;
	public tk2dTextMesh stuffBought;
	public tk2dTextMesh exTotal;
	
	
	
	
	//income/expenditure data storage
	float dataFine = 0f;
	float dataETicket = 0f;
	float dataPaper = 0f;
	float dataStuffSold = 0f;
	float dataVending = 0f;
	
	float dataAccidents = 0f;
	float dataTrains = 0f;
	float dataStuffBought = 0f;
	
	
	private static FinanceController _instance = null;
	public static FinanceController instance {
		get {
			return _instance;
		}
	}
	
	/// <summary>
	/// Duplicates are destroyed; only debug builds log a warning. The first component stays the
	/// instance.
	/// </summary>
	private void Awake () {
		if (_instance == null) {
			_instance = this;
		} else {
			if (Debug.isDebugBuild)
				Debug.LogWarning ("An instance of FinanceController already exists on " + instance.gameObject.name + ", destroying this one.", this);
			Destroy (this);
		}
	}
	
	private void OnDestroy () {
		if (_instance == this)
			_instance = null;
	}


	
	
	
	
	
	//getters
	public float GetPaperTicketIncome ()
	{
		return dataPaper;
	}
	
	public float GetETicketIncome ()
	{
		return dataETicket;
	}
	
	public float GetFineIncome ()
	{
		return dataFine;
	}
	public float GetSoldIncome ()
	{
		return dataStuffSold;
	}
	public float GetVendingIncome ()
	{
		return dataVending;
	}
	public float GetTotalIncome ()
	{
		// Example: paper 2.50, e-ticket 1.25 and fines 0.25 with the rest at zero sum to 4.00; the
		// total is computed fresh on each call.
		return dataPaper + dataETicket + dataFine + dataStuffSold + dataVending;
	}
	public float GetAccidentsExpenditure ()
	{
		return dataAccidents;
	}
	public float GetTrainsExpenditure ()
	{
		return dataTrains;
	}
	public float GetStuffBought ()
	{
		return dataStuffBought;
	}
	public float GetTotalExpenditure ()
	{
		return dataAccidents + dataTrains + dataStuffBought;
	}
	
	
	
	
	
	
	
	//value changers
    public void UpdatePaper(float p)
    {
        // p is added as given, so a negative amount lowers the category; the category label and
        // the income total label are both rewritten so they stay in step with the data.
        dataPaper += p;
		paperTickets.text = dataPaper.ToString (NUMBER_FORMAT);
		UpdateIncomeTotal ();
    }
    
	public void UpdateETicket(float p)
    {
        dataETicket += p;
		eTickets.text = dataETicket.ToString (NUMBER_FORMAT);
		UpdateIncomeTotal ();
    }
    
	public void UpdateFine(float p)
    {
        dataFine += p;
		ticketFines.text = dataFine.ToString (NUMBER_FORMAT);
		UpdateIncomeTotal ();
    }
    
	public void UpdateSold(float p)
    {
        dataStuffSold += p;
		stuffSold.text = dataStuffSold.ToString (NUMBER_FORMAT);
		UpdateIncomeTotal ();
    }
    public void UpdateVending(float p)
    {
        dataVending += p;
		vendingIncome.text = dataVending.ToString (NUMBER_FORMAT);
		UpdateIncomeTotal ();
    }
	
	private void UpdateIncomeTotal ()
	{
		// NUMBER_FORMAT gives two decimals with rounding, so 3.456 shows as 3.46 and zero as 0.00.
		inTotal.text = GetTotalIncome ().ToString (NUMBER_FORMAT);
	}
	
	
	
	public void UpdateAccidents(float p)
	{
		// Expenditure changes mirror the income ones but refresh the expenditure total instead.
		dataAccidents += p;
		accidents.text = dataAccidents.ToString (NUMBER_FORMAT);
		UpdateExpenditureTotal ();
	}
	
	public void UpdateTrainCost(float p)
	{
		dataTrains += p;
		trains.text = dataTrains.ToString (NUMBER_FORMAT);
		UpdateExpenditureTotal ();
	}
	public void UpdateStuffBought(float p)
	{
		dataStuffBought += p;
		stuffBought.text = dataStuffBought.ToString (NUMBER_FORMAT);
		UpdateExpenditureTotal ();
	}
	
	
	private void UpdateExpenditureTotal ()
	{
		exTotal.text = GetTotalExpenditure ().ToString (NUMBER_FORMAT);
	}
	
	
	/// <summary>
	/// Called once the day's report has been read; the labels are redrawn so they show 0.00 at
	/// once.
	/// </summary>
	public void resetAfterDay(){
		dataFine = 0f;
		dataETicket = 0f;
		dataPaper = 0f;
		dataStuffSold = 0f;
		dataVending = 0f;
	
		dataAccidents = 0f;
		dataTrains = 0f;
		dataStuffBought = 0f;

		updateEntireDisplay ();
	}
	
	public void setTicketBar(float i){
		ticketBar = i;
	}
	
	public void setFreqBar(float i){
		freqBar = i;
	}

	public void SaveGame ()
	{
		// Keys here must match those read in LoadGame exactly.
		PlayerPrefs.SetFloat ("freqBar", freqBar);
		PlayerPrefs.SetFloat ("ticketBar", ticketBar);
		
		PlayerPrefs.SetFloat ("dataFine", dataFine);
		PlayerPrefs.SetFloat ("dataETicket", dataETicket);
		PlayerPrefs.SetFloat ("dataPaper", dataPaper);
		PlayerPrefs.SetFloat ("dataStuffSold", dataStuffSold);
		PlayerPrefs.SetFloat ("dataVending", dataVending);
		
		PlayerPrefs.SetFloat ("dataAccidents", dataAccidents);
		PlayerPrefs.SetFloat ("dataTrains", dataTrains);
		PlayerPrefs.SetFloat ("dataStuffBought", dataStuffBought);
	}
	
	public void LoadGame ()
	{
		// A missing key reads as 0 from PlayerPrefs.GetFloat, so loading before any save gives
		// zero totals. The slider values go to the SliderBar components rather than straight into
		// freqBar and ticketBar.
		freqB.SetBar (PlayerPrefs.GetFloat ("freqBar"));
		ticketB.SetBar (PlayerPrefs.GetFloat ("ticketBar"));
		
		dataFine = PlayerPrefs.GetFloat ("dataFine");
		dataETicket = PlayerPrefs.GetFloat ("dataETicket");
		dataPaper = PlayerPrefs.GetFloat ("dataPaper");
		dataStuffSold = PlayerPrefs.GetFloat ("dataStuffSold");
		dataVending = PlayerPrefs.GetFloat ("dataVending");
		
		dataAccidents = PlayerPrefs.GetFloat ("dataAccidents");
		dataTrains = PlayerPrefs.GetFloat ("dataTrains");
		dataStuffBought = PlayerPrefs.GetFloat ("dataStuffBought");

		updateEntireDisplay ();
	}
	
	/// <summary>
	/// Rewrites every label from the stored figures, used after bulk changes where the per-category
	/// Update methods are bypassed.
	/// </summary>
	private void updateEntireDisplay ()
	{
		paperTickets.text = dataPaper.ToString (NUMBER_FORMAT);
		eTickets.text = dataETicket.ToString (NUMBER_FORMAT);
		ticketFines.text = dataFine.ToString (NUMBER_FORMAT);
		stuffSold.text = dataStuffSold.ToString (NUMBER_FORMAT);
		vendingIncome.text = dataVending.ToString (NUMBER_FORMAT);
		UpdateIncomeTotal ();
		
		accidents.text = dataAccidents.ToString (NUMBER_FORMAT);
		trains.text = dataTrains.ToString (NUMBER_FORMAT);
		stuffBought.text = dataStuffBought.ToString (NUMBER_FORMAT);
		UpdateExpenditureTotal ();
	}
}

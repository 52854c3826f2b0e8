/*
 * Holds one daily login entry. process() turns the reward text r into N_Item objects and must run
 * after r is filled, or rewards stays unset.
 */
using UnityEngine;

[System.Serializable]
public class N_DailyLogin : P_Inspector {

	[SerializeField]
	private int id;

	[SerializeField]
	private string d = string.Empty;

	[SerializeField]
	private string r = string.Empty;

	public N_Item[] rewards;

	public N_DailyLogin () {}

	/* getter and setter */
	public int ID { get { return id; } }
	public string Date { get { return d; } }

	public void process () {
		// For r = "a,2;b,5", splitting on ';' gives two entries, and each is split on ',' into
		// ItemID and Quantity, giving a×2 and b×5.
		var rewardsArray = string.IsNullOrEmpty (r) ? new string[0] : r.Split (';');
		if (rewardsArray.Length > 0) {
			rewards = new N_Item[rewardsArray.Length];
			int i = 0;
			foreach (var reward in rewardsArray) {
				var rArray = reward.Split (',');
				N_Item nri = new N_Item ();
				nri.ItemID = rArray [0];
				// Each entry needs a comma followed by an integer, or this line throws.
				nri.Quantity = int.Parse (rArray [1]);
				rewards [i] = nri;
				++i;
			}
		}
	}
}

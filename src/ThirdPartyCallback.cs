using UnityEngine;

public class ThirdPartyCallback : MonoBehaviour 
{
	/// <summary>
	/// Please subscribe to this method from OneSignal
	/// </summary>
	/// <param name="playerId"></param>
	void OnOneSignalPlayerIdReceived(string playerId)
	{
		PlayerPrefs.SetString(GameManager.Instance.keyOneSignal, playerId);
		PlayerPrefs.Save();
	}
}

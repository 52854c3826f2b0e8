/*
 * Chooses the game server endpoint and then loads scene 1. PlayProduction and PlayLocal use
 * Inspector-set host and port values, while ConnectServer fetches them from a remote config; each
 * path hides the three buttons first, writes the endpoint into X_Client, and loads the scene after
 * two short waits.
 */
using UnityEngine;
using System.Collections;

public class SetIp : MonoBehaviour {

	string getConfig;
	string ipGet;
	string portGet;
	[SerializeField] 
	private string serverProduction;
	[SerializeField] 
	private string ipLocal;
	[SerializeField] 
	private int portProduction;
	[SerializeField] 
	private int portLocal;


	private string ip;
	private int port;

	[SerializeField] 
	private GameObject buttonLocal;
	[SerializeField] 
	private GameObject buttonProduction;
	[SerializeField] 
	private GameObject buttonOnCOnfig;

		public void PlayProduction()
		{
			buttonProduction.SetActive (false);
			buttonLocal.SetActive (false);
			buttonOnCOnfig.SetActive (false);
			ip = serverProduction;
			port = portProduction;
			StartCoroutine (PlayClicked ());

		}
		public void PlayLocal()
		{
			buttonProduction.SetActive (false);
			buttonLocal.SetActive (false);
			buttonOnCOnfig.SetActive (false);
			ip = ipLocal;
			port = portLocal;
			StartCoroutine (PlayClicked ());
		}
		IEnumerator PlayClicked ()
		{
			

			yield return new WaitForSeconds (.1f);
			X_Client.Instance.serverAddress = ip;
			X_Client.Instance.serverPortTCP = port;
			yield return new WaitForSeconds (.1f);
			Application.LoadLevelAsync (1);
           
		}
		public void ConnectServer ()
		{
			buttonProduction.SetActive (false);
			buttonLocal.SetActive (false);
			buttonOnCOnfig.SetActive (false);
			StartCoroutine(check());


		}
		IEnumerator check()
	{


		// The tick count makes each request URL differ; the reply must be "host:port", and any
		// parts after a second colon are ignored.
		WWW www = new WWW(X_Client.Instance.URL_CONFIG+X_Client.Instance.GetVersion()+"&a=" + System.DateTime.Now.Ticks.ToString());
		yield return www;
		
		getConfig = www.text;
		string[] s = getConfig.Split(':');
		// On a failed request or a reply without a colon the buttons reappear so a fixed endpoint
		// can be chosen instead.
		if (!string.IsNullOrEmpty(www.error) || s.Length < 2)
		{
			buttonProduction.SetActive (true);
			buttonLocal.SetActive (true);
			buttonOnCOnfig.SetActive (true);
			yield break;
		}
		ipGet = s[0];
		portGet = s[1];
		yield return new WaitForSeconds (.1f);
		X_Client.Instance.serverAddress = ipGet;
		// Convert.ToInt32 throws FormatException if the port part is not a number.
		X_Client.Instance.serverPortTCP = System.Convert.ToInt32(portGet);
		yield return new WaitForSeconds (.1f);
		Application.LoadLevelAsync (1);

	}
}

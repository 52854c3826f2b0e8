/*
 * Shows a news entry's title and publish time in a list row; a tap hands that one entry, as a
 * one-element array, to the news popup.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewsList : MonoBehaviour {
	[SerializeField]
	private TextMeshProUGUI title;
	[SerializeField]
	private TextMeshProUGUI subTitle;
	[SerializeField]
	private TextMeshProUGUI date;
	private P_News newsSet;


	public void SetData(P_News news){
		newsSet = news;
		string news_title = news.Title;
		title.text =news_title;
		// PublishDate holds milliseconds since the Unix epoch as a string; long.Parse throws on
		// any other text.
		DateTime epoch = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);
		DateTime dateString = epoch.AddMilliseconds(long.Parse(news.PublishDate)).ToLocalTime();
		date.text = dateString.ToString("hh:mm tt , d MMM yyyy").ToLower();
	}

	public void OpenNews()
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
		P_News[] newsArr = null;
		newsArr = new P_News[1];
		newsArr[0] = newsSet;
		SingletonMonoBehaviour<UIManager>.Instance.GetPopUpNews().SetData(newsArr);

	}
}

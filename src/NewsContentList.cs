/*
 * Turns one piece of news content into either an image or a text label under the news container.
 * SetData scans the string for URLs. OnEnable creates the matching prefab and starts a coroutine
 * that fills it and then destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class NewsContentList : MonoBehaviour {

	[SerializeField]
	private TextMeshProUGUI labelPrefab;
	[SerializeField]
	private Image imagePrefab;
	string urlImage;
	string htmlString;
	bool isImage;
	TextMeshProUGUI labelInstance;
	Image imageInstance;
	public void SetData(string data)
	{
		htmlString = data;
		// With several URLs, the last match is kept; with no match urlImage keeps its earlier
		// value, so the null test below sees text only when no URL has ever been found on this
		// object.
		foreach (Match match in Regex.Matches(data, @"(http|ftp|https):\/\/([\w\-_]+(?:(?:\.[\w\-_]+)+))([\w\-\.,@?^=%&amp;:/~\+#]*[\w\-\@?^=%&amp;/~\+#])?"))     
		{     
			urlImage = match.Value;     
		}
		if(urlImage != null){
			isImage = true;
		}else{
			isImage = false;
		}
	}
	void OnEnable(){
		if(isImage){
			imageInstance = Instantiate(imagePrefab,SingletonMonoBehaviour<UIManager>.Instance.ContainerNewsOpened());
			StartCoroutine(LoadImage());
		}else{
			labelInstance = Instantiate(labelPrefab,SingletonMonoBehaviour<UIManager>.Instance.ContainerNewsOpened());
			StartCoroutine(Loadtext());
		}
	}

	private IEnumerator Loadtext(){
		WWW www = new WWW(htmlString);
		yield return www;
		labelInstance.text = htmlString;
		labelInstance.gameObject.SetActive(true);
		Destroy(this.gameObject);
	}


	private IEnumerator LoadImage(){

		WWW www = new WWW(urlImage);
		yield return www;
		imageInstance.sprite = Sprite.Create(www.texture,new Rect(0,0,www.texture.width,www.texture.height),new Vector2(0,0)) ;
		imageInstance.SetNativeSize();
		imageInstance.gameObject.SetActive(true);
		Destroy(this.gameObject);
	}

}

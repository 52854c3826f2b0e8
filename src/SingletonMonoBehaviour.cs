/*
 * Generic lazy singleton. Instance finds an existing T in the scene, or creates a persistent
 * GameObject holding one. Static fields are separate for each T, and once any instance is
 * destroyed, Instance returns null from then on.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{ 	private static object _lock = new object();
	
	private static T _instance;
	
	public static T Instance
	{
		get
		{
			if (applicationIsQuitting)
			{
				return null;
			}
			
			lock(_lock)
			{
				if (_instance == null)
				{
					_instance = (T) FindObjectOfType(typeof(T));
					
					// With more than one T in the scene, the first one found is cached and
					// returned.
					if (FindObjectsOfType(typeof(T)).Length > 1)
					{
						return _instance;
					}
					
					if (_instance == null)
					{
						GameObject singleton = new GameObject();
						_instance = singleton.AddComponent<T>();
						singleton.name = "(singleton) " + typeof(T).ToString();
						
						DontDestroyOnLoad(singleton);
					}
				}
				
				return _instance;
			}
		}
	}
	
	private static bool applicationIsQuitting = false;
	
	public void OnDestroy () 
	{
		applicationIsQuitting = true;
	}
}

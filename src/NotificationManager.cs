/*
 * Singleton component holding string event names used as notification keys, and no other state.
 */
using UnityEngine;

public class NotificationManager : SingletonMonoBehaviour<NotificationManager>
{
	// Event Name
	public static string WORKSHOP = "WORKSHOP";
	public static string GYROPEDIA = "GYROPEDIA";
	public static string SHOP_RECOMMEND = "SHOPRECOMMEND";
	public static string SHOP_ELITE = "SHOPELITE";




}

/*
 * Holds gyro, skill and medal icon sprites as inspector-assigned public arrays.
 */
using UnityEngine;


public class SpriteManager : SingletonMonoBehaviour<SpriteManager>
{

	public Sprite[] gyroIcon;

	public Sprite[] skillIcon;

	public Sprite[] medalIcon;


}

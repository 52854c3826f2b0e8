/*
 * Private handlers for friend actions that only play a sound: accept plays the play sound, reject
 * and remove play the negative sound, and chat and blacklist play the plain button sound.
 */
using UnityEngine;

public class SocialFriendList : MonoBehaviour {

	private void AcceptFriend()
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.play_button);
	}
	private void RejectFriend()
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
	}
	private void ChatFriend()
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
	}
	private void RemoveFriend()
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.negative_button);
	}
	private void BlackList()
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySFX(SFX.button);
	}
}

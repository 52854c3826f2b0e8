/*
 * Holds the friends, pending-request and blacklist arrays exactly as given to the constructor.
 */
using UnityEngine;
using server;

public class SocialResult {
	public N_Social[] friends;
	public N_Social[] pendingFriends;
	public N_Social[] blacklists;
	public SocialResult(N_Social[] friends, N_Social[] pendingFriends, N_Social[] blacklists)
	{
		this.friends = friends;
		this.pendingFriends = pendingFriends;
		this.blacklists = blacklists;
	}
}

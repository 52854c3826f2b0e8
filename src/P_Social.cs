/*
 * Pairs a social command with an N_Socials collection and a single N_Social.
 */
using UnityEngine;

public class P_Social : P_Inspector {

	public Enums.SOCIAL_COMMAND cmd;
	public N_Socials socials;
	public N_Social social;

	public P_Social () {}
}

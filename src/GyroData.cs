/*
 * Serializable gyro stat records: a header with ID, name and description, holding per-rank details
 * of combat and movement stats.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GyroHeader
{
	public string GyroID;
	public string GyroName;
	public string GyroDescription;
	public List<GyroDetail> GyroDetails;
}

[Serializable]
public class GyroDetail
{
	public GyroRank GyroRankID;
	public float HP;
	public float Attack;
	public float Armor;
	public float MovementSpeed;
	public float Weight;
	public float ChargeRate;

}

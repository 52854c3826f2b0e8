/*
 * Serializable container holding a RECORDS list of two-string UI fields.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MsUIContainer
{
	public List<MsUIField> RECORDS;
}

[Serializable]
public class MsUIField
{
	public string n;
	public string co;
}

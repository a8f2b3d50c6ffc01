using System;

/// <summary>
/// Achievement record; ServerID is the id sent to Google Play.
/// </summary>
[Serializable]
public class TAchivement
{
	public string ServerID;
	public string LocalID;
	public string Name;

	public int Value;
	public bool IsIncremental;
	public int NumOfIncrements;

	public TAchivement(string serverid, string localid, string name, bool incremental)
	{
		ServerID = serverid;
		LocalID= localid;
		Name = name;
		Value = 0;
		IsIncremental = incremental;
		NumOfIncrements = 0;
	}
}

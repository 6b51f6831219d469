/*
 * Shows GameData's kill count in the tk2dTextMesh, rewriting the text only when the count changes;
 * the -1 start forces the first write.
 */
using UnityEngine;

public class killtext : MonoBehaviour 
{
	tk2dTextMesh textmseh;
	
	int lastkillcount = -1;
	
	void Start () 
	{
		textmseh = GetComponent<tk2dTextMesh>();
	}
	
	void Update () 
	{
		UpdateKillCount();
	}
	
	void UpdateKillCount()
	{
		if(lastkillcount != GameData.Instance.killcount)
		{
			textmseh.text = GameData.Instance.killcount.ToString();
			
			lastkillcount = GameData.Instance.killcount;
		}
	}
}

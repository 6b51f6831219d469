/*
 * Shows GameData's kill count in a Unity TextMesh, rewriting the text only when the count changes;
 * the -1 start forces the first write.
 */
using UnityEngine;

public class killtextTM : MonoBehaviour 
{
	TextMesh textmseh;

	int lastkillcount = -1;

	void Start () 
	{
		textmseh = GetComponent<TextMesh>();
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

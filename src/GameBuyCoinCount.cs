/*
 * Shows the saved coin count in a child TextMesh, rewriting the text only when the count changes;
 * lastcount starts at -1 so the first frame always writes it.
 */
using UnityEngine;

public class GameBuyCoinCount : MonoBehaviour
{

	private TextMesh textMesh;
	private int lastcount = -1;

	void Start ()
	{
		textMesh = GetComponentInChildren<TextMesh> ();
	}

	void Update ()
	{

		if (lastcount != GameData.Instance.gameSaveData.CoinCount)
		{
				lastcount = GameData.Instance.gameSaveData.CoinCount;
				textMesh.text = lastcount.ToString ();
		}
	}
}

/*
 * Debug overlay that prints the data paths and, on a button press, opens several yes/no dialogs so
 * their stacking can be tested.
 */
using UnityEngine;
using System.Collections;

public class GameDebugTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {
        GUILayout.Label(Application.dataPath);
        GUILayout.Label(Application.persistentDataPath);

        if (GUILayout.Button("msg test") == true)
        {
            // Each coroutine shows its dialog at once, before the direct Show call that follows
            // it, so eight dialogs are requested in one press.
            StartCoroutine( playMsg("A",true));
            GameYesNoDialog.Instance.ShowOnlyYesDialog("1", null);

            StartCoroutine(playMsg("b", false));
            GameYesNoDialog.Instance.ShowDialog("2", null);

            StartCoroutine(playMsg("c", true));
            GameYesNoDialog.Instance.ShowOnlyYesDialog("3", null);

            StartCoroutine(playMsg("d", false));
            GameYesNoDialog.Instance.ShowDialog("4", null);
        }


    }


    /// <summary>
    /// After showing the dialog, polls every frame until GetYesNoRet reports YES or NO.
    /// </summary>
    public IEnumerator playMsg(string msg, bool yesno)
    {
        if (yesno == true)
        {
            GameYesNoDialog.Instance.ShowOnlyYesDialog(msg, null);
        }
        else
        {
            GameYesNoDialog.Instance.ShowDialog(msg, null);
        }

        while (true)
        {
            GameYesNoDialog.Result ynret = GameYesNoDialog.Instance.GetYesNoRet();

            if (ynret == GameYesNoDialog.Result.YES)
            {
                break;
            }
            else if (ynret == GameYesNoDialog.Result.NO)
            {
                break;
            }
            yield return 0;
        }
    }


}

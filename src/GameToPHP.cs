using UnityEngine;
using System.Collections;

/// <summary>
/// Debug panel that posts requests to the chosen server and shows the reply text.
/// </summary>
public class GameToPHP : MonoBehaviour {
	// Global because we need it in OnGUi
	string phpret = string.Empty;
	
	// The URL on our server
	public string phpurl = "http://game-backend.example/";

    public string localhost = "http://localhost/";

    private bool uselocalhost = true;

	string appkey=string.Empty;

	void Start () {
	}
	
	void Update () {
	}
	
	
	// Here we implement two buttons - one for sending data to the server
	// and another for requesting it back
	void OnGUI () {
		if(GUILayout.Button("PHP 1")) {
			StartCoroutine(verifyGoogleIAP());
		}
		
		if(GUILayout.Button("PHP 2")) {
			StartCoroutine(getTreadKey());
		}
		
		// Chooses between the localhost URL and phpurl for later requests.
		uselocalhost = GUILayout.Toggle(uselocalhost, "LocalHost");
		
		GUILayout.Label(phpret);
	}
	
	IEnumerator verifyGoogleIAP()
	{
		WWWForm form = new WWWForm();
		form.AddField("functionname", "verifyGoogleIAP");
		form.AddField("signed_data", "123456789");
		form.AddField("signature", "123456789");
		// appkey is set only by a successful getTreadKey.
		form.AddField("public_key_base64", appkey);
		string url;
        if (uselocalhost)
        {
            url = localhost;
        }
        else
        {
            url = phpurl;
        }
		WWW w = new WWW(url, form);
		
		yield return w;
		
		// Was there an error?
		if (w.error != null) {    }
		else {
			// Output the server's response
			phpret = w.text;
		}
	}
	
	IEnumerator getTreadKey()
	{
		WWWForm form = new WWWForm();
		form.AddField("functionname", "getTreadKey");
		string url;
        if (uselocalhost)
        {
            url = localhost;
        }
        else
        {
            url = phpurl;
        }
		WWW w = new WWW(url, form);
		
		yield return w;
		
		// Was there an error?
		if (w.error != null) {    }
		else {
			// Output the server's response
			phpret = w.text;
			// The reply becomes the key sent by the next verifyGoogleIAP call.
			appkey = w.text;
		}
	}


}

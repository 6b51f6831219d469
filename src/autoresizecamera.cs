/*
 * Letterboxes or pillarboxes this camera so the visible area keeps the width:height ratio, and
 * redoes this when the device orientation changes.
 */
using UnityEngine;





public class autoresizecamera : MonoBehaviour 
{
	public float width = 16.0f;
	public float height = 9.0f;
	
	public bool forcesize;
	public int forcewidth = 480;
	public int forceheight = 854;
	public bool forcefullscreen;

	DeviceOrientation loatScreenOrientation;

	void Awake()
	{
		System.GC.Collect();
		Debug.Log("System.GC.Collect()");
		
		if(forcesize)
		{
			Screen.SetResolution(forcewidth, forceheight, forcefullscreen);
		}
	}
	
	void Start ()
	{
		resize ();
		
	}

	void resize(){

		loatScreenOrientation = Input.deviceOrientation;
		
		float refRatio = width / height;
		float secRatio = (float)Screen.width / Screen.height;
		// Example: 480x854 portrait against 16:9 gives 0.5621/1.7778 ≈ 0.316, so the view keeps
		// full width and 0.316 of the height, centered at y ≈ 0.342.
		float finalRatio = secRatio / refRatio;
		Camera cam = GetComponent<Camera> ();
		
		if (finalRatio < 1) {
			
			Rect r = cam.rect;
			r.width = 1f;
			r.height = finalRatio;
			r.x = 0f;
			r.y = (1f - finalRatio) / 2f;
			
			cam.rect = r;
		} else {
			
			float scaleWidth = 1f / finalRatio;
			Rect r = cam.rect;
			r.width = scaleWidth;
			r.height = 1f;
			r.x = (1f - scaleWidth) / 2f;
			r.y = 0f;
			
			cam.rect = r;
		}
	}
	
	void FixedUpdate()
	{
		// Checked each physics step; only an orientation change reruns resize.
		if( loatScreenOrientation != Input.deviceOrientation ){
			resize();
		}
	}
	
	void OnGUI () 
	{
		if(Application.loadedLevelName == "backdoor")
		{
			GUILayout.Label(Screen.width.ToString()+" "+Screen.height.ToString());
		}
	}
}

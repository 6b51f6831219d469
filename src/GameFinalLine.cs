/*
 * Shows a hidden marker object at the position of an Emy-tagged object that hits or enters this 2D
 * collider.
 */
using UnityEngine;

public class GameFinalLine : MonoBehaviour {

    public GameObject shit;

	// Use this for initialization
	void Start () {
        // The same marker is reused, so each later hit just moves it.
        shit.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Emy")
        {
            shit.SetActive(true);
            shit.transform.position = coll.transform.position;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Emy")
        {
            shit.SetActive(true);
            shit.transform.position = other.transform.position;
        }
    }


}

using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;


public class addmorecoin : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	/// <summary>
	/// Hides this object even though the name reads as show.
	/// </summary>
	public void callvisible(){
			this.gameObject.SetActive(false);
	}
	// Update is called once per frame
	void Update () {

	}
}

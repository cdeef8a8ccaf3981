using UnityEngine;

public class IPadCustomLighting : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		float screenRatio=(float)Screen.width/Screen.height;
		
		// Aspect below 1.4 dims the light to 0.4, e.g. 4:3 gives 1.33. 16:9 gives 1.78 and keeps
		// the inspector value. Portrait screens are also below 1.4.
		if( screenRatio < 1.4 )
		{
			this.GetComponent<Light>().intensity = 0.4f;
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}

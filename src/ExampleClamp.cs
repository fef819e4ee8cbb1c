/*
 * Logs sample Mathf.Clamp results at start, and the update method is empty.
 */
using UnityEngine;

public class ExampleClamp : MonoBehaviour 
{
	void Start ()
	{
		Debug.Log(Mathf.Clamp(Mathf.Ceil (8.0f),1,10));

		Debug.Log (Mathf.Clamp(2, 0, 2));
			Debug.Log (Mathf.Clamp(3, 0, 3));

			Debug.Log (Mathf.Clamp(4, 0, 4));

			// A value above the maximum comes back as the maximum, so this logs 5 and the last
			// line logs 50.
			Debug.Log (Mathf.Clamp(10, 0, 5));
			Debug.Log (Mathf.Clamp(9, 0, 10));
			Debug.Log (Mathf.Clamp(7, 0, 20));
			Debug.Log (Mathf.Clamp(8, 0, 30));
			Debug.Log (Mathf.Clamp(9, 0, 40));
			Debug.Log (Mathf.Clamp(59, 0, 50));
	}
	

	void Update () 
	{
	
	}
}

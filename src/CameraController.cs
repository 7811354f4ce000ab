/*
 * Logs the world positions of the main camera's left and right viewport edges at mid-height when
 * the scene starts.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    // Use this for initialization
    void Start ()
	{
	    var mainCam = Camera.main;
		
        Debug.LogWarning(mainCam.ViewportToWorldPoint(new Vector3(0, 0.5f, 0)));
	    Debug.LogWarning(mainCam.ViewportToWorldPoint(new Vector3(1f, 0.5f, 0)));
	}

    
}

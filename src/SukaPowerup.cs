using UnityEngine;

public class SukaPowerup : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Ball")
        {
            // Hides one second after the ball touches it, and each touch schedules another hide.
            Utilities.RunLater(
                () =>
                {
                    gameObject.SetActive(false);


                }
             , 1f, this);
        }
    }
}

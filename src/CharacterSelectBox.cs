/*
 * An empty MonoBehaviour; its Start and Update methods do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectBox : MonoBehaviour
{
    void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}
}

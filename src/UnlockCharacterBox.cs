/*
 * Character reveal popup. Start centres and hides it. RevealCharacter shows it with a fresh copy
 * of the given item in the container, and the equip button hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockCharacterBox : MonoBehaviour {

	[SerializeField] private GameObject window;
	[SerializeField] private GameObject characterContainer;

	// Use this for initialization
	void Start () {
		window.transform.localPosition = Vector3.zero;

		window.SetActive(false);
	}

	public void RevealCharacter(GameObject characterItem)
	{
		window.SetActive(true);
		// Needs at least one child in the container. Destroy waits until the end of the frame, so
		// the old child is still present there for the rest of this frame.
		Destroy(characterContainer.transform.GetChild(0).gameObject);
		var character = Instantiate(characterItem, characterContainer.transform);
		character.transform.localPosition = Vector3.zero;

	}

	public void EquipButton_OnClick()
	{
		Hide();
	}

	private void Hide()
	{
		window.SetActive(false);
	}
}

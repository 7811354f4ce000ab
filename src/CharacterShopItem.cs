/*
 * One shop entry's visuals: for locked characters the image is tinted black and the name becomes
 * "???"; ShowCharacter restores white and sets the given name.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterShopItem : MonoBehaviour
{
    public string CharId;

    public Image DisplayImage;

    public Text DisplayName;
    private string defaultName;

	// Use this for initialization
	void Start ()
    {
        defaultName = DisplayName.text;
	}


    public void HideCharacter()
    {
        defaultName = DisplayName.text;
        DisplayImage.color = Color.black;
        DisplayName.text = "???";
    }

    public void ShowCharacter(string name)
    {
        DisplayImage.color = Color.white;
        DisplayName.text = name;
    }
}

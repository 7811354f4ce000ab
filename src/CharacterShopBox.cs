/*
 * Runs the character shop window as a carousel over the scene's shop items, keeping only the item
 * at indexShop active. Each display reads ownership, name and price from the CharacterSave asset
 * and shows exactly one of the Equipped, Use or Price buttons. Buying deducts the price from the
 * Gold variable, marks the character owned, equips it, opens the reveal box and raises
 * OnCharacterUnlockSuccess. The equipped character is stored as a CharId string, so each shop
 * item's CharId must match an entry in the save asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using RoboRyanTron.Unite2017.Variables;

public class CharacterShopBox : MonoBehaviour
{


    [SerializeField]
    private Observables so;

    [SerializeField]
    private Window window;

    [SerializeField]
    private Label label;

    [SerializeField]
    private Character character;

    [SerializeField]
    private ActionButtons actionButton;


    [Header("Viewing purposes only")]
    [SerializeField]
    private int indexShop;

    [SerializeField]
    private string charIdOfDisplayedCharacterInShop = string.Empty;


    // Use this for initialization
    void Start()
    {
        // Start snaps the window, buttons and items to local zero and hides them all; only Show
        // makes the window visible again.
        window.Main.transform.localPosition = Vector3.zero;
        actionButton.ResetLocalPosition();
        actionButton.HideAll();

        foreach (var item in character.List)
        {
            item.transform.localPosition = Vector3.zero;
            item.gameObject.SetActive(false);
        }

        window.Main.SetActive(false);
    }

    public void Show()
    {
        window.Main.SetActive(true);
        // Gold is a float variable and the label truncates it, e.g. 12.9 is shown as "12".
        label.Gold.text = ((int)so.Gold.Value).ToString();

        ShowCharacter();
    }

    public void Hide()
    {
        window.Main.SetActive(false);
    }




    public void OnPreviousButton_Click()
    {
        // Deactivates the current item before moving so only one carousel item stays active.
        character.List[indexShop].gameObject.SetActive(false);
        indexShop--;



        // Wraps from the first item to the last: with 5 items, index 0 becomes -1 and then 4.
        if (indexShop <= -1)
        {
            indexShop = character.List.Count - 1;
        }


        ShowCharacter();
    }

    public void OnNextButton_Click()
    {
        character.List[indexShop].gameObject.SetActive(false);
        indexShop++;

        // Wraps from the last item to the first: with 5 items, index 4 becomes 5 and then 0.
        if (indexShop == character.List.Count)
        {
            indexShop = 0;
        }


        ShowCharacter();
    }




    private void ShowCharacter()
    {
        character.List[indexShop].gameObject.SetActive(true);


        // Display the character based on the character unlock status
        var item = character.List[indexShop];
        // Remembered so the Use and Purchase handlers act on the character currently displayed.
        charIdOfDisplayedCharacterInShop = item.CharId;

        // Owned characters show their real name and either Equipped or Use. Locked ones are
        // blacked out and show the Price button with the price from the save asset.
        if (so.OwnedCharacters.IsCharacterOwned(charIdOfDisplayedCharacterInShop))
        {
            string name = so.OwnedCharacters.GetNameByCharId(charIdOfDisplayedCharacterInShop);
            item.ShowCharacter(name);

            if (so.EquippedCharacter.Value == charIdOfDisplayedCharacterInShop)
            {
                actionButton.ShowOnly(actionButton.Equipped);
            }
            else
            {
                actionButton.ShowOnly(actionButton.Use);
            }
        }
        else
        {
            item.HideCharacter();
            actionButton.ShowOnly(actionButton.Price);

            actionButton.PriceValue.text = so.OwnedCharacters.GetSellingPrice(charIdOfDisplayedCharacterInShop).ToString();
        }
    }

    public void UseButton_OnClick()
    {
        so.EquippedCharacter.SetValue(charIdOfDisplayedCharacterInShop);
        actionButton.ShowOnly(actionButton.Equipped);
    }


    public void PurchaseButton_OnClick()
    {
        int sellingPrice = so.OwnedCharacters.GetSellingPrice(charIdOfDisplayedCharacterInShop);

        // Having exactly the price is enough, e.g. 100 gold buys a 100-gold character.
        if (sellingPrice <= so.Gold.Value)
        {
            Debug.LogWarning("Can purchase!");
            UnlockCharacter(indexShop, sellingPrice);
        }
        else
        {
            Debug.LogWarning("Cannot purchase :(");
        }
    }

    private void UnlockCharacter(int i, int sellingPrice)
    {
        // Gold is deducted and the label refreshed first. Then ownership is saved, the item is
        // revealed and UseButton_OnClick equips it, leaving the Equipped button showing.
        so.Gold.ApplyChange(-sellingPrice);
        label.Gold.text = ((int)so.Gold.Value).ToString();

        so.OwnedCharacters.SetCharacterOwnership(charIdOfDisplayedCharacterInShop, true);
        character.List[i].ShowCharacter(so.OwnedCharacters.GetNameByCharId(charIdOfDisplayedCharacterInShop));
        UseButton_OnClick();

        ShowRevealedWindow();
        OnCharacterUnlockSuccess.Invoke();
    }

    private void ShowRevealedWindow()
    {
        window.UnlockCharacterBox.RevealCharacter(character.List[indexShop].gameObject);
    }





    [Serializable]
    private class Window
    {
        public UnlockCharacterBox UnlockCharacterBox;
        public GameObject Main;
    }

    [Serializable]
    private class Character
    {
        public List<CharacterShopItem> List;
    }

    [Serializable]
    private class Observables
    {
        /// <summary>
        /// Keeps values that were serialized under the older field name "ActiveCharacter" when
        /// assets or scenes are loaded.
        /// </summary>
        [FormerlySerializedAs("ActiveCharacter")]
        public StringVariable EquippedCharacter;
        public FloatVariable Gold;
        public CharacterSave OwnedCharacters;
    }

    [Serializable]
    private class Label
    {
        public Text Gold;
    }



    [Serializable]
    private class ActionButtons
    {
        public Button Equipped;
        public Button Price;
        public Button Use;

        public Text PriceValue;

        public void ResetLocalPosition()
        {
            Equipped.transform.localPosition = Vector3.zero;
            Price.transform.localPosition = Vector3.zero;
            Use.transform.localPosition = Vector3.zero;
        }

        public void HideAll()
        {
            Equipped.gameObject.SetActive(false);
            Price.gameObject.SetActive(false);
            Use.gameObject.SetActive(false);
        }

        public void ShowOnly(Button button)
        {
            // Hiding all three first guarantees at most one action button is visible afterwards.
            HideAll();

            button.gameObject.SetActive(true);
        }
    }
    


    public delegate void Delegate();

    /// <summary>
    /// Raised after a successful purchase, once the reveal window has been asked to show the
    /// character.
    /// </summary>
    public UnityEvent OnCharacterUnlockSuccess;
}

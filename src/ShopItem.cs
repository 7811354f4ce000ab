/*
 * One shop entry. ItemPrice keeps the stored price and its label in step. IsOwned switches the buy
 * button between an enabled green BUY state and a disabled grey EQUIPPED state.
 */
using RoboRyanTron.Unite2017.Variables;
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    [SerializeField] private string _item_id;
    [SerializeField]
    private int _price;

    public int ItemPrice
    {
        get
        {
            return _price;
        }
        set
        {
            _price = value;
            _itemPriceText.text = _price.ToString();
        }
    }

    [SerializeField] private Text _itemPriceText;
    [SerializeField] private Button _buyButton;
    

    private bool _isOwned;

    public bool IsOwned
    {
        set
        {
            _isOwned = value;
            if (_isOwned)
            {
                _buyButton.GetComponentInChildren<Text>().text = "EQUIPPED";
                _buyButton.image.color = Color.grey;
                // Turning off the Button component stops it from taking clicks.
                _buyButton.enabled = false;


            }
            else
            {
                _buyButton.GetComponentInChildren<Text>().text = "BUY";
                _buyButton.image.color = Color.green;
                _buyButton.enabled = true;
            }
        }
    }

    public string Item_id
    {
        get
        {
            return _item_id;
        }
    }

    // Use this for initialization
    void Start()
    {       
        // Writes the serialized price back through the setter so the label shows it from the
        // start.
        ItemPrice = _price;
    }

    public void BuyButton_OnClick()
    {
    }
}

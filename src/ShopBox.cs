/*
 * Singleton shop window. Start centres and hides it. Show reopens it and runs Refresh, which logs
 * an error and returns if no list group is assigned. The back button hides the shop and shows the
 * StartBox singleton's menu.
 */
using UnityEngine;

public class ShopBox : AutoSingletonManager<ShopBox> {

    [SerializeField] 
    private GameObject _window;
    [SerializeField] 
    private Transform _verticalLayoutGroup;
    [SerializeField] 
    private ShopItem ActiveShopItems;

	[SerializeField] private AudioClip _coinClip;

    private void Start()
    {
        // Centring the window at the start means it opens in place, whatever its editor position.
        _window.transform.localPosition = Vector3.zero;
        InitShop();

        _window.SetActive(false);
    }
    
    private void InitShop()
    {
        Refresh();

    }

    private void Refresh()
    {
        if (_verticalLayoutGroup == null)
        {
            Debug.LogError("Need to reference shop list group");
            return;
        }
        
       

        foreach (Transform child in _verticalLayoutGroup)
        {
           ShopItem i = child.GetComponent<ShopItem>();

            
        }
    }

    public void Show()
    {
        _window.SetActive(true);
        Refresh();
    }

    private void OnShopItemSelect(int currentIndex)
    {
        Debug.Log("Shop Item Index: " + currentIndex);
    }

    public void BackButton_OnClick()
    {
        _window.SetActive(false);
        // Instance finds an existing StartBox or creates one if none exists.
        AutoSingletonManager<StartBox>.Instance.Show();
    }

    public void UseItems()
    {
    }

}

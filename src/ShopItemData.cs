/*
 * Serializable record of a shop item's id and ownership, unowned unless stated.
 */
using System;

[Serializable]
public class ShopItemData
{
    public string Item_ID;
    public bool IsOwned;

    public ShopItemData(string item_id, bool isOwned = false)
    {
        Item_ID = item_id;
        IsOwned = isOwned;
    }

    public ShopItemData()
    {
            
    }
}

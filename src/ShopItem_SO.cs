/*
 * ScriptableObject asset holding a list of ShopItemData records.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class ShopItem_SO : ScriptableObject
{
    public List<ShopItemData> Items;
}

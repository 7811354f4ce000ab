/*
 * ScriptableObject asset holding the character roster, each entry with a numeric Id, string
 * CharId, name, ownership, score and selling price. Every getter and setter uses List.Find, which
 * returns the first entry matching the Id or CharId. Callers must pass a key that exists in List:
 * for a missing key, Find returns null and the member access throws.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class CharacterSave : ScriptableObject
{
    [System.Serializable]
    public class Char
    {
        public int Id;
        public string CharId;
        public string Name;
        public bool IsOwned;
        public int Score;
        public int SellingPrice;

        /// <summary>
        /// Only ownership and score are set here; Id, CharId, Name and SellingPrice keep their
        /// defaults of 0 or null.
        /// </summary>
        public Char(bool isOwned, int score)
        {
            this.IsOwned = isOwned;
            this.Score = score;

        }
    }

    public List<Char> List;

    public CharacterSave(List<Char> list)
    {
        this.List = list;
    }

    public CharacterSave()
    {

    }

    public void SetCharacterOwnership(int id, bool isOwned)
    {
        List.Find(item => item.Id == id).IsOwned = isOwned;

        Debug.LogWarningFormat("Set ownership of {0} to {1}", id, isOwned);
    }

    public void SetCharacterOwnership(string charId, bool isOwned)
    {
        List.Find(item => item.CharId == charId).IsOwned = isOwned;

        Debug.LogWarningFormat("Set ownership of {0} to {1}", charId, isOwned);
    }

    public void ResetOwnershipAndScore()
    {
        foreach (var item in List)
        {
            // Id 0 is the only character left owned after a reset; every other entry becomes
            // unowned, and all scores return to 0.
            if (item.Id == 0)
            {
                item.IsOwned = true;
            }
            else
            {
                item.IsOwned = false;
            }

            item.Score = 0;
        }
    }



    public bool IsCharacterOwned(int id)
    {
        return List.Find(item => item.Id == id).IsOwned;
    }

    public bool IsCharacterOwned(string charId)
    {
        return List.Find(item => item.CharId == charId).IsOwned;
    }

    public string GetNameByCharId(string charId)
    {
        return List.Find(item => item.CharId == charId).Name;
    }

    public int GetIdNumberByCharId(string charId)
    {
        return List.Find(item => item.CharId == charId).Id;
    }

    public int GetSellingPrice(int id)
    {
        return List.Find(item => item.Id == id).SellingPrice;
    }

    public int GetSellingPrice(string charId)
    {
        return List.Find(item => item.CharId == charId).SellingPrice;
    }
}

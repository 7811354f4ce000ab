using System.Collections.Generic;

/// <summary>
/// The record that SaveManager keeps in PlayerPrefs as JSON.
/// </summary>
[System.Serializable]
public class SaveData
{
    public int HighScore;
    public int Gold;
    public List<bool> OwnedCharacters;
}

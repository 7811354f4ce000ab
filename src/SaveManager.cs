/*
 * Stores high score, gold and character ownership as one JsonFx string in PlayerPrefs under a
 * single key. InitManager runs when the singleton base creates or wakes this object. It keeps the
 * object across scene loads and calls Load, then copies the loaded values into the scriptable
 * variables. SaveVariablesToPlayerPrefs goes the other way: it copies the variables into saveData
 * and writes it.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;
using RoboRyanTron.Unite2017.Variables;
using UnityEngine.Serialization;

public class SaveManager : AutoSingletonManager<SaveManager>
{
    private const string savePrefsKey = "save_02";
	[SerializeField] private StringVariable equippedCharacter;
	[System.Serializable]

	private class SaveVariables
	{
		public FloatVariable HighScore;
		public FloatVariable Gold;
		public CharacterSave OwnedCharacters;
	}
	[SerializeField, FormerlySerializedAs("soop")]
	private SaveVariables saveVariables;

	[Header("Viewing purposes only")]
	[SerializeField] private SaveData saveData;

	public void SaveVariablesToPlayerPrefs()
	{
		// The cast drops the fraction, so a high score of 12.9 is stored as 12.
		saveData.HighScore = (int)saveVariables.HighScore.Value;
		saveData.Gold = (int)saveVariables.Gold.Value;

		if (saveData.OwnedCharacters == null)
		{
			saveData.OwnedCharacters = new List<bool>();
		}

		// The list is rebuilt in the characters' list order, so flag i belongs to character i.
		saveData.OwnedCharacters.Clear();

		foreach (var item in saveVariables.OwnedCharacters.List)
		{
			saveData.OwnedCharacters.Add(item.IsOwned);

		}

		Save();
	}

	private void Save()
	{
		PlayerPrefs.SetString(savePrefsKey, JsonWriter.Serialize(saveData));
		Debug.LogWarning("Data Saved: " + JsonWriter.Serialize(saveData));
	}

	public void ClearPlayerPrefs()
	{
		// DeleteAll removes every PlayerPrefs key, not only the save key.
		PlayerPrefs.DeleteAll();
		Debug.LogWarning("PLAYER PREFS DELETED");
	}

	public override void InitManager()
	{
		DontDestroyOnLoad(gameObject);
		Load();

		saveVariables.Gold.SetValue(saveData.Gold);
		saveVariables.HighScore.SetValue(saveData.HighScore);

		
			if (saveData.OwnedCharacters != null)
			{
				// Bounded by both counts. For example, three saved flags and five characters
				// restore only the first three. The other two keep the state set by
				// ResetOwnershipAndScore in Load.
				for (int i = 0; i < saveVariables.OwnedCharacters.List.Count && i < saveData.OwnedCharacters.Count; i++)
				{
					saveVariables.OwnedCharacters.List[i].IsOwned = saveData.OwnedCharacters[i];
				}
			}
		
	}



	public void TestButtonSave()
	{
		Debug.Log("New format: " + JsonWriter.Serialize(saveData));
	}

	public void Load()
	{
		saveVariables.Gold.SetValue(0);
		saveVariables.HighScore.SetValue(0);

		// The first character is equipped before any save is read; this needs a non-empty
		// character list.
		equippedCharacter.SetValue(saveVariables.OwnedCharacters.List[0].CharId);

		saveVariables.OwnedCharacters.ResetOwnershipAndScore();

		if (PlayerPrefs.HasKey(savePrefsKey))
		{
			string jsondata = PlayerPrefs.GetString(savePrefsKey);
			Debug.Log("Save file loaded: " + jsondata);
			// A stored save replaces saveData entirely.
			saveData = JsonReader.Deserialize<SaveData>(jsondata);

			Debug.Log("New format: " + JsonWriter.Serialize(saveData));

		}
		else
		{
			Debug.LogWarning("New player. No player prefs.. Creating one");
			saveData = new SaveData();
			Debug.Log("No save file found, creating a new one!");
			// Writes the default data at once, so the key exists on the next launch.
			Save();
		}

	}
}

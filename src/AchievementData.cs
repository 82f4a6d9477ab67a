/*
 * Holds the save record of collected item IDs, day, difficulty, story choice and name, and writes
 * it as JSON to SaveData/StatData under the persistent data path. Loaders copy a read file's
 * values into a shared instance through SetAchievements. AddAchievementID and NewSaveData change
 * the list and then call Save, which serializes a fresh instance built from the values passed in.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AchievementData
{
    public int _Day;
    public int _Difficulty;
    public int _StoryChoice;
    public string _Name;
    public List<int> _CollectionItemIDs;
    /// <summary>
    /// With isSet false every field keeps its default, so _CollectionItemIDs stays null; Save
    /// passes true so the values are copied.
    /// </summary>
    public AchievementData(bool isSet, List<int> collectionItemIDs, int day, int difficulty, int storyChoice, string nameSet)
    {
        if (isSet)
        {
            _CollectionItemIDs = collectionItemIDs;
            _Day = day;
            _Difficulty = difficulty;
            _StoryChoice = storyChoice;
            _Name = nameSet;
        }
    }

    /// <summary>
    /// Writes into the instance passed as a, not into this one; loaders call it on the freshly read
    /// copy to fill their own record.
    /// </summary>
    public void SetAchievements(List<int> collectionItemIDs, int day, int difficulty, int storyChoice, string nameSet, AchievementData a)
    {
        a._CollectionItemIDs = collectionItemIDs;
        a._Day = day;
        a._Difficulty = difficulty;
        a._StoryChoice = storyChoice;
        a._Name = nameSet;
    }

    public void NewSaveData()
    {
        // Clears the list in place, so every holder of the same list sees it empty. It then writes
        // day 0, difficulty 1, story choice 0 and a null name to disk, while the other in-memory
        // fields keep their values.
        _CollectionItemIDs.Clear();
        Save(_CollectionItemIDs, 0, 1, 0, null);
    }

    public void AddAchievementID(int id, int collectionItemIDs, AchievementData a)
    {
        // Only id 0 adds anything: the ID is added once after checking this instance's list, and
        // the record in a is saved either way.
        if (id == 0)
        {
            if (!_CollectionItemIDs.Contains(collectionItemIDs))
            {
                a._CollectionItemIDs.Add(collectionItemIDs);
            }
        }
        Save(a._CollectionItemIDs, a._Day, a._Difficulty, a._StoryChoice, a._Name);
    }

    public bool ContainsAchievementID(int id, int collectionItemIDs)
    {
        // Returns false only when id is 0 and the ID is absent; any other id gives true.
        if (id == 0 && !_CollectionItemIDs.Contains(collectionItemIDs))
        {
            return false;
        }
        return true;
    }

    public void Save(List<int> collectionItemIDs, int day, int difficulty, int storyChoice, string nameSet)
    {
        string json1 = JsonManager.ObjectToJson(new AchievementData(true, collectionItemIDs, day, difficulty, storyChoice, nameSet));
        JsonManager.CreateJsonFile(Application.persistentDataPath, "SaveData/StatData", json1);
    }
}

/*
 * Serializable statistics record of a highest score and seven counters, saved as JSON to
 * SaveData/StatisticsData under the persistent data path. Save builds a new record from the values
 * passed and writes it. Print copies values into a record passed as an argument.
 */
using UnityEngine;

[System.Serializable]
public class StatData
{
  public int highestScore;
  public int deathsNumber;
  public int doorOpenClosed;
  public int knockNumber;
  public int damagesNumber;
  public int useItemNumber;
  public int postersNumber;
  public int abnormalNumber;

  /// <summary>
  /// With isSet false every field stays 0.
  /// </summary>
  public StatData(bool isSet, int highestScore, int deathsNumber, int doorOpenClosed, int knockNumber, int damagesNumber, int useItemNumber, int postersNumber, int abnormalNumber)
  {
    if (isSet)
    {
      this.highestScore = highestScore;
      this.deathsNumber = deathsNumber;
      this.doorOpenClosed = doorOpenClosed;
      this.knockNumber = knockNumber;
      this.damagesNumber = damagesNumber;
      this.useItemNumber = useItemNumber;
      this.postersNumber = postersNumber;
      this.abnormalNumber = abnormalNumber;
    }
  }

  /// <summary>
  /// Writes nothing out: it copies the arguments into a and leaves this instance unchanged.
  /// </summary>
  public void Print(int highestScore, int deathsNumber, int doorOpenClosed, int knockNumber, int damagesNumber, int useItemNumber, int postersNumber, int abnormalNumber, StatData a)
    {
        a.highestScore = highestScore;
        a.deathsNumber = deathsNumber;
        a.doorOpenClosed = doorOpenClosed;
        a.knockNumber = knockNumber;
        a.damagesNumber = damagesNumber;
        a.useItemNumber = useItemNumber;
        a.postersNumber = postersNumber;
        a.abnormalNumber = abnormalNumber;
    }

    public void Save(int highestScore, int deathsNumber, int doorOpenClosed, int knockNumber, int damagesNumber, int useItemNumber, int postersNumber, int abnormalNumber)
    {
        // Goes to a different file from the one AchievementData.Save writes.
        string json1 = JsonManager.ObjectToJson(new StatData(true, highestScore, deathsNumber, doorOpenClosed, knockNumber, damagesNumber, useItemNumber, postersNumber, abnormalNumber));
        JsonManager.CreateJsonFile(Application.persistentDataPath, "SaveData/StatisticsData", json1);
    }
}

using System.IO;
using UnityEngine;
using TMPro;

/// <summary>
/// Lifetime statistics: loads SaveData/StatisticsData, counts events through ReTextSet and shows
/// the counters on the statistics panel.
/// </summary>
public class StatisticsManager : MonoBehaviour
{
    public static StatisticsManager Inst { get; private set; }
    public StatData statData = new StatData(false, 0, 0, 0, 0, 0, 0, 0, 0);
    [Tooltip("Best score, deaths, doors, knocks, damages, items used, posters, visitors")]
    public TMP_Text[] statTexts;

    void Awake()
    {
        Inst = this;
        Load();
    }

    void Start()
    {
        ReText();
    }

    /// <summary>
    /// A missing file gets a zeroed one; otherwise the file's values are copied into statData.
    /// </summary>
    void Load()
    {
        if (!File.Exists(Application.persistentDataPath + "/SaveData/StatisticsData.json"))
        {
            statData.Print(0, 0, 0, 0, 0, 0, 0, 0, statData);
            statData.Save(0, 0, 0, 0, 0, 0, 0, 0);
        }
        else
        {
            StatData json1 = JsonManager.LoadJsonFile<StatData>(Application.persistentDataPath, "/SaveData/StatisticsData");
            json1.Print(json1.highestScore, json1.deathsNumber, json1.doorOpenClosed, json1.knockNumber, json1.damagesNumber, json1.useItemNumber, json1.postersNumber, json1.abnormalNumber, statData);
        }
    }

    /// <summary>
    /// Adds one to a counter (0 deaths, 1 damages, 2 doors opened or closed, 3 knocks, 4 items
    /// used, 5 posters, 6 visitors), saves and refreshes the texts.
    /// </summary>
    public void ReTextSet(int index)
    {
        // Reloads first: GameOverManager saves a new best through StatData.Save, which leaves
        // statData as it was, and saving the stale value here would undo it.
        Load();
        if (index == 0) statData.deathsNumber++;
        else if (index == 1) statData.damagesNumber++;
        else if (index == 2) statData.doorOpenClosed++;
        else if (index == 3) statData.knockNumber++;
        else if (index == 4) statData.useItemNumber++;
        else if (index == 5) statData.postersNumber++;
        else if (index == 6) statData.abnormalNumber++;
        statData.Save(statData.highestScore, statData.deathsNumber, statData.doorOpenClosed, statData.knockNumber,
            statData.damagesNumber, statData.useItemNumber, statData.postersNumber, statData.abnormalNumber);
        ReText();
    }

    void ReText()
    {
        int[] values = { statData.highestScore, statData.deathsNumber, statData.doorOpenClosed, statData.knockNumber,
            statData.damagesNumber, statData.useItemNumber, statData.postersNumber, statData.abnormalNumber };
        for (int i = 0; i < statTexts.Length && i < values.Length; i++)
        {
            statTexts[i].text = values[i].ToString();
        }
    }
}

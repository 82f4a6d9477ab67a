using Steamworks;
using UnityEngine;

/// <summary>
/// Unlocks Steam achievements by their API name.
/// </summary>
public class SteamAchievement : MonoBehaviour
{
    public static SteamAchievement Inst { get; private set; }
    bool steam;

    void Awake()
    {
        Inst = this;
        steam = SteamAPI.Init();
    }

    /// <summary>
    /// Sets and stores the achievement once; without Steam it does nothing.
    /// </summary>
    public void Achieve(string apiName)
    {
        if (!steam)
        {
            return;
        }
        bool achieved;
        if (SteamUserStats.GetAchievement(apiName, out achieved) && achieved)
        {
            return;
        }
        SteamUserStats.SetAchievement(apiName);
        SteamUserStats.StoreStats();
    }
}

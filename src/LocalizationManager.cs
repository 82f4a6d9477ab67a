/*
 * Loads a language's key-to-text table through Addressables and answers lookups from it. Awake
 * loads the language saved in PlayerPrefs, or stores and loads KR when none is saved.
 * LoadLocalizedText swaps in an empty table and starts the asynchronous load, and
 * OnTextAssetLoaded fills the table when the asset arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;

public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager Inst { get; private set; }

    /// <summary>
    /// Stays empty between a LoadLocalizedText call and its completion, so lookups in that window
    /// return the missing-text marker.
    /// </summary>
    public Dictionary<string, string> localizedText;
    public dataType textDataType;
    public enum dataType
    {
        Story,
        UIText,
    }

    void Awake()
  {
    Inst = this;
    if (PlayerPrefs.HasKey("Localized"))
    {
      LoadLocalizedText(PlayerPrefs.GetString("Localized"));
    }
    if (!PlayerPrefs.HasKey("Localized"))
    {

      PlayerPrefs.SetString("Localized", "KR");
      LoadLocalizedText(PlayerPrefs.GetString("Localized"));
    }
  }

  public void LoadLocalizedText(string fileName)
  {
    PlayerPrefs.SetString("Localized", fileName);
    localizedText = new Dictionary<string, string>();

    // The address is the data type plus the file name; for example, a Story manager loading KR
    // asks for Story/KR.
    string jsonPath = $"{textDataType}/{fileName}"; // Addressables 사용
    Addressables.LoadAssetAsync<TextAsset>(jsonPath).Completed += OnTextAssetLoaded;
  }

  private void OnTextAssetLoaded(AsyncOperationHandle<TextAsset> handle)
    {
        if (handle.Status == AsyncOperationStatus.Succeeded)
        {
            LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(handle.Result.text);

            foreach (var item in loadedData.items)
            {
                // When a key is duplicated, the first entry in the file wins.
                if (!localizedText.ContainsKey(item.key))
                {
                    localizedText.Add(item.key, item.value);
                }
            }
        }
        else
        {
            Debug.LogError("TextAsset 불러오기 실패: ");
        }
        // The texts are copied into the map, so the asset and its handle are freed.
        Addressables.Release(handle);
    }

    /// <summary>
    /// LocalizedText searches its displayed text for this marker to decide when to retry a lookup.
    /// </summary>
    public static string missingTextString = "<color=#FF0000>Localized text not found";

    public string GetLocalizedValue(string key)
    {
        string result = missingTextString;
        if (localizedText.ContainsKey(key))
        {
            result = localizedText[key];
        }
        return result;
    }
}

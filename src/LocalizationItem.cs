/// <summary>
/// One key and its text in a language, as read from JSON.
/// </summary>
[System.Serializable]
public class LocalizationItem
{
  public string key;
  public string value;
}

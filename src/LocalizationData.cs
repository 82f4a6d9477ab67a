/// <summary>
/// Wrapper whose items array JsonUtility fills from a language file.
/// </summary>
[System.Serializable]
public class LocalizationData
{
  public LocalizationItem[] items;
}

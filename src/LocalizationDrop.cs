/*
 * Keeps the chosen language index in PlayerPrefs and fills the language dropdown. On selection,
 * SelectButton stores the index and, for index 0, reloads both the UI and story
 * LocalizationManager texts. ChangeLanguage reloads the main scene.
 */
using System.Globalization;
using TMPro;
using UnityEngine;

public class LocalizationDrop : MonoBehaviour
{
    public static LocalizationDrop Inst { get; private set; }
    [SerializeField]
    private TMP_Dropdown LocalizationDropdown;
    public LocalizationManager UiText;
    public LocalizationManager Story;

    private void Awake()
    {
        Inst = this;
    }

    public int LanguageDropdown
    {
        // With no stored value, falls back to the system UI language: 1 when its two-letter code
        // is ko, 0 for any other language.
        get => PlayerPrefs.GetInt("LocalizationDropdown", GetLanguageSetting());
        set => PlayerPrefs.SetInt("LocalizationDropdown", value);
    }

    private int GetLanguageSetting()
    {
        string languageCode = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;
        if (languageCode == "ko") return 1;
        else return 0;
    }

    private void Start()
    {
        SetDropdownOptions();
    }

    private void SetDropdownOptions()
    {
        LocalizationDropdown.options.Clear();
        // Only one option is added, so index 0 is the only entry the dropdown holds.
        LocalizationDropdown.options.Add(new TMP_Dropdown.OptionData { text = "한국어" });
        LocalizationDropdown.value = LanguageDropdown;
        LocalizationDropdown.RefreshShownValue();
    }

    public void SelectButton()
    {
        LanguageDropdown = LocalizationDropdown.value;

        if (LocalizationDropdown.value == 0)
        {
            UiText.LoadLocalizedText("KR");
            Story.LoadLocalizedText("KR");
        }
    }

    public void ChangeLanguage()
    {
        LoadingScene.LoadScene("MainGame");
    }
}

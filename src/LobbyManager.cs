/*
 * Drives the lobby screen before a run. On Start it reads the saved day and name, then shows or
 * hides locked-day panels, manual hints and option panels by day thresholds. Update keeps the memo
 * text key matched to the day until the game starts, and FixedUpdate slides a panel slightly after
 * the camera's mouse value. Button handlers record chosen proposals, up to two rewards and one
 * extra scanner in ProposalManager and the scanner, and save a player name. Another handler
 * returns to the title by resetting doors, camera and start texts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

public class LobbyManager : MonoBehaviour
{
    private int day;
    [SerializeField]
    private RectTransform rectPos;
    [SerializeField]
    private TMP_Text dayLobbyText;
    [SerializeField]
    private LocalizedText dayGoalText;
    [SerializeField]
    private LocalizedText MemoText;
    [SerializeField]
    private TMP_Text _NewManualText;

    [SerializeField]
    private GameObject _NoPropUI;
    [SerializeField]
    private GameObject _NoPropUI2;
    [SerializeField]
    private GameObject _ScannerAddUI;
    [SerializeField]
    private GameObject[] _rewardUIs;

    [SerializeField]
    private GameObject _NoRewardUI;
    [SerializeField]
    private TMP_Text rewardCountText;
    [SerializeField]
    private TMP_Text addScannerCountText;
    private int rewardCount;
    [SerializeField]
    private GameObject[] _addScannerUIs;

    [SerializeField]
    private GameObject[] _NoDayUIs;
    [SerializeField]
    private GameObject _Day7UI;
    [SerializeField]
    private GameObject _NoBossUI;

    [SerializeField]
    private AudioSource okSFX;
    [SerializeField]
    private AudioSource cancleSFX;


    [SerializeField]
    private Animator nameUI;
    [SerializeField]
    private TMP_Text _NameText;
    [SerializeField]
    private TMP_InputField _NameSetUI;

    /// <summary>
    /// A realtime wait, so SetNameAnimReset still finishes when Time.timeScale is 0; 0.001 seconds
    /// lasts about one frame.
    /// </summary>
    private WaitForSecondsRealtime wait02 = new WaitForSecondsRealtime(0.001f);
    [SerializeField]
    private GameObject easterEgg;

    private void OnEnable()
    {
        // Range(0, 1001) gives 0 to 1000 and two values pass, a 2 in 1001 chance each time the
        // object is enabled.
        if (UnityEngine.Random.Range(0, 1001) <= 1)
        {
            easterEgg.SetActive(true);
        }
    }
    private void Start()
    {

        // While typing, strips any run of non-alphanumeric characters from the end of the text, so
        // "AB!!" becomes "AB", while such characters inside the text are kept.
        _NameSetUI.onValueChanged.AddListener((string word) =>
        {
            _NameSetUI.text = System.Text.RegularExpressions.Regex.Replace(word, "[^0-9a-zA-Z]*$", "");

        });

        // Starts the reward counter at zero in both the field and its label.
        rewardCountText.text = (rewardCount = 0) + "/2";
        addScannerCountText.text = "0/1";
        _NameSetUI.characterLimit = 10;

        _NameText.text = MainManuManager.Inst.statData._Name;
        day = MainManuManager.Inst.statData._Day;
        nameUI.enabled = false;

        // The naming panel appears only when no name has been saved.
        if (MainManuManager.Inst.statData._Name != "")
        {
            nameUI.gameObject.SetActive(false);
        }
        else
        {
            nameUI.gameObject.SetActive(true);
        }
        MemoText.gameObject.SetActive(true);
        _NewManualText.gameObject.SetActive(false);

        // Any day from 1 up selects a goal key of "goalDay" plus the number; for day 0 or below,
        // the training key set just below overwrites it.
        if (day >= 1)
        {
            dayGoalText.key = "goalDay" + day.ToString();
        }
        // All locked-day panels start shown. Each day branch then hides the first N of them: one
        // for day 1, up to five for day 5, and six for day 6 and later. _NoDayUIs therefore needs
        // at least six entries once day reaches 6.
        foreach (var i in _NoDayUIs)
        {
            i.SetActive(true);
        }
        _Day7UI.SetActive(false);

        if (day <= 0)
        {
            dayGoalText.key = "goalDayTRAINING";
            dayLobbyText.text = "Training";
        }
        else if (day == 1)
        {
            // Days 1 to 5 show a new-manual line listing entries added that day; days 6 and later
            // leave it hidden.
            _NewManualText.gameObject.SetActive(true);
            _NewManualText.text = "<wiggle>E3, E4";
            _NoDayUIs[0].SetActive(false);
            dayLobbyText.text = "Day I";
        }
        else if (day == 2)
        {
            _NewManualText.gameObject.SetActive(true);
            _NewManualText.text = "<wiggle>E5, D2, I2";
            _NoDayUIs[0].SetActive(false);
            _NoDayUIs[1].SetActive(false);
            dayLobbyText.text = "Day II";

        }
        else if (day == 3)
        {
            _NewManualText.gameObject.SetActive(true);
            _NewManualText.text = "<wiggle>D3, D4, I3, I4";
            _NoDayUIs[0].SetActive(false);
            _NoDayUIs[1].SetActive(false);
            _NoDayUIs[2].SetActive(false);
            dayLobbyText.text = "Day III";

        }
        else if (day == 4)
        {
            _NewManualText.gameObject.SetActive(true);
            _NewManualText.text = "<wiggle>E7, D5, D6, I5, I6";
            _NoDayUIs[0].SetActive(false);
            _NoDayUIs[1].SetActive(false);
            _NoDayUIs[2].SetActive(false);
            _NoDayUIs[3].SetActive(false);
            dayLobbyText.text = "Day IV";

        }
        else if (day == 5)
        {
            _NewManualText.gameObject.SetActive(true);
            _NewManualText.text = "<wiggle>E8, D7, D8, I7, I8";
            _NoDayUIs[0].SetActive(false);
            _NoDayUIs[1].SetActive(false);
            _NoDayUIs[2].SetActive(false);
            _NoDayUIs[3].SetActive(false);
            _NoDayUIs[4].SetActive(false);
            dayLobbyText.text = "Day V";

        }
        else if (day == 6)
        {
            _NoDayUIs[0].SetActive(false);
            _NoDayUIs[1].SetActive(false);
            _NoDayUIs[2].SetActive(false);
            _NoDayUIs[3].SetActive(false);
            _NoDayUIs[4].SetActive(false);
            _NoDayUIs[5].SetActive(false);
            dayLobbyText.text = "D-DAY";
        }
        else if (day >= 7)
        {
            _NoDayUIs[0].SetActive(false);
            _NoDayUIs[1].SetActive(false);
            _NoDayUIs[2].SetActive(false);
            _NoDayUIs[3].SetActive(false);
            _NoDayUIs[4].SetActive(false);
            _NoDayUIs[5].SetActive(false);
            _Day7UI.SetActive(true);
            dayLobbyText.text = "DAY ?";
        }

        // p is reset to 0 whenever a key is assigned, here and in Update.
        dayGoalText.p = 0;

        // Option panels unlock by day: scanner add from day 1, rewards from 2, the first proposal
        // panel from 3, the second from 5 and the boss panel from 7.
        if (day < 1)
        {
            _ScannerAddUI.SetActive(false);
        }
        else
        {
            _ScannerAddUI.SetActive(true);
        }

        if (day < 2)
        {
            _NoRewardUI.SetActive(false);
        }
        else
        {
            _NoRewardUI.SetActive(true);
        }

        if (day < 3)
        {
            _NoPropUI.SetActive(false);
        }
        else
        {
            _NoPropUI.SetActive(true);
        }
        if (day < 5)
        {
            _NoPropUI2.SetActive(false);
        }
        else
        {
            _NoPropUI2.SetActive(true);
        }

        if (day < 7)
        {
            _NoBossUI.SetActive(false);
        }
        else
        {
            _NoBossUI.SetActive(true);
        }
    }
    private void Update()
    {
        // Before the game starts, the memo key follows the day: the manual for days 1 to 5, the
        // tutorial for 0 or below, one key for day 6 and another for later days. Each branch runs
        // only when the key differs, so p is reset once per change rather than every frame.
        if (MemoText.key != "NewManualText" && day >= 1 && day <= 5 && !GameManager.startGame)
        {
            MemoText.key = "NewManualText";
            MemoText.p = 0;
        }
        else if (MemoText.key != "ManualTuto" && day <= 0 && !GameManager.startGame)
        {
            MemoText.key = "ManualTuto";
            MemoText.p = 0;
        }
        else if (MemoText.key != "MemoLoopWhy" && day == 6 && !GameManager.startGame)
        {
            MemoText.key = "MemoLoopWhy";
            MemoText.p = 0;
        }
        else if (MemoText.key != "MemoLoop" && day > 6 && !GameManager.startGame)
        {
            MemoText.key = "MemoLoop";
            MemoText.p = 0;
        }

        // Once the name panel is hidden, its animator is switched off too.
        if (!nameUI.gameObject.activeSelf)
        {
            if (nameUI.enabled == true)
            {
                nameUI.enabled = false;
            }

        }
    }
    private void FixedUpdate()
    {
        // On each axis, a mouse value within ±2 eases the panel back to 0, and anything beyond
        // eases it to +5 or -5. Inside FixedUpdate, Time.deltaTime is the fixed step, so at a 0.02
        // second step each call covers 3% of the remaining distance. Moving from 0 toward 5, the
        // first step reaches 0.15.
        if (CameraManager.Inst.mouse.x <= 2 && CameraManager.Inst.mouse.x >= -2)
        {
            rectPos.localPosition = new Vector3(Mathf.Lerp(rectPos.localPosition.x, 0, 1.5f * Time.deltaTime),
                rectPos.localPosition.y, rectPos.localPosition.z);
        }
        else if (CameraManager.Inst.mouse.x > 2)
        {
            rectPos.localPosition = new Vector3(Mathf.Lerp(rectPos.localPosition.x, 5, 1.5f * Time.deltaTime),
                rectPos.localPosition.y, rectPos.localPosition.z);
        }
        else if (CameraManager.Inst.mouse.x < -2)
        {
            rectPos.localPosition = new Vector3(Mathf.Lerp(rectPos.localPosition.x, -5, 1.5f * Time.deltaTime),
                rectPos.localPosition.y, rectPos.localPosition.z);
        }

        if (CameraManager.Inst.mouse.y <= 2 && CameraManager.Inst.mouse.y >= -2)
        {
            rectPos.localPosition = new Vector3(rectPos.localPosition.x, Mathf.Lerp(rectPos.localPosition.y, 0, 1.5f * Time.deltaTime), rectPos.localPosition.z);
        }
        else if (CameraManager.Inst.mouse.y > 2)
        {
            rectPos.localPosition = new Vector3(rectPos.localPosition.x, Mathf.Lerp(rectPos.localPosition.y, 5, 1.5f * Time.deltaTime), rectPos.localPosition.z);
        }
        else if (CameraManager.Inst.mouse.y < -2)
        {
            rectPos.localPosition = new Vector3(rectPos.localPosition.x, Mathf.Lerp(rectPos.localPosition.y, -5, 1.5f * Time.deltaTime), rectPos.localPosition.z);
        }
    }
    /// <summary>
    /// Returns to the title. It clears doorNoOpen on the first three doors, closes all five through
    /// Door(false), brings back icons and radar, and fixes the camera's position and orthographic
    /// size at 12. It also hides the lobby and sets the start text keys with p reset before showing
    /// the fade-in object.
    /// </summary>
    public void BackTotheMainManu()
    {
        MainManuManager.Inst.title = true;
        LVManager.Inst.doorsPos[0].door.doorNoOpen = false;
        LVManager.Inst.doorsPos[1].door.doorNoOpen = false;
        LVManager.Inst.doorsPos[2].door.doorNoOpen = false;
        LVManager.Inst.doorsPos[0].door.Door(false);
        LVManager.Inst.doorsPos[1].door.Door(false);
        LVManager.Inst.doorsPos[2].door.Door(false);
        LVManager.Inst.doorsPos[3].door.Door(false);
        LVManager.Inst.doorsPos[4].door.Door(false);
        GameManager.Inst.IconUIs.SetActive(true);
        GameManager.Inst._RaderUI.SetActive(true);
        CameraManager.Inst.noCam = true;
        CameraManager.Inst.lobbyMove = false;
        CameraManager.Inst.cam.orthographicSize = 12;
        CameraManager.Inst.cam.transform.position = new Vector3(0, 1.4f, CameraManager.Inst.cam.transform.position.z);
        GameManager.Inst.lobbyUI.SetActive(false);
        GameManager.Inst.startText.key = "StartDoor";
        GameManager.Inst.startText2.key = "DoorKnock";
        GameManager.Inst.startText.p = GameManager.Inst.startText2.p = 0;
        GameManager.Inst.titleUI.SetBool("start", false);
        GameManager.Inst.fade.fadeIn.gameObject.SetActive(true);
    }

    /// <summary>
    /// List.Add keeps duplicates, so choosing the same id twice makes StartGameReward apply it
    /// twice; ResetProposal removes only one occurrence.
    /// </summary>
    public void SetProposal(int id)
    {
        okSFX.Play();
        ProposalManager.Inst.proposalID.Add(id);
    }
    public void ResetProposal(int id)
    {
        cancleSFX.Play();
        ProposalManager.Inst.proposalID.Remove(id);
    }
    /// <summary>
    /// Same selection as LVManager.GetRandomNumber: values from _min to _max - 1 minus the excluded
    /// ones, or _min with an error log when none remain.
    /// </summary>
    public int GetRandomNumber(int _min, int _max, params int[] excludeInts)
    {
        var exclude = new HashSet<int>(excludeInts);

        List<int> available = Enumerable.Range(_min, _max - _min)
                                        .Where(i => !exclude.Contains(i))
                                        .ToList();

        if (available.Count == 0)
        {
            Debug.LogError("GetRandomNumber: 모든 숫자가 제외되어 선택할 수 없습니다.");
            return _min;
        }

        int idx = UnityEngine.Random.Range(0, available.Count);
        return available[idx];
    }

    /// <summary>
    /// Clears the field and pulses the name animator for one short realtime wait through
    /// SetNameAnimReset.
    /// </summary>
    public void ResetName()
    {
        nameUI.gameObject.SetActive(true);
        _NameSetUI.text = "";
        StartCoroutine(SetNameAnimReset());
    }
    /// <summary>
    /// Removes every character outside letters and the ASCII range from space to '9' (space, common
    /// punctuation and digits). It saves only when something non-blank remains and NoPlus accepts
    /// it. The save passes the stored collection, difficulty and story values through unchanged,
    /// with the current day and the upper-cased name.
    /// </summary>
    public void SetName()
    {
        _NameSetUI.text = System.Text.RegularExpressions.Regex.Replace(_NameSetUI.text, "[^ -9a-zA-Z]", "");
        if (!string.IsNullOrWhiteSpace(_NameSetUI.text) && !NoPlus(_NameSetUI.text))
        {

            MainManuManager.Inst.statData.Save(MainManuManager.Inst.statData._CollectionItemIDs, day,
            MainManuManager.Inst.statData._Difficulty, MainManuManager.Inst.statData._StoryChoice, _NameSetUI.text.ToUpperInvariant());
            _NameText.text = _NameSetUI.text.ToUpperInvariant();
            nameUI.enabled = true;
        }
    }

    /// <summary>
    /// Returns true when the text contains the listed word in any letter case, which blocks the
    /// name in SetName.
    /// </summary>
    public bool NoPlus(string a)
    {
        if (a.IndexOf("Ethel", System.StringComparison.OrdinalIgnoreCase) >= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Fills the first free reward slot of ProposalManager, where -1 marks an empty slot. When both
    /// slots are taken, a new pick starts over: with slots holding 1 and 3, choosing 4 hides every
    /// reward UI, stores 4 in the first slot, clears the second to -1 and sets the count to 1.
    /// </summary>
    public void SetReward(int id)
    {
        okSFX.Play();
        if (ProposalManager.Inst.rewardID == -1)
        {
            ProposalManager.Inst.rewardID = id;
            rewardCount += 1;
        }
        else if (ProposalManager.Inst.rewardID != -1 && ProposalManager.Inst.rewardID2 == -1)
        {
            ProposalManager.Inst.rewardID2 = id;
            rewardCount += 1;
        }
        else if (ProposalManager.Inst.rewardID != -1 && ProposalManager.Inst.rewardID2 != -1)
        {
            rewardCount = 1;
            foreach (var i in _rewardUIs)
            {
                i.SetActive(false);
            }
            ProposalManager.Inst.rewardID = id;
            ProposalManager.Inst.rewardID2 = -1;
        }
        rewardCountText.text = rewardCount + "/2";
    }
    /// <summary>
    /// The count is clamped at zero, and any slot holding this id is cleared to -1, both slots if
    /// both match.
    /// </summary>
    public void ResetReward(int id)
    {
        cancleSFX.Play();

        rewardCount -= 1;
        if (rewardCount <= 0)
        {
            rewardCount = 0;
        }
        rewardCountText.text = rewardCount + "/2";

        if (ProposalManager.Inst.rewardID == id)
        {
            ProposalManager.Inst.rewardID = -1;
        }
        if (ProposalManager.Inst.rewardID2 == id)
        {
            ProposalManager.Inst.rewardID2 = -1;
        }
    }

    /// <summary>
    /// Only one extra scanner can be chosen, since picking one hides all the choice UIs;
    /// ResetAddScanner writes 0 back.
    /// </summary>
    public void SetAddScanner(int id)
    {
        okSFX.Play();
        GameManager.Inst.scanner.addScanner = id;
        foreach (var i in _addScannerUIs)
        {
            i.SetActive(false);
        }
        addScannerCountText.text = "1/1";
    }
    public void ResetAddScanner()
    {
        cancleSFX.Play();
        GameManager.Inst.scanner.addScanner = 0;
        addScannerCountText.text = "0/1";
    }

    /// <summary>
    /// Enables the animator, waits wait02, then disables it again.
    /// </summary>
    public IEnumerator SetNameAnimReset()
    {
        nameUI.enabled = true;

        yield return wait02;

        nameUI.enabled = false;

    }
}

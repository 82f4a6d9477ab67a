/*
 * Runs the end-of-day screens: the death screen, the day-clear score tally, the scripted glitch
 * sequence and the fade back to a fresh run. Update watches GameManager HP and the gameWin flag,
 * and freezes Time.timeScale while either screen is up. Because the game is frozen, every wait
 * uses WaitForSecondsRealtime and the camera animator runs on unscaled time. The score is built up
 * in Pojet by State, Proposal and either the step-by-step CurGameWin coroutine or the any-key skip
 * in Update. GoTitle, Retry, Day5Scene and BossClear save progress where their day checks allow,
 * then hand off to MainManuManager.GameRetry after a fade.
 */
using Febucci.UI;
using Steamworks;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;
using Vector4 = UnityEngine.Vector4;

public class GameOverManager : MonoBehaviour
{
    public static GameOverManager Inst { get; private set; } //Inst
    private int day;
    /// <summary>
    /// Last day of the run: GoTitle and Day5Scene stop advancing the saved day at this value and
    /// set GameManager.endContent once it is reached.
    /// </summary>
    public int _EndingDay;
    /// <summary>
    /// While true, Update forces Time.timeScale to 0 every frame; it is set by GameWin and cleared
    /// in Start.
    /// </summary>
    public bool gameWin;
    [SerializeField] private GameObject gameWinUI;
    public GameObject gameOverUI;
    private Animator gameOverUIAnim;
    [SerializeField] private TMP_Text _InfoText;
    [SerializeField] private TMP_Text _TotalText;
    [SerializeField] private GameObject nextDayBTN;
    [SerializeField] private TMP_Text gameOverTitleText;
    [SerializeField] private TMP_Text _DeathInforText;
    [SerializeField] private LocalizedText _TIPText;
    [SerializeField] private GameObject skipBTN;
    public TMP_Text _DeathMessageText;
    /// <summary>
    /// Static, so it is filled in from elsewhere before HP reaches 0. Update reads it once when the
    /// death screen opens and calls IndexOf on it, so it must not be null at that point.
    /// </summary>
    public static string deathMessage;
    [SerializeField] private LocalizedText deathTextText;
    public GameObject easterEgg;

    /// <summary>
    /// Cached realtime waits shared by all coroutines here. They keep elapsing while Time.timeScale
    /// is 0, where scaled waits would never finish.
    /// </summary>
    private WaitForSecondsRealtime delay05 = new WaitForSecondsRealtime(0.35f);
    private WaitForSecondsRealtime delay = new WaitForSecondsRealtime(0.8f);
    private WaitForSecondsRealtime delay2 = new WaitForSecondsRealtime(2f);
    private WaitForSecondsRealtime wait02 = new WaitForSecondsRealtime(0.01f);
    private WaitForSecondsRealtime wait01 = new WaitForSecondsRealtime(0.1f);
    /// <summary>
    /// Running score total. State, Proposal and the tally steps all add into it, and the result is
    /// shown in _TotalText and compared with the saved high score.
    /// </summary>
    public int Pojet;
    /// <summary>
    /// Compared with GameManager.pointMax in SteamAchie to grant CONTRACT_BREACH when curPoint is
    /// the larger.
    /// </summary>
    public int curPoint;

    /// <summary>
    /// Set by the first GoTitle call so later calls do nothing, which stops repeated saves and
    /// fades.
    /// </summary>
    private bool gotitleing;

    [SerializeField] private TMP_Text _Day5NectDayext;
    [SerializeField] private GameObject showStar;

    [SerializeField] private GameObject errUI;
    [SerializeField] private TMP_Text errUIText;
    [SerializeField] private TMP_Text UnauthorizedText;
    [SerializeField] private Image errUIimage;
    [SerializeField] private Sprite[] errUIimages;
    [SerializeField] private GameObject blackUI;
    [SerializeField] private GameObject GlitchUI;

    public AudioSource nextSFX;
    public AudioSource next2SFX;
    public AudioSource gameWinSFX;

    //Boss
    public GameObject BossClearUI;

    private void Awake()
    {
        Inst = this;
    }
    void Start()
    {
        // The day is read once here; GoTitle and Day5Scene later bump this copy with day += 1 when
        // they save the next day.
        day = MainManuManager.Inst.statData._Day;
        gameOverUIAnim = gameOverUI.GetComponent<Animator>();
        // The assignment inside the call also resets gameWin to false, so Update does not freeze
        // time at scene start.
        gameWinUI.SetActive(gameWin = false);
        gameOverUI.SetActive(false);
        _InfoText.text = "";
        _InfoText.gameObject.SetActive(false);
        gotitleing = false;
    }

    void Update()
    {
        // Freezes the game whenever the player is dead or the day is won. The check avoids
        // rewriting timeScale on every frame.
        if (GameManager.Inst.HP <= 0f || gameWin)
        {
            if (Time.timeScale != 0f)
            {
                Time.timeScale = 0f;
            }
        }
        // Runs once per death: its last step activates gameOverUI, which makes this condition
        // false on later frames.
        if (GameManager.Inst.HP <= 0f && gameOverUI.activeSelf == false)
        {
            if (GameManager.Inst.posters.Count != 0)
            {
                // Walks the poster list from the end and hides each poster without removing it
                // from the list.
                for (int i = GameManager.Inst.posters.Count - 1; i >= 0; i--)
                {
                    GameManager.Inst.posters[i].SetActive(false);
                }
            }
            MainManuManager.Inst.Load();
            StatisticsManager.Inst.ReTextSet(0);
            SteamAchie(true);
            _DeathMessageText.text = deathMessage;
            // Three death messages get a localized replacement. The raw text is made fully
            // transparent and deathTextText gets a key instead. If more than one case matches, the
            // later check's key wins.
            if (deathMessage.IndexOf("usedItem", System.StringComparison.OrdinalIgnoreCase) >= 0)
            {
                _DeathMessageText.color = new Color(0, 0, 0, 0);
                int itemi = -1;
                // The lazy group takes the text between "usedItem" and the first "ATK". For
                // example, "usedItem12ATK" parses 12 and sets the key "usedItem12ATK". If the text
                // in between is not a whole number, TryParse fails and the key is left as it was.
                // With several matches, the last one that parses wins.
                string pattern = @"usedItem(.*?)ATK";

                foreach (Match match in Regex.Matches(deathMessage, pattern))
                {
                    if (int.TryParse(match.Groups[1].Value, out itemi))
                    {
                        deathTextText.text.text = "usedItem" + itemi.ToString() + "ATK";
                    }
                }
                deathTextText.p = 0;
            }
            if (deathMessage.Contains("???"))
            {
                _DeathMessageText.color = new Color(0, 0, 0, 0);
                deathTextText.text.text = "NoDay6ATK";
                deathTextText.p = 0;
            }
            if (deathMessage.Contains("NoOxygen"))
            {
                _DeathMessageText.color = new Color(0, 0, 0, 0);
                deathTextText.text.text = "NoOxygenATK";
                deathTextText.p = 0;
            }

            // Death summary block: player name, a DEAD state, the clock as two-digit hours,
            // minutes and seconds, and the posters count. Days 6 and 7 overwrite it below.
            _DeathInforText.text = "<size=13><b>//:</b> " + MainManuManager.Inst.statData._Name + "</size>" +
                "\nState: <color=red>" + "DEAD</color>" +
                "\nTime - " + string.Format("{0:00}:{1:00}:{2:00}", GameManager.Inst.Hour, GameManager.Inst.Minute, GameManager.Inst.Second) +
                "\nPosters Recovered - " + GameManager.Inst.point;
            GameManager.manual.ManualHilight("Manual-" + deathMessage);
            // The float range 0 to 1000 gives roughly a 1 in 1000 chance per death. The easter egg
            // then quits the game after about 2.8 real seconds.
            if (UnityEngine.Random.Range(0f,1000f) <= 1f)
            {
                easterEgg.SetActive(true);
                StartCoroutine(EasterEggGameOver());
            }


            // The upper bound of the int Random.Range is exclusive, so from day 1 on the key is
            // TIP_0 to TIP_6, and before that TIP_0 to TIP_5.
            if (day >= 1)
            {
                _TIPText.text.text = _TIPText.key = "TIP_" + Random.Range(0, 7).ToString();
            }
            else
            {
                _TIPText.text.text = _TIPText.key = "TIP_" + Random.Range(0, 6).ToString();
            }
            // Days 6 and 7 replace the title, the summary and the tip chosen above. This check
            // must stay after them so its values win.
            if (day >= 6 && day <= 7)
            {
                gameOverTitleText.text = "[ ENDLESS DAY ]";
                _DeathInforText.text = "<size=13><b>//:</b> " + MainManuManager.Inst.statData._Name + "</size>" +
                "\nState: <color=red>" + "REMOVED</color>" +
                "\nTime - ??:??:??" +
                "\nPosters Recovered - " + GameManager.Inst.point;
                _TIPText.text.text = _TIPText.key = "TIP_NoDay?";
            }
            _TIPText.p = 0;
            // Sets timeScale directly in case the freeze check at the top of Update did not run
            // this frame.
            Time.timeScale = 0f;

            // The camera death animation has to run on unscaled time, because the game is now
            // paused at timeScale 0.
            CameraManager.Inst.camAnim.enabled = true;
            CameraManager.Inst.camAnim.updateMode = AnimatorUpdateMode.UnscaledTime;
            // The int Random.Range excludes 3, so "dead" is set to 1 or 2 and picks one of two
            // death camera animations.
            CameraManager.Inst.camAnim.SetInteger("dead", Random.Range(1, 3));
            GameManager.startGame = false;
            // The assignment enables the animator and passes true, so the UI and its animator
            // switch on together. The revive branch below uses false the same way.
            gameOverUI.SetActive(gameOverUIAnim.enabled = true);
        }
        // Undoes the death screen if HP is no longer 0 while it is shown: it restores time, resets
        // the camera animator and turns the UI and its animator off.
        if (GameManager.Inst.HP != 0f && gameOverUI.activeSelf == true)
        {
            Time.timeScale = 1f;
            CameraManager.Inst.camAnim.Rebind();

            GameManager.startGame = true;
            gameOverUI.SetActive(gameOverUIAnim.enabled = false);
        }
        // Any key skips the tally, but only while CurGameWin is mid-way: the info text is visible
        // and non-empty and the total is not shown yet. Once the total appears, this branch stops
        // firing.
        if (Input.anyKeyDown && _TotalText.gameObject.activeSelf == false && _InfoText.gameObject.activeSelf == true && !string.IsNullOrWhiteSpace(_InfoText.text))
        {
            // Stops CurGameWin and every other coroutine started on this component. Pojet is then
            // rebuilt from 0 so the steps the tally already counted are not counted twice.
            StopAllCoroutines();
            Pojet = 0;
            _InfoText.text = "<size=12>" + GameManager.Inst.dayText2.text + "</size>" + " - " + string.Format("{0:00}:{1:00}:{2:00}\n", GameManager.Inst.Hour, GameManager.Inst.Minute, GameManager.Inst.Second) +
                "<size=15><b>//:</b> " + MainManuManager.Inst.statData._Name + "</size>" +
                "\nState: ";
            State();
            _InfoText.text +=
                    "\nPosters Recovered: " + GameManager.Inst.point.ToString() +
                    "\nDamage: " + GameManager.dmg.ToString() +
                    "\nThe Shifted-Remains: " + GameManager.creationUnit.ToString();
            // Same scoring as CurGameWin: minus the minute, plus posters, minus 3 per damage, plus
            // 2 per remain. Example: minute 12, posters 8, dmg 2, remains 3 gives -12+8-6+6 = -4.
            // State has already added its share; Proposal adds its own after, on the whole sum.
            Pojet += -(int)GameManager.Inst.Minute + GameManager.Inst.point - GameManager.dmg * 3 + GameManager.creationUnit * 2;
            Proposal();

            _TotalText.gameObject.SetActive(true);
            _TotalText.text = "Total" + ":\n" + "<size=18>" + Pojet.ToString();

            // The new score is saved only when it beats the stored high score. All other
            // statistics are passed back unchanged, and the same score is uploaded to the Steam
            // leaderboard.
            if (StatisticsManager.Inst.statData.highestScore < Pojet)
            {
                StatisticsManager.Inst.statData.Save(Pojet, StatisticsManager.Inst.statData.deathsNumber,
                    StatisticsManager.Inst.statData.doorOpenClosed, StatisticsManager.Inst.statData.knockNumber,
                    StatisticsManager.Inst.statData.damagesNumber, StatisticsManager.Inst.statData.useItemNumber,
                    StatisticsManager.Inst.statData.postersNumber, StatisticsManager.Inst.statData.abnormalNumber);
                SteamLeaderboard.Inst.UploadScore(Pojet);
            }
            skipBTN.SetActive(false);
            nextDayBTN.SetActive(true);
        }
        // While the menu flag is set and the error overlay from Day5Scene is shown, this asks
        // MainManuManager to show its menu on every frame.
        if (MainManuManager.Manu && errUI.activeSelf)
        {
            MainManuManager.Inst.seeManu();
        }
    }

    /// <summary>
    /// Appends a state label for the current HP and adds its points: HP 1 gives 1, HP 2 gives 3, HP
    /// 3 or more gives 5, and HP 0 gives 0. Any other HP value, such as 1.5 or a negative one, adds
    /// no label and no points.
    /// </summary>
    private void State()
    {
        if (GameManager.Inst.HP == 1)
        {
            _InfoText.text += "<color=red>" + "Alive" + "</color>";
            Pojet += 1;
        }
        else if (GameManager.Inst.HP == 2)
        {
            _InfoText.text += "Stable";
            Pojet += 3;
        }
        else if (GameManager.Inst.HP >= 3)
        {
            _InfoText.text += "Normal";
            Pojet += 5;
        }
        else if (GameManager.Inst.HP == 0)
        {
            _InfoText.text += "<color=red>" + "DEAD" + "</color>";
            Pojet = Pojet;
        }
    }

    /// <summary>
    /// Adds the late bonuses: 10 per proposal, then doubles the whole total for a boss ID of 1 or
    /// more, or adds 100 for ID -2 or -3. Because the doubling comes after the proposal bonus, a
    /// total of 5 with 2 proposals and boss ID 1 becomes (5 + 20) × 2 = 50.
    /// </summary>
    private void Proposal()
    {
        if (ProposalManager.Inst.proposalID.Count >= 1)
        {
            _InfoText.text += "\nProposal: " + ProposalManager.Inst.proposalID.Count.ToString();
            Pojet += (ProposalManager.Inst.proposalID.Count * 10);
        }
        if (GameManager.Inst.bossUnit.bossID >= 1)
        {
            _InfoText.text += "\nFated or Absolute";
            Pojet *= 2;
        }
        if (GameManager.Inst.bossUnit.bossID == -2)
        {
            _InfoText.text += "\nDeep Task::ENDLESS";
            Pojet += 100;
        }
        if (GameManager.Inst.bossUnit.bossID == -3)
        {
            _InfoText.text += "\nDeep Task::BLIND";
            Pojet += 100;
        }
    }

    /// <summary>
    /// Waits 0.8 then 2 real seconds, then leaves the game through MainManuManager. The any-key
    /// skip's StopAllCoroutines would also cancel it.
    /// </summary>
    private IEnumerator EasterEggGameOver()
    {
        yield return delay;
        yield return delay2;
        MainManuManager.Inst.GameExit();
    }

    /// <summary>
    /// Ends the day as a win. Setting gameWin makes Update freeze time, and the Next Day button
    /// stays hidden until the tally finishes. Posters and units are hidden before CurGameWin starts
    /// writing the summary.
    /// </summary>
    public void GameWin()
    {
        gameWinUI.SetActive(gameWin = true);
        nextDayBTN.SetActive(false);
        SteamAchie(false);
        if (GameManager.Inst.posters.Count != 0)
        {
            for (int i = GameManager.Inst.posters.Count - 1; i >= 0; i--)
            {
                GameManager.Inst.posters[i].SetActive(false);
            }
        }
        if (GameManager.Inst.units != null)
        {
            GameManager.Inst.units.SetActive(false);
        }
        StartCoroutine(CurGameWin());
    }

    /// <summary>
    /// On a win, grants STARTDAY_1 plus every other achievement whose condition holds. On a death,
    /// grants only FIRST_DEATH.
    /// </summary>
    private void SteamAchie(bool gameOver)
    {
        if (!gameOver)
        {
            SteamAchievement.Inst.Achieve("STARTDAY_1");
            if (GameManager.Inst.pointMax < curPoint)
            {
                SteamAchievement.Inst.Achieve("CONTRACT_BREACH");
            }
            if (GameManager.dmg == 0)
            {
                SteamAchievement.Inst.Achieve("NO_DAMAGE");
            }
            if (ProposalManager.Inst.proposalID.Count >= 1)
            {
                SteamAchievement.Inst.Achieve("THE_FIRST_PROPOSAL");
            }
            // SOLE_SURVIVOR depends only on the scanner component being disabled at the moment of
            // the win.
            if (GameManager.Inst.scanner.enabled == false)
            {
                SteamAchievement.Inst.Achieve("SOLE_SURVIVOR");
            }
        }
        else
        {
            SteamAchievement.Inst.Achieve("FIRST_DEATH");
        }
    }
    /// <summary>
    /// Writes the day-clear summary piece by piece on realtime waits. Each scored line changes
    /// Pojet right after it is printed, in the same order as the skip path in Update. The Next Day
    /// button returns only after the total is shown.
    /// </summary>
    private IEnumerator CurGameWin()
    {
        MainManuManager.Inst.Load();
        _InfoText.gameObject.SetActive(true);
        _TotalText.gameObject.SetActive(false);
        yield return delay;
        _InfoText.text = "<size=12>" + GameManager.Inst.dayText2.text + "</size>" + " - " + string.Format("{0:00}:{1:00}:{2:00}", GameManager.Inst.Hour, GameManager.Inst.Minute, GameManager.Inst.Second) + "\n";
        // Subtracts from whatever Pojet already holds. Only the skip path in Update resets it to 0
        // first.
        Pojet -= (int)GameManager.Inst.Minute;

        yield return delay2;
        _InfoText.text = _InfoText.text + "<size=15><b>//:</b> ";

        yield return delay05;
        _InfoText.text = _InfoText.text + MainManuManager.Inst.statData._Name + "</size>";

        yield return delay;
        _InfoText.text = _InfoText.text + "\nState: ";

        yield return delay05;
        State();

        yield return delay;
        _InfoText.text = _InfoText.text + "\nPosters Recovered: ";

        yield return delay05;
        _InfoText.text = _InfoText.text + GameManager.Inst.point.ToString();
        Pojet += GameManager.Inst.point;

        yield return delay;
        _InfoText.text = _InfoText.text + "\nDamage: ";

        yield return delay05;
        _InfoText.text = _InfoText.text + GameManager.dmg.ToString();
        Pojet -= (GameManager.dmg * 3);

        yield return delay;
        _InfoText.text = _InfoText.text + "\nThe Shifted-Remains: ";

        yield return delay05;
        _InfoText.text = _InfoText.text + GameManager.creationUnit.ToString();
        Pojet += (GameManager.creationUnit * 2);

        yield return delay;
        Proposal();

        _TotalText.gameObject.SetActive(true);
        // Shows a placeholder dash for 2 real seconds before the final number appears.
        _TotalText.text = "Total" + ":\n" + "<size=18>" + "-";

        yield return delay2;
        _TotalText.text = "Total" + ":\n" + "<size=18>" + Pojet.ToString();

        if (StatisticsManager.Inst.statData.highestScore < Pojet) 
        {
            StatisticsManager.Inst.statData.Save(Pojet, StatisticsManager.Inst.statData.deathsNumber,
                StatisticsManager.Inst.statData.doorOpenClosed, StatisticsManager.Inst.statData.knockNumber,
                StatisticsManager.Inst.statData.damagesNumber, StatisticsManager.Inst.statData.useItemNumber,
                StatisticsManager.Inst.statData.postersNumber, StatisticsManager.Inst.statData.abnormalNumber);
            SteamLeaderboard.Inst.UploadScore(Pojet);
        }
        skipBTN.SetActive(false);
        nextDayBTN.SetActive(true);
    }

    /// <summary>
    /// Saves progress for the day just finished and fades back through GameRetry. The two save
    /// branches cannot both run: one needs day &gt;= _EndingDay and the other day &lt;= _EndingDay
    /// - 1.
    /// </summary>
    public void GoTitle()
    {
        if (gotitleing == false)
        {
            if (day > 5)
            {
                _Day5NectDayext.text = "NoNextDay";
            }
            // At or past the ending day, except day 7, the save stores _EndingDay as the day. The
            // += also adds this run's story choice into statData before saving.
            if (day >= _EndingDay && day != 7)
            {
                MainManuManager.Inst.statData.Save(MainManuManager.Inst.statData._CollectionItemIDs, _EndingDay,
                    MainManuManager.Inst.statData._Difficulty, MainManuManager.Inst.statData._StoryChoice += RadiosManager.Inst.storyChoice, 
                    MainManuManager.Inst.statData._Name);
                GameManager.endContent = true;
            }
            // Before the ending day, in a non-boss run, saves the next day. For example, with
            // _EndingDay 5 and day 3, day becomes 4 and is saved. With day 5, this branch is
            // skipped and the branch above marks the ending.
            if (day <= _EndingDay - 1 && day < 8 && GameManager.Inst.bossUnit.bossID == 0)
            {
                MainManuManager.Inst.statData.Save(MainManuManager.Inst.statData._CollectionItemIDs, day += 1,
                MainManuManager.Inst.statData._Difficulty,
                MainManuManager.Inst.statData._StoryChoice += RadiosManager.Inst.storyChoice, MainManuManager.Inst.statData._Name);
            }
            // A boss clear starts its own fade and the BossClear coroutine. FadeOut below is
            // started as well, so both coroutines run at once.
            if (GameManager.Inst.bossUnit.bossID >= 1)
            {
                GameManager.Inst.fade.ShowOut();
                StartCoroutine(BossClear());
            }
            StartCoroutine(FadeOut());
            gotitleing = true;
        }
    }
    /// <summary>
    /// Unlike GoTitle, this saves nothing and is not guarded, so every call starts another FadeOut.
    /// </summary>
    public void Retry()
    {
        StartCoroutine(FadeOut());
    }

    /// <summary>
    /// Scripted glitch sequence, started from outside, that ends the day on its own. It floods the
    /// info text, types four failed access attempts and a wall of errors, flashes warning text and
    /// random images, then shows a native error box. Afterwards it saves the next day where allowed
    /// and restarts through GameRetry. All waits are realtime, so it plays while the game is
    /// paused.
    /// </summary>
    public IEnumerator Day5Scene()
    {
        RadiosManager.Inst.dialogBox.gameObject.SetActive(RadiosManager.Inst.dialogBox.enabled = false);
        gameWinSFX.enabled = false;
        GameManager.Inst.verText.gameObject.SetActive(false);

        int Acount = 0;
        _InfoText.text = "?";
        // Runs 100 ticks of at least one frame each. Every tick adds more question marks and
        // rerolls the next-day text among three values; the int Random.Range(0, 3) yields 0, 1 or
        // 2.
        while (true)
        {
            yield return wait02;
            _InfoText.text = _InfoText.text + "???????";
            next2SFX.Play();
            Acount += 1;

            int x = UnityEngine.Random.Range(0, 3);
            if (x == 0)
            {
                _Day5NectDayext.text = "NoNextDay";
            }
            if (x == 1)
            {
                _Day5NectDayext.text = "Icant";
            }
            if (x == 2)
            {
                _Day5NectDayext.text = "██████";
            }

            if (Acount >= 100)
            {
                break;
            }
        }
        errUI.SetActive(true);
        errUIText.text = "|";
        yield return delay;
        errUIText.text = " ";
        yield return delay;
        errUIText.text = "|";
        yield return delay;
        errUIText.text = " ";
        yield return delay;
        errUIText.text = "";
        int next = 0;
        // Each pass prints one access attempt with a 100-tick progress bar and three error lines.
        // The loop exits after the fourth pass.
        while (true)
        {
            yield return wait02;
            next += 1;
            errUIText.text = errUIText.text + "/ACCESS_ATTEMPT_NAME:" + MainManuManager.Inst.statData._Name;
            yield return delay;
            errUIText.text = errUIText.text + "\nAttempting to access...[";
            int process = 0;
            while (true)
            {
                yield return wait02;
                process += 1;
                errUIText.text = errUIText.text + "|";
                nextSFX.Play();
                if (process >= 100)
                {
                    errUIText.text = errUIText.text + "]";
                    break;
                }
            }
            yield return delay;
            errUIText.text = errUIText.text + "\n[!] ERROR: Access failed";
            next2SFX.Play();
            yield return delay05;
            errUIText.text = errUIText.text + "\nNOT Found: exitUpdate.mp3";
            next2SFX.Play();
            yield return delay05;
            errUIText.text = errUIText.text + "\nNOT Found: exit.log\n";
            next2SFX.Play();
            yield return delay;
            if (next >= 4)
            {
                break;
            }

        }

        yield return delay;
        errUIText.text = errUIText.text + "[!] SYSTEM: ERROR";
        next2SFX.Play();
        yield return delay;
        errUIText.text = errUIText.text + "\n[!] SYSTEM: ERROR";
        next2SFX.Play();
        yield return delay;
        errUIText.text = errUIText.text + "\n[!] SYSTEM: ERROR";
        next2SFX.Play();
        yield return delay;
        errUIText.text = errUIText.text + "\n[!] SYSTEM: ERROR";
        next2SFX.Play();
        yield return delay05;
        errUIText.text = errUIText.text + "\n[!] SYSTEM: ERROR";
        next2SFX.Play();
        yield return delay05;
        errUIText.text = errUIText.text + "\n[!] SYSTEM: ERROR";
        next2SFX.Play();
        yield return delay05;
        errUIText.text = errUIText.text + "\n[!] SYSTEM: ERROR";
        next2SFX.Play();
        yield return delay05;
        errUIText.text = errUIText.text + "\n[!] SYSTEM: ERROR";
        next2SFX.Play();
        yield return delay05;
        errUIText.text = errUIText.text + "\n[!] SYSTEM: ERROR";
        next2SFX.Play();
        yield return delay2;
        // Replaces the whole error log with a single line, and the loop below then appends 50 more
        // lines.
        errUIText.text = "[!] SYSTEM: ERROR";

        int next2 = 0;
        while (true)
        {
            yield return wait02;
            next2 += 1;
            errUIText.text = errUIText.text + "\n[!] SYSTEM: ERROR";
            nextSFX.Play();

            if (next2 >= 50)
            {
                break;
            }
        }

        UnauthorizedText.gameObject.SetActive(true);
        nextSFX.Play();
        yield return wait01;
        UnauthorizedText.gameObject.SetActive(false);
        yield return wait01;
        UnauthorizedText.gameObject.SetActive(true);
        nextSFX.Play();
        yield return wait01;
        UnauthorizedText.gameObject.SetActive(false);
        yield return wait01;
        UnauthorizedText.gameObject.SetActive(true);
        nextSFX.Play();
        yield return wait01;
        UnauthorizedText.gameObject.SetActive(false);
        yield return wait01;
        UnauthorizedText.gameObject.SetActive(true);
        nextSFX.Play();
        yield return wait01;
        UnauthorizedText.gameObject.SetActive(false);
        yield return wait01;
        GlitchUI.SetActive(true);
        nextSFX.Play();
        UnauthorizedText.gameObject.SetActive(true);
        errUIimage.gameObject.SetActive(true);
        // errUIimages needs at least one sprite. With an empty array, Random.Range(0, 0) returns 0
        // and the indexing throws.
        errUIimage.sprite = errUIimages[UnityEngine.Random.Range(0, errUIimages.Length)];
        yield return wait01;
        UnauthorizedText.gameObject.SetActive(false);
        errUIimage.gameObject.SetActive(false);
        yield return wait01;
        nextSFX.Play();
        UnauthorizedText.gameObject.SetActive(true);
        errUIimage.gameObject.SetActive(true);
        errUIimage.sprite = errUIimages[UnityEngine.Random.Range(0, errUIimages.Length)];
        yield return wait01;
        UnauthorizedText.gameObject.SetActive(false);
        errUIimage.gameObject.SetActive(false);
        yield return wait01;
        nextSFX.Play();
        UnauthorizedText.gameObject.SetActive(true);
        errUIimage.gameObject.SetActive(true);
        errUIimage.sprite = errUIimages[UnityEngine.Random.Range(0, errUIimages.Length)];

        yield return wait01;
        UnauthorizedText.gameObject.SetActive(false);
        errUIimage.gameObject.SetActive(false);
        yield return wait01;
        nextSFX.Play();
        UnauthorizedText.text = "It is not yet the moment.";
        UnauthorizedText.gameObject.SetActive(true);
        errUIimage.gameObject.SetActive(true);
        errUIimage.sprite = errUIimages[UnityEngine.Random.Range(0, errUIimages.Length)];
        yield return wait01;
        nextSFX.Play();
        UnauthorizedText.gameObject.SetActive(false);
        errUIimage.gameObject.SetActive(false);
        yield return wait01;
        nextSFX.Play();
        UnauthorizedText.gameObject.SetActive(true);
        errUIimage.gameObject.SetActive(true);
        errUIimage.sprite = errUIimages[UnityEngine.Random.Range(0, errUIimages.Length)];
        yield return wait01;
        nextSFX.Play();
        UnauthorizedText.gameObject.SetActive(false);
        errUIimage.gameObject.SetActive(false);
        yield return wait01;
        nextSFX.Play();
        UnauthorizedText.gameObject.SetActive(true);
        errUIimage.gameObject.SetActive(true);
        errUIimage.sprite = errUIimages[UnityEngine.Random.Range(0, errUIimages.Length)];
        yield return wait01;
        nextSFX.Play();
        UnauthorizedText.gameObject.SetActive(false);
        errUIimage.gameObject.SetActive(false);
        yield return wait01;
        nextSFX.Play();
        UnauthorizedText.gameObject.SetActive(true);
        errUIimage.gameObject.SetActive(true);
        errUIimage.sprite = errUIimages[UnityEngine.Random.Range(0, errUIimages.Length)];
        yield return wait01;
        nextSFX.Play();
        UnauthorizedText.gameObject.SetActive(false);
        errUIimage.gameObject.SetActive(false);
        yield return wait01;
        nextSFX.Play();
        UnauthorizedText.gameObject.SetActive(true);
        errUIimage.gameObject.SetActive(true);
        errUIimage.sprite = errUIimages[UnityEngine.Random.Range(0, errUIimages.Length)];
        yield return wait01;
        nextSFX.Play();
        UnauthorizedText.gameObject.SetActive(true);
        errUIimage.gameObject.SetActive(true);
        errUIimage.sprite = errUIimages[UnityEngine.Random.Range(0, errUIimages.Length)];
        yield return wait01;
        nextSFX.Play();
        UnauthorizedText.gameObject.SetActive(false);
        errUIimage.gameObject.SetActive(false);
        yield return wait01;
        nextSFX.Play();
        UnauthorizedText.gameObject.SetActive(true);
        errUIimage.gameObject.SetActive(true);
        errUIimage.sprite = errUIimages[UnityEngine.Random.Range(0, errUIimages.Length)];
        yield return wait01;
        nextSFX.Play();
        UnauthorizedText.gameObject.SetActive(false);
        errUIimage.gameObject.SetActive(false);
        yield return wait01;
        UnauthorizedText.gameObject.SetActive(false);
        errUIimage.gameObject.SetActive(false);
        // The black overlay goes up before the title text change and the native alert, so the end
        // of the sequence plays over a blank screen.
        blackUI.SetActive(true);
        UnauthorizedText.text = "Fated or Absolute";
        nextSFX.Play();
        yield return wait01;

        GameManager.Inst.dayText2.gameObject.SetActive(true);
        GameManager.Inst.dayText2.text = "Fated or Absolute";

        // Opens a native error dialog with the product name as its title.
        NativeWinAlert.Error("Welcome back to The ENDLESS BACKGATE.", Application.productName + ".exe");
        yield return delay;
        GameManager.Inst.fade.ShowOut();
        yield return delay2;

        // Same day rules as GoTitle, except that no story choice is added to the save here and the
        // upper limit is day < 7 rather than day < 8.
        if (day >= _EndingDay)
        {
            GameManager.endContent = true;
        }
        if (day <= _EndingDay - 1 && day < 7)
        {
            MainManuManager.Inst.statData.Save(MainManuManager.Inst.statData._CollectionItemIDs, day += 1,
                MainManuManager.Inst.statData._Difficulty,
                MainManuManager.Inst.statData._StoryChoice, MainManuManager.Inst.statData._Name);
        }

        GameManager.Inst.fade.fadeIn.SetActive(true);
        MainManuManager.Inst.GameRetry();
    }

    /// <summary>
    /// Boss-clear ending: it waits 4 real seconds, swaps the fade-out overlay for BossClearUI,
    /// shows it for 2 seconds, fades, and restarts after 4 more seconds.
    /// </summary>
    public IEnumerator BossClear()
    {

        yield return delay2;
        yield return delay2;
        GameManager.Inst.fade.fadeOut.SetActive(false);
        BossClearUI.SetActive(true);
        yield return delay2;
        GameManager.Inst.fade.ShowOut();
        yield return delay2;
        yield return delay2;
        MainManuManager.Inst.GameRetry();
    }

    /// <summary>
    /// Shared exit path: it starts the fade, waits 2 real seconds, turns on the fade-in overlay so
    /// the reload starts covered, then restarts through GameRetry.
    /// </summary>
    public IEnumerator FadeOut()
    {
        GameManager.Inst.fade.ShowOut();
        yield return delay2;
        GameManager.Inst.fade.fadeIn.SetActive(true);
        MainManuManager.Inst.GameRetry();
    }

    public void OnClick_Links(string link)
    {
        // 해당 url 로 이동
        Application.OpenURL(link);
    }

    
}

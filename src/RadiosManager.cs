/*
 * Runs one day's scripted dialogue. Each line is a localization key built as "S" + day + "-" +
 * count (or "S" + day + "-end1-" + count when end is set), shown in an animated dialog box. The
 * inline <chat N>, <expr N> and <effct N> tags in the resolved text then choose the speaker, the
 * expression and scene effects. Start sets countMax from the saved day. Update advances on a click
 * while story and nextReady are true, and calls EndText once count reaches countMax. SeeDialogue
 * increments count and starts AutoText, which parses the tags after a short wait. EventShow runs
 * cutscene hooks keyed on day and count, and with a=false marks the line ready. EndText starts
 * gameplay in the main game and otherwise runs GameTry.
 */
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class RadiosManager : MonoBehaviour {
    public static RadiosManager Inst { get; private set; }
    /// <summary>
    /// AutoText waits on this before reading _Text.text.text; as a scaled-time wait it does not
    /// elapse while Time.timeScale is 0.
    /// </summary>
    readonly WaitForSeconds wait005 = new(0.005f);
    readonly WaitForSecondsRealtime wait = new(1);
    /// <summary>
    /// EndTextShow waits delay then delay2, three realtime seconds in all; GameTry waits delay2
    /// alone.
    /// </summary>
    readonly WaitForSecondsRealtime delay = new(1);
    readonly WaitForSecondsRealtime delay2 = new(2);
    readonly WaitForSecondsRealtime delay05 = new(0.2f);

    /// <summary>
    /// Read from save data in Start; outside the main game, days 3 to 5 are remapped to 22 there.
    /// </summary>
    public int day;
    public bool story;
    /// <summary>
    /// Set by effect tag 8; when true, EndText hands off to GameOverManager.Day5Scene instead of
    /// starting play, and GameTry saves the story choice.
    /// </summary>
    public bool ending;
    /// <summary>
    /// Set only for day 6; it switches line and choice keys to the "-end1-" form, hides the skip
    /// button and disables the LeftShift skip.
    /// </summary>
    public bool end;
    /// <summary>
    /// False while a line is being shown, true after EventShow(false, false); Update uses it to
    /// choose between advancing and skipping the typewriter.
    /// </summary>
    public bool nextReady;
    bool eventShow;
    /// <summary>
    /// Ensures the tutorial HP bonus at count 10 is granted once.
    /// </summary>
    bool tutorialHP;

    /// <summary>
    /// count is the number of the next line, since SeeDialogue uses it and then increments it. With
    /// countMax 16 and count starting at 1, clicks show S1-1 to S1-15, and the click after S1-15
    /// calls EndText.
    /// </summary>
    public int count, countMax;
    /// <summary>
    /// Choice applies its count jumps only while this is set, then clears it.
    /// </summary>
    bool choiceMode;
    /// <summary>
    /// 1 for yes and -1 for no; GameTry adds it to the saved story choice total when ending is set.
    /// </summary>
    public int storyChoice;

    public GameObject Character_Morgana, _MorganaCassian;

    [Header("UI")]
    public Animator dialogBox;
    [SerializeField] GameObject bg;
    [SerializeField] LocalizedText _NameText;
    [SerializeField] LocalizedText _Text;
    Febucci.UI.TextAnimatorPlayer textAnimator;
    [SerializeField] FadeActivate fade;
    public GameObject skipBTN;
    [SerializeField] bool choice;
    /// <summary>
    /// Numbers the choice keys and rises twice per choice: once when EventShow shows the buttons
    /// and once in Choice. Starting at 1, the first pair uses Choice1-1 and Choice2-2, and the next
    /// uses Choice1-3 and Choice2-4.
    /// </summary>
    [SerializeField] int choiceID;
    [SerializeField] GameObject _ChoiceBTN; // 선택지 1, 2버튼
    [SerializeField] LocalizedText _ChoiceBTNText; // 선택지 1버튼 텍스트
    [SerializeField] LocalizedText _ChoiceBTNText2; // 선택지 2버튼 텍스트
    [SerializeField] LocalizedText _ChoiceBTNText3; // 선택지 3버튼 텍스트
    [SerializeField] GameObject nextReadyImage;
    [SerializeField] GameObject _ChoiceBTN3;

    [Header("컷씬")]
    [SerializeField] GameObject pastScene;
    [SerializeField] GameObject showGimic;
    [SerializeField] Animator showFirewall;
    [SerializeField] Image showStar;
    [SerializeField] Animator showEnding1;
    [SerializeField] GameObject showEnding2;

    [Header("사운드")]
    [SerializeField] AudioSource soundRenderer;
    [SerializeField] AudioClip glitch;
    [SerializeField] AudioSource nextSFX;

    [Header("캐릭터")]
    [SerializeField] Characters[] characters;

    void Awake() {
        Inst = this;
    }

    void Start() {
        nextReadyImage.SetActive(false);
        _ChoiceBTN.SetActive(choice = false);
        _ChoiceBTN3.SetActive(false);
        choiceID = 1;

        pastScene.SetActive(false);
        bg.SetActive(false);
        Character_Morgana.SetActive(false);

        // A day outside 0 to 6 matches no branch below and leaves countMax at 0.
        day = MainManuManager.Inst.statData._Day;

        if (day == 0) { // 튜토리얼 일때
            countMax = 18;
        } else if (day == 1) { // 첫날
            countMax = 16;
        } else if (day == 2) { // 둘째날
            countMax = 34;
        } else if (day == 3) {
            countMax = 18;
        } else if (day == 4) {
            countMax = 18;
        } else if (day == 5) {
            countMax = 19;
        } else if (day == 6) {
            end = true;
            countMax = 40;
        }

        count = 1;

        // Outside the main game, days 3 to 5 all play the 13-line day-22 script, and the first
        // line is shown at once; in the main game the box stays hidden until SeeDialogue is
        // called.
        if (!MainManuManager.Inst.mainGame) {
            if (day == 3) {
                day = 22; // 둘 중 아무거나 처리해도 상관 없음
                countMax = 13;
            }
            if (day == 4) {
                day = 22; // 둘 중 아무거나 처리해도 상관 없음
                countMax = 13;
            }
            if (day == 5) {
                day = 22; // 둘 중 아무거나 처리해도 상관 없음
                countMax = 13;
            }

            // The assignment sets enabled and passes the same value to SetActive, so the object
            // and the Animator are switched together.
            dialogBox.gameObject.SetActive(dialogBox.enabled = true);
            SeeDialogue();
        } else {
            dialogBox.gameObject.SetActive(dialogBox.enabled = false);
        }
        nextReady = false;
        showGimic.SetActive(false);
        showStar.gameObject.SetActive(false);
        // Fetched after the SeeDialogue call above; this is safe because AutoText only runs after
        // its wait, and Update runs after Start.
        textAnimator = _Text.GetComponent<Febucci.UI.TextAnimatorPlayer>();
    }

    void Update() {
        if (story) {
            // Time.timeScale != 0 keeps clicks and the skip key from acting while the game is
            // paused.
            if (Input.GetMouseButtonDown(0) && nextReady && Time.timeScale != 0) {
                if (count < countMax) {
                    SeeDialogue();
                } else if (count >= countMax) {
                    EndText();
                }
            }
            // LeftShift jumps straight to EndText, skipping the rest of the script; the day-6
            // ending script cannot be skipped this way.
            if (Input.GetKeyDown(KeyCode.LeftShift) && Time.timeScale != 0 && !end) {
                EndText();
            }
        }
        if (Input.GetMouseButtonDown(0) && !nextReady && Time.timeScale != 0 && !eventShow) {
            textAnimator.SkipTypewriter();
        }
        if (day == 0) {
            StoryTutorial();
        }
    }

    /// <summary>
    /// Runs every frame on day 0. When count is 7 (line S0-6 shown) and door 0 is closed, it pauses
    /// the story and spawns a single poster. It also stops random spawning and calls Door(true) on
    /// door 0.
    /// </summary>
    void StoryTutorial() {
        if (count == 7 && !LVManager.Inst.doorsPos[0].door.doorIsOpen) {
            story = false;
            Character_Morgana.transform.position = new Vector2(-8.39f, -1.8f);
            // The count check keeps a poster from spawning every frame while the player has not
            // yet acted.
            if (GameManager.Inst.posters.Count < 1) {
                PosterManager create = Instantiate(RouletteManager.Inst.items);
                create.transform.SetParent(LVManager.Inst.doorsPos[0].creationPos);
                create.transform.position = LVManager.Inst.doorsPos[0].creationPos.position;
                create.door = LVManager.Inst.doorsPos[0].door;
                LVManager.Inst.doorsPos[0].door.itemInDoor.Add(create);
                GameManager.Inst.posters.Add(create.gameObject);
            }
            LVManager.Inst.creation = RouletteManager.Inst.creation = false;
            // 아이템 생성 강제 설정.
            LVManager.Inst.doorsPos[0].door.Door(true);
            LVManager.Inst.doorsPos[0].door.noDoor = true;
            LVManager.Inst.doorsPos[0].door.doorNoOpen = false;
        }
        // Once door 0 is open and the player has at least one point, the story resumes.
        // SeeDialogue moves count to 8, so neither count-7 block runs again, and the door is
        // closed and locked.
        if (count == 7 && GameManager.Inst.point >= 1 && LVManager.Inst.doorsPos[0].door.doorIsOpen) {
            Character_Morgana.transform.position = new Vector2(0, -1.8f);

            LVManager.Inst.creation = RouletteManager.Inst.creation = false;
            story = true;
            SeeDialogue();
            LVManager.Inst.doorsPos[0].door.Door(false);
            LVManager.Inst.doorsPos[0].door.noDoor = LVManager.Inst.doorsPos[0].door.doorNoOpen = true;
        }

        // At count 10, once a point exists, HP is added once and the story resumes.
        if (count == 10 && GameManager.Inst.point >= 1 && !tutorialHP) {
            GameManager.Inst.PlusHP();
            story = tutorialHP = true;
        }
    }

    // 마지막 대사 표시
    public void SeeCustDialogue(string id, int id2) {
        // Shows a single line keyed id + "-" + id2, for example "sayStartUp-2", without a name,
        // skip button or line counting. EventShow(false, true) then starts EndTextShow, which
        // fires the "end" trigger three seconds later.
        dialogBox.gameObject.SetActive(dialogBox.enabled = true);
        dialogBox.Rebind();
        skipBTN.gameObject.SetActive(false);
        soundRenderer.Stop();
        _Text.key = id + "-" + id2;
        _Text.p = 0;
        _NameText.gameObject.SetActive(false);
        nextReady = false;
        EventShow(false, true);
    }
    // 대사 책갈피
    public void SeeDialogue() {
        // Shows line count and increments count. For example, day 2 with count 5 shows "S2-5" and
        // leaves count at 6.
        skipBTN.gameObject.SetActive(true);
        bg.SetActive(true);
        soundRenderer.Stop();
        dialogBox.gameObject.SetActive(dialogBox.enabled = true);
        dialogBox.Rebind();

        _NameText.gameObject.SetActive(true);

        if (end == false) {
            _Text.key = "S" + day + "-" + count++;
        } else {
            skipBTN.gameObject.SetActive(false);
            _Text.key = "S" + day + "-end1-" + count++;
        }
        _Text.p = 0;
        nextReady = false;

        // scroll이 애니메이션의 trigger와 같기 때문에
        // EventShow가 대사가 다 끝났을 때 실행되야해서
        StartCoroutine(AutoText());

        // Runs the cutscene hooks with a=true after count has already been incremented, so on day
        // 3 the hook for count 2 fires as S3-1 is shown.
        EventShow(true, false);
    }

    /// <summary>
    /// Clears the previous line's fades and cutscenes, then reads tags from the resolved text. id
    /// ends as the value of the last &lt;chat N&gt; tag that parses, or -1 when there is none; exp
    /// and eff work the same way.
    /// </summary>
    IEnumerator AutoText() { // 실제 스크립트가 진행되는 곳
        yield return wait005;
        int id = -1;
        string char_check = @"<chat(.*?)>";
        int exp = -1;
        string exp_check = @"<expr(.*?)>";
        int eff = -1;
        string eff_check = @"<effct(.*?)>";
        fade.fadeIn.SetActive(false);
        fade.fadeOut.SetActive(false);
        pastScene.SetActive(false);
        _NameText.gameObject.SetActive(true);
        Character_Morgana.SetActive(false);

        foreach (var id_c in Regex.Matches(_Text.text.text, char_check)) { // 캐릭터 설정
            if (int.TryParse(((Match)id_c).Groups[1].Value, out id)) {
                _NameText.key = "char-" + id;
            }
            // Morgana is shown when any speaker tag parsed to 1 or more.
            if (id >= 1) {
                Character_Morgana.SetActive(true);
            }
        }

        _NameText.p = 0;

        foreach (var chara in characters) {
            chara.character.gameObject.SetActive(false);
        }

        // The speaker is reset to white, shown and its bounce animation restarted. When expres is
        // set, the last <expr N> tag picks the sprite from characterExpres.
        if (id >= 0) {
            characters[id].character.color = new Color(1, 1, 1);
            characters[id].character.gameObject.SetActive(true);
            characters[id].characterAnim.Rebind(); // 튕기는 애니메이션 적용
            if (characters[id].expres) {
                foreach (var exp_c in Regex.Matches(_Text.text.text, exp_check)) { // 캐릭터 표정 설정
                    if (int.TryParse(((Match)exp_c).Groups[1].Value, out exp)) {
                        characters[id].character.sprite = characters[id].characterExpres[exp];
                    }
                }
            }
        }

        foreach (var eff_c in Regex.Matches(_Text.text.text, eff_check)) { // 효과 설정
            if (int.TryParse(((Match)eff_c).Groups[1].Value, out eff)) {
                // Effect 0 darkens the speaker and switches the name key to "char--1".
                if (eff == 0) {
                    characters[id].character.color = new Color(0, 0, 0);
                    _NameText.key = "char-" + -1;
                }
                if (eff == 1) {
                    fade.fadeIn.SetActive(true);
                }
                if (eff == 2) {
                    fade.fadeOut.SetActive(true);
                }
                if (eff == 3) {
                    GameOverManager.deathMessage = "??";
                    GameManager.Inst.DamageType(2);
                }
                if (eff == 4) {
                    pastScene.SetActive(true);
                }
                // Effect 5 sets up a two-button choice and stops click advancing until Choice
                // runs; the buttons appear when EventShow marks the line ready.
                if (eff == 5) { // 선택지 활성화
                    choice = true;
                    if (!end) {
                        _ChoiceBTNText.key = "S" + day + "-Choice1-" + choiceID;
                        _ChoiceBTNText2.key = "S" + day + "-Choice2-" + (choiceID + 1);
                    } else {
                        _ChoiceBTNText.key = "S" + day + "-end1-Choice1-" + choiceID;
                        _ChoiceBTNText2.key = "S" + day + "-end1-Choice2-" + (choiceID + 1);
                    }
                    _ChoiceBTNText.p = _ChoiceBTNText2.p = 0;
                    story = false;
                }
                // Effect 6 also enables the third button; its keys always use the non-end form.
                if (eff == 6) { // 세부 선택지 활성화
                    choice = true;
                    _ChoiceBTNText.key = "S" + day + "-Choice1-" + choiceID;
                    _ChoiceBTNText2.key = "S" + day + "-Choice2-" + (choiceID + 1);
                    _ChoiceBTNText3.key = "S" + day + "-Choice3-" + (choiceID + 2);
                    _ChoiceBTNText.p = _ChoiceBTNText2.p = _ChoiceBTNText3.p = 0;
                    _ChoiceBTN3.SetActive(true);
                    story = false;
                }
                // Effect 7 makes the next advance end the script.
                if (eff == 7) { // 스크립트 넘기기
                    count = countMax;
                }
                if (eff == 8) { // 스토리 모드 일 때, 엔딩 스토리 넘김
                    story = false;
                    ending = true;
                }
            }
        }

        // Tags are removed only after parsing, since each pattern strips every match from the
        // displayed text; then <name> is replaced with the saved player name.
        _Text.text.text = RemovePattern(char_check, _Text.text.text);
        _Text.text.text = RemovePattern(exp_check, _Text.text.text);
        _Text.text.text = RemovePattern(eff_check, _Text.text.text);

        // 이름 출력
        string value = _Text.text.text.Replace("<name>", MainManuManager.Inst.statData._Name);
        _Text.text.text = value;

        // The name plate is hidden for speaker 0 or when the line has no speaker tag.
        if (id <= 0) {
            _NameText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the buttons and, when choiceMode is set, jumps count. On day 1 or 2: yes (0) jumps to
    /// 14, no (1) jumps to 19 or 23 and sets storyChoice to -1, option 2 jumps the same way without
    /// touching storyChoice, and option 3 ends the script. SeeDialogue then shows the line at the
    /// new count, for example S1-14.
    /// </summary>
    public void Choice(int id) {
        _ChoiceBTN.SetActive(choice = false);
        if (choiceMode) {
            if (id == 0) {
                //yes
                storyChoice = 1;
                if (day == 1) {
                    count = 14;
                }
                if (day == 2) {
                    count = 14;
                }
            } else if (id == 1) {
                //no
                storyChoice = -1;
                if (day == 1) {
                    count = 19;
                }
                if (day == 2) {
                    count = 23;
                }
            } else if (id == 2) {
                //no1
                if (day == 1) {
                    count = 19;
                }
                if (day == 2) {
                    count = 23;
                }
            } else if (id == 3) { // 선택지 마지막에서 씬 넘김
                count = countMax;
            }
            choiceMode = false;
        }
        _ChoiceBTN3.SetActive(false);
        SeeDialogue();
        story = true;
        choiceID++;

        // Option 2 ends the dialogue right after showing its line.
        if (id == 2) { // 1일차 - 돌아가기
            EndText();
        }
    }

    /// <summary>
    /// The first argument is the regex pattern and the second the text; every match is removed.
    /// </summary>
    public static string RemovePattern(string output, string input) {
        string myOutput = output;
        return Regex.Replace(input, myOutput, string.Empty);
    }
    #region EndText
    public void EndText() {
        if (!ending) {
            story = false;
            bg.SetActive(false);
            showGimic.SetActive(false);
            showStar.gameObject.SetActive(false);
            showFirewall.gameObject.SetActive(false);
            Character_Morgana.SetActive(false);
            pastScene.SetActive(false);
            GameManager.Inst.bossUnit.StartBossCutScene();

            CameraManager.Inst.noCam = false;
            fade.fadeIn.SetActive(true);

            if (day <= 0) {
                EyeManager.Inst.guideT.SetActive(true);
                GameManager.Inst.tranningGuideT.SetActive(true);
            }
            if (day <= 1) {
                GameManager.Inst.scanner.guideT.SetActive(true);
            }

            if (MainManuManager.Inst.mainGame) {
                GameManager.startGame = true;
                // The nested assignment turns on spawning for both managers and passes true to
                // SetActive.
                GameManager.Inst.dayText2.gameObject.SetActive(RouletteManager.Inst.creation = LVManager.Inst.creation = true);
                ProposalManager.Inst.StartGameReward();
                GameManager.Inst.StartSec = Time.time;
                GameManager.Inst.PlusHP();
                foreach (var i in LVManager.Inst.doorsPos) {
                    i.door.noDoor = i.door.doorNoOpen = false;
                }
                fade.fadeIn.gameObject.SetActive(true);

                if (day >= 1) {
                    GameManager.Inst.scanner.SeeCustDialogue("sayStartUp", Random.Range(0, 3));
                }
            } else {
                StartCoroutine(GameTry());
            }
            // count is set to countMax so that any later advance goes straight back to EndText.
            count = countMax;
            dialogBox.gameObject.SetActive(dialogBox.enabled = false);
            foreach (var character in characters) {
                character.character.gameObject.SetActive(false);
            }
        } else { // 마지막 씬
            StartCoroutine(GameOverManager.Inst.Day5Scene());
        }
    }
    #endregion
    public void inTextEventShow() {
        EventShow(false, false);
    } // 대사 수동 넘김
    /// <summary>
    /// a is true when a line starts and false when it is ready to advance; notStory sends custom
    /// lines to EndTextShow. The a=false branch shows the next indicator, or the choice buttons
    /// when a choice is pending. The per-day hooks below fire only on the a=true call for a given
    /// count.
    /// </summary>
    void EventShow(bool a, bool notStory) { // 대사가 나왔을 때, '다음 출력 가능 유무'를 처리
        if (!notStory) {
            if (!a) {
                nextReadyImage.SetActive(true);

                dialogBox.SetTrigger("nextClick");
                nextReady = true;

                if (choice) { // 선택지 닷'!' 생성
                    choiceID++;
                    _ChoiceBTN.SetActive(true);
                    nextReadyImage.SetActive(false);
                }

                if (day == 1 && count == 8) {
                    GameManager.Inst.scanner.storyMove = true;
                }
            }
            if (day == 0 && count == 6) {
                nextReadyImage.SetActive(false);
            }

            if (day == 1) {
                // & evaluates both sides of the condition, but with bools it gives the same result
                // as &&.
                if (count == 14 & a) { // 캐릭터가 보임
                    _MorganaCassian.gameObject.SetActive(true);
                }
                if (count == 17 & a) { // 캐릭터가 사라짐
                    _MorganaCassian.gameObject.SetActive(false);
                }
            }

            if (day == 3) {
                if (count == 2 & a) {
                    showFirewall.gameObject.SetActive(true);
                }
                if (count == 10 & a) { // 방화벽이 사라지는 사운드 출력
                    nextSFX.Play();
                    showFirewall.SetBool("down", true);
                }
            }

            if (day == 4) {
                if (count == 2 & a) { // 딴짓 glitch 사운드 출력
                    soundRenderer.clip = glitch;
                    soundRenderer.Play();
                }
                if (count == 3 & a) { // 영화 glitch 사운드 출력
                    soundRenderer.clip = glitch;
                    soundRenderer.Play();
                }
            }

            if (day == 5) {
                if (count == 3 & a) { // goldStar 사운드 출력
                    soundRenderer.clip = glitch;
                    soundRenderer.Play();
                }
                if (count == 6 & a) { // goldStar 사운드 출력
                    showStar.gameObject.SetActive(true);
                    soundRenderer.clip = glitch;
                    soundRenderer.loop = true;
                    soundRenderer.Play();
                }
                if (count == 7 & a) {
                    GameManager.Inst.fade.fadeIn.SetActive(true);
                    showStar.gameObject.SetActive(false);
                    soundRenderer.loop = false;
                }
            }

            // Steps the day-6 ending animation through its "next" values 0 to 5 as lines advance.
            // At count 21 it unlocks the doors, starts the game and calls Door(true) on door 0.
            if (day == 6 && end) {
                if (count == 2 & a) {
                    showEnding2.SetActive(true);
                }

                if (count == 9 & a) {
                    showEnding1.gameObject.SetActive(true);
                }
                if (count == 10 & a) {
                    showEnding2.SetActive(false);
                    showEnding1.SetInteger("next", 0);
                }
                if (count == 11 & a) {
                    showEnding1.SetInteger("next", 1);
                }
                if (count == 12 & a) {
                    showEnding1.SetInteger("next", 2);
                }
                if (count == 13 & a) {
                    showEnding1.SetInteger("next", 3);
                }
                if (count == 15 & a) {
                    showEnding1.SetInteger("next", 4);
                }
                if (count == 20 & a) {
                    GameManager.Inst.scanner.gameObject.SetActive(false);
                    showEnding1.SetInteger("next", 5);
                }
                if (count == 21 & a) {
                    foreach (var i in LVManager.Inst.doorsPos) {
                        i.door.doorNoOpen = i.door.noDoor = false;
                    }
                    GameManager.startGame = true;
                    LVManager.Inst.doorsPos[0].door.Door(true);
                }
            }

            // On day 6, once effect 8 has set ending, EndText runs on either call, which starts
            // Day5Scene.
            if (day == 6 && ending) {
                skipBTN.SetActive(false);
                EndText();
            }
        } else {
            StartCoroutine(EndTextShow());
        }
    }

    /// <summary>
    /// Realtime waits, so the trigger fires even while the game is paused.
    /// </summary>
    public IEnumerator EndTextShow() {
        yield return delay;
        yield return delay2;
        dialogBox.SetTrigger("end");
    }

    /// <summary>
    /// Fades out and waits two realtime seconds. When ending is set, it adds storyChoice into the
    /// saved total before saving, for example stored 1 with storyChoice -1 saves 0. It then
    /// restarts through GameRetry.
    /// </summary>
    public IEnumerator GameTry() {
        fade.ShowOut();
        yield return delay2;
        if(ending) { // 엔딩 선택지를 저장
            MainManuManager.Inst.statData.Save(MainManuManager.Inst.statData._CollectionItemIDs, 7, MainManuManager.Inst.statData._Difficulty, MainManuManager.Inst.statData._StoryChoice += storyChoice, MainManuManager.Inst.statData._Name);
        }
        MainManuManager.Inst.GameRetry();
    }
}

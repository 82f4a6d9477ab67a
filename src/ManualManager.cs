/*
 * Runs the in-game manual panel. It shows one page and its tab button at a time, unlocks log
 * entries by the saved day count, and expands collection items on request. Start resets the panel
 * to the first page and picks each entry's localization key. Update maps keys to pages while the
 * panel is visible, and AllTab opens the panel with time paused or closes it with time restored.
 * After an open, FixedUpdate counts down the shared timer, which AllTab resets to 0.5, then
 * disables the Animator and hides the panel if its NoShow flag is set.
 */
using System;
using Steamworks;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class ManualManager : MonoBehaviour
{
    public ScrollRect scroll;
    public GameObject[] manuals;
    public RectTransform manualHilight;
    public LocalizedText[] _ManualLogTexts;
    /// <summary>
    /// Holds the save's day count; Start reads it inside the entry loop.
    /// </summary>
    int day;
    public CollectionItem[] _CollectionItem;

    public RectTransform rectTransform;
    [SerializeField] private Animator anim;
    /// <summary>
    /// Seconds left before FixedUpdate stops the Animator.
    /// </summary>
    private float timer;

    public GameObject[] manualBTN;
    public GameObject easterEgg;


    // Start is called before the first frame update
    void Start()
    {
        timer = 0.5f;
        manualHilight.gameObject.SetActive(false);
        SetCollection();
        foreach (GameObject obj in manuals)
        {
            obj.SetActive(false);
        }
        // manualBTN is indexed in step with manuals, so both arrays need an element for every page
        // index used.
        for(int i = manualBTN.Length-1;i >= 0; i--){
            manualBTN[i].SetActive(false);
        }
        manuals[0].SetActive(true);
        manualBTN[0].SetActive(true);
        scroll.content.localPosition = new Vector3(scroll.content.localPosition.x, 0 ,scroll.content.localPosition.z);
        foreach (LocalizedText text in _ManualLogTexts){
            string gameObjectName = text.gameObject.name;
            day = MainManuManager.Inst.statData._Day;
            // This is the default key, so any entry that matches no clause below shows the
            // access-denied text.
            text.key = "ManualAccessDenied";
            // Clauses are cumulative because each one tests day >= n. With day 2, "E4" passes the
            // second clause (4 <= 4) and "E5" passes the third, while "D3" stays locked until day
            // 3. Any name starting with "E" must be followed by an integer, or int.Parse throws.
            if(day >= 0 && ((gameObjectName.StartsWith("E") && int.Parse(gameObjectName.Substring(1)) <= 2)||gameObjectName == "D1"||gameObjectName == "I1") ||
               (day >= 1 && gameObjectName.StartsWith("E") && int.Parse(gameObjectName.Substring(1)) <= 4)||
               (day >= 2 && (gameObjectName == "D2"||gameObjectName == "E5"||gameObjectName == "I2")) ||
               (day >= 3 && (gameObjectName == "E6"||gameObjectName == "D3"||gameObjectName == "D4"||gameObjectName == "I3"||gameObjectName == "I4")) ||
               (day >= 4 && (gameObjectName == "E7"||gameObjectName == "D5"||gameObjectName == "D6"||gameObjectName == "I5"||gameObjectName == "I6")) ||
               (day >= 5 && (gameObjectName == "E8"||gameObjectName == "D7"||gameObjectName == "D8"||gameObjectName == "I7"||gameObjectName == "I8")))
            {
                // For example, "E5" gets the key "Manual-E5", which ManualHilight later matches
                // against.
                text.key = "Manual-" + gameObjectName;
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape) && rectTransform.gameObject.activeSelf){
            rectTransform.gameObject.SetActive(false);
        }
        if(Input.GetKeyDown(KeyCode.E) && rectTransform.gameObject.activeSelf)
        {
            WhatPage(0);
        }
        if(Input.GetKeyDown(KeyCode.D) && rectTransform.gameObject.activeSelf)
        {
            WhatPage(1);
        }
        if(Input.GetKeyDown(KeyCode.I) && rectTransform.gameObject.activeSelf)
        {
            WhatPage(2);
        }
        if(Input.GetKeyDown(KeyCode.U) && rectTransform.gameObject.activeSelf)
        {
            WhatPage(3);
        }
        if(Input.GetKeyDown(KeyCode.S) && rectTransform.gameObject.activeSelf)
        {
            // S opens page index 5, skipping 4, so manuals and manualBTN need at least six
            // elements.
            WhatPage(5);
        }
        if(Input.GetKeyDown(KeyCode.X) && rectTransform.gameObject.activeSelf)
        {
            AllTab();
        }
    }
    void FixedUpdate()
    {
        if(anim.enabled)
        {
            timer -= 1 * Time.deltaTime;
            if(timer <= 0.0f)
            {
                // A NoShow animation hides the panel once the half-second has run out.
                if(anim.GetBool("NoShow"))
                {
                    rectTransform.gameObject.SetActive(false);
                }
                anim.enabled = false;
                timer = 0.5f;
            }
        }
    }

    public void SetCollection()
    {
        for(int i=0;i<_CollectionItem.Length;i++){
            if(_CollectionItem.Length > i)
            {
                _CollectionItem[i]._CollectionTitle.SetActive(true);
                _CollectionItem[i]._CollectionItem.SetActive(false);
                // Collapsed items show the "LearnMore" label, matching the hidden item set on the
                // line before.
                _CollectionItem[i]._CollectionLearnMore.key = "LearnMore";
                _CollectionItem[i]._CollectionLearnMore.p = 0;
            }
        }
    }
    public void ShowCollection(int i)
    {
        // This toggles the item, and the label below follows the new state.
        _CollectionItem[i]._CollectionItem.SetActive(!_CollectionItem[i]._CollectionItem.activeSelf);
        if(!_CollectionItem[i]._CollectionItem.activeSelf)
        {
            _CollectionItem[i]._CollectionLearnMore.key = "LearnMore";
        }
        else if(_CollectionItem[i]._CollectionItem.activeSelf)
        {
            _CollectionItem[i]._CollectionLearnMore.key = "LearnClose";
        }
        _CollectionItem[i]._CollectionLearnMore.p = 0;
    }
    public void WhatPage(int i)
    {
        // Index 9 turns on the first four pages on top of whatever is visible, leaving the buttons
        // as they are. Any other index hides every page and button, then shows only the chosen
        // pair.
        if(i != 9)
        {
            foreach (GameObject obj in manuals)
            {
                obj.SetActive(false);
            }
            for(int j = manualBTN.Length-1;j >= 0; j--){
                manualBTN[j].SetActive(false);
            }
            manuals[i].SetActive(true);
            manualBTN[i].SetActive(true);

        }
        else if(i == 9)
        {
            manuals[0].SetActive(true);
            manuals[1].SetActive(true);
            manuals[2].SetActive(true);
            manuals[3].SetActive(true);
        }
        // Every page change scrolls the content back to the top.
        scroll.content.localPosition = new Vector3(scroll.content.localPosition.x, 0, scroll.content.localPosition.z);
    }
    public void ManualHilight(string id)
    {
        manualHilight.gameObject.SetActive(true);
        // "??" hides the highlight. The loop still runs, but it only reparents the highlight.
        if(id == "??")
        {
            manualHilight.gameObject.SetActive(false);
        }
        foreach (LocalizedText text in _ManualLogTexts)
        {
            // Locked entries share one key, so an id usually matches a single unlocked entry. If
            // several match, the last one in the array keeps the highlight.
            if(text.key == id)
            {
                // Reparent with worldPositionStays false so the highlight takes the entry's local
                // layout; scale is then forced back to 1 and its offsets zeroed to fit the entry.
                manualHilight.SetParent(text.transform, false);
                RectTransform temp = manualHilight.gameObject.GetComponent<RectTransform>();
                manualHilight.transform.localScale = new Vector3(1,1,1);
                temp.offsetMin = Vector2.zero;
                temp.offsetMax = Vector2.zero;
            }
        }
    }

    public void AllTab()
    {
        // Opening resets the collection, the pages and the scroll, then starts the animation with
        // a fresh timer.
        if(!rectTransform.gameObject.activeSelf)
        {
            SetCollection();
            foreach (GameObject obj in manuals)
            {
                obj.SetActive(false);
            }
            for(int i = manualBTN.Length-1;i >= 0; i--){
                manualBTN[i].SetActive(false);
            }
            manuals[0].SetActive(true);
            manualBTN[0].SetActive(true);
            scroll.content.localPosition = new Vector3(scroll.content.localPosition.x, 0 ,scroll.content.localPosition.z);
            rectTransform.transform.SetSiblingIndex(10);//canvas 우선순위 제일 높음.
            rectTransform.anchoredPosition = new Vector2(0, 0);
            rectTransform.gameObject.SetActive(true);
            timer = 0.5f;
            anim.enabled = true;
            anim.SetBool("NoShow", false);
            // Setting the time scale to zero pauses scaled game time while the manual is open, and
            // the close branch sets it back to 1.
            Time.timeScale = 0;
        }
        else if(rectTransform.gameObject.activeSelf)
        {
            Time.timeScale = 1;
            rectTransform.gameObject.SetActive(false);
        }
    }
}

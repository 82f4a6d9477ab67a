/*
 * Runs a three-round card request sequence for an event unit and scores how many requests the
 * player missed. ShowBack runs once the shared EventUnitManager is ready. It shuffles the costs 1
 * to 3 onto the three cards, picks a pause range from game progress and starts the ATKwait
 * coroutine. Each round lights the getCard marker on the card with the requested cost and gives
 * the player one SelectCard click. A marker still lit at the check counts as a warning. Decision
 * then applies rewards or damage from warningCount, and ShowOX shows one of two result indicators.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

//해당 스크립트가 작동되는 유닛은 카드몬 요청사항 카드 소환
public class PlayingCardManManager : MonoBehaviour
{
    [SerializeField] 
    private EventUnitManager eventUnit;

    public PlayingCard[] playingCards;
    
    /// <summary>
    /// Misses in the current sequence, from 0 to 3; each round adds at most one, since only one
    /// card holds each cost.
    /// </summary>
    public int warningCount;
    public GameObject[] oXText, CardXText;
    public TMP_Text OXText;
    /// <summary>
    /// Set by the first SelectCard of a round and cleared when the round resets, so only one click
    /// counts per round.
    /// </summary>
    public bool setCard;

    /// <summary>
    /// Bounds of the random pause between rounds; ShowBack always replaces the values set in Start
    /// before the coroutine reads them.
    /// </summary>
    public float ranMin, ranMax;
    /// <summary>
    /// Cached waits of 0.1 and 1 second, reused by every round.
    /// </summary>
    WaitForSeconds wait01 = new WaitForSeconds(0.1f), wait05 = new WaitForSeconds(1f);

    private void Start()
    {
        warningCount = 0;
        oXText[0].SetActive(false);
        oXText[1].SetActive(false);
        ranMin = 2f;
        ranMax = 4f;
        OXText.text = "";

        setCard = false;
    }

    //카드 뒤집은 후 카드몬 요청사항 카드 소환해주는 함수
    public void ShowBack()
    {
        // Acts only once per appearance: ready is cleared at the end, so repeated calls do nothing
        // until EventUnitManager.ShowReady sets it again.
        if (eventUnit.ready)
        {
            eventUnit.unitAnim.SetBool("CardOpen", true);
            //카드 코스트(가격, 좌측부터 1,2,3순) 결정
            SetCardCost();
            // Markers left from a previous sequence are hidden so no card starts out looking
            // requested.
            playingCards[0].getCard.SetActive(false);
            playingCards[1].getCard.SetActive(false);
            playingCards[2].getCard.SetActive(false);

            //진행도에 따른 카드 보상 딜레이 변경(초반 느리고 후반 빠르게)
            if (GameManager.Inst.point < GameManager.Inst.pointMax * 0.5f)
            {
                // Example with pointMax 10: below 5 points the pause is 2 to 2.5 seconds, 5 to 7
                // points gives 1.8 to 2, and 8 or more gives 1.5 to 1.8.
                ranMin = 2f;
                ranMax = 2.5f;
            }
            else if (GameManager.Inst.point >= GameManager.Inst.pointMax * 0.5f &&
                     GameManager.Inst.point < GameManager.Inst.pointMax - 2)
            {
                ranMin = 1.8f;
                ranMax = 2f;
            }
            else if (GameManager.Inst.point >= GameManager.Inst.pointMax - 2)
            {
                ranMin = 1.5f;
                ranMax = 1.8f;
            }



            // warningCount is zeroed after the coroutine starts, but the coroutine's first yield
            // comes before any miss is counted, so the reset still precedes every increment.
            StartCoroutine(ATKwait());
            //패널티 갯수 확인
            warningCount = 0;
            //재등장하여 버튼에 의호 호출 전까지 대기
            eventUnit.ready = false;
        }
    }

    //카드 코스트(가격, 좌측부터 1,2,3순) 결정
    private void SetCardCost()
    {
        List<int> values = new List<int>();
        values.Add(1);
        values.Add(2);
        values.Add(3);

        //카드 섞기
        for (int i = 0; i < values.Count; i++)
        {
            // Fisher–Yates shuffle: integer Random.Range excludes its upper bound, so rand lies in
            // i to Count-1; at i = 0 any of the three values can move to the first card.
            int rand = UnityEngine.Random.Range(i, values.Count);
            int temp = values[i];
            values[i] = values[rand];
            values[rand] = temp;
        }

        for (int i = 0; i < 3; i++)
        {
            // Each card ends with a distinct cost, so every cost from 1 to 3 sits on exactly one
            // card.
            playingCards[i].cardCost = values[i];
        }
    }

    //요청 사항 변동 -> 안내 -> 판단
    IEnumerator ATKwait()
    {
        OXText.text = "";
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1f));

        //코그 1 확인
        for (int i = 0; i < 3; i++)
        {
            if (playingCards[i].cardCost == 1)
            {
                playingCards[i].getCard.SetActive(true);
            }
        }

        //플레이어 선택 대기
        if (!setCard)
        {
            // If the player already clicked during the pause before the marker appeared, the
            // one-second window is skipped and the check runs at once.
            yield return wait05;
        }

        //플레이어가 코그 1 카드를 미신청
        for (int i = 0; i < 3; i++)
        {
            // A marker still active means the player clicked no card or a different one; either
            // way one warning is counted and the card is hidden until the round resets.
            if (playingCards[i].cardCost == 1 && playingCards[i].getCard.activeSelf)
            {
                // The first round assigns rather than appends, clearing earlier marks; later
                // rounds append, so a sequence reads like O X O.
                OXText.text = "<color=red>X</color>";
                warningCount++;
                playingCards[i].card.SetActive(false);
                playingCards[i].getCard.SetActive(false);
            }
            else if (playingCards[i].cardCost == 1 && !playingCards[i].getCard.activeSelf)
            {
                OXText.text = "<color=#00FF00>O</color>";
            }
        }
        //카드 재등장, 다음 요청어속 대기
        setCard = false;
        // Cards and X labels are restored and costs reshuffled after 0.1 seconds, so the next
        // request can land on a different card.
        eventUnit.unitAnim.SetTrigger("Shuffle");
        playingCards[0].card.SetActive(true);
        playingCards[1].card.SetActive(true);
        playingCards[2].card.SetActive(true);
        CardXText[0].SetActive(false);
        CardXText[1].SetActive(false);
        CardXText[2].SetActive(false);
        yield return wait01;
        SetCardCost();
        //대기 시간 길게 주어 심리압박 생성
        yield return new WaitForSeconds(UnityEngine.Random.Range(ranMin, ranMax));

        //코그 2 확인
        for (int i = 0; i < 3; i++)
        {
            if (playingCards[i].cardCost == 2)
            {
                playingCards[i].getCard.SetActive(true);
            }
        }

        //플레이어 선택 대기
        if (!setCard)
        {
            yield return wait05;
        }

        //플레이어가 코그 2 카드를 미신청
        for (int i = 0; i < 3; i++)
        {
            // Same check as the first round, but the mark is appended to the result text.
            if (playingCards[i].cardCost == 2 && playingCards[i].getCard.activeSelf)
            {
                OXText.text += "<color=red>X</color>";
                warningCount++;
                playingCards[i].card.SetActive(false);
                playingCards[i].getCard.SetActive(false);
            }
            else if (playingCards[i].cardCost == 2 && !playingCards[i].getCard.activeSelf)
            {
                OXText.text += "<color=#00FF00>O</color>";
            }
        }
        //카드 재등장, 다음 요청어속 대기
        setCard = false;
        eventUnit.unitAnim.SetTrigger("Shuffle");
        playingCards[0].card.SetActive(true);
        playingCards[1].card.SetActive(true);
        playingCards[2].card.SetActive(true);
        CardXText[0].SetActive(false);
        CardXText[1].SetActive(false);
        CardXText[2].SetActive(false);
        yield return wait01;
        SetCardCost();
        //대기 시간 길게 주어 심리압박 생성
        yield return new WaitForSeconds(UnityEngine.Random.Range(ranMin, ranMax));

        //코그 3 확인
        for (int i = 0; i < 3; i++)
        {
            if (playingCards[i].cardCost == 3)
            {
                playingCards[i].getCard.SetActive(true);
            }
        }

        //플레이어 선택 대기
        if (!setCard)
        {
            yield return wait05;
        }

        //플레이어가 코그 3 카드를 미신청
        for (int i = 0; i < 3; i++)
        {
            if (playingCards[i].cardCost == 3 && playingCards[i].getCard.activeSelf)
            {
                OXText.text += "<color=red>X</color>";
                warningCount++;
                playingCards[i].card.SetActive(false);
                playingCards[i].getCard.SetActive(false);
            }
            else if (playingCards[i].cardCost == 3 && !playingCards[i].getCard.activeSelf)
            {
                OXText.text += "<color=#00FF00>O</color>";
            }
        }
        //요청 완료, 카드 재등장
        setCard = false;
        playingCards[0].card.SetActive(true);
        playingCards[1].card.SetActive(true);
        playingCards[2].card.SetActive(true);
        CardXText[0].SetActive(false);
        CardXText[1].SetActive(false);
        CardXText[2].SetActive(false);
        // The last round does not reshuffle; clearing CardOpen undoes the animator flag set in
        // ShowBack.
        eventUnit.unitAnim.SetBool("CardOpen", false);
    }

    //패널티 갯수에 따른 결과 처리
    public void Decision()
    {
        oXText[0].SetActive(false);
        oXText[1].SetActive(false);

        //패널티 3개 이상인 경우
        if (warningCount >= 3)
        {
            // Three misses cost a point and deal damage; deathMessage holds the event key only
            // across the DamageType(2) call and is then replaced.
            GameManager.Inst.point -= 1;
            GameOverManager.deathMessage = "eventATKLog";
            GameManager.Inst.DamageType(2);
            GameOverManager.deathMessage = "??";
        }
        //패널티 2개인 경우
        else if (warningCount == 2)
        {
            // Two misses bring no reward beyond the PlusHP call.
            GameManager.Inst.PlusHP();
        }
        //패널티 1개인 경우
        else if (warningCount == 1)
        {
            // One miss earns 1 point and 5 coins, half the coins of a clean run.
            RouletteManager.Inst.poster.Play();
            GameManager.Inst.point += 1;
            GameManager.Inst.coin += 5;
            GameManager.Inst.PlusHP();
        }
        //모든 요청사항 완수한 경우
        else if (warningCount <= 0 )
        {
            RouletteManager.Inst.poster.Play();
            // A clean run also restores 1 HP, but only while HP is below 3.
            if (GameManager.Inst.HP < 3)
            {
                GameManager.Inst.HP += 1;
                GameManager.Inst.RecoveryType();
            }
            GameManager.Inst.point += 1;
            GameManager.Inst.coin += 10;
            GameManager.Inst.PlusHP();
        }
    }

    //패널티 갯수 확인
    public void ShowOX()
    {
        // 2 or more misses show oXText[1]; 0 or 1 miss shows oXText[0].
        OXText.text = "";
        //3개 이상
        if (warningCount >= 3)
        {
            oXText[1].SetActive(true);
        }
        //2개
        else if (warningCount == 2)
        {
            oXText[1].SetActive(true);
        }
        //1개
        else if (warningCount == 1)
        {
            oXText[0].SetActive(true);
        }
        //0개
        else if (warningCount <= 0 )
        {
            oXText[0].SetActive(true);
        }
    }

    //선택한 카드에 따른 카드 보유 여부 판단
    public void SelectCard(int i)
    {
        // Only the first click per round counts; setCard stays true until the coroutine's round
        // check clears it.
        if (!setCard)
        {
            //카드를 보유하는 경우 설정
            if (playingCards[i].getCard.activeSelf)
            {
                // Clicking the requested card hides its marker, which the round check reads as a
                // success.
                playingCards[i].getCard.SetActive(false);
            }
            //미 보유하는 경우 설정
            else if (!playingCards[i].getCard.activeSelf)
            {
                // Clicking any other card shows its X label, while the requested card's marker
                // stays lit and is counted as a miss.
                CardXText[i].SetActive(true);
            }
            setCard = true;
        }
    }
}

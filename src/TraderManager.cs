/*
 * Runs a shop event that sells fixed services and four rolled items for coins from GameManager.
 * Each time the unit appears with ready false, Update rerolls the stock, resets the reroll price
 * to 0 and tops up low coin balances. It then sets ready, so this happens once per visit. Buy
 * handles the fixed menu by index, and itemBuy sells a rolled item at the price in cost[2]. Both
 * charge through Cost, which also hides the item-remove buttons. ReRollBuy raises its own price
 * after each paid use.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

//해당 스크립트가 작동되는 유닛은 힙스터 카드 소환
public class TraderManager : MonoBehaviour
{
    [SerializeField] 
    private EventUnitManager eventUnit;

    //판매되는 물품 가격 및 개수
    public int[] cost;
    /// <summary>
    /// Last coin value shown; Update rewrites coinText only when GameManager.Inst.coin differs from
    /// it.
    /// </summary>
    public int curCoin;
    public TMP_Text coinText;
    
    //판매되는 물품이 아이템인 경우 
    public int[] itemID;
    public Image[] itemIcon;
    /// <summary>
    /// Per-slot sold markers for the rolled items, turned on when a slot sells and hidden again by
    /// ReRoll.
    /// </summary>
    public GameObject[] buyItem;
    
    //리롤 비용 및 비용 텍스트
    public int reRollCost;
    public TMP_Text reRollCostText;
    
    private void Start()
    {
        //초기 코인
        coinText.text = "$" + (curCoin = GameManager.Inst.coin);
        //판매되는 상품 초기화
        ReRoll();
        //초기 리롤 비용 표시
        reRollCostText.text = "ReRoll (<color=#FFFF00>-" + (reRollCost = 0) + "$</color>)";
    }

    private void Update()
    {
        // Runs once per appearance, since ready is set true at the end of the block.
        if (eventUnit.unitAnim.gameObject.activeSelf && !eventUnit.ready)
        {
            reRollCostText.text = "ReRoll (<color=#FFFF00>-" + (reRollCost = 0) + "$</color>)";
            ReRoll();
            //코인이 4 이하인 경우 코인 지급
            if(GameManager.Inst.coin <= 4)
            {
                // A balance of 4 or less, such as 3, is raised by 5, giving 8, on arrival.
                GameManager.Inst.coin += 5;
                RouletteManager.Inst.coinSFX.Play();
                GameManager.Inst.PlusHP();
            }
            eventUnit.ready = true;
        }
        if (eventUnit.unitAnim.gameObject.activeSelf && curCoin != GameManager.Inst.coin)
        {
            coinText.text = "$" + (curCoin = GameManager.Inst.coin);
        }
    }
    //0번 체력 회복, 1번 7번 아이템 지급, 2번 랜덤 아이템(0~6번) 지급, 3번과 4번은 아이템 제거 버튼 표시
    public void Buy(int coinCost)
    {
        //코인이 충분한 경우
        if (cost[coinCost] <= GameManager.Inst.coin)
        {
            //체력 상승
            if (coinCost == 0)
            {
                // Healing is charged only when HP is below HPMax; at full HP nothing is spent.
                if (GameManager.Inst.HP < GameManager.Inst.HPMax)
                {
                    GameManager.Inst.HP += 1;
                    GameManager.Inst.RecoveryType();
                    Cost(coinCost);
                }
            }
            //7번 아이템 지급
            else if (coinCost == 1)
            {
                // Item 7 goes to item box 0, then box 1, then the scanner's slots, where -1 means
                // empty; coins are taken only when a place is found.
                if (!ItemManager.Inst.ItemsID[0].itemBox.activeSelf)
                {
                    ItemManager.Inst.SetCustomItem(0, 7);
                    Cost(coinCost);
                }
                else if (!ItemManager.Inst.ItemsID[1].itemBox.activeSelf)
                {
                    ItemManager.Inst.SetCustomItem(1, 7);
                    Cost(coinCost);
                }
                else if (ItemManager.Inst.ItemsID[0].itemBox.activeSelf && ItemManager.Inst.ItemsID[1].itemBox.activeSelf && 
                GameManager.Inst.scanner.gameObject.activeSelf)
                {
                    if (GameManager.Inst.scanner.setItemSlot == -1)
                    {
                        GameManager.Inst.scanner.setItemSlot = 7;
                        ItemManager.Inst._ItemSlot.sprite = ItemManager.Inst.ItemIcons[7];
                        ItemManager.Inst._ItemSlot.gameObject.SetActive(true);
                        buyItem[coinCost].SetActive(true);
                        Cost(coinCost);
                    }
                    else if (GameManager.Inst.scanner.setItemSlot2 == -1)
                    {
                        GameManager.Inst.scanner.setItemSlot2 = 7;
                        ItemManager.Inst._ItemSlot2.sprite = ItemManager.Inst.ItemIcons[7];
                        ItemManager.Inst._ItemSlot2.gameObject.SetActive(true);
                        buyItem[coinCost].SetActive(true);
                        Cost(coinCost);
                    }
                }
            }
            //랜덤 아이템(0~6번) 지급
            else if (coinCost == 2)
            {
                // With no scanner fallback here, a random item from 0 to 6 is given only if a box
                // is free; otherwise nothing is charged.
                if (!ItemManager.Inst.ItemsID[0].itemBox.activeSelf)
                {
                    ItemManager.Inst.SetCustomItem(0, Random.Range(0, 7));
                    Cost(coinCost);
                }
                else if (!ItemManager.Inst.ItemsID[1].itemBox.activeSelf)
                {
                    ItemManager.Inst.SetCustomItem(1, Random.Range(0, 7));
                    Cost(coinCost);
                }
            }
            //0,1번 아이템 제거 버튼 토글
            else if (coinCost == 3)
            {
                // Toggles the remove buttons for boxes 0 and 1 without charging, and hides the
                // other pair.
                ItemManager.Inst.ItemRemoveBTN[0].SetActive(!ItemManager.Inst.ItemRemoveBTN[0].activeSelf);
                ItemManager.Inst.ItemRemoveBTN[1].SetActive(!ItemManager.Inst.ItemRemoveBTN[1].activeSelf);
                ItemManager.Inst.ItemRemoveBTN[2].SetActive(false);
                ItemManager.Inst.ItemRemoveBTN[3].SetActive(false);
            }
            //코인이 3 이상이면 2,3번 아이템 제거 버튼 토글
            else if (coinCost == 4)
            {
                // Besides the cost check above, this index also needs at least 3 coins to show the
                // second pair of remove buttons.
                if (3 <= GameManager.Inst.coin)
                {
                    ItemManager.Inst.ItemRemoveBTN[0].SetActive(false);
                    ItemManager.Inst.ItemRemoveBTN[1].SetActive(false);
                    ItemManager.Inst.ItemRemoveBTN[2].SetActive(!ItemManager.Inst.ItemRemoveBTN[2].activeSelf);
                    ItemManager.Inst.ItemRemoveBTN[3].SetActive(!ItemManager.Inst.ItemRemoveBTN[3].activeSelf);
                }
                else
                {
                    ItemManager.Inst.ItemRemoveBTN[0].SetActive(false);
                    ItemManager.Inst.ItemRemoveBTN[1].SetActive(false);
                    ItemManager.Inst.ItemRemoveBTN[2].SetActive(false);
                    ItemManager.Inst.ItemRemoveBTN[3].SetActive(false);
                    GameManager.Inst.PlusHP();
                }
            }
        }
        //코인 부족한 경우
        else
        {
            // Any unaffordable purchase hides all four remove buttons.
            ItemManager.Inst.ItemRemoveBTN[0].SetActive(false);
            ItemManager.Inst.ItemRemoveBTN[1].SetActive(false);
            ItemManager.Inst.ItemRemoveBTN[2].SetActive(false);
            ItemManager.Inst.ItemRemoveBTN[3].SetActive(false);
            GameManager.Inst.PlusHP();
        }
    }
    
    //구매 품목에 따른 장비 장착
    public void itemBuy(int coinCost)
    {
        //코그가 아이템 제공
        if (cost[2] <= GameManager.Inst.coin )
        {
            // Every rolled item is priced at cost[2] and charged through Cost(2); coinCost only
            // chooses the itemID and buyItem slot.
            if (!ItemManager.Inst.ItemsID[0].itemBox.activeSelf)
            {
                ItemManager.Inst.SetCustomItem(0, itemID[coinCost]);
                buyItem[coinCost].SetActive(true);
                Cost(2);
            }
            else if (!ItemManager.Inst.ItemsID[1].itemBox.activeSelf)
            {
                ItemManager.Inst.SetCustomItem(1, itemID[coinCost]);
                buyItem[coinCost].SetActive(true);
                Cost(2);
            }
            else if (ItemManager.Inst.ItemsID[0].itemBox.activeSelf && ItemManager.Inst.ItemsID[1].itemBox.activeSelf && 
            GameManager.Inst.scanner.gameObject.activeSelf && GameManager.Inst.scanner.gameObject.activeSelf)
            {
                if (GameManager.Inst.scanner.setItemSlot == -1)
                {
                    GameManager.Inst.scanner.setItemSlot = itemID[coinCost];
                    ItemManager.Inst._ItemSlot.sprite = ItemManager.Inst.ItemIcons[itemID[coinCost]];
                    ItemManager.Inst._ItemSlot.gameObject.SetActive(true);
                    buyItem[coinCost].SetActive(true);
                    Cost(2);
                }
                else if (GameManager.Inst.scanner.setItemSlot2 == -1)
                {
                    GameManager.Inst.scanner.setItemSlot2 = itemID[coinCost];
                    ItemManager.Inst._ItemSlot2.sprite = ItemManager.Inst.ItemIcons[itemID[coinCost]];
                    ItemManager.Inst._ItemSlot2.gameObject.SetActive(true);
                    buyItem[coinCost].SetActive(true);
                    Cost(2);
                }
            }
        }
        //구매 불가능(코인 보유량 부족)
        else
        {
            GameManager.Inst.PlusHP();
        }
    }
    
    //품목 전체 구매 여부
    private bool AreAllItemsActive(GameObject[] buyItem)
    {
        // Returns false at the first inactive marker, and true when every marker is active or the
        // array is empty.
        foreach (GameObject item in buyItem)
        {
            if (!item.activeSelf)
            {
                return false; // 하나라도 비활성화면 false
            }
        }
        return true; // 모두 활성화된 경우 true 반환
    }
    
    //판매 품목 재정비 후 비용 증가
    public void ReRollBuy()
    {
        // The price grows by 3 after each paid reroll, so a visit's rerolls cost 0, 3, 6 and so on
        // until Update resets it on the next appearance.
        if (reRollCost <= GameManager.Inst.coin)
        {
            ReRoll();
            GameManager.Inst.coin -= reRollCost;
            GameManager.Inst.PlusHP();
            reRollCostText.text = "ReRoll (<color=#FFFF00>-" + (reRollCost += 3) + "$</color>)";
        }
        else
        {
            GameManager.Inst.PlusHP();
        }
    }
    
    //판매 품목 재정비
    public void ReRoll()
    {
        // Draws four distinct item IDs from 0 to ItemIcons.Length - 1, never 7, 11 or 16; each
        // draw also excludes the IDs already picked.
        itemID[0] = GetRandomNumber(0, ItemManager.Inst.ItemIcons.Length, 7, 11, 16);
        itemID[1] = GetRandomNumber(0, ItemManager.Inst.ItemIcons.Length, itemID[0], 7, 11, 16);
        itemID[2] = GetRandomNumber(0, ItemManager.Inst.ItemIcons.Length, itemID[0], itemID[1], 7, 11, 16);
        itemID[3] = GetRandomNumber(0, ItemManager.Inst.ItemIcons.Length, itemID[0], itemID[1], itemID[2], 7, 11, 16);
        
        // The loop runs to itemIcon.Length, so buyItem and itemID need at least that many entries,
        // and itemID needs at least four.
        for (int i = 0; i < itemIcon.Length; i++)
        {
            // Clearing the sold markers makes every new slot buyable again.
            buyItem[i].SetActive(false);
            if (itemID[i] == 7)
            {
                // A 7 here is replaced by a draw from 0 to 10 that avoids 16 and the four current
                // IDs.
                itemID[i] = GetRandomNumber(0, 11, 16, itemID[0], itemID[1], itemID[2], itemID[3]);
            }
            itemIcon[i].sprite = ItemManager.Inst.ItemIcons[itemID[i]];
        }
    }
    
    //ReRoll를 위해 중복 아이템 판매 방지 코드 작성
    public int GetRandomNumber(int _min, int _max, params int[] excludeInts)
    {
        // Builds the allowed values from _min to _max - 1 and picks one uniformly; for example, 0
        // to 5 excluding 1 and 3 leaves 0, 2 and 4.
        HashSet<int> exclude = new HashSet<int>(excludeInts);

        // _min부터 _max까지 모든 숫자 중에서 제외 대상 빼기
        List<int> candidates = Enumerable.Range(_min, _max - _min)
                                         .Where(i => !exclude.Contains(i))
                                         .ToList();

        // When nothing is left, it logs an error and returns _min, even if _min was excluded.
        if (candidates.Count == 0)
        {
            Debug.LogError("GetRandomNumber: 모든 숫자가 제외되어 선택할 수 없습니다.");
            return _min;
        }

        int index = Random.Range(0, candidates.Count);
        return candidates[index];
    }
    
    private void Cost(int costID)
    {
        // Charges cost[costID] with no balance check of its own; callers check the balance before
        // calling.
        GameManager.Inst.coin -= cost[costID];
        GameManager.Inst.PlusHP();
        ItemManager.Inst.ItemRemoveBTN[0].SetActive(false);
        ItemManager.Inst.ItemRemoveBTN[1].SetActive(false);
        ItemManager.Inst.ItemRemoveBTN[2].SetActive(false);
        ItemManager.Inst.ItemRemoveBTN[3].SetActive(false);
    }
    
    //판매 품목 ui에 마우스 입력 시 설명 출력
    public void ShowItemDesc(int id)
    {
        ItemManager.Inst.itemDesc.SetActive(true);
        // Localization keys follow the pattern item{id}name and item{id} for the hovered slot's
        // rolled item.
        ItemManager.Inst.itemNameText.key = "item" + itemID[id].ToString() + "name";
        ItemManager.Inst.itemDescText.key = "item" + itemID[id].ToString();
        ItemManager.Inst.itemNameText.p = 0;
        ItemManager.Inst.itemDescText.p = 0;
    }
    
    //상점 퇴장
    public void EixtTrader()
    {
        ItemManager.Inst.ItemRemoveBTN[0].SetActive(false);
        ItemManager.Inst.ItemRemoveBTN[1].SetActive(false);
        ItemManager.Inst.ItemRemoveBTN[2].SetActive(false);
        ItemManager.Inst.ItemRemoveBTN[3].SetActive(false);
        // Leaving adds 1.5 to LVManager.creationTimer and fires the OnMonitor trigger.
        LVManager.Inst.creationTimer += 1.5f;
        eventUnit.unitAnim.SetTrigger("OnMonitor");
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

//해당 스크립트가 작동되는 유닛은 아이템 카드 소환
public class ItemCardManager : MonoBehaviour
{
    [SerializeField] 
    private EventUnitManager eventUnit;

    public ItemCard[] itemCards;
    /// <summary>
    /// Reroll button object; it is shown only from day 3 and hidden again after any pick or reset.
    /// </summary>
    public GameObject Reroll;
    
    private void OnEnable()
    {
        //Day3 이후 ReRoll할 수 있도록 표시
        if (MainManuManager.Inst.statData._Day >= 3)
        {
            Reroll.SetActive(true);
        }
        if(MainManuManager.Inst.statData._Day < 3)
        {
            Reroll.SetActive(false);
        }

        //첫 카드는 완전 랜덤으로 등장
        itemCards[0].itemCardIcon.sprite =
            ItemManager.Inst.ItemIcons[itemCards[0].itemID = Random.Range(0, ItemManager.Inst.ItemIcons.Length)];

        //나머지 카드들은 겹치지 않게 등장
        itemCards[1].itemCardIcon.sprite =
            ItemManager.Inst.ItemIcons[itemCards[1].itemID = GetRandomNumber(0, ItemManager.Inst.ItemIcons.Length, 
                    itemCards[0].itemID)];

        itemCards[2].itemCardIcon.sprite =
            ItemManager.Inst.ItemIcons[itemCards[2].itemID = GetRandomNumber(0, ItemManager.Inst.ItemIcons.Length, 
                itemCards[0].itemID, itemCards[1].itemID)];
    }

    //카드 클릭시 해당 카드에 해당하는 아이템 장비
    public void SetItem(int id)
    {
        // A card only takes effect while ready is true, and ready is cleared after one pick, so a
        // second click before the next appearance does nothing.
        if (eventUnit.ready)
        {
            //장비창이 비어있을 시 장착
            if (!ItemManager.Inst.ItemsID[0].itemBox.activeSelf)
            {
                ItemManager.Inst.SetCustomItem(0, itemCards[id].itemID);
            }
            //지정창이 비어 있지만 장비창은 가득찬 경우 장비창이있는지 확인 후 장비장에 장비
            else if (!ItemManager.Inst.ItemsID[1].itemBox.activeSelf)
            {
                ItemManager.Inst.SetCustomItem(1, itemCards[id].itemID);
            }
            //장비창이 가득한 경우 지정창이 있는지 확인 후 지정창에 장비
            else if (ItemManager.Inst.ItemsID[0].itemBox.activeSelf && ItemManager.Inst.ItemsID[1].itemBox.activeSelf && 
            GameManager.Inst.scanner.gameObject.activeSelf)
            {
                // -1 marks an empty scanner slot; if both scanner slots are taken the card still
                // opens and is consumed without giving an item.
                if (GameManager.Inst.scanner.setItemSlot == -1)
                {
                    GameManager.Inst.scanner.setItemSlot = itemCards[id].itemID;
                    ItemManager.Inst._ItemSlot.sprite = ItemManager.Inst.ItemIcons[itemCards[id].itemID];
                    ItemManager.Inst._ItemSlot.gameObject.SetActive(true);
                }
                else if (GameManager.Inst.scanner.setItemSlot2 == -1)
                {
                    GameManager.Inst.scanner.setItemSlot2 = itemCards[id].itemID;
                    ItemManager.Inst._ItemSlot2.sprite = ItemManager.Inst.ItemIcons[itemCards[id].itemID];
                    ItemManager.Inst._ItemSlot2.gameObject.SetActive(true);
                }
            }
            // These run for every branch, including when no slot was free.
            eventUnit.unitAnim.SetTrigger("CardOpen");
            Reroll.SetActive(false);
            eventUnit.ready = false;
        }
    }

    //겹치지 않는 아이템 카드를 소환하기 위한 함수
    public int GetRandomNumber(int _min, int _max, params int[] excludeInts)
    {
        // Picks uniformly from [_min, _max) minus the excluded values; with _min 0, _max 5 and
        // exclusions {1, 3} the candidates are 0, 2, 4. Duplicate exclusions are harmless because
        // of the set.
        HashSet<int> exclude = new HashSet<int>(excludeInts);

        // _min부터 _max까지 모든 숫자 중에서 제외 대상 빼기
        List<int> candidates = Enumerable.Range(_min, _max - _min)
            .Where(i => !exclude.Contains(i))
            .ToList();

        if (candidates.Count == 0)
        {
            Debug.LogError("GetRandomNumber: 모든 숫자가 제외되어 선택할 수 없습니다.");
            // Fallback when every value is excluded or the range is empty; the caller gets _min,
            // which may equal an excluded value.
            return _min;
        }

        int index = Random.Range(0, candidates.Count);
        return candidates[index];
    }
    
    //장착 카드에 마우스 갖다 대면 설명 등장(해제될 시 설명 비활성화)
    public void ShowItemDesc(int id)
    {
        ItemManager.Inst.itemDesc.SetActive(true);
        // Localisation keys are built from the item ID, e.g. ID 4 gives "item4name" and "item4"; p
        // is reset to 0 after the key changes.
        ItemManager.Inst.itemNameText.key = "item" + itemCards[id].itemID.ToString() + "name";
        ItemManager.Inst.itemDescText.key = "item" + itemCards[id].itemID;
        ItemManager.Inst.itemNameText.p = 0;
        ItemManager.Inst.itemDescText.p = 0;
    }

    //별 일 없지만 혹시 몰라 장비아이템 초기화 하는 함수 추가
    public void ResetItem()
    {
        eventUnit.ready = false;
        itemCards[0].itemCardIcon.sprite =
            ItemManager.Inst.ItemIcons[itemCards[0].itemID = Random.Range(0, ItemManager.Inst.ItemIcons.Length)];
        itemCards[1].itemCardIcon.sprite =
            ItemManager.Inst.ItemIcons[itemCards[1].itemID = GetRandomNumber(0, ItemManager.Inst.ItemIcons.Length, 
                    itemCards[0].itemID)];
        itemCards[2].itemCardIcon.sprite =
            ItemManager.Inst.ItemIcons[itemCards[2].itemID = GetRandomNumber(0, ItemManager.Inst.ItemIcons.Length, 
                itemCards[0].itemID, itemCards[1].itemID)];
        // Rebind returns the animator to its default pose so the card-open state does not carry
        // over to the next appearance.
        eventUnit.unitAnim.Rebind();
        Reroll.SetActive(false);
    }
}

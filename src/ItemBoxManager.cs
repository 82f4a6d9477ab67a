/*
 * Manages an item pickup box tied to a door. Each frame it checks the door state and the item UI
 * panels to decide whether to open a card panel, fill item slots, move to another door or close.
 * Every way it closes sets RouletteManager or LVManager creation and then disables the object.
 * OnDisable takes it out of its door's itemBoxInDoor list.
 */
using UnityEngine;

public class ItemBoxManager : MonoBehaviour
{
    public DoorManager door;
    public bool see;
    public bool _Fake;
    public bool trader;

    void Start()
    {
        see = false;
        // Sits at the door's x and z, with the height fixed at -2.3.
        this.transform.position = new Vector3(door.transform.position.x, -2.3f, door.transform.position.z);
    }

    void Update()
    {
        // The cursor's item flag follows the door: it is set while the door is open and ready, and
        // cleared once the door stays open but is no longer ready.
        if (CursorManager.itemGet == false && door.doorOpenReady == true && door.doorIsOpen)
        {
            CursorManager.itemGet = true;
        }
        else if (CursorManager.itemGet && door.doorOpenReady == false && door.doorIsOpen)
        {
            CursorManager.itemGet = false;
        }

        //아이템 선택 결정
        if (ItemManager.Inst.ItemsID[0].itemBox.activeSelf && ItemManager.Inst.ItemsID[1].itemBox.activeSelf && trader == false)
        {
            // Fake boxes signal LVManager instead of RouletteManager when both item slots are
            // filled.
            if (_Fake == false)
            {
                RouletteManager.Inst.creation = true;
            }
            else if (_Fake)
            {
                LVManager.Inst.creation = true;
            }
            CursorManager.itemGet = false;
            gameObject.SetActive(false);
        }

        //아이템 문 이동
        if (GameManager.Inst.units != null && trader == false && _Fake == false 
            && GameManager.Inst.units.GetComponent<UnitManager>().door == door)
        {
            door.itemBoxInDoor.Remove(this.gameObject);
            int ran = UnityEngine.Random.Range(0, LVManager.Inst.doorsPos.Length);
            transform.SetParent(LVManager.Inst.doorsPos[ran].creationPos);
            transform.position = new Vector3(LVManager.Inst.doorsPos[ran].creationPos.position.x, -2.3f, LVManager.Inst.doorsPos[ran].door.transform.position.z);
            LVManager.Inst.doorsPos[ran].door.itemBoxInDoor.Add(this.gameObject);
            door = LVManager.Inst.doorsPos[ran].door;
        }

        //클릭해서 완료
        if (Input.GetMouseButtonDown(1) && door.doorOpenReady && door.doorIsOpen && trader == false)
        {
            //가짜일때 즉시 완료
            if (_Fake)
            {
                ItemManager.Inst.SetItem(0, _Fake);
                ItemManager.Inst.SetItem(1, _Fake);
            }
            //클릭해서 룰렛을 볼라고 할때
            else if (_Fake == false && RouletteManager.Inst.trader.activeSelf == false 
                && LVManager.Inst.playingCardMan.activeSelf == false && RouletteManager.Inst.itemCardBox.activeSelf == false)
            {
                RouletteManager.Inst.itemCardBox.SetActive(true);
            }
            CursorManager.itemGet = false;
            RouletteManager.Inst.creation = true;
            this.gameObject.SetActive(false);
        }
        //문이 닫혔을때 생성
        if (door.doorIsOpen && see == false)
        {
            see = true;
        }
        if (door.doorIsOpen == false && see == true && trader == false)
        {
            RouletteManager.Inst.creation = true;
            CursorManager.itemGet = false;
            this.gameObject.SetActive(false);
        }

        //카드
        if (RouletteManager.Inst.trader.activeSelf == false && LVManager.Inst.playingCardMan.activeSelf == false
            && RouletteManager.Inst.itemCardBox.activeSelf == false && trader && door.doorIsOpen)
        {
            door.itemBoxInDoor.Remove(this.gameObject);
            RouletteManager.Inst.trader.SetActive(true);
            ItemManager.Inst.ItemRemoveBTN[0].SetActive(false);
            ItemManager.Inst.ItemRemoveBTN[1].SetActive(false);
            ItemManager.Inst.ItemRemoveBTN[2].SetActive(false);
            ItemManager.Inst.ItemRemoveBTN[3].SetActive(false);
            CursorManager.itemGet = false;
            RouletteManager.Inst.creation = true;
            this.gameObject.SetActive(false);
        }
    }
    private void OnDisable()
    {
        // Every way the box closes disables it, so this keeps the door's list in step. The Update
        // branches that remove it first make this a second removal.
        door.itemBoxInDoor.Remove(this.gameObject);
    }

}

using System.Collections.Generic;
using UnityEngine;

public class Knapsack : MonoBehaviour
{
    public List<Item> itemList = new List<Item>();
    public List<Equipment> equipmentList = new List<Equipment>();

    public void Register(Transform tran) { }
    public void AddItem(Item item, bool add, int count, int log) { }
    public void AddEquipment(Equipment equipment, bool add = true) { }
    public void UseEquipment(Equipment equipment, bool use) { }
    public void ShowEquipment(bool open, Equipment equipment, Equipment compare, ItemState state, bool b = false, bool preview = false) { }
    public void OpenKnapsack(bool open, int type, int page) { }
}

/*
 * Tracks the purchase and selection of shop items in PlayerPrefs. Ownership is keyed by category
 * and item ID, and each category shares one selection key. Selecting an item therefore replaces
 * the previous choice in its category, and ShopControllerCore reads that same key. Buy deducts
 * Cost from the caller's money through ref, marks the item owned, fires OnItemBuy and then selects
 * it. When the money is short, nothing changes.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;


namespace JalsaZo.Modules.Shop
{
    public class ShopControllerCore
    {
        public List<IShopItem> AllItems;

        public ShopControllerCore(IShopItem[] AllItems)
        {
            this.AllItems = new List<IShopItem>(AllItems);
        }

        public int GetSelectedItem(int CategoryID)
        {
            return System.Convert.ToInt32(PlayerPrefs.GetString(string.Format("SelectedShopItem_{0}", CategoryID), "0"));
        }
    }
    
    public class ShopItemCore
    {
        public string NameID;
        public int CategoryID;
        public int ItemID;
        public int Cost;

        public UnityAction<int, int> OnItemBuy;
        public UnityAction OnItemSelect;

        /// <summary>
        /// Item ID 0 always counts as owned, and a category with nothing stored reads as item 0. So
        /// item 0 is each category's default choice.
        /// </summary>
        public bool Buyed { get { return ItemID == 0 || PlayerPrefs.GetInt(NameID, 0) == 1; } set { PlayerPrefs.SetInt(NameID, value == true ? 1 : 0); } }
        public bool Selected { get { return PlayerPrefs.GetString(string.Format("SelectedShopItem_{0}", CategoryID), "0") == this.ItemID.ToString(); } set { PlayerPrefs.SetString(string.Format("SelectedShopItem_{0}", CategoryID), this.ItemID.ToString()); } }

        public ShopItemCore(int CategoryID, int ItemID, int Cost)
        {
            this.NameID = string.Format("ShopItem_{0}_{1}_Buyed", CategoryID, ItemID);
            this.CategoryID = CategoryID;
            this.ItemID = ItemID;
            this.Cost = Cost;
        }

        public void Buy(ref int CurrentMoney)
        {
            if (CurrentMoney >= Cost)
            {
                CurrentMoney = CurrentMoney - Cost;
                Buyed = true;

                OnItemBuy?.Invoke(CategoryID, ItemID);
                Select();
            }
        }

        public void Select()
        {
            if (Buyed)
            {
                Selected = true;

                OnItemSelect?.Invoke();
            }
        }
    }
}

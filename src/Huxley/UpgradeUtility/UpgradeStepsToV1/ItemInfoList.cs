/*
 * Loads every item once, at construction, with its account ids. A left join to the inventoried
 * item table adds its on-hand quantity and value. The results go into a dictionary keyed by item
 * record id. The getters then answer lookups from memory without touching the database again, so
 * later changes to the tables are not seen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class ItemInfoList
    {
        private readonly Dictionary<int, ItemInfo> _itemInfoList;
        public ItemInfoList(SqlCeConnection dbConnection)
        {
            var ds = new DataSet();
            string select = "SELECT I.RecordID,I.AssetAccountId,I.CostOfSalesAccountId,I.ExpenseAccountId,I.IncomeAccountId," +
                "P.QuantityOnHandForPurchases,P.CurrentValueOnHandForPurchases FROM [Item] I LEFT JOIN " +
                "[InventoriedItem] P ON I.RecordID = P.ItemId";
            using (var dataAdapter = new SqlCeDataAdapter())
            using (dataAdapter.SelectCommand = new SqlCeCommand(select) { Connection = dbConnection })
                dataAdapter.Fill(ds);

            _itemInfoList = new Dictionary<int, ItemInfo>();
            // Columns are read by position, so the casts rely on the select list order; each
            // DBNull becomes null, and any other value must already be the exact boxed type or the
            // unboxing cast throws.
            foreach (DataRow element in ds.Tables[0].Select())
            {
                var itemId = (int)element[0];
                var assetCtId = DBNull.Value.Equals(element[1]) ? (Nullable<Int32>)null : (Nullable<Int32>)element[1];
                var cogsActId = DBNull.Value.Equals(element[2]) ? (Nullable<Int32>)null : (Nullable<Int32>)element[2];
                var expenseActId = DBNull.Value.Equals(element[3]) ? (Nullable<Int32>)null : (Nullable<Int32>)element[3];             
                var incomeAcctId = DBNull.Value.Equals(element[4]) ? (Nullable<Int32>)null : (Nullable<Int32>)element[4];                
                var onHand = DBNull.Value.Equals(element[5]) ? (Nullable<Double>)null : (Nullable<Double>)element[5];
                var currentValue = DBNull.Value.Equals(element[6]) ? (Nullable<Decimal>) null : (Nullable<Decimal>) element[6];
                // Dictionary.Add throws ArgumentException if the join yields two rows with the
                // same item id.
                _itemInfoList.Add(itemId, new ItemInfo(itemId, assetCtId, cogsActId, expenseActId, incomeAcctId, onHand, currentValue));
            }
        }
        ~ItemInfoList()
        {
            _itemInfoList.Clear();
        }
        //Return Null if Not Found
        public Nullable<Int32> GetItemCogsAcctId(int itemId)
        {
            // Null here means either an unknown item or a null database value; callers cannot tell
            // the two apart.
            return _itemInfoList.ContainsKey(itemId) ? _itemInfoList[itemId].CogsAcctId : null;
        }
        //Return Null if Not Found
        public Nullable<Int32> GetItemAssetAcctId(int itemId)
        {
            return _itemInfoList.ContainsKey(itemId) ? _itemInfoList[itemId].AssetAcctId : null;
        }
        //Return Null if Not Found
        public Nullable<Int32> GetItemIncomeAcctId(int itemId)
        {
            return _itemInfoList.ContainsKey(itemId) ? _itemInfoList[itemId].IncomeAcctId : null;
        }
        //Return Null if Not Found
        public Nullable<Double> GetItemOnHand(int itemId)
        {
            // An item with no inventoried item row gets a null on-hand quantity and value from the
            // left join, the same as an unknown id.
            return _itemInfoList.ContainsKey(itemId) ? _itemInfoList[itemId].OnHand : null;
        }
        //Return Null if Not Found
        public Nullable<Decimal> GetItemCurrentValue(int itemId)
        {
            return _itemInfoList.ContainsKey(itemId) ? _itemInfoList[itemId].CurrentValue : null;
        }
    }
}

/*
 * Stores one item's account ids and its on-hand quantity and value as loaded by ItemInfoList; each
 * nullable field is null where the database column was null.
 */
using System;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class ItemInfo
    {
        public readonly int RecordId;     
        public readonly Nullable<Int32> IncomeAcctId;
        public readonly Nullable<Int32> CogsAcctId;
        public readonly Nullable<Int32> AssetAcctId;
        public readonly Nullable<Int32> ExpenseAccountId;
        public readonly Nullable<Double> OnHand;
        public readonly Nullable<Decimal> CurrentValue;
        /// <summary>
        /// Takes the asset, cogs, expense and income account ids in that order, which differs from
        /// the field order, so positional arguments must follow it.
        /// </summary>
        public ItemInfo(int itemId, 
            Nullable<Int32> assetAcctId,
            Nullable<Int32> cogsAcctId,
            Nullable<Int32> expenseAccountId,
            Nullable<Int32> incomeAcctId, 
            Nullable<Double> onHand, 
            Nullable<Decimal> currentValue)
        {
            RecordId = itemId;
            IncomeAcctId = incomeAcctId;
            CogsAcctId = cogsAcctId;
            AssetAcctId = assetAcctId;
            ExpenseAccountId = expenseAccountId;
            OnHand = onHand;
            CurrentValue = currentValue;
        }
    }
}

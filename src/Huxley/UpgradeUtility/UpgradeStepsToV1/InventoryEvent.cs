/*
 * Holds one inventory event as its event line type, the id of the record it came from, and its
 * transaction date.
 */
using System;
using VALNEVIK.Huxley.UpgradeUtility.TransactionMigration;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class InventoryEvent
    {
        public DateTime Date;
        public HuxleyEventLineType InventoryEventType;
        public int Identity;

        public InventoryEvent(HuxleyEventLineType invEventType, int id, DateTime date)
        {
            InventoryEventType = invEventType;
            Identity = id;
            Date = date;
        }
    }
}

/*
 * Migrates legacy bill-of-materials rows into auto-build headers and their component lines.
 * Migrate first maps each inventoried item's ItemId to its destination RecordID. One pass over the
 * PRM rows inserts a header for each row with no component, recording the new header id. Every
 * inventoried item without a header then gets a default header of quantity 1. A second pass
 * inserts the component lines, linking each to its header through the ids recorded in the first
 * pass, so the two passes must run in this order.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.InventoriedItemDataSetTableAdapters;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ItemAutoBuildDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ItemAutoBuildLineDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Item Bill Of Material migration step
    /// </summary>
    internal class ItemAutoBuildTableMigrateStep : MigrateStep
    {
        #region Constants and Readonlies

        private readonly ItemAutoBuildTableAdapter _itemAutoBuildTableAdapter;
        private readonly ItemAutoBuildLineTableAdapter _itemAutoBuildLineTableAdapter;
        /// <summary>
        /// Used only to read the inventoried items into the id map at the start of Migrate.
        /// </summary>
        private readonly InventoriedItemTableAdapter _inventoriedItemTableAdapter;

        //PRM Column Names
        private const string QUANTITY = "quantity";
        private const string BLD_ITEM = "bldItem";
        private const string COMPONENT_ITEM = "componentItem";

        #endregion

        #region Constructors

        /// <summary>
        /// Create a new instance of the ItemAutoBuildTableMigrateStep class.
        /// </summary>
        /// <param name="tableAccessor"></param>
        /// <param name="repositoryDetails"></param>
        /// <param name="stepNumber"></param>
        public ItemAutoBuildTableMigrateStep(PrmTableDataAccessor tableAccessor,
                                           IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _itemAutoBuildTableAdapter = new ItemAutoBuildTableAdapter()
            {
                Connection = DestDbCeConnection
            };

            _itemAutoBuildLineTableAdapter = new ItemAutoBuildLineTableAdapter()
            {
                Connection = DestDbCeConnection
            };

            _inventoriedItemTableAdapter = new InventoriedItemTableAdapter()
            {
                Connection = DestDbCeConnection
            };

            // Sets the step description for the UI
            EventDetails.StepDescription = "Item Auto Built Table";
        }

        #endregion

        #region Methods

        protected override void Migrate()
        {
            int count = 0;

            // Maps a legacy ItemId to the destination inventoried item RecordID. A duplicate
            // ItemId would make Add throw an ArgumentException.
            Dictionary<int, int> buildTimeInvenItemIds = new Dictionary<int, int>();
            using (var inventoryTable = _inventoriedItemTableAdapter.GetData())
            {
                foreach (InventoriedItemDataSet.InventoriedItemRow itemRecord in inventoryTable.Rows)
                {
                    buildTimeInvenItemIds.Add(itemRecord.ItemId, itemRecord.RecordID);
                }
            }

            // Starts as a copy of every inventoried item; items that receive a header in the first
            // pass are removed from it.
            Dictionary<int, int> buildTimeInvItemIdsBeBuilt = new Dictionary<int, int>(buildTimeInvenItemIds);
            Dictionary<int, int> buildItems = new Dictionary<int, int>();
            foreach (PrmDataRow row in PrmTableAccessor.DataRows)
            {
                int? bldComponentId = (int?)row[COMPONENT_ITEM];
                // A row with no component item is a build header; rows with a component are
                // handled in the second pass.
                if (bldComponentId == null)
                {
                    int bldItemId = (int)row[BLD_ITEM];

                    double qty = (double)(decimal)row[QUANTITY];
                    // Throws KeyNotFoundException if the build item has no inventoried item row.
                    _itemAutoBuildTableAdapter.Insert(buildTimeInvenItemIds[bldItemId], qty);
                    // Reads back the identity generated by the insert just above on the same
                    // connection, so nothing may insert between the two calls.
                    int itemBuildId = MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
                    // Maps the legacy build item to its new header id. A second header row for the
                    // same item would make Add throw.
                    buildItems.Add(bldItemId, itemBuildId);

                    if (buildTimeInvItemIdsBeBuilt.ContainsKey(bldItemId))
                    {
                        buildTimeInvItemIdsBeBuilt.Remove(bldItemId);
                    }

                    count++;
                    EventDetails.CurrentStepItemNumber = count;
                    UpgraderStatusChanged();

                }
            }

            // Items left here get a header with quantity 1.00. They are not added to buildItems
            // and do not advance the progress counter.
            if (buildTimeInvItemIdsBeBuilt.Count > 0)
            {
                foreach (var woItem in buildTimeInvItemIdsBeBuilt)
                {
                    _itemAutoBuildTableAdapter.Insert(woItem.Value, 1.00);
                }
            }

            // Must run after the header pass, because each line needs its header id from
            // buildItems.
            foreach (PrmDataRow row in PrmTableAccessor.DataRows)
            {
                int? bldComponentId = (int?)row[COMPONENT_ITEM];
                if (bldComponentId != null)
                {
                    int bldItemId = (int)row[BLD_ITEM];

                    double qty = (double)(decimal)row[QUANTITY];
                    // Both the component and the build item are translated. A component whose
                    // build item had no header row throws KeyNotFoundException.
                    _itemAutoBuildLineTableAdapter.Insert(buildTimeInvenItemIds[(int)bldComponentId], qty, buildItems[bldItemId]);
                    count++;
                    EventDetails.CurrentStepItemNumber = count;
                    UpgraderStatusChanged();
                }
            }
        }

        /// <summary>
        /// The base class is disposed first, then the three adapters.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _itemAutoBuildTableAdapter.Dispose();
                _itemAutoBuildLineTableAdapter.Dispose();
                _inventoriedItemTableAdapter.Dispose();
            }
        }

        #endregion
    }
}

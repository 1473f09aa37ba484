/*
 * Copies legacy item history rows into the destination database, choosing a target by each row's
 * record type and by the item's type. Rows whose record type is not 127 go one of two ways: items
 * mapped to type 57 in ItemTypeMap get a TimeBillingTaskRegisters header plus twelve period rows,
 * and all other items get ItemRegister rows keyed by item, period and year, where a later row for
 * the same key updates the row an earlier one inserted. Rows of record type 127 become one
 * ItemActivity row holding an opening balance and thirteen period amounts and quantities. Before
 * the loop, Migrate asks UpgradeLogging for the precision and scale of each checked destination
 * column, and any value out of range is later replaced by 0 with a warning. After each source row
 * the step count rises and the caller is told.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ItemActivityDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TimeBillingTaskRegisterDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TimeBillingTaskRegistersDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.LegacyConstants;
using System.Data.SqlServerCe;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.VersionIndependent.Utilities.TimeHandler;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ItemRegisterDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    // ReSharper disable InconsistentNaming

    internal class ItemSaleHistoryTableMigrateStep : MigrateStep
    {
        #region Fields

        /// <summary>
        /// A source row whose record type equals this goes to ItemActivity, and every other record
        /// type goes to the twelve-slot branches.
        /// </summary>
        private const short INV_ITEM_HIST_TYPE = 127;
        /// <summary>
        /// On the ItemRegister path, a record type equal to this fills the sold columns, and any
        /// other record type fills the purchase columns.
        /// </summary>
        private const short INV_SALES_HIST_TYPE = 9;
        /// <summary>
        /// An item whose ItemTypeMap entry equals this takes the TimeBillingTaskRegisters path
        /// instead of ItemRegister.
        /// </summary>
        private const short ACTIVITY_TYPE = 57;



        /// <summary>
        /// All four adapters get DestDbCeConnection in the constructor, so their inserts and the
        /// identity reads that follow them run on one connection.
        /// </summary>
        private readonly ItemActivityTableAdapter _itemActivityTableAdapter;
        private readonly TimeBillingTaskRegisterTableAdapter _tbTaskRegisterTableAdapter;
        private readonly TimeBillingTaskRegistersTableAdapter _tbTaskRegistersTableAdapter;
        private readonly ItemRegisterTableAdapter _itemRegisterTableAdapter;

        /// <summary>
        /// These are source field names. The per-period ones get an index suffix before lookup,
        /// such as unitsSold(0) to unitsSold(11).
        /// </summary>
        private const string UNITS_SOLD = @"unitsSold";
        private const string DOLLARS_SOLD = @"dollarsSold";
        private const string THE_YEAR = @"theYear";
        private const string INV_ITEM_PTR = @"invItemPtr";
        private const string COGS_SOLD = @"cogsSold";
        private const string UNITS = @"units";
        private const string BEGIN_UNITS = @"beginUnits";
        private const string BEGIN_DOLLARS = @"beginDollars";
        private const string DOLLARS = @"dollars";



        #endregion

        #region Constructor

        /// <summary>
        /// Builds the adapters on the base class's destination connection and sets the text
        /// reported with each status update.
        /// </summary>
        public ItemSaleHistoryTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _itemActivityTableAdapter = new ItemActivityTableAdapter {Connection = DestDbCeConnection};
            _tbTaskRegisterTableAdapter = new TimeBillingTaskRegisterTableAdapter { Connection = DestDbCeConnection };
            _tbTaskRegistersTableAdapter = new TimeBillingTaskRegistersTableAdapter { Connection = DestDbCeConnection };
            _itemRegisterTableAdapter = new ItemRegisterTableAdapter { Connection = DestDbCeConnection };

            // This description goes out with every UpgraderStatusChanged call made by Migrate.
            EventDetails.StepDescription = @"Item Sale History Table";
        }

        #endregion

        #region Methods

        private void UpdateRow(SqlCeConnection connectin, int recordId, bool isBuy, double units, decimal amount, decimal? costOfSales)
        {
            using (var adapter = new SqlCeDataAdapter())
            {
                using (var command = new SqlCeCommand())
                {
                    adapter.UpdateCommand = command;
                    adapter.UpdateCommand.CommandText = costOfSales.HasValue
                        ? string.Format(
                            "UPDATE ItemHistoryLine SET {0}=@units,{1}=@amount,{2}=@costOfSales WHERE RecordID=@recordId",
                            isBuy ? "BoughtUnits" : "SoldUnits",
                            isBuy ? "PurchaseAmount" : "SoldAmount", "CostOfSales")
                        : string.Format(
                            "UPDATE ItemHistoryLine SET {0}=@units,{1}=@amount WHERE RecordID=@recordId",
                            isBuy ? "BoughtUnits" : "SoldUnits",
                            isBuy ? "PurchaseAmount" : "SoldAmount");
                    adapter.UpdateCommand.Parameters.AddWithValue("@units", units);
                    adapter.UpdateCommand.Parameters.AddWithValue("@amount", amount);
                    adapter.UpdateCommand.Parameters.AddWithValue("@recordId", recordId);
                    if (costOfSales.HasValue)
                    {
                        adapter.UpdateCommand.Parameters.AddWithValue("@costOfSales", costOfSales.Value);
                    }
                    adapter.UpdateCommand.Connection = connectin;
                    adapter.UpdateCommand.ExecuteNonQuery();
                }
            }
        }
 
        /// <summary>
        /// Overwrites, rather than adds to, the units and amount columns of one ItemRegister row.
        /// Buy rows write PurchaseUnits and PurchaseAmount, and other rows write SoldUnits and
        /// SoldAmount. CostOfSales is written only when costOfSales has a value, so a null leaves
        /// the stored cost as it was. Column names come only from fixed literals, and all values go
        /// in as parameters.
        /// </summary>
        private void UpdateItemRegister(SqlCeConnection connectin, int recordId, bool isBuy, double units, decimal amount, decimal? costOfSales)
        {
            // The adapter only holds the command. The statement runs directly through
            // ExecuteNonQuery, and no DataSet is filled or updated.
            using (var adapter = new SqlCeDataAdapter())
            {
                using (var command = new SqlCeCommand())
                {
                    adapter.UpdateCommand = command;
                    // For example, isBuy true with a cost gives SET
                    // PurchaseUnits=@units,PurchaseAmount=@amount,CostOfSales=@costOfSales. isBuy
                    // false without a cost gives SET SoldUnits=@units,SoldAmount=@amount.
                    adapter.UpdateCommand.CommandText = costOfSales.HasValue
                        ? string.Format(
                            "UPDATE ItemRegister SET {0}=@units,{1}=@amount,{2}=@costOfSales WHERE RecordID=@recordId",
                            isBuy ? "PurchaseUnits" : "SoldUnits",
                            isBuy ? "PurchaseAmount" : "SoldAmount", "CostOfSales")
                        : string.Format(
                            "UPDATE ItemRegister SET {0}=@units,{1}=@amount WHERE RecordID=@recordId",
                            isBuy ? "PurchaseUnits" : "SoldUnits",
                            isBuy ? "PurchaseAmount" : "SoldAmount");
                    adapter.UpdateCommand.Parameters.AddWithValue("@units", units);
                    adapter.UpdateCommand.Parameters.AddWithValue("@amount", amount);
                    adapter.UpdateCommand.Parameters.AddWithValue("@recordId", recordId);
                    // The parameter is added under the same condition that put @costOfSales into
                    // the command text, which keeps the text and the parameters matched.
                    if (costOfSales.HasValue)
                    {
                        adapter.UpdateCommand.Parameters.AddWithValue("@costOfSales", costOfSales.Value);
                    }
                    adapter.UpdateCommand.Connection = connectin;
                    // A RecordID that matches no row changes nothing and raises no error;
                    // ExecuteNonQuery simply reports zero rows affected.
                    adapter.UpdateCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Works in three stages: it loads column precision entries, walks every source row, and
        /// reports progress after each row. itemActivityRegister lives only for this call, so rows
        /// are merged by item, period and year only among the rows read in one run.
        /// </summary>
        protected override void Migrate()
        {

            var countedRow = 0;
            // Maps keys built as item-period-year to the ItemRegister RecordID created for them.
            // For example, item 42 in period 7 gives a key starting 42-7- followed by the year.
            var itemActivityRegister = new Dictionary<string, int>();

            // The offset that turns slot indexes into fiscal periods; see the period formula
            // below.
            var fiscalMonth = UpgradeVersionLegacyToV1Helper.PremierLastFiscalMonth;

            // Reset the map
            UpgradeLogging.DecimalColumnPrecScaleMap.Clear();

            // Cache map for later use
            var columnNamePrecisionScaleMap = new Dictionary<string, string>();
            
            // Each GetDecimalColumnPrecScale call adds an entry to the shared UpgradeLogging map
            // cleared above. The local map records, for each column name, the Table-Column key
            // under which that entry sits. Keys here are bare column names, so Add throws if one
            // column name is listed for two tables.
            foreach (var columnName in new[] { "PurchaseAmount", "SoldAmount", "CostOfSales", })
            {
                UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, "ItemHistoryLine", columnName);
                var key = string.Format("{0}-{1}", "ItemHistoryLine", columnName);
                columnNamePrecisionScaleMap.Add(columnName, key);
            }
            // These are the ItemActivity columns checked in the record type 127 branch. Period1 to
            // Period13 hold amounts and Period1Qty to Period13Qty hold quantities.
            foreach (var columnName in new[]
                                            {
                                                "Balance",
                                                "QtyBalance",
                                                "Period1",
                                                "Period2",
                                                "Period3",
                                                "Period4",
                                                "Period5",
                                                "Period6",
                                                "Period7",
                                                "Period8",
                                                "Period9",
                                                "Period10",
                                                "Period11",
                                                "Period12",
                                                "Period13",
                                                "Period1Qty",
                                                "Period2Qty",
                                                "Period3Qty",
                                                "Period4Qty",
                                                "Period5Qty",
                                                "Period6Qty",
                                                "Period7Qty",
                                                "Period8Qty",
                                                "Period9Qty",
                                                "Period10Qty",
                                                "Period11Qty",
                                                "Period12Qty",
                                                "Period13Qty",
                                            })
            {
                UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, "ItemActivity", columnName);
                var key = string.Format("{0}-{1}", "ItemActivity", columnName);
                columnNamePrecisionScaleMap.Add(columnName, key);
            }
            // These PeriodicActivityHistory columns are used to check values on the type 57 item
            // path.
            foreach (var columnName in new[] { "Units", "SalesAmount", "CostOfSalesAmount"})
            {
                UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, "PeriodicActivityHistory", columnName);
                var key = string.Format("{0}-{1}", "PeriodicActivityHistory", columnName);
                columnNamePrecisionScaleMap.Add(columnName, key);
            }

            // Enumerate each row
            foreach (PrmDataRow prmDataRow in PrmTableAccessor.DataRows)
            {
                // These casts unbox, so the stored object must be exactly a short, an int and a
                // short. Any other boxed type throws InvalidCastException.
                var recType = (short)prmDataRow[REC_TYPE];
                var invItemPtr = (int)prmDataRow[INV_ITEM_PTR];
                var theYear = (short)prmDataRow[THE_YEAR];
                var isActivity = false;
                short itemType;
                // An empty map, or an item missing from it, leaves isActivity false and sends the
                // row to the ItemRegister path.
                if (UpgradeVersionLegacyToV1Helper.ItemTypeMap.Any() && UpgradeVersionLegacyToV1Helper.ItemTypeMap.TryGetValue(invItemPtr, out itemType))
                {
                    isActivity = ACTIVITY_TYPE == itemType;
                }

                // 1200002  Item sale history
                if (INV_ITEM_HIST_TYPE != recType) 

                {
                    // Only non-127 rows reach here. Items that are not type 57 are merged into
                    // ItemRegister one period slot at a time.
                    if (!isActivity)
                    {
                        // Twelve slots are read here, 0 to 11 inclusive. With the period
                        // formula, a slot 12 would map to the same period and year as slot 0. For
                        // example, with fiscalMonth 6, both give period 7.
                        for (var i = 0; i < 12; ++i)
                        {
                            // Units are unboxed as decimal, then converted to double to match
                            // UpdateItemRegister's parameter. They are cast back to decimal for
                            // the insert.
                            var units = (double)(decimal)prmDataRow[UNITS_SOLD + "(" + i + ")"];
                            var dollars = (decimal)prmDataRow[DOLLARS_SOLD + "(" + i + ")"];
                            var cogs = (decimal)prmDataRow[COGS_SOLD + "(" + i + ")"];
                            // A slot whose units, amount and cost are all zero neither creates nor
                            // changes a row.
                            if (!((units == 0) && (dollars == 0.0m) && (cogs == 0.0m)))
                            {
                                // Worked example with fiscalMonth 6: slot 0 gives (6%12)+1 = 7,
                                // slot 5 gives 12, slot 6 gives (12%12)+1 = 1, and slot 11 gives
                                // 6.
                                var period = ((fiscalMonth + i) % 12) + 1; //1 to 12
                                // Periods above fiscalMonth fall in the year before theYear. With
                                // fiscalMonth 6, periods 7 to 12 (slots 0 to 5) get theYear-1, and
                                // periods 1 to 6 (slots 6 to 11) get theYear. With fiscalMonth 0
                                // every period is above it, so all twelve slots get theYear-1.
                                var theYearMon = period > fiscalMonth ? theYear - 1 : theYear;
                                // A sales row and a purchase row for the same item, period and
                                // year build the same key. Whichever comes second therefore
                                // updates the row instead of inserting one.
                                var key = string.Format("{0}-{1}-{2}", invItemPtr, period, theYearMon);
                                int recordId;
                                if (!itemActivityRegister.TryGetValue(key, out recordId))
                                {
                                    // The sales insert fills the sold units, amount and cost and
                                    // passes null for the purchase pair. The other branch fills
                                    // the purchase pair and passes null for the sold pair, but
                                    // still passes the cost.
                                    if (INV_SALES_HIST_TYPE == recType) // Sales
                                    {
                                        //Create New
                                        //  ItemRecordId,ItemActivityAssetYear AS [Year],ItemActivityAssetMonth AS PeriodIndex,
                                        //  PurchaseUnits,PurchaseAmount,SoldUnts AS SoldUnits,SordAmount AS SoldAmount,CostOfSales
                                        recordId = _itemRegisterTableAdapter.Insert(invItemPtr, theYearMon, period, null, null, (decimal)units, dollars, cogs);
                                        // The dictionary stores the identity read back on the same
                                        // connection, not Insert's return value. This read has to
                                        // follow the insert directly, with no other insert on that
                                        // connection in between.
                                        recordId = MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
                                        itemActivityRegister.Add(key, recordId);
                                    }
                                    else
                                    {
                                        //Create New
                                        int recordId2 = _itemRegisterTableAdapter.Insert(invItemPtr, theYearMon, period, (decimal)units, dollars, null, null, cogs);
                                        // Same identity read as in the sales case, for a row
                                        // created by a purchase record.
                                        recordId2 = MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
                                        itemActivityRegister.Add(key, recordId2);
                                    }
                                }
                                else
                                {
                                    // A later row for an existing key overwrites only the columns
                                    // of its own kind. The cost is sent only for sales rows, so a
                                    // purchase update keeps the stored CostOfSales.
                                    bool isBuy = INV_SALES_HIST_TYPE != recType;
                                    // The adapter's connection is the DestDbCeConnection set in
                                    // the constructor, so the update runs on the same connection
                                    // as the inserts.
                                    UpdateItemRegister(_itemRegisterTableAdapter.Connection, recordId, isBuy, units, dollars, isBuy ? null : (decimal?)cogs);
                                }
                            }
                        }
                    }
                    else
                    {
                        var unitsSold = new decimal[13];
                        var dollarsSold = new decimal[13];
                        var cogsSold = new decimal[13];

                        // One header row is inserted per source row for the item and theYear. Its
                        // identity, read right after on the same connection, links the twelve
                        // period rows below to it.
                        var newId = _tbTaskRegistersTableAdapter.Insert(invItemPtr, theYear);
                        newId = MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
                        for (var i = 0; i < 12; ++i)
                        {
                            // Unlike the ItemRegister path, all twelve slots are written here,
                            // zeros included, and no row is merged with another.
                            unitsSold[i] = ((decimal)(prmDataRow[UNITS_SOLD + "(" + i + ")"]));
                            dollarsSold[i] = ((decimal)prmDataRow[DOLLARS_SOLD + "(" + i + ")"]);
                            cogsSold[i] = ((decimal)prmDataRow[COGS_SOLD + "(" + i + ")"]);
                                
                            // Same rotation as the ItemRegister path, but here the year is never
                            // shifted: every period row belongs to the header's theYear.
                            var period = ((fiscalMonth + i) % 12) + 1; //Fiscal start month +1
                            // Each value is checked against the precision and scale loaded for its
                            // PeriodicActivityHistory column, and a failing value is stored as 0
                            // with a warning. The warning's period number is the slot plus one,
                            // not the computed period. With fiscalMonth 6, slot 0 is reported as
                            // period 1 but stored as period 7.
                            if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Units"], unitsSold[i]))
                            {
                                unitsSold[i] = 0;
                                UpgradeLogging.WarningList.Add(string.Format("PeriodicActivityHistory: {0} Units period {1} is out of range. Set to 0.", invItemPtr, i + 1));
                            }
                            if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["SalesAmount"], dollarsSold[i]))
                            {
                                dollarsSold[i] = 0;
                                UpgradeLogging.WarningList.Add(string.Format("PeriodicActivityHistory: {0} SalesAmount period {1} is out of range. Set to 0.", invItemPtr, i + 1));
                            }
                            if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["CostOfSalesAmount"], cogsSold[i]))
                            {
                                cogsSold[i] = 0;
                                UpgradeLogging.WarningList.Add(string.Format("PeriodicActivityHistory: {0} CostOfSalesAmount period {1} is out of range. Set to 0.", invItemPtr, i + 1));
                            }
                            // Rows are inserted in slot order, so with fiscalMonth 6 their periods
                            // run 7 to 12 and then 1 to 6.
                            _tbTaskRegisterTableAdapter.Insert(newId, unitsSold[i], dollarsSold[i], cogsSold[i], period);
                        }
                    }
                }
                else // item register
                {
                    // This branch reads thirteen amounts and thirteen quantities with no period
                    // rotation. Index i goes to Period(i+1) and Period(i+1)Qty.
                    var dollars = new decimal[13];
                    var units = new decimal[13];

                    // These opening values are checked against Balance and QtyBalance, and are
                    // stored there on the ItemActivity row.
                    var beginUnits = (decimal)prmDataRow[BEGIN_UNITS];
                    var beginDollars = (decimal)prmDataRow[BEGIN_DOLLARS];

                    for (var i = 0; i < 13; ++i)
                    {
                        dollars[i] = ((decimal)prmDataRow[DOLLARS + "(" + i + ")"]);
                        // Field names carry the index, from dollars(0) and units(0) up to
                        // dollars(12) and units(12).
                        units[i] = ((decimal)prmDataRow[UNITS + "(" + i + ")"]);
                    }

                    // Validate range
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Balance"], beginDollars))
                    {
                        // Every check in this block follows the same rule: an out-of-range value
                        // becomes 0 and one warning naming the item and column is logged, so the
                        // row is still written.
                        beginDollars = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Balance is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["QtyBalance"], beginUnits))
                    {
                        beginUnits = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " QtyBalance is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period1"], dollars[0]))
                    {
                        dollars[0] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period 1 is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period2"], dollars[1]))
                    {
                        dollars[1] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period 2 is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period3"], dollars[2]))
                    {
                        dollars[2] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period 3 is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period4"], dollars[3]))
                    {
                        dollars[3] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period 4 is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period5"], dollars[4]))
                    {
                        dollars[4] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period 5 is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period6"], dollars[5]))
                    {
                        dollars[5] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period 6 is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period7"], dollars[6]))
                    {
                        dollars[6] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period 7 is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period8"], dollars[7]))
                    {
                        dollars[7] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period 8 is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period9"], dollars[8]))
                    {
                        dollars[8] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period 9 is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period10"], dollars[9]))
                    {
                        dollars[9] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period 10 is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period11"], dollars[10]))
                    {
                        dollars[10] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period 11 is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period12"], dollars[11]))
                    {
                        dollars[11] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period 12 is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period13"], dollars[12]))
                    {
                        dollars[12] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period13 is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period1Qty"], units[0]))
                    {
                        units[0] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period1Qty is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period2Qty"], units[1]))
                    {
                        units[1] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period2Qty is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period3Qty"], units[2]))
                    {
                        units[2] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period3Qty is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period4Qty"], units[3]))
                    {
                        units[3] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period4Qty is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period5Qty"], units[4]))
                    {
                        units[4] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period5Qty is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period6Qty"], units[5]))
                    {
                        units[5] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period6Qty is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period7Qty"], units[6]))
                    {
                        units[6] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period7 Qtyis out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period8Qty"], units[7]))
                    {
                        units[7] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period8Qty is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period9Qty"], units[8]))
                    {
                        units[8] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period9Qty is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period10Qty"], units[9]))
                    {
                        units[9] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period10Qty is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period11Qty"], units[10]))
                    {
                        units[10] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period11Qty is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period12Qty"], units[11]))
                    {
                        units[11] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period12Qty is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNamePrecisionScaleMap["Period13Qty"], units[12]))
                    {
                        units[12] = 0;
                        UpgradeLogging.WarningList.Add("ItemActivity: " + invItemPtr + " Period13Qty is out of range. Set to 0.");
                    }
                    // One ItemActivity row is inserted per source row of type 127. theYear is used
                    // unchanged and itemActivityRegister is not consulted, so two source rows for
                    // the same item and year give two inserts.
                    _itemActivityTableAdapter.Insert(invItemPtr, theYear, beginDollars, beginUnits,
                        dollars[0], dollars[1], dollars[2], dollars[3], dollars[4], dollars[5], dollars[6], dollars[7],
                        dollars[8], dollars[9], dollars[10], dollars[11], dollars[12],
                        units[0], units[1], units[2], units[3], units[4], units[5], units[6],
                        units[7], units[8], units[9], units[10], units[11], units[12]
                        );
                }

                // Counted for every source row, whichever branch it took, so the reported item
                // number equals the rows read so far.
                countedRow++;

                // Inform caller of any updates to the upgrade status
                EventDetails.CurrentStepItemNumber = countedRow;

                // Called once per source row, after all of that row's writes.
                UpgraderStatusChanged();
            }
        }

        /// <summary>
        /// Base cleanup runs first. The adapters are disposed only on an explicit Dispose, not from
        /// a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _itemActivityTableAdapter.Dispose();
                _tbTaskRegisterTableAdapter.Dispose();
                _tbTaskRegistersTableAdapter.Dispose();
                _itemRegisterTableAdapter.Dispose();
            }     
        }

        #endregion
    }
}

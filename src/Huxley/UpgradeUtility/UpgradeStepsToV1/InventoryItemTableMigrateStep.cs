/*
 * Copies a legacy source table into the destination SQL CE database, one source row at a time.
 * Each row's record type picks between an item path and an activity path; other types are only
 * counted for progress. An item becomes one Item row plus, by its flags, SoldItem rows with a
 * price matrix, a PurchasedItem row, an InventoriedItem row, custom list and custom field values,
 * and an image. Migrate resets state in the helper class that later steps share: the sold and
 * purchased unit ratios keyed by record id. InsertActivity can set a flag, and Migrate checks it
 * once after the loop to update the licence product code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using VALNEVIK.Huxley.API.Interface;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.DataAccess.SQLCE;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ActivityDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CustomFieldDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CustomListValueDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.InventoriedItemDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.InventoryCustomeListValueDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ItemCustomFieldValueDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ItemDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ItemImageDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PriceLevelDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PurchasedItemDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SoldItemDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SoldItemPriceMatrixLineDataSetTableAdapters;
using VALNEVIK.Huxley.Upgrader.Constants;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Adds a migrate step for inventory and activity records; it overrides Migrate, and Dispose
    /// releases every table adapter the constructor creates.
    /// </summary>
    internal class InventoryItemTableMigrateStep : MigrateStep
    {
        #region Constants

        /// <summary>
        /// Item and activity descriptions longer than this are cut to their first 255 characters
        /// before insert.
        /// </summary>
        private const int DescriptionMaxLength = 255;
        /// <summary>
        /// Record type values matched in Migrate's switch; rows of any other type get no insert but
        /// still advance the progress counter.
        /// </summary>
        private const short ITEM_TYPE = 8;
        private const short ACTIVITY_TYPE = 57;
        /// <summary>
        /// Image files larger than this many bytes are not stored; a warning is logged instead.
        /// </summary>
        private const long IMAGE_LIMIT = 200000; // ~200k bytes

        /// <summary>
        /// Source column names; array-like columns such as priceBreak, priceLevel and customList
        /// are addressed by appending "(n)" or "(col)(row)" to the base name.
        /// </summary>
        private const string ITEM_NUMBER32 = "itemNumber[32]";
        private const string ITEM_NAME32 = "itemName[32]";
        private const string IS_INACTIVE = "isInactive";
        /// <summary>
        /// The iif column is read as a BitArray: bit 0 gives high precision pricing and bit 1 gives
        /// sell-price-includes-tax.
        /// </summary>
        private const string IIF = "iif";

        private const string INCOME_ACCT_PTR = "incomeAcctPtr";

        private const string SELL_PRICE = "sellPrice";
        private const string SELL_TAX_CODE_ID = "sellTaxCodeID";
        private const string SELL_UNIT6 = "sellUnit[6]";
        private const string SELL_RATIO_UNITS = "sellRatioUnits";
        private const string CALC_SALES_TAX_ON = "calcSalesTaxOn";
        private const string PRICE_BREAK = "priceBreak";
        private const string PRICE_LEVEL = "priceLevel";

        private const string EXPENSE_ACCT_PTR = "expenseAcctPtr";

        private const string BUY_TAX_CODE_ID = "buyTaxCodeID";
        private const string VENDOR_PTR = "vendorPtr";
        private const string BUY_UNIT6 = "buyUnit[6]";
        private const string STANDARD_COST = "standardCost";
        private const string REORDER_LEVEL = "reorderLevel";
        private const string BUY_QUANTITY = "buyQuantity";
        private const string BUY_RATIO_UNITS = "buyRatioUnits";

        private const string DEF_SELL_LOCATION = "defSellLocation";
        private const string DEF_RECV_LOCATION = "defRecvLocation";
        private const string INVENTORY_ACCT_PTR = "inventoryAcctPtr";

        private const string CUSTOM_LIST = "customList";
        private const string IS_SOLD = "isSold";
        private const string USE_THIS_RATE = "useThisRate";
        private const string BUY_PRICE = "buyPrice";
        private const string IS_HOURLY = "isHourly";

        // Inventory Price Methods
        private const int ACTUAL_SELLING_PRICE = 0;
        /// <summary>
        /// Values 0 to 3 of calcSalesTaxOn handled by the switch in InsertInventoryItem; 1, 2 and 3
        /// all map to the base selling price method.
        /// </summary>
        private const int LAST_COST = 1;
        private const int AVERAGE_COST = 2;
        private const int BASE_SELLING_PRICE = 3;

        /// <summary>
        /// Destination activity column whose precision and scale Migrate loads, so InsertActivity
        /// can range-check rates against it.
        /// </summary>
        private const string COL_RATE = "Rate";

        #endregion

        #region field

        /// <summary>
        /// Every adapter shares DestDbCeConnection; the constructor sets it and Dispose releases
        /// each adapter.
        /// </summary>
        private readonly ActivityTableAdapter _activityTableAdapter;
        private readonly InventoriedItemTableAdapter _inventoriedItemTableAdapter;
        private readonly ItemTableAdapter _itemTableAdapter;
        private readonly ItemImageTableAdapter _itemImageTableAdapter;
        private readonly ItemCustomFieldValueTableAdapter _itemCustomFieldValueTableAdapter;
        private readonly InventoryCustomListValueTableAdapter _inventoryCustomListValueTableAdapter;
        private readonly CustomFieldTableAdapter _customFieldTableAdapter;
        private readonly CustomListValueTableAdapter _customListValueTableAdapter;
        private readonly SoldItemTableAdapter _soldItemTableAdapter;
        private readonly SoldItemPriceMatrixLineTableAdapter _soldItemPriceMatrixLineTableAdapter;
        private readonly PriceLevelTableAdapter _priceLevelTableAdapter;
        private readonly PurchasedItemTableAdapter _purchasedItemTableAdapter;
        /// <summary>
        /// Dataset table names taken from each adapter's first mapping; they are used for identity
        /// insert and as the key for the decimal range check.
        /// </summary>
        private string _itemTableName;
        private string _activityTableName;
        /// <summary>
        /// Graphics folder beside the original file, the first place item images are looked up.
        /// </summary>
        private string _imageDir;
        /// <summary>
        /// Set to true only by BrowseImageFolder when the user confirms a folder; that method runs
        /// on a separate thread, and this field is read once that thread has ended.
        /// </summary>
        private bool _imageFolderSelected;
        /// <summary>
        /// Reset at the start of Migrate and set by InsertActivity; when true after all rows,
        /// Migrate writes product code 30.
        /// </summary>
        private bool _nzAccountingPlus;

        /// <summary>
        /// Define if the source file's product code is old than Accounting Plus
        /// </summary>
        protected bool _notAccountingPlusOrAbove;

        #endregion

        #region ctor

        /// <summary>
        /// Builds each table adapter on the destination connection, so all inserts in this step go
        /// through that connection.
        /// </summary>
        public InventoryItemTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _activityTableAdapter = new ActivityTableAdapter { Connection = DestDbCeConnection };
            _itemTableAdapter = new ItemTableAdapter { Connection = DestDbCeConnection };
            _inventoriedItemTableAdapter = new InventoriedItemTableAdapter { Connection = DestDbCeConnection };
            _itemImageTableAdapter = new ItemImageTableAdapter { Connection = DestDbCeConnection };
            _itemCustomFieldValueTableAdapter = new ItemCustomFieldValueTableAdapter { Connection = DestDbCeConnection };
            _inventoryCustomListValueTableAdapter = new InventoryCustomListValueTableAdapter { Connection = DestDbCeConnection };
            _customFieldTableAdapter = new CustomFieldTableAdapter { Connection = DestDbCeConnection };
            _customListValueTableAdapter = new CustomListValueTableAdapter { Connection = DestDbCeConnection };
            _soldItemTableAdapter = new SoldItemTableAdapter { Connection = DestDbCeConnection };
            _soldItemPriceMatrixLineTableAdapter = new SoldItemPriceMatrixLineTableAdapter { Connection = DestDbCeConnection };
            _priceLevelTableAdapter = new PriceLevelTableAdapter { Connection = DestDbCeConnection };
            _purchasedItemTableAdapter = new PurchasedItemTableAdapter { Connection = DestDbCeConnection };

            EventDetails.StepDescription = "Inventory Table";
        }

        #endregion

        #region protected override methods

        protected override void Migrate()
        {
            // Progress and the shared ratio dictionaries are reset on each run, so a second run
            // starts from empty maps. GetProductCode returns -1 when no licence value is found,
            // which counts as below 30.
            EventDetails.CurrentStepItemNumber = 0;
            UpgradeVersionLegacyToV1Helper.PurchasedItemRatio = new Dictionary<int, double>();
            UpgradeVersionLegacyToV1Helper.SoldItemRatio = new Dictionary<int, double>();
            _nzAccountingPlus = false;
            _notAccountingPlusOrAbove = GetProductCode() < 30;

            AlphaFileDataSet.AlphaFileDataTable alphaDataTable = AlphaDataTable;

            // Get Price Level Table RecordID Corresponding to Price Level - Indexed 
            int[] primaryTable = new int[6];
            // Builds primaryTable from LevelIndex 1..6 to RecordID at index 0..5. For example
            // LevelIndex 3 with RecordID 17 sets primaryTable[2] = 17, which price matrix column 2
            // uses. A missing level leaves 0, and a LevelIndex outside 1..6 throws.
            using (PriceLevelDataSet.PriceLevelDataTable table = _priceLevelTableAdapter.GetData())
            {
                foreach (PriceLevelDataSet.PriceLevelRow row in table.Rows)
                {
                    primaryTable[row.LevelIndex - 1] = row.RecordID;
                }
            }

            // For Trigger recording
            _itemTableName = _itemTableAdapter.Adapter.TableMappings[0].DataSetTable;
            _activityTableName = _activityTableAdapter.Adapter.TableMappings[0].DataSetTable;

            // Uses the folder of the original file plus "Graphics" as the default image location
            // for InsertItemImageTable.
            _imageDir = Path.GetDirectoryName((UpgradeUtility.OriginalFilePath)) + Path.DirectorySeparatorChar + "Graphics";
            // Clearing and then loading the Rate precision must happen before the row loop,
            // because InsertActivity validates every rate under the key "{activity table}-Rate".
            UpgradeLogging.DecimalColumnPrecScaleMap.Clear();
            UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, _activityTableName, COL_RATE);
            // Start an enumerator to handle the rows for this table.
            foreach (PrmDataRow dataRow in PrmTableAccessor.DataRows)
            {
                // Seven slots, all empty by default, so a row with no alpha record or a missing
                // one still inserts empty text. Slot 0 goes to the purchased item, slots 1 to 3 to
                // custom fields, slot 4 to the description and slot 5 to the image file name.
                string[] alphaString = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

                // The alpha pointer may be null, and the lookup may find no record; either way the
                // defaults stay.
                int? alphaPointer = (int?)dataRow["itemAlphaInfo"];
                short recordType = (short)dataRow[REC_TYPE];

                if (alphaPointer != null)
                {
                    AlphaFileDataSet.AlphaFileRow alpha = alphaDataTable.FindByRecordID((int)alphaPointer);

                    // Grab the info only if valid data exists
                    if (alpha != null)
                    {
                        alphaString[0] = alpha.AlphaInfo01;
                        alphaString[1] = alpha.AlphaInfo02;
                        alphaString[2] = alpha.AlphaInfo03;
                        alphaString[3] = alpha.AlphaInfo04;
                        alphaString[4] = alpha.AlphaInfo05;
                        alphaString[5] = alpha.AlphaInfo06;
                        alphaString[6] = alpha.AlphaInfo07;
                    }
                }

                // Only the two known record types write anything; any other type falls through the
                // switch with no insert.
                switch (recordType)
                {
                    case ITEM_TYPE:
                        InsertInventoryItem(dataRow, alphaString, primaryTable);
                        break;
                    case ACTIVITY_TYPE:
                        InsertActivity(dataRow, alphaString);
                        break;
                }
                // Counts every source row, including skipped types, then reports progress.
                EventDetails.CurrentStepItemNumber++;

                UpgraderStatusChanged();
            }

            // Checked once after all rows, so the product code update runs at most once per
            // Migrate call.
            if (_nzAccountingPlus)
            {
                UpdateProductCode(30);
            }
        }

        /// <summary>
        /// Writes one item across several tables keyed by the source record id. The Item row comes
        /// first, inside identity insert, so the child tables can reference that id. Then come the
        /// sold, bought and inventory parts (each only if its flag is nonzero), the custom lists
        /// and fields, and the image.
        /// </summary>
        private void InsertInventoryItem(PrmDataRow dataRow, string[] alphaString, int[] pricelevelId)
        {
            int recordId = (int)dataRow[REC_ID];
            short isSold = (short)dataRow[IS_SOLD];
            short isBought = (short)dataRow["isBought"];
            short isInventory = (short)dataRow["isInventory"];

            // Item number and name are fixed-width byte fields decoded with the system ANSI code
            // page, with trailing NUL padding removed.
            Encoding enc = Encoding.Default;
            string itemNumber = enc.GetString((byte[])dataRow[ITEM_NUMBER32]).TrimEnd('\0');
            string itemName = enc.GetString((byte[])dataRow[ITEM_NAME32]).TrimEnd('\0');

            // Identity insert stays on only inside this using block, so the Item row keeps the
            // source record id as its key.
            using (new AutoIdentityInsertEnabler(_itemTableName, DestDbCeConnection)) // requires to insert records with explicit values for identity column
            {
                bool isInActive = (short)dataRow[IS_INACTIVE] != 0;
                bool useHighPrecisionPricing = ((BitArray)dataRow[IIF])[0];
                // debit account is income account
                int? debitAccountId = (int?)dataRow[INCOME_ACCT_PTR];
                int? inventoryAccountId = (int?)dataRow[INVENTORY_ACCT_PTR];
                int? creditAccountId = null;
                int? cosAccountId = null;
                // Use of the expense pointer: a bought, non-inventory item uses it as the credit
                // account; a sold inventory item uses it as the COS account; otherwise it is
                // ignored. Example: isBought=1, isSold=1, isInventory=1 fails the first test and
                // takes the second, giving a COS account and no credit account.
                if (isBought == 1 && isInventory == 0)
                {
                    creditAccountId = (int?)dataRow[EXPENSE_ACCT_PTR]; // Premier expense account
                }
                else if (isSold == 1 && isInventory == 1)
                {
                    cosAccountId = (int?)dataRow[EXPENSE_ACCT_PTR]; // Premier COS account
                }

                // Credit, income and inventory pointers are each passed through GetArlAccount
                // before the insert; the COS pointer is inserted as read.
                creditAccountId = GetArlAccount(creditAccountId);
                debitAccountId = GetArlAccount(debitAccountId);
                inventoryAccountId = GetArlAccount(inventoryAccountId);

                _itemTableAdapter.Insert(recordId, itemNumber, itemName, alphaString[4].Length <= DescriptionMaxLength ? alphaString[4] : alphaString[4].Substring(0, DescriptionMaxLength), isInActive, useHighPrecisionPricing
                    , creditAccountId // Premier expense account
                    , debitAccountId // Premier income account
                    , inventoryAccountId
                    , cosAccountId); // Premier COS account
            }

            if (isSold != 0)
            {
                decimal? unitPrice = (decimal?)dataRow[SELL_PRICE];
                int? itemTaxCodeId = (int?)dataRow[SELL_TAX_CODE_ID];
                if (!itemTaxCodeId.HasValue)
                {
                    itemTaxCodeId = UpgradeVersionLegacyToV1Helper.DefaultItemTaxCodeId;
                }

                string unit = PrmDataUtility.ByteArrayToString((byte[])dataRow[SELL_UNIT6]);
                // An empty sellRatioUnits value gives a ratio of 1; otherwise the short value is
                // used as a double.
                double ratio = string.IsNullOrEmpty(dataRow[SELL_RATIO_UNITS].ToString()) ? 1 : (double)(short)dataRow[SELL_RATIO_UNITS];

                int calcSalesTaxOn = (short)dataRow[CALC_SALES_TAX_ON];
                bool sellIncludesTax = ((BitArray)dataRow[IIF])[1];
                // Values above 3 give a customer tax code id equal to the value minus 3; for
                // example 5 gives 2, while 0 to 3 give null.
                int? customerTaxCodeId = (calcSalesTaxOn > 3) ? calcSalesTaxOn - 3 : (int?)null;

                int unitPricingMethod;

                switch (calcSalesTaxOn)
                {
                    case ACTUAL_SELLING_PRICE:
                        unitPricingMethod = (int)API.Constant.UnitPricingMethod.ActualSellingPrice;
                        break;
                    case LAST_COST:
                    case AVERAGE_COST:
                    case BASE_SELLING_PRICE:
                        unitPricingMethod = (int)API.Constant.UnitPricingMethod.BaseSellingPrice;
                        break;
                    default:
                        unitPricingMethod = 2;
                        break;
                }

                _soldItemTableAdapter.Insert(recordId, unitPrice, itemTaxCodeId, unit, ratio, unitPricingMethod, customerTaxCodeId, sellIncludesTax);
                // Taken right after the SoldItem insert and used as the parent key of every price
                // matrix line for this item.
                int matrixId = MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
                // Only the first ratio seen for a record id is kept, and a zero or negative ratio
                // is stored as 1; for example ratio 0 is stored as 1.
                if (!UpgradeVersionLegacyToV1Helper.SoldItemRatio.ContainsKey(recordId))
                {
                    UpgradeVersionLegacyToV1Helper.SoldItemRatio.Add(recordId, ratio > 0 ? ratio : 1);
                }

                //  Insert Item Price Matrix
                //  Iterate thru matrix rows
                for (int rowIndex = 0; rowIndex < 5; rowIndex++)
                {
                    // Special Case - Ignore repeated break values
                    if (rowIndex > 0)
                    {
                        // Rows stop at the first break value that is not greater than the one
                        // before it. For example, breaks 0, 10, 20, 20, 30 write rows 0, 1 and 2
                        // (18 lines) and stop at index 3, so at most 5 rows of 6 lines are
                        // written.
                        if ((double)(decimal)dataRow[PRICE_BREAK + "(" + (rowIndex - 1) + ")"] >= (double)(decimal)dataRow[PRICE_BREAK + "(" + rowIndex + ")"])
                        {
                            break;
                        }
                    }

                    // PRICE_BREAK
                    double breakValue = (double)(decimal)dataRow[PRICE_BREAK + "(" + rowIndex + ")"];
                    // Row 0 is always written with a break of 0, whatever the source holds.
                    if (rowIndex == 0)
                    {
                        breakValue = 0; // Special Case - Starting Value not used in ArL
                    }

                    // Item Price Matrix Column 1-6
                    for (int colIndex = 0; colIndex < 6; colIndex++)
                    {
                        // PRICE_LEVEL
                        decimal priceLevel = (decimal)dataRow[PRICE_LEVEL + "(" + colIndex + ")" + "(" + rowIndex + ")"];
                        // The column index picks the destination price level id built in Migrate,
                        // so column c links to the level whose LevelIndex is c+1.
                        _soldItemPriceMatrixLineTableAdapter.Insert(matrixId, pricelevelId[colIndex], breakValue, priceLevel);
                    }
                }
            }

            // The buy tax code falls back to the helper's default when null, as for the sell side.
            if (isBought != 0)
            {
                int? itemTaxCodeId = (int?)dataRow[BUY_TAX_CODE_ID];
                if (!itemTaxCodeId.HasValue)
                {
                    itemTaxCodeId = UpgradeVersionLegacyToV1Helper.DefaultItemTaxCodeId;
                }

                int? supplierId = (int?)dataRow[VENDOR_PTR];
                string unit = PrmDataUtility.ByteArrayToString((byte[])dataRow[BUY_UNIT6]);
                decimal unitPrice = (decimal)dataRow[STANDARD_COST];
                // Purchase order tracking is off only when the data compliance region is 64, and
                // on for every other region.
                bool hasPurchaseOrderTracking = 64 != UpgradeVersionLegacyToV1Helper.DataComplianceRegion;
                double? reorderQty = (double?)(decimal)dataRow[REORDER_LEVEL];
                double? unitQuantity = (double?)(decimal)dataRow[BUY_QUANTITY];
                // Same ratio rule as the sell side: empty text gives 1, otherwise the short value.
                double ratio = string.IsNullOrEmpty(dataRow[BUY_RATIO_UNITS].ToString()) ? 1 : (double)(short)dataRow[BUY_RATIO_UNITS];
                decimal buyPrice = (decimal)dataRow[BUY_PRICE];

                _purchasedItemTableAdapter.Insert(recordId, itemTaxCodeId, supplierId, alphaString[0], unit, unitPrice, hasPurchaseOrderTracking, reorderQty, unitQuantity, ratio, buyPrice);
                // Keeps the first purchased ratio per record id and stores a zero or negative
                // ratio as 1.
                if (!UpgradeVersionLegacyToV1Helper.PurchasedItemRatio.ContainsKey(recordId))
                {
                    UpgradeVersionLegacyToV1Helper.PurchasedItemRatio.Add(recordId, ratio > 0 ? ratio : 1);
                }
            }

            // reorderLevel and buyQuantity are read again here from the same columns the bought
            // section uses, so an inventory-only item still gets them.
            if (isInventory != 0)
            {
                double? reorderQty = (double?)(decimal)dataRow[REORDER_LEVEL];
                double? unitQuantity = (double?)(decimal)dataRow[BUY_QUANTITY];
                // The receive location field fills the buy location parameter and the sell
                // location fills the sell parameter, in that order.
                int? defaultBuyLocationRecordId = (int?)dataRow[DEF_RECV_LOCATION];
                int? defaultSellLocationRecordId = (int?)dataRow[DEF_SELL_LOCATION];
                // currentBalance, onHand and costPrice become the current quantity, the on-hand
                // quantity (converted to double) and the average unit cost.
                decimal currentQuantityOnHand = (decimal)dataRow["currentBalance"];
                decimal quantityOnHand = (decimal)dataRow["onHand"];
                decimal averageUnitCost = (decimal)dataRow["costPrice"];

                _inventoriedItemTableAdapter.Insert(recordId, reorderQty, unitQuantity, defaultBuyLocationRecordId, defaultSellLocationRecordId,
                                                   currentQuantityOnHand, (double)quantityOnHand, averageUnitCost);
            }
            // Handles three slots: slot i pairs customList(i) with alpha text 1+i. A null list
            // pointer skips the list value, and empty text skips the custom field, whose slot
            // index i is stored with it.
            for (int i = 0; i < 3; i++)
            {
                int? customListNumber = (int?)dataRow[CUSTOM_LIST + "(" + i + ")"];
                if (customListNumber != null)
                {
                    int customListValue = (int)dataRow[CUSTOM_LIST + "(" + i + ")"];
                    _inventoryCustomListValueTableAdapter.Insert(recordId, customListValue);
                }

                if (!string.IsNullOrEmpty(alphaString[1 + i]))
                {
                    _itemCustomFieldValueTableAdapter.Insert(recordId, alphaString[1 + i], i);
                }
            }

            // handle image
            if (!string.IsNullOrEmpty(alphaString[5]))
            {
                // Runs only when the alpha record names an image file.
                InsertItemImageTable(recordId, alphaString[5]);
            }
        }

        /// <summary>
        /// Runs on the STA thread that InsertItemImageTable starts. Cancel leaves
        /// _imageFolderSelected false. OK stores the folder in the shared helper, so later missing
        /// images are looked up there without another prompt.
        /// </summary>
        private void BrowseImageFolder()
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog
            {
                Description = "Specify graphic folder path",
                SelectedPath = Path.GetDirectoryName((UpgradeUtility.OriginalFilePath)),
                ShowNewFolderButton = false
            };

            if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }


            string folderPath = folderBrowserDialog.SelectedPath;
            // Adds a trailing separator because InsertItemImageTable joins this folder and the
            // file name with no separator between them.
            folderPath = !folderPath.EndsWith("\\") ? folderPath + Path.DirectorySeparatorChar : folderPath;
            UpgradeVersionLegacyToV1Helper.PremierImageSecondaryStoredDirectory = folderPath;
            _imageFolderSelected = true;
        }

        /// <summary>
        /// Insert ItemImage
        /// </summary>
        /// <param name="itemRecordId">item table's primary key</param>
        /// <param name="imageStr">item image full qualified path string</param>
        private void InsertItemImageTable(int itemRecordId, string imageStr)
        {
            // First lookup: the Graphics folder with the stored image file name.
            string imageFilePath = _imageDir + Path.DirectorySeparatorChar + imageStr;

            if (!File.Exists(imageFilePath))
            {
                // The secondary folder is held in the helper, not in this instance. Once it is
                // set, by the user or by the fallback below, later misses skip the prompt and go
                // straight to the second lookup.
                var imageSecondaryDir = UpgradeVersionLegacyToV1Helper.PremierImageSecondaryStoredDirectory;
                if (string.IsNullOrEmpty(imageSecondaryDir))
                {
                    // Reset before any prompt, so only a confirmed selection in this call can set
                    // it to true.
                    _imageFolderSelected = false;
                    if (UpgradeUtility.PromptMessageBox)
                    {
                        string defaultMessage = string.Format(
                            "One or more item images cannot be found in a default graphic folder. You can select another folder where the graphics could be found. If you do not select a folder, images will not be upgraded.\n\nWould you like to select another folder?");
                        string longPathMessage = string.Format(
                            "The item image(s) path would be too long. You can try select a location that has a shorter path. If you do not select a folder, images will not be upgraded.\n\nWould you like to select another folder?");
                        // The long-path text is shown when the folder reaches 248 characters or
                        // the full path reaches 260, the same limits the warning below reports.
                        if (MessageBox.Show(_imageDir.Length >= 248 || imageFilePath.Length >= 260 ? longPathMessage : defaultMessage,
                                            @"Warning",
                                            MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            // Create a thread to show the folder browse dialog
                            Thread thread = new Thread(
                                BrowseImageFolder)
                                {
                                    Name = "BrowseImageFolder"
                                };
                            // FolderBrowserDialog needs a single-threaded apartment; SpinUntil
                            // blocks until the thread exits, so _imageFolderSelected is read only
                            // after the dialog has closed.
                            thread.SetApartmentState(ApartmentState.STA);
                            thread.Start();
                            SpinWait.SpinUntil(() => thread.IsAlive == false);
                        }
                    }

                    // If the user declines, cancels, or is never prompted, the Graphics folder
                    // itself is stored as the secondary folder. The second lookup then repeats the
                    // first one, and the item gets a warning.
                    if (!_imageFolderSelected)
                    {
                        var currentFolder = _imageDir;
                        currentFolder = !currentFolder.EndsWith("\\") ? currentFolder + Path.DirectorySeparatorChar : currentFolder;
                        UpgradeVersionLegacyToV1Helper.PremierImageSecondaryStoredDirectory = currentFolder;
                        imageSecondaryDir = currentFolder;
                    }
                    else
                    {
                        imageSecondaryDir = UpgradeVersionLegacyToV1Helper.PremierImageSecondaryStoredDirectory;
                    }
                }

                // Second lookup. On a miss, the warning says whether the path lengths reached 248
                // or 260 characters or the file was simply absent, and no image row is written.
                imageFilePath = imageSecondaryDir + imageStr;
                if (!File.Exists(imageFilePath))
                {
                    if (imageSecondaryDir.Length >= 248 || imageFilePath.Length >= 260)
                    {
                        UpgradeLogging.WarningList.Add("ItemImage for ItemID - " + itemRecordId + " has exceeded the limit of 248 characters for a directory, or 260 for a directory and file name : " + imageFilePath);
                    }
                    else
                    {
                        UpgradeLogging.WarningList.Add("ItemImage for ItemID - " + itemRecordId + " File not found : " + imageFilePath);
                    }

                    return;
                }
            }

            // Files over IMAGE_LIMIT bytes are skipped with a warning. Example: a 250000-byte file
            // is skipped, and a 150000-byte file is stored.
            FileInfo fileInfo = new FileInfo(imageFilePath);
            if (fileInfo.Exists)
            {
                long length = fileInfo.Length;
                if (length <= IMAGE_LIMIT)
                {
                    // The Image is loaded only for its RawFormat, which is stored as text beside
                    // the bytes. The file is read separately as raw bytes, and the int cast is
                    // within range because length is at most 200000.
                    using (Image image = Image.FromFile(imageFilePath))
                    {
                        byte[] myRawData = new BinaryReader(new FileStream(imageFilePath, FileMode.Open, FileAccess.Read)).ReadBytes((int)length);
                        _itemImageTableAdapter.Insert(myRawData, image.RawFormat.ToString(), itemRecordId);
                    }
                }
                else
                {
                    UpgradeLogging.WarningList.Add("ItemImage for ItemID - " + itemRecordId + " has exceeded the size limit.");
                }
            }
        }

        /// <summary>
        /// Inserts one activity with the source record id as its key, inside identity insert. It
        /// may also mark the run for the product code update that Migrate applies after the loop.
        /// </summary>
        private void InsertActivity(PrmDataRow dataRow, string[] alphaString)
        {
            using (new AutoIdentityInsertEnabler(_activityTableName, DestDbCeConnection)) // requires to insert records with explicit values for identity column
            {
                int recordId = (int)dataRow[REC_ID];
                decimal? standardRate = (decimal?)dataRow[SELL_PRICE];
                // Checks the rate against the Rate precision loaded in Migrate; a value outside
                // that range is stored as 0 and a warning is logged.
                if (!UpgradeLogging.ValidateDecimalRange($"{_activityTableName}-{COL_RATE}", standardRate.Value))
                {
                    standardRate = 0;
                    UpgradeLogging.WarningList.Add($"Activity: {recordId}. Rate is out of range. Set to 0.");
                }
                int? itemTaxCodeId = (int?)dataRow[SELL_TAX_CODE_ID];
                int? incomeAccountId = (int?)dataRow[INCOME_ACCT_PTR];
                incomeAccountId = GetArlAccount(incomeAccountId);
                bool useHighPrecisionPricing = ((BitArray)dataRow[IIF])[0];
                bool isSold = ((short)dataRow[IS_SOLD]) != 0;
                string itemNumber = PrmDataUtility.ByteArrayToString((byte[])dataRow[ITEM_NUMBER32]);
                string itemName = PrmDataUtility.ByteArrayToString((byte[])dataRow[ITEM_NAME32]);
                short useThisRate = (short)dataRow[USE_THIS_RATE];

                string unit = PrmDataUtility.ByteArrayToString((byte[])dataRow[SELL_UNIT6]);
                // The activity counts as active unless isInactive is exactly 1, while items treat
                // any nonzero isInactive as inactive.
                bool isActive = 1 != (short)dataRow[IS_INACTIVE];
                // The isHourly short is stored as the charge type.
                int? chargeType = (short?)dataRow[IS_HOURLY];
#pragma warning disable IDE0058
                _activityTableAdapter.Insert(recordId, itemNumber, itemName, alphaString[4].Length <= DescriptionMaxLength ? alphaString[4] : alphaString[4].Substring(0, DescriptionMaxLength), isActive, useHighPrecisionPricing, isSold, standardRate, incomeAccountId, itemTaxCodeId, chargeType, unit, useThisRate);
#pragma warning restore IDE0058

                // DataComplianceRegion 64 : NZ manage to AccountRight Accounting Plus automatically
                if (64 == UpgradeVersionLegacyToV1Helper.DataComplianceRegion && _notAccountingPlusOrAbove)
                {
                    // update the ARL product code as AccountRight Accounting Plus
                    if (!_nzAccountingPlus)
                    {
                        // This only sets the flag; the Licence update waits until Migrate has
                        // processed every row.
                        _nzAccountingPlus = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the licence product code; a null scalar result gives -1, which Migrate treats as
        /// below 30.
        /// </summary>
        protected int GetProductCode()
        {
            object obj = HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, "SELECT ProductCode FROM Licence");
            return obj == null ? -1 : Convert.ToInt32(obj);
        }

        /// <summary>
        /// Updates ProductCode on every Licence row. The value is a short, so the interpolated SQL
        /// contains only a number, and the scalar result is ignored.
        /// </summary>
        protected void UpdateProductCode(short productCode)
        {
            string sqlClause = $"UPDATE Licence SET ProductCode={productCode}";
            HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, sqlClause);
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Base disposal always runs first. Only when disposing is true are the twelve adapters
        /// released as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposing)
            {
                return;
            }
            _itemTableAdapter.Dispose();
            _inventoriedItemTableAdapter.Dispose();
            _itemImageTableAdapter.Dispose();
            _itemCustomFieldValueTableAdapter.Dispose();
            _inventoryCustomListValueTableAdapter.Dispose();
            _customFieldTableAdapter.Dispose();
            _customListValueTableAdapter.Dispose();
            _soldItemTableAdapter.Dispose();
            _soldItemPriceMatrixLineTableAdapter.Dispose();
            _priceLevelTableAdapter.Dispose();
            _purchasedItemTableAdapter.Dispose();
            _activityTableAdapter.Dispose();
        }

        #endregion
    }
}

/*
 * Copies sale and purchase line rows from the PRM source into the destination SaleAndPurchaseLine
 * table, then adds indexes to that table and to SaleAndPurchase. Migrate first reads a default
 * location id from SPBillOrgLocation, loads the item table into memory and records decimal
 * precision for fifteen columns. With identity insert on, it goes through each PRM row: it flips
 * signs on purchase lines, sorts items into activities and inventory items, fills in missing
 * accounts, works out unit prices again for tax-inclusive parents, converts foreign-currency
 * amounts and sets out-of-range decimals to zero before inserting. The helpers query parent
 * SaleAndPurchase rows in the destination, so those rows need to be present when this step runs.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    class SaleAndPurchaseLineMigrateStep : MigrateStep
    {
        #region Fields

        /// <summary>
        /// Inserts the migrated rows. Its first table mapping also gives the table name used for
        /// identity insert.
        /// </summary>
        private readonly DataSets.SalesAndPurchasesLineDataSetTableAdapters.SaleAndPurchaseLineTableAdapter _adpSaleAndPurchaseLine;
        /// <summary>
        /// Reads the whole Item table a single time. The result is kept in _itemDataTableHandle for
        /// the account lookups in GetItemAccountId.
        /// </summary>
        private readonly DataSets.ItemDataSetTableAdapters.ItemTableAdapter _itemTableAdapter;
        /// <summary>
        /// Holds the loaded item table so that Dispose can release it together with the adapters.
        /// </summary>
        private readonly Utilities.General.DisposableHandle<ItemDataSet.ItemDataTable> _itemDataTableHandle =
            new Utilities.General.DisposableHandle<ItemDataSet.ItemDataTable>();
        /// <summary>
        /// Used to open the SPBillOrgLocation accessor in Migrate. Dispose clears this reference.
        /// </summary>
        private VALNEVIK.Huxley.MigrationTool.PrmReader.ISuperFile _superfile;

        #endregion

        #region DB Tags

        /// <summary>
        /// These are the column names read from each PRM line row.
        /// </summary>
        private const string QUANTITY = "quantity";
        private const string UNIT_PRICE = "unitPrice";
        private const string DISCOUNT = "discount";
        private const string AMOUNT = "amount";
        private const string COGS_AMOUNT = "cogsAmount";
        private const string PARENT_PTR = "parentPtr";
        private const string ITEM_PTR = "itemPtr";
        private const string JOB_PTR = "jobPtr";
        private const string DESC_PTR = "descPtr";
        private const string ACCT_PTR = "acctPtr";
        private const string TAX_CODE_ID = "taxCodeID";
        private const string LINE_NUMBER = "lineNumber";
        private const string LINE_DATE = "lineDate";
        private const string ILF = "ilf";
        private const string CALC_METHOD = "calcMethod";
        private const string LINE_TYPE = "lineType";
        private const string TAX_BASIS_AMT = "taxBasisAmt";
        private const string INCLUSIVE_AMOUNT = "inclusiveAmount";
        private const string INCLUSIVE_PRICE = "inclusivePrice";
        private const string QTY_RECEIVED = "qtyReceived";
        private const string QTY_BILLED = "qtyBilled";
        private const string LOCATION_PTR = "locationPtr";
        private const string ORDER_BILL_PTR = "orderBillPtr";

        #endregion

        #region Constants

        /// <summary>
        /// ACTIVITY_TYPE is compared with the values in ItemTypeMap. INVLINETYPE and POLINETYPE are
        /// compared with a row's REC_TYPE.
        /// </summary>
        private const short ACTIVITY_TYPE = 57;
        private const short INVLINETYPE = 24;
        private const short POLINETYPE = 25;

        #endregion

        #region Constructors

        public SaleAndPurchaseLineMigrateStep(PrmTableDataAccessor tableAccessor, API.Upgrader.IRepositoryDetails repositoryDetails, int stepNumber, VALNEVIK.Huxley.MigrationTool.PrmReader.ISuperFile superfile)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            // Both adapters use the destination connection, which is also the one used for
            // identity insert and for the helper queries.
            this._adpSaleAndPurchaseLine = new VALNEVIK.Huxley.UpgradeUtility.DataSets.SalesAndPurchasesLineDataSetTableAdapters.SaleAndPurchaseLineTableAdapter() { Connection = this.DestDbCeConnection };
            this._itemTableAdapter = new VALNEVIK.Huxley.UpgradeUtility.DataSets.ItemDataSetTableAdapters.ItemTableAdapter() { Connection = this.DestDbCeConnection };
            this._superfile = superfile;
            this.EventDetails.StepDescription = "SaleAndPurchaseLine Table";
        }

        #endregion

        #region Helper functions

        /// <summary>
        /// Any record type other than POLINETYPE, INVLINETYPE included, counts as a sale.
        /// </summary>
        private static bool IsPurchase(PrmDataRow dataRow)
        {
            return ((Int16)dataRow[MigrateStep.REC_TYPE]) == SaleAndPurchaseLineMigrateStep.POLINETYPE;
        }

        #endregion

        /// <summary>
        /// Migrates data from PRM to MRM
        /// </summary>
        protected override void Migrate()
        {
            // The destination table name comes from the adapter's first mapping, not from a
            // literal.
            string tableName = this._adpSaleAndPurchaseLine.Adapter.TableMappings[0].DataSetTable;
            int lineCount = 0;
            // All items are loaded up front, so account lookups per row are done in memory and not
            // against the database.
            this._itemDataTableHandle.Attach(this._itemTableAdapter.GetData());
            // If SPBillOrgLocation has no rows, this stays null and inventory lines without a
            // location are inserted with a null location.
            int? orderBill_Default = null;

            using (var SPBillOrgLocation = new VALNEVIK.Huxley.MigrationTool.PrmReader.PrmTableDataAccessor(eFileID.SPBillOrgLocation, this._superfile))
            {
                var prmDataRow = SPBillOrgLocation.DataRows.FirstOrDefault();

                if (prmDataRow != null)
                {
                    // Only the REC_ID of the first SPBillOrgLocation row is used as the default
                    // location.
                    orderBill_Default = (int?)prmDataRow[REC_ID];
                }
            }

            // Turn on identity insert for table migration
            using (new VALNEVIK.Huxley.UpgradeUtility.AutoIdentityInsertEnabler(tableName, this.DestDbCeConnection))
            {
                // The shared precision map is cleared before it is filled for this table, so
                // entries from earlier tables do not stay behind.
                UpgradeLogging.DecimalColumnPrecScaleMap.Clear();

                // Each column here has its precision and scale read from the destination schema,
                // and later the value written to it is range-checked.
                string[] columns = {"Quantity", "UnitPrice", "UnitPriceForeign", "Discount", "DiscountForeign",
                                "TotalAmount", "TotalAmountForeign", "CogsAmount", "CogsAmountForeign", "TaxBasisAmount",
                                "TaxBasisAmountForeign", "InclusiveAmount", "InclusiveAmountForeign", "InclusivePrice",
                                "InclusivePriceForeign"};

                Dictionary<string, string> columnNameMap = new System.Collections.Generic.Dictionary<string, string>();
                foreach (string columnName in columns)
                {
                    UpgradeLogging.GetDecimalColumnPrecScale(this.DestDbCeConnection, "SaleAndPurchaseLine", columnName);

                    // Keys take the form table-column. For example, Quantity maps to
                    // "SaleAndPurchaseLine-Quantity", the key passed to ValidateDecimalRange.
                    string key = string.Format("{0}-{1}", "SaleAndPurchaseLine", (object)columnName);
                    columnNameMap.Add(columnName, key);
                }

                // The tax-inclusive flag is cached for each run of rows that share a parent and is
                // queried again only when the parent changes. If the first row's parent is 0, no
                // query is made and the flag stays true.
                int? parentPtr = 0;
                bool isParentTaxInclusive = true;

                // Read Sales and Purchase lines from PRM
                foreach (PrmDataRow row in this.PrmTableAccessor.DataRows)
                {
                    int id = (int)row[REC_ID];
                    Int16 type = (short)row[REC_TYPE];
                    // The purchase check is made a single time, before the signed fields are read.
                    var isPurchase = SaleAndPurchaseLineMigrateStep.IsPurchase(row);

                    // On purchase lines, quantity, amount, tax basis, inclusive amount, quantity
                    // received and quantity billed are negated. Unit price, discount, COGS and
                    // inclusive price keep their sign. For example, a purchase quantity of 5 is
                    // stored as -5.
                    decimal quantity = (decimal)row[SaleAndPurchaseLineMigrateStep.QUANTITY];
                    quantity = isPurchase ? -quantity : quantity;
                    decimal unitPrice = (decimal)row[SaleAndPurchaseLineMigrateStep.UNIT_PRICE];
                    decimal discount = (decimal)row[SaleAndPurchaseLineMigrateStep.DISCOUNT];
                    decimal amount = (decimal)row[SaleAndPurchaseLineMigrateStep.AMOUNT];
                    amount = isPurchase ? -amount : amount;
                    decimal cogsAmount = (decimal)row[SaleAndPurchaseLineMigrateStep.COGS_AMOUNT];
                    int? parentId = (int?)row[SaleAndPurchaseLineMigrateStep.PARENT_PTR];

                    // The cache is refreshed before the skip check below, so skipped rows still
                    // update the cached parent.
                    if (parentPtr != parentId)
                    {
                        parentPtr = parentId;
                        isParentTaxInclusive = this.IsTaxinclusive(parentId);
                    }

                    // In multi-currency mode, a line whose parent has no SaleAndPurchase row in
                    // the destination is skipped. It is not inserted and not counted.
                    if (UpgradeVersionLegacyToV1Helper.IsMultiCurrencyEnabled && parentId != null && !this.IsParentMigrated(parentId.Value))
                    {
                        continue;
                    }

                    int? itemPtr = (int?)row[SaleAndPurchaseLineMigrateStep.ITEM_PTR];
                    int? jobPtr = (int?)row[SaleAndPurchaseLineMigrateStep.JOB_PTR];
                    int? descPtr = (int?)row[SaleAndPurchaseLineMigrateStep.DESC_PTR];
                    int? acctPtr = (int?)row[SaleAndPurchaseLineMigrateStep.ACCT_PTR];
                    int? taxCodeId = (int?)row[SaleAndPurchaseLineMigrateStep.TAX_CODE_ID];
                    // A tax code of 0 is stored as null, the same as having no tax code.
                    if (taxCodeId.HasValue)
                    {
                        taxCodeId = taxCodeId != 0 ? taxCodeId : (int?)null;
                    }
                    int lineNumber = (int)row[SaleAndPurchaseLineMigrateStep.LINE_NUMBER];
                    DateTime? lineDate = (DateTime?)row[SaleAndPurchaseLineMigrateStep.LINE_DATE];

                    // A date outside the range accepted by UpgradeLogging is replaced with
                    // DateMin, and a warning is logged. The row is still inserted.
                    if (lineDate != null && !UpgradeLogging.ValidateDateTimeLimit((DateTime)lineDate))
                    {
                        lineDate = UpgradeLogging.DateMin;
                        UpgradeLogging.AddWarning("InvLineID: " + id.ToString() + " - lineDate is out of range. Set to 1Jan1753.");
                    }

                    // The ilf flags come in as a BitArray and are packed into an int for the
                    // destination column.
                    int ilf = PrmDataUtility.IntFromBitArray((BitArray)row[SaleAndPurchaseLineMigrateStep.ILF], 0, 32);
                    Int16 calcMethod = (short)row[SaleAndPurchaseLineMigrateStep.CALC_METHOD];
                    Int16 lineType = (short)row[SaleAndPurchaseLineMigrateStep.LINE_TYPE];
                    decimal taxBasisAmt = (decimal)row[SaleAndPurchaseLineMigrateStep.TAX_BASIS_AMT];
                    taxBasisAmt = isPurchase ? -taxBasisAmt : taxBasisAmt;
                    decimal inclusiveAmount = (decimal)row[SaleAndPurchaseLineMigrateStep.INCLUSIVE_AMOUNT];
                    inclusiveAmount = isPurchase ? -inclusiveAmount : inclusiveAmount;
                    decimal inclusivePrice = (decimal)row[SaleAndPurchaseLineMigrateStep.INCLUSIVE_PRICE];
                    // Quantity received and quantity billed are converted from decimal to double.
                    // They are not among the range-checked columns.
                    double qtyReceived = (double)(decimal)row[SaleAndPurchaseLineMigrateStep.QTY_RECEIVED];
                    qtyReceived = isPurchase ? -qtyReceived : qtyReceived;
                    double qtyBilled = (double)(decimal)row[SaleAndPurchaseLineMigrateStep.QTY_BILLED];
                    qtyBilled = isPurchase ? -qtyBilled : qtyBilled;

                    int? locationPtr = (int?)row[SaleAndPurchaseLineMigrateStep.LOCATION_PTR];
                    int? orderBillPtr = (int?)row[SaleAndPurchaseLineMigrateStep.ORDER_BILL_PTR];
                    int? inventoryItemId = null;
                    int? activityId = null;

                    // Items are only classified when ItemTypeMap has entries. When it is empty,
                    // item lines get neither an inventory item nor an activity id.
                    if (itemPtr != null
                        && UpgradeVersionLegacyToV1Helper.ItemTypeMap.Any())
                    {
                        short itemType;
                        // If itemPtr is not in the map, TryGetValue leaves itemType at 0. The
                        // second test below then treats the line as an inventory item.
                        if (UpgradeVersionLegacyToV1Helper.ItemTypeMap.TryGetValue((int)itemPtr, out itemType)
                            && SaleAndPurchaseLineMigrateStep.ACTIVITY_TYPE == itemType)
                        {
                            activityId = itemPtr;
                            // An activity line with no account takes the activity's income account
                            // from the destination Activity table.
                            acctPtr = acctPtr != null ? acctPtr : this.GetActivityAccountId((int)itemPtr);
                        }
                        if (SaleAndPurchaseLineMigrateStep.ACTIVITY_TYPE != itemType)
                        {
                            inventoryItemId = itemPtr;
                            // An inventory line with no location takes the default location read
                            // from SPBillOrgLocation.
                            locationPtr = locationPtr ?? orderBill_Default;
                            // An inventory line with no account takes one from the cached item
                            // row, as chosen by GetItemAccountId.
                            acctPtr = acctPtr != null ? acctPtr : this.GetItemAccountId(row);

                            #region ReCalculate UnitPrice for Discount line
                            // The unit price is worked out again from the line total: |amount| ×
                            // 100 ÷ (100 − discount) ÷ |quantity|, with the original sign of the
                            // unit price kept. For example, an amount of 90, a discount of 10 and
                            // a quantity of 3 give 33.333333. This only happens for nonzero
                            // quantities on tax-inclusive parents.
                            if (0.0m != quantity && isParentTaxInclusive)
                            {
                                // Taking absolute values cancels the purchase sign flip made
                                // earlier. negativeSign then restores only the sign of the
                                // original unit price.
                                decimal newQuantity = RoundingUtility.Abs(quantity);
                                decimal totalAmount = RoundingUtility.Abs(amount);
                                bool negativeSign = unitPrice < 0;
                                decimal newDiscount = 100m - discount;
                                // A 100% discount would divide by zero, so in that case the unit
                                // price read from the row is kept.
                                if (0.0m != newDiscount)
                                {
                                    unitPrice = (totalAmount * 100) / newDiscount / newQuantity;
                                    unitPrice = negativeSign ? -unitPrice : unitPrice;
                                    // Rounded to six places here. A foreign-currency parent
                                    // reduces this to two places in the conversion below.
                                    unitPrice = RoundingUtility.Round(unitPrice, 6);
                                }
                            }
                            #endregion ReCalculate UnitPrice for Discount line
                        }
                    }

                    // Every line's account, null included, passes through GetArlAccount before it
                    // is inserted.
                    acctPtr = MigrateStep.GetArlAccount(acctPtr);

                    // The foreign values stay at zero for lines with no parent or with a parent
                    // that has no currency tag.
                    decimal unitPriceForeign = 0.0m;
                    decimal discountForeign = 0.0m;
                    decimal totalAmountForeign = 0.0m;
                    decimal cogsAmountForeign = 0.0m;
                    decimal taxBasisAmountForeign = 0.0m;
                    decimal inclusiveAmountForeign = 0.0m;
                    decimal inclusivePriceForeign = 0.0m;

                    // Foreign currency amounts
                    if (parentId != null)
                    {
                        var group = this.GetParentForeignCurrencyTag((int)parentId);
                        if (group != null)
                        {
                            // Exchange rate can't be negative or zero
                            if (group.ExchangeRate.CompareTo(0d) <= 0)
                            {
                                throw new HuxleyUpgraderException(ExceptionCodes.BAD_DATA, "Sale/Purchase Transaction: " + id.ToString() + ". Exchange Rate must be greater than zero.");
                            }

                            // The stored rate is inverted and rounded to eight places, and local
                            // values are the foreign values divided by it. For example, a rate of
                            // 0.8 gives 1.25, so a foreign amount of 10 becomes 8.00 locally.
                            decimal exchangeRate = Decimal.Round((Decimal.One / (decimal)group.ExchangeRate), 8, MidpointRounding.AwayFromZero);

                            // The values already read and adjusted (sign-flipped, unit price
                            // recalculated) become the foreign values. The local values are
                            // replaced with converted amounts rounded to two places, away from
                            // zero.
                            unitPriceForeign = unitPrice;
                            unitPrice = Decimal.Round((decimal)(unitPriceForeign / exchangeRate), 2, MidpointRounding.AwayFromZero);

                            // The discount is copied unchanged and not converted, so the local and
                            // foreign discount are equal.
                            discountForeign = discount;

                            totalAmountForeign = amount;
                            amount = Decimal.Round((decimal)(totalAmountForeign / exchangeRate), 2, MidpointRounding.AwayFromZero);

                            cogsAmountForeign = cogsAmount;
                            cogsAmount = Decimal.Round((decimal)(cogsAmountForeign / exchangeRate), 2, MidpointRounding.AwayFromZero);

                            taxBasisAmountForeign = taxBasisAmt;
                            taxBasisAmt = Decimal.Round((decimal)(taxBasisAmountForeign / exchangeRate), 2, MidpointRounding.AwayFromZero);

                            inclusiveAmountForeign = inclusiveAmount;
                            inclusiveAmount = Decimal.Round((decimal)(inclusiveAmountForeign / exchangeRate), 2, MidpointRounding.AwayFromZero);

                            inclusivePriceForeign = inclusivePrice;
                            inclusivePrice = Decimal.Round((decimal)(inclusivePriceForeign / exchangeRate), 2, MidpointRounding.AwayFromZero);

                            // The local values were derived before these checks, so setting a
                            // foreign value to zero here leaves its converted local value as it
                            // is.
                            if (!UpgradeLogging.ValidateDecimalRange(columnNameMap["UnitPriceForeign"], unitPriceForeign))
                            {
                                unitPriceForeign = 0m;
                                UpgradeLogging.WarningList.Add("InvLineID: " + id.ToString() + " - unitPriceForeign is out of range. Set to 0.");
                            }
                            if (!UpgradeLogging.ValidateDecimalRange(columnNameMap["DiscountForeign"], discountForeign))
                            {
                                discountForeign = 0m;
                                UpgradeLogging.WarningList.Add("InvLineID: " + id.ToString() + " - discountForeign is out of range. Set to 0.");
                            }
                            if (!UpgradeLogging.ValidateDecimalRange(columnNameMap["TotalAmountForeign"], totalAmountForeign))
                            {
                                totalAmountForeign = 0m;
                                UpgradeLogging.WarningList.Add("InvLineID: " + id.ToString() + " - totalAmountForeign is out of range. Set to 0.");
                            }
                            if (!UpgradeLogging.ValidateDecimalRange(columnNameMap["CogsAmountForeign"], cogsAmountForeign))
                            {
                                cogsAmountForeign = 0m;
                                UpgradeLogging.WarningList.Add("InvLineID: " + id.ToString() + " - cogsAmountForeign is out of range. Set to 0.");
                            }
                            if (!UpgradeLogging.ValidateDecimalRange(columnNameMap["TaxBasisAmountForeign"], taxBasisAmountForeign))
                            {
                                taxBasisAmountForeign = 0m;
                                UpgradeLogging.WarningList.Add("InvLineID: " + id.ToString() + " - taxBasisAmountForeign is out of range. Set to 0.");
                            }
                            if (!UpgradeLogging.ValidateDecimalRange(columnNameMap["InclusiveAmountForeign"], inclusiveAmountForeign))
                            {
                                inclusiveAmountForeign = 0m;
                                UpgradeLogging.WarningList.Add("InvLineID: " + id.ToString() + " - inclusiveAmountForeign is out of range. Set to 0.");
                            }
                            if (!UpgradeLogging.ValidateDecimalRange(columnNameMap["InclusivePriceForeign"], inclusivePriceForeign))
                            {
                                inclusivePriceForeign = 0m;
                                UpgradeLogging.WarningList.Add("InvLineID: " + id.ToString() + " - inclusivePriceForeign is out of range. Set to 0.");
                            }
                        }
                    }

                    // Local values are checked against the precision recorded for each column. An
                    // out-of-range value is set to zero, a warning is logged and the row is still
                    // inserted.
                    if (!UpgradeLogging.ValidateDecimalRange(columnNameMap["Quantity"], quantity))
                    {
                        quantity = 0m;
                        UpgradeLogging.WarningList.Add("InvLineID: " + id.ToString() + " - quantity is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNameMap["UnitPrice"], unitPrice))
                    {
                        unitPrice = 0m;
                        UpgradeLogging.WarningList.Add("InvLineID: " + id.ToString() + " - unitPrice is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNameMap["Discount"], discount))
                    {
                        discount = 0m;
                        UpgradeLogging.WarningList.Add("InvLineID: " + id.ToString() + " - discount is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNameMap["TotalAmount"], amount))
                    {
                        amount = 0m;
                        UpgradeLogging.WarningList.Add("InvLineID: " + id.ToString() + " - totalAmount is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNameMap["CogsAmount"], cogsAmount))
                    {
                        cogsAmount = 0m;
                        UpgradeLogging.WarningList.Add("InvLineID: " + id.ToString() + " - cogsAmount is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNameMap["TaxBasisAmount"], taxBasisAmt))
                    {
                        taxBasisAmt = 0m;
                        UpgradeLogging.WarningList.Add("InvLineID: " + id.ToString() + " - taxBasisAmount is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNameMap["InclusiveAmount"], inclusiveAmount))
                    {
                        inclusiveAmount = 0m;
                        UpgradeLogging.WarningList.Add("InvLineID: " + id.ToString() + " - inclusiveAmount is out of range. Set to 0.");
                    }
                    if (!UpgradeLogging.ValidateDecimalRange(columnNameMap["InclusivePrice"], inclusivePrice))
                    {
                        inclusivePrice = 0m;
                        UpgradeLogging.WarningList.Add("InvLineID: " + id.ToString() + " - inclusivePrice is out of range. Set to 0.");
                    }

                    // After the change check, parentPtr equals this row's parent id. A null
                    // order/bill pointer is inserted as 0 through GetValueOrDefault.
                    this._adpSaleAndPurchaseLine.Insert(id, type, quantity, unitPrice, unitPriceForeign, discount, discountForeign, amount,
                        totalAmountForeign, cogsAmount, cogsAmountForeign, parentPtr, inventoryItemId, activityId, jobPtr, descPtr,
                        acctPtr, taxCodeId, lineNumber, lineDate, ilf, calcMethod, lineType, taxBasisAmt, taxBasisAmountForeign,
                        inclusiveAmount, inclusiveAmountForeign, inclusivePrice, inclusivePriceForeign, qtyReceived, qtyBilled,
                        locationPtr, orderBillPtr.GetValueOrDefault());

                    // Only inserted rows are counted, so rows that are skipped do not move the
                    // progress bar forward.
                    lineCount++;

                    // Update Progress Bar
                    this.EventDetails.CurrentStepItemNumber = lineCount;
                    this.UpgraderStatusChanged();

                } // for each migrated row

            } // auto turn off the identity insert
            // The indexes are created after the identity insert scope closes, once every row is in
            // place. Three of them are on this table and four on SaleAndPurchase.
            this.ExecuteNonQuery(this.DestDbCeConnection, "CREATE INDEX IX_SaleAndPurchaseLine_ParentID ON SaleAndPurchaseLine (SaleAndPurchaseRecordID)");
            this.ExecuteNonQuery(this.DestDbCeConnection, "CREATE INDEX IX_SaleAndPurchaseLine_ItemRecordID ON SaleAndPurchaseLine (ItemRecordId)");
            this.ExecuteNonQuery(this.DestDbCeConnection, "CREATE INDEX IX_SaleAndPurchase_SetID ON SaleAndPurchase (SetID)");
            this.ExecuteNonQuery(this.DestDbCeConnection, "CREATE INDEX IX_SaleAndPurchaseLine_TaxCodeRecordId ON SaleAndPurchaseLine (TaxCodeRecordId)");
            this.ExecuteNonQuery(this.DestDbCeConnection, "CREATE INDEX IX_SaleAndPurchase_SourceWindow ON SaleAndPurchase (SourceWindow)");
            this.ExecuteNonQuery(this.DestDbCeConnection, "CREATE INDEX IX_SaleAndPurchase_InvType ON SaleAndPurchase (InvType)");
            this.ExecuteNonQuery(this.DestDbCeConnection, "CREATE INDEX IX_SaleAndPurchase_TaxCodeRecordId ON SaleAndPurchase (TaxCodeRecordId)");
        }

        /// <summary>
        /// Returns true only when the destination SaleAndPurchase table has a row with this
        /// RecordID and that id is positive. A missing row or a null value gives false.
        /// </summary>
        protected bool IsParentMigrated(int parentId)
        {
            object result = this.ExecuteScalar(this.DestDbCeConnection, string.Format("SELECT TOP(1) RecordID FROM SaleAndPurchase WHERE RecordID = {0}", parentId));

            return (result != null && result != DBNull.Value && Convert.ToInt32(result) > 0);
        }


        /// <summary>
        /// Returns null when the parent row is missing or has no currency tag. Otherwise the base
        /// class's GetForeignCurrencyTag resolves the tag id.
        /// </summary>
        private CurrencyTagDataSet.CurrencyTagRow GetParentForeignCurrencyTag(int parentId)
        {
            object result = this.ExecuteScalar(this.DestDbCeConnection, string.Format("SELECT TOP(1) CurrencyTagRecordId FROM SaleAndPurchase WHERE RecordID = {0}", parentId));

            if (result == null || DBNull.Value == result)
            {
                return null;
            }

            return this.GetForeignCurrencyTag((int?)result);
        }

        /// <summary>
        /// Returns the activity's income account, or null when the activity row is missing or its
        /// account is null.
        /// </summary>
        private int? GetActivityAccountId(int activityId)
        {
            object result = this.ExecuteScalar(this.DestDbCeConnection, string.Format("SELECT TOP(1) IncomeAccountId FROM Activity WHERE RecordID = {0}", activityId));

            if (result == null || DBNull.Value == result)
            {
                return (int?)null;
            }

            return Convert.ToInt32(result);
        }

        /// <summary>
        /// A null parent counts as tax-inclusive. A missing parent row or a null Ivf also gives
        /// true. Otherwise the result comes from the Ivf flags read at position 2.
        /// </summary>
        protected bool IsTaxinclusive(int? parentId)
        {
            //By Default return true for combo/kit etc..
            if (parentId == null)
            {
                return true;
            }

            //Fetch the flag for tax inclusive or not
            object result = this.ExecuteScalar(this.DestDbCeConnection, string.Format("SELECT TOP(1) Ivf FROM SaleAndPurchase WHERE RecordID = {0}", parentId));
            return (result == null || DBNull.Value == result || DataConversionUtility.GetBooleanFromBitFields(Convert.ToInt32(result), 2));
        }

        /// <summary>
        /// Invoice lines use the item's income account. Purchase lines use the first non-null of
        /// the asset, expense and cost-of-sales accounts. Any other record type, a null item
        /// pointer or an item missing from the cache returns null.
        /// </summary>
        private int? GetItemAccountId(PrmDataRow dataRow)
        {
            int? accountId = null;
            Int16 recType = (Int16)dataRow[MigrateStep.REC_TYPE];

            int? itemPtr = (int?)dataRow[SaleAndPurchaseLineMigrateStep.ITEM_PTR];
            if (itemPtr == null)
            {
                return accountId;
            }

            // The lookup uses the item table loaded in Migrate, so this must not be called before
            // Attach has run.
            ItemDataSet.ItemRow itemRow = this._itemDataTableHandle.Target.FindByRecordID((int)itemPtr);

            if (SaleAndPurchaseLineMigrateStep.INVLINETYPE == recType)
            {
                if (itemRow != null && !itemRow.IsIncomeAccountIdNull())
                {
                    accountId = itemRow.IncomeAccountId;
                }
            }
            else if (SaleAndPurchaseLineMigrateStep.POLINETYPE == recType && itemRow != null)
            {
                if (!itemRow.IsAssetAccountIdNull())
                {
                    accountId = itemRow.AssetAccountId;
                }
                else if (!itemRow.IsExpenseAccountIdNull())
                {
                    accountId = itemRow.ExpenseAccountId;
                }
                else if (!itemRow.IsCostOfSalesAccountIdNull())
                {
                    accountId = itemRow.CostOfSalesAccountId;
                }
            }

            return accountId;
        }

        /// <summary>
        /// The base is disposed first. Then the superfile reference is dropped and both adapters
        /// and the item table handle are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                this._superfile = null;
                this._adpSaleAndPurchaseLine.Dispose();
                this._itemTableAdapter.Dispose();
                this._itemDataTableHandle.Dispose();
            }
        }
    }
}

/*
 * Migrates each legacy customer's selling details into the CustomerSellingDetails table, one
 * insert per PRM row. Migrate first loads the whole Term table into a handle and reads the
 * precision and scale of three decimal columns. For each row it then converts the PRM fields. It
 * inserts a copy of the referenced terms row, pulls user-defined text and notes from the alpha
 * table, zeroes credit limits for foreign-currency customers, and resets any decimal that falls
 * outside its column's range, logging warnings. GetCustomerName is used only to name the customer
 * in the credit-limit warning.
 */
using System.Collections;
using System.Collections.Generic;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CustomerSellingDetailsDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TermsAutoInsertDataSetTableAdapters;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CardDataSetTableAdapters;
using VALNEVIK.Huxley.Utilities.General;
using TermRow = VALNEVIK.Huxley.UpgradeUtility.DataSets.TermsAutoInsertDataSet.TermRow;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Customer selling details table migration step
    /// </summary>
    internal class CustomerSellingDetailsTableMigrateStep : MigrateStep
    {
        #region Constants and Readonlies

        /// <summary>
        /// Writes the destination rows; created on the destination connection and disposed in
        /// Dispose.
        /// </summary>
        private readonly CustomerSellingDetailsTableAdapter _customerSellingDetailsTableAdapter;
        /// <summary>
        /// Used only to load the full Term table at the start of Migrate.
        /// </summary>
        private readonly TermTableAdapter _termTableAdapter;

        /// <summary>
        /// Stays empty until Migrate attaches the Term table, so GetTermsTableRowById can only be
        /// called after that.
        /// </summary>
        private readonly DisposableHandle<TermsAutoInsertDataSet.TermDataTable> _termsTableHandle =
            new DisposableHandle<TermsAutoInsertDataSet.TermDataTable>();

        //PRM Column Names
        private const string INV_LAYOUT_TYPE = "invType";
        private const string INV_DELIVERY_TYPE = "invDelType";
        private const string BILL_RATE = "billingRate";
        private const string CREDIT_LIMIT = "creditLimit";
        private const string VOLUME_DISCOUNT = "discPerCent";
        private const string TERMS_ID = "termsPtr";
        private const string ITEM_PRICE_LEVEL = "itemPriceLevel";
        private const string INCOME_ACCT_ID_FK = "defaultAcct";
        private const string SALESMAN_ID_FK = "salesperson";
        private const string COMMENT_ID_FK = "invoiceComment";
        private const string SHIPPING_METHOD_ID_FK = "shippingMethod";
        private const string TAXCODE_ID = "taxStatus";
        private const string FREIGHT_TAXCODE_ID = "taxStatusFreight";
        private const string NOTES_ID = "notesPtr";
        private const string NOTES2_ID = "notes2Ptr";
        /// <summary>
        /// Holds a BitArray of flags; Migrate reads bits 7 and 22 from it.
        /// </summary>
        private const string CF = "cf";
        private const string CUR_REC_ID_FK = "CurrencyRecordID";

        #endregion

        #region Constructors

        /// <summary>
        /// Create a new instance of the CustomerSellingDetailsTableMigrateStep class.
        /// </summary>
        /// <param name="tableAccessor"></param>
        /// <param name="repositoryDetails"></param>
        /// <param name="stepNumber"></param>
        public CustomerSellingDetailsTableMigrateStep(PrmTableDataAccessor tableAccessor,
                                           IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _customerSellingDetailsTableAdapter = new CustomerSellingDetailsTableAdapter()
            {
                Connection = DestDbCeConnection
            };

            _termTableAdapter = new TermTableAdapter()
            {
                Connection = DestDbCeConnection
            };

            // Sets the step description for the UI
            EventDetails.StepDescription = "Customer Selling Details Table";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Looks up the terms row cached by Migrate. The typed FindByRecordID returns null when no
        /// row has that id.
        /// </summary>
        protected TermsAutoInsertDataSet.TermRow GetTermsTableRowById(int recordId)
        {
            return _termsTableHandle.Target.FindByRecordID(recordId);
        }

        /// <summary>
        /// Passes the row to MigrateStepHelpers.InsertTermsRow on the destination connection and
        /// returns the integer it produces. Migrate stores that value as the customer's terms id.
        /// </summary>
        protected int InsertTermsRow(TermRow termsRow)
        {
            return MigrateStepHelpers.InsertTermsRow(termsRow, DestDbCeConnection);
        }

        protected override void Migrate()
        {
            // The progress counter starts at zero and is incremented once per inserted customer.
            EventDetails.CurrentStepItemNumber = 0;
            
            // The Term table is read once here instead of once per customer row.
            _termsTableHandle.Attach(_termTableAdapter.GetData());

            AlphaFileDataSet.AlphaFileDataTable alphaTable = AlphaDataTable;

            // The shared precision and scale map is cleared before this step reads its own three
            // column definitions.
            UpgradeLogging.DecimalColumnPrecScaleMap.Clear();

            string[] columnsName = new string[]{
                    "BillingRate",
                    "CreditLimit",
                    "CreditLimitForeign"};

            Dictionary<string, string> colInfo = new Dictionary<string, string>();
            foreach (var column in columnsName)
            {
                UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, "CustomerSellingDetails", column);
                // The key has the form table-column, for example
                // "CustomerSellingDetails-CreditLimit". The column name is mapped to this key so
                // the range checks below can use the short name.
                string key = $"{"CustomerSellingDetails"}-{column}";
                colInfo.Add(column, key);
            }

            foreach (PrmDataRow row in PrmTableAccessor.DataRows)
            {
                int cusId = (int)row[REC_ID];
                int? curId = (int?)row[CUR_REC_ID_FK];
                // The local currency is stored as null, so a non-null curId from here on means a
                // foreign currency.
                if (curId == UpgradeVersionLegacyToV1Helper.LocalCurrencyId)
                    curId = null;

                var invType = (short)row[INV_LAYOUT_TYPE];
                var invDelType = (short)row[INV_DELIVERY_TYPE];

                // Legacy values below 3 are shifted up by one, and 3 or more becomes 0. For
                // example, 0 becomes 1, 2 becomes 3 and 3 becomes 0; a negative value also becomes
                // 0.
                invDelType = 3 > invDelType ? (short)(invDelType + 1) : (short)0;
                string notes = string.Empty;
                decimal billRate = (decimal)row[BILL_RATE];
                string userDefinedInfo1 = string.Empty;
                string userDefinedInfo2 = string.Empty;
                string userDefinedInfo3 = string.Empty;
                string userDefinedInfo4 = string.Empty;
                // bool flags come from fixed bit positions of the cf BitArray: bit 7 for charge
                // and bit 22 for maintainCreditLimit.
                bool charge = ((BitArray) row[CF]).Get(7);
                var customerCreditLimit = (decimal) row[CREDIT_LIMIT];
                bool maintainCreditLimit = ((BitArray)row[CF]).Get(22);
                // The decimal discount is unboxed first and then converted to double for the
                // destination column.
                double discPerCent = (double) (decimal)row[VOLUME_DISCOUNT];

                // Every customer gets its own newly inserted copy of the terms row referenced by
                // termsPtr, even when several customers share the same legacy terms.
                int timAvailableAgingTermsId = InsertTermsRow(GetTermsTableRowById((int) row[TERMS_ID]));

                short itemPriceLevelTemp = (short) row[ITEM_PRICE_LEVEL];
                // Zero or negative levels become null. For example, 0 is stored as null and 2
                // stays 2.
                int? itemPriceLevel = itemPriceLevelTemp <= 0
                    ? (int?)null
                    : itemPriceLevelTemp;

                int? salAccountId = (int?)row[INCOME_ACCT_ID_FK];
                //Verify the income account id, If not exist, use the default account as income acount
                salAccountId = GetArlAccount(salAccountId);

                int? salesPersId = (int?) row[SALESMAN_ID_FK];
                int? slsQuoteId = (int?) row[COMMENT_ID_FK];

                int? carrierId = (int?) row[SHIPPING_METHOD_ID_FK];

                // A null tax code falls back to record id 2; the freight tax code uses the same
                // default.
                int slsTaxId = (int?)row[TAXCODE_ID] ?? 2;
                int freightTaxId = (int?) row[FREIGHT_TAXCODE_ID] ?? 2;

                int? notesRecAltId = (int?)row[NOTES_ID];
                int? notes2RecAltId = (int?)row[NOTES2_ID];
                AlphaFileDataSet.AlphaFileRow alphaRow;
                // The notes record fills the four user-defined fields from alpha columns 07, 02,
                // 20 and 21. A missing alpha row leaves them as empty strings.
                if (notesRecAltId != null)
                {
                    alphaRow = alphaTable.FindByRecordID((int)notesRecAltId);
                    if (alphaRow != null)
                    {
                        userDefinedInfo3 = alphaRow.AlphaInfo20;
                        userDefinedInfo4 = alphaRow.AlphaInfo21;
                        userDefinedInfo1 = alphaRow.AlphaInfo07;
                        userDefinedInfo2 = alphaRow.AlphaInfo02;
                    }
                }
                // The second notes record supplies only the notes text, from alpha column 01.
                if (notes2RecAltId != null)
                {
                    alphaRow = alphaTable.FindByRecordID((int)notes2RecAltId);
                    if (alphaRow != null)
                    {
                        notes = alphaRow.AlphaInfo01;
                    }
                }

                decimal arlAcctCreditLimitForeign = 0.0m;

                #region Credit Limit

                // A foreign-currency customer with a non-zero limit has both limits forced to 0
                // and a warning naming the customer. Local-currency customers keep their limit,
                // and the foreign limit stays 0.
                if (curId != null && customerCreditLimit != 0.00m)
                {
                    UpgradeLogging.AddWarning("[MC] Set credit limit to 0 for customer '{0}' - '{1}'", cusId, GetCustomerName(cusId) );

                    arlAcctCreditLimitForeign = 0.00m;
                    customerCreditLimit = 0.00m;

                    // The foreign limit is always 0 at this point, so this check only guards the
                    // zero value against the column's range.
                    if (!UpgradeLogging.ValidateDecimalRange(colInfo["CreditLimitForeign"], arlAcctCreditLimitForeign))
                    {
                        arlAcctCreditLimitForeign = 0.00m;
                        UpgradeLogging.WarningList.Add("Customer Selling Detail ID: " + cusId + " Credit Limit Foreign is out of range. Set to 0.");
                    }
                }

                // Values that do not fit the destination column's precision and scale are replaced
                // with 0 and logged rather than failing the insert.
                if (!UpgradeLogging.ValidateDecimalRange(colInfo["BillingRate"], billRate))
                {
                    billRate = 0.00m;
                    UpgradeLogging.WarningList.Add("Customer Selling Detail ID: " + cusId + " Billing Rate is out of range. Set to 0.");
                }

                if (!UpgradeLogging.ValidateDecimalRange(colInfo["CreditLimit"], customerCreditLimit))
                {
                    customerCreditLimit = 0.00m;
                    UpgradeLogging.WarningList.Add("Customer Selling Detail ID: " + cusId + " Credit Limit is out of range. Set to 0.");
                }

                #endregion

                // The arguments are positional, so their order must match the adapter's Insert
                // signature. The user-defined fields go in the order 3, 4, 1, with field 2 last.
                _customerSellingDetailsTableAdapter.Insert(cusId, invType, invDelType, notes,
                    billRate, userDefinedInfo3, userDefinedInfo4, userDefinedInfo1, charge, customerCreditLimit,
                    arlAcctCreditLimitForeign, maintainCreditLimit, discPerCent,
                    timAvailableAgingTermsId, itemPriceLevel, salAccountId, salesPersId,
                    slsQuoteId, carrierId, slsTaxId, freightTaxId, userDefinedInfo2);

                // Update the Step Count To Say Next Step Has Begun
                EventDetails.CurrentStepItemNumber++;

                // Update the Status bar
                UpgraderStatusChanged();
            }
        }

        /// <summary>
        /// Get the customer display name.
        /// </summary>
        /// <param name="cusId">The customer Id</param>       
        private string GetCustomerName(int cusId)
        {
            // Loads the whole Card table on each call, which only happens on the credit-limit
            // warning path. Returns an empty string when no card has this id.
            string cusName = string.Empty;
            CardTableAdapter cardTableAdapter = new CardTableAdapter() { Connection = DestDbCeConnection };
            using (cardTableAdapter)
            {
                using (var cardTable = cardTableAdapter.GetData())
                {
                    var customer = cardTable.FindByRecordID(cusId);
                    if (customer != null)
                    {
                        if (customer.IsIndividual)
                        {
                            // Individuals are named as "Name Name2", with null parts treated as
                            // empty. For example, Name "Ann" with a null Name2 gives "Ann " with a
                            // trailing space.
                            cusName = string.Format("{0} {1}", customer.IsNameNull() ? "" : customer.Name, customer.IsName2Null() ? "" : customer.Name2);
                            return cusName;
                        }
                        else
                        {
                            cusName = customer.IsCompanyNameNull() ? "" : customer.CompanyName;
                            return cusName;
                        }
                    }
                    return cusName;
                }
            }
        }

        /// <summary>
        /// The base class is disposed first, then both adapters and the cached terms table.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _customerSellingDetailsTableAdapter.Dispose();
                _termTableAdapter.Dispose();
                _termsTableHandle.Dispose();
            }
        }

        #endregion
    }
}

/*
 * Builds destination SupplierBuyingDetails rows from legacy supplier records. Along the way it
 * converts codes, resolves alpha-file text, turns each supplier's terms into a terms row and
 * clamps decimal values that don't fit the destination columns. Migrate loads the terms table into
 * a handle, looks up four decimal columns once, then walks every legacy row, inserting one record
 * per row and reporting progress. Foreign-currency suppliers with a non-zero credit limit have it
 * reset to zero, with a warning that names the supplier. If any row carries the
 * registrations-and-charges flag, the company preferences row is updated once after the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Huxley.VersionIndependent.PrmReader;
using Huxley.VersionIndependent.PrmReader.Tables.CFlags;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.AlphaFileDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CardDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CompanyPreferencesDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SupplierBuyingDetailsDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TermsAutoInsertDataSetTableAdapters;
using VALNEVIK.Huxley.Utilities.General;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class SupplierBuyingDetailsTableMigrateStep : MigrateStep
    {
        private readonly SupplierBuyingDetailsTableAdapter _supplierBuyDetailTableAdapter;
        private readonly TermTableAdapter _termTableAdapter;

        private const string INV_LAYOUT_TYPE = "invType";
        private const string INV_DELIVERY_TYPE = "invDelType";
        private const string BILL_RATE = "billingRate";

        private const string CREDIT_LIMIT = "creditLimit"; //no credit limit foreign in legacy

        private const string
            VOLUME_DISCOUNT = "discPerCent";

        private const string TERMS_ID = "termsPtr";
        private const string DEF_ACCT_ID_FK = "defaultAcct";
        private const string COMMENT_ID_FK = "invoiceComment";
        private const string SHIPPING_METHOD_ID_FK = "shippingMethod";
        private const string TAXCODE_ID = "taxStatus";
        private const string FREIGHT_TAXCODE_ID = "taxStatusFreight";
        private const string COST_PERHOUR = "costPerHour";
        private const string NOTES_ID = "notesPtr";
        private const string NOTES2_ID = "notes2Ptr";
        private const string CF = "cf";
        private const string CUR_REC_ID_FK = "CurrencyRecordID";

        /// <summary>
        /// Attached in Migrate before the loop, so GetTermsTableRowById must not be used before
        /// Migrate has attached the data.
        /// </summary>
        private DisposableHandle<TermsAutoInsertDataSet.TermDataTable> _termsTableHandle = new();
        public SupplierBuyingDetailsTableMigrateStep(PrmTableDataAccessor tableAccessor,
            IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _supplierBuyDetailTableAdapter = new SupplierBuyingDetailsTableAdapter {Connection = DestDbCeConnection};
            _termTableAdapter = new TermTableAdapter {Connection = DestDbCeConnection};
            EventDetails.StepDescription = "Payment Method Table";
        }

        /// <summary>
        /// Returns null when no terms row has that ID, and the null is passed straight on to
        /// InsertTermsRow.
        /// </summary>
        protected TermsAutoInsertDataSet.TermRow? GetTermsTableRowById(int recordId)
        {
            return _termsTableHandle.Target.FindByRecordID(recordId);
        }

        protected int InsertTermsRow(TermsAutoInsertDataSet.TermRow? termsRow)
        {
            // Migrate uses the returned int as the supplier's payment method foreign key.
            return MigrateStepHelpers.InsertTermsRow(termsRow, DestDbCeConnection);
        }

        protected override void Migrate()
        {
            var recordsUpdated = 0;
            // Becomes true once any row has the registrations-and-charges flag. It decides whether
            // company preferences are updated after the loop.
            var shownUseRctiInfo = false;

            _termsTableHandle.Attach(_termTableAdapter.GetData());
            //need to store due to mutation
            var alphaFileDataTable = AlphaDataTable;

            UpgradeLogging.DecimalColumnPrecScaleMap.Clear();
            // Order matters: later code reads indexes 0, 1 and 2 as billing rate, credit limit and
            // foreign credit limit, while cost per hour is looked up by name.
            var defaultColumnNames = new[] { "BillingRate", "CreditLimit", "CreditLimitForeign", "CostPerHour" };

            // this ensures we call GetDecimalColumnPrecScale only once per column.
            var defaultMap = new Dictionary<string, string>();
            foreach (var defaultColumnName in defaultColumnNames)
            {
                UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, "SupplierBuyingDetails", defaultColumnName);
                // Builds keys such as "SupplierBuyingDetails-CreditLimit". defaultMap turns a
                // column name into the key that ValidateDecimalRange receives.
                var key = $"{"SupplierBuyingDetails"}-{defaultColumnName}";
                defaultMap.Add(defaultColumnName, key);
            }


            foreach (var row in PrmTableAccessor.DataRows)
            {
                var recordId = (int) row[REC_ID];
                var localCurrIdFk = (int?) row[CUR_REC_ID_FK];
                // A currency equal to the local currency becomes null, so a non-null value from
                // here on marks a foreign-currency supplier.
                localCurrIdFk = UpgradeVersionLegacyToV1Helper.LocalCurrencyId == localCurrIdFk ? null : localCurrIdFk;

                var invoiceLayoutTypeId = (short) row[INV_LAYOUT_TYPE];
                var deliveryTypeId = (short) row[INV_DELIVERY_TYPE];
                // Shifts delivery codes below 3 up by one and sends 3 or more to 0. For example, 0
                // becomes 1, 2 becomes 3, 3 becomes 0 and 7 becomes 0.
                deliveryTypeId = 3 > deliveryTypeId ? (short) ++deliveryTypeId : (short) 0;

                var notes = string.Empty;
                var defaultInvoiceReason = string.Empty;
                var billingRate = (decimal) row[BILL_RATE];
                var defaultJob = string.Empty;
                var defaultJobVariation = string.Empty;

                // Bit positions in the legacy cf bit array come from SupplierBuyingDetailCFlags.
                // The same array is read again for the registrations-and-charges flag.
                var doNotUseCfFlags = ((BitArray) row[CF])[(int) SupplierBuyingDetailCFlags.DoNotUseFlags];
                var creditLimit = (decimal) row[CREDIT_LIMIT];
                // The legacy percentage is read as a decimal but the destination insert takes a
                // double.
                var discPerc = (double) ((decimal) row[VOLUME_DISCOUNT]);
                // Called once per supplier row, and its result is stored as the payment method
                // key.
                var paymentMethodFk = InsertTermsRow(GetTermsTableRowById((int) row[TERMS_ID]));
                var defaultAcctIdFk = (int?) row[DEF_ACCT_ID_FK];
                var defaultInvComIdFk = (int?) row[COMMENT_ID_FK];
                var supShipMethodFk = (int?) row[SHIPPING_METHOD_ID_FK];
                var taxCodeId = (int?) row[TAXCODE_ID];
                // A null tax code falls back to ID 2, and the freight tax code below does the
                // same.
                var taxCodeIdInt = taxCodeId.HasValue ? taxCodeId.Value : 2;
                var taxCodeFreightId = (int?) row[FREIGHT_TAXCODE_ID];
                var taxCodeFreightIdInt = taxCodeFreightId.HasValue ? taxCodeFreightId.Value : 2;
                var costPerHr = (decimal?) row[COST_PERHOUR];
                var alphaNotes = String.Empty;
                var alphaNotes2Id = (int?) row[NOTES_ID];
                var alphaNotes3Id = (int?) row[NOTES2_ID];

                var useRegistrationsCharges = ((BitArray) row[CF])[(int) SupplierBuyingDetailCFlags.UseRegistrationsAndCharges];
                if (useRegistrationsCharges && !shownUseRctiInfo)
                {
                    shownUseRctiInfo = true;
                }

                //get values from alphafile
                if (alphaNotes2Id != null)
                {
                    // The first notes pointer supplies the invoice reason, job, job variation and
                    // alpha notes. A missing alpha row leaves them all empty and logs no warning.
                    var alphaRow = alphaFileDataTable.FindByRecordID((int) alphaNotes2Id);

                    if (alphaRow != null)
                    {
                        defaultInvoiceReason = alphaRow.AlphaInfo20;
                        defaultJob = alphaRow.AlphaInfo21;
                        defaultJobVariation = alphaRow.AlphaInfo07;
                        alphaNotes = alphaRow.AlphaInfo02;
                    }
                }

                if (alphaNotes3Id != null)
                {
                    // The second notes pointer supplies only the plain notes field, from
                    // AlphaInfo01.
                    var alphaRow = alphaFileDataTable.FindByRecordID((int) alphaNotes3Id);

                    if (alphaRow != null)
                        notes = alphaRow.AlphaInfo01;
                }

                var creditLimitForeign = 0.0M;

                //set 0 credit limit
                if (localCurrIdFk.HasValue && creditLimit != 0)
                {
                    // Only foreign-currency suppliers with a non-zero limit reach this point, so
                    // the supplier name is fetched only for rows that produce this warning. Both
                    // limits then become 0.
                    UpgradeLogging.AddWarning("[MC] Set credit limit to 0 for supplier '{0}' - '{1}'", recordId, GetSupplierName(recordId));
                    creditLimitForeign = 0.0M;
                    creditLimit = 0.0M;

                    var canSet = UpgradeLogging.ValidateDecimalRange(
                        defaultMap[defaultColumnNames[2]], creditLimitForeign ); //3rd entry is creditlimitForeign

                    if (!canSet)
                    {
                        creditLimitForeign = 0.0M;
                        UpgradeLogging.WarningList.Add($"SupplierBuyingDetailsID: {recordId} Credit Limit Foreign is out of range. Set to 0.");
                    }

                }

                //validate

                var canSetBillRate = UpgradeLogging.ValidateDecimalRange(defaultMap[defaultColumnNames[0]], (decimal)billingRate); //position 0 should be for billingrate
                // An out-of-range value is replaced by 0 and logged with the record ID, and the
                // row is still inserted.
                if (!canSetBillRate)
                {
                    billingRate = 0;
                    UpgradeLogging.WarningList.Add($"SupplierBuyingDetailsID: {recordId} - billingRate is out of range. Set to 0.");
                }

                var canSetCreditLimit = UpgradeLogging.ValidateDecimalRange(defaultMap[defaultColumnNames[1]], (decimal)creditLimit );
                if (!canSetCreditLimit)
                {
                    creditLimit = 0.0M;
                    UpgradeLogging.WarningList.Add( $"SupplierBuyingDetailsID: {recordId} - creditLimit is out of range. Set to 0.");
                }

                // A null cost per hour skips validation and is inserted as null.
                if (costPerHr != null && !UpgradeLogging.ValidateDecimalRange(defaultMap["CostPerHour"], (decimal) costPerHr))
                {
                    costPerHr = 0.00M;
                    UpgradeLogging.WarningList.Add( $"SupplierBuyingDetailsID: {recordId} - costPerHr is out of range. Set to 0.");
                }

                // Arguments follow the adapter's Insert order. The literal false is the same for
                // every row, and the registrations-and-charges flag goes last.
                _supplierBuyDetailTableAdapter.Insert(
                    recordId, invoiceLayoutTypeId, deliveryTypeId, notes,
                    Convert.ToDecimal(billingRate), defaultInvoiceReason, defaultJob, defaultJobVariation, doNotUseCfFlags,
                    creditLimit, creditLimitForeign, paymentMethodFk, defaultAcctIdFk, defaultInvComIdFk,
                    supShipMethodFk, taxCodeIdInt, taxCodeFreightIdInt, discPerc, costPerHr, alphaNotes,
                    false, useRegistrationsCharges);

                recordsUpdated++;
                EventDetails.CurrentStepItemNumber = recordsUpdated;
                UpgraderStatusChanged();
            }

            // We need to set ReportTaxablePaymentsInCompanyPrefs 
            // if any of the record has the overrided flag registration and charges
            // Unlike % Discount using the AUR field to determine if a Card is RCTI now uses Company Prefs
            if (shownUseRctiInfo)
                SetReportTaxablePaymentsInCompanyPrefs();
        }

        /// <summary>
        /// Sets the taxable payments reporting column on the first company preferences row and
        /// writes it back. Rows[0] throws when the table is empty, so one preferences row must
        /// already exist.
        /// </summary>
        private void SetReportTaxablePaymentsInCompanyPrefs()
        {
            using var companyPrefsAdapter = new CompanyPreferencesTableAdapter
            {
                Connection = DestDbCeConnection
            };
            using var companyPrefsTable = companyPrefsAdapter.GetData();
            var companyPrefRow = companyPrefsTable.Rows[0];
            companyPrefRow[companyPrefsTable.TaxablePaymentsReportingColumn] = true;
            companyPrefsAdapter.Update(companyPrefRow);
        }

        /// <summary>
        /// Loads the whole card table on every call, and is used only on the warning path. An
        /// individual gives "Name Name2" with any null part left blank, so a null Name and a Name2
        /// of "Lee" give " Lee". A company gives CompanyName. An unknown ID or a null company name
        /// gives "".
        /// </summary>
        private string GetSupplierName(int suppId)
        {
            using var cardAdapter = new CardTableAdapter { Connection = DestDbCeConnection };
            using var cardTable = cardAdapter.GetData();
            var row = cardTable.FindByRecordID(suppId);
            return row == null
                ? ""
                : row.IsIndividual
                    ? $"{(row.IsNameNull() ? "" : row.Name)} {(row.IsName2Null() ? "" : row.Name2)}"
                    : row.IsCompanyNameNull() ? "" : row.CompanyName;
        }

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first, then this step's two adapters and the terms handle.
            base.Dispose(disposing);

            if (disposing)
            {
                _supplierBuyDetailTableAdapter.Dispose();
                _termTableAdapter.Dispose();
                _termsTableHandle.Dispose();
            }
        }
    }
}

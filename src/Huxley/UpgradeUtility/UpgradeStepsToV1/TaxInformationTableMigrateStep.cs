/*
 * Copies each legacy tax information record into the TaxInformation table, sending the owner
 * pointer to either the sales-and-purchase column or the cash transaction column depending on
 * record type. Before any rows are read, it loads the precision and scale of five decimal
 * destination columns so each value can be range-checked; an out-of-range value is written as 0
 * with a warning. Two indexes on the owner columns are created once all rows are inserted.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
	internal class TaxInformationTableMigrateStep : MigrateStep
	{
		private readonly DataSets.TaxInformationDataSetTableAdapters.TaxInformationTableAdapter _taxinformationTableAdapter;
		/// <summary>
		/// Record type that marks a row owned by a sales or purchase record; any other type is
		/// treated as owned by a cash transaction.
		/// </summary>
		private const int INVFILEID = 15;
		private const string SUB_TOTAL = "subTotal";
		private const string TAX_BASIS = "taxBasis";
		private const string TAX_TOTAL = "taxTotal";
		private const string RATE = "rate";
		private const string ECRATE = "ECRate";
		private const string OWNER_PTR = "ownerPtr";
		private const string TAX_CODE_ID = "taxCodeID";
		private const string ELEMENT_PTR = "elementPtr";
		private const string TIF = "tif";
		public TaxInformationTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber) : base(tableAccessor, repositoryDetails, stepNumber)
		{
			_taxinformationTableAdapter = new DataSets.TaxInformationDataSetTableAdapters.TaxInformationTableAdapter
			{
				Connection = this.DestDbCeConnection
			};
			EventDetails.StepDescription = "Tax Information";
		}
		protected override void Migrate()
		{
			string destTableName = _taxinformationTableAdapter.Adapter.TableMappings[0].DataSetTable;
			int num = 0;
			using (new AutoIdentityInsertEnabler(destTableName, this.DestDbCeConnection))
			{
				// Clears the shared map, then loads limits for each column and stores its
				// table-column key, so the row loop looks keys up instead of rebuilding them.
				// Dictionary.Add throws if a column name appears twice in the array.
				UpgradeLogging.DecimalColumnPrecScaleMap.Clear();
				string[] decimalColumnNames = new string[] { "SubTotal", "TaxBasis", "TaxTotal", "Rate", "ECRate" };
				var colNameKeyDic = new Dictionary<string, string>();
				foreach (var columnName in decimalColumnNames)
				{
					UpgradeLogging.GetDecimalColumnPrecScale(this.DestDbCeConnection, destTableName, columnName);
					var key = string.Format("{0}-{1}", destTableName, columnName);
					colNameKeyDic.Add(columnName, key);
				}

				foreach (PrmDataRow row in PrmTableAccessor.DataRows)
				{
					int? saPurchaseId = null;
					int? cashTransId = null;

					// Exactly one owner ID is set per row. With record type 15 the owner pointer
					// goes to saPurchaseId and cashTransId stays null; otherwise the reverse.
					if ((short)row[REC_TYPE] == INVFILEID)
					{
						saPurchaseId = (int?)row[OWNER_PTR];
					}
					else
					{
						cashTransId = (int?)row[OWNER_PTR];
					}

					int? taxCodeId = (int?)row[TAX_CODE_ID];
					int? elementId = (int?)row[ELEMENT_PTR];
					// The tif flags are packed into an int by IntFromBitArray, called with 0 and
					// 32.
					int tif = PrmDataUtility.IntFromBitArray((BitArray)row[TIF], 0, 32);
					var id = (int)row[REC_ID];
					var recType = (short)row[REC_TYPE];
					var subTotal = (decimal)row[SUB_TOTAL];
					var taxBasis = (decimal)row[TAX_BASIS];
					var taxTotal = (decimal)row[TAX_TOTAL];
					var rate = (decimal)row[RATE];
					var eCRate = (decimal)row[ECRATE];
					// Each of the five checks is independent, so one row can log several warnings
					// and still be inserted with its other values unchanged.
					if (!UpgradeLogging.ValidateDecimalRange(colNameKeyDic["SubTotal"], subTotal))
					{
						subTotal = 0;
						UpgradeLogging.WarningList.Add("TaxInfoID: " + id + " - subTotal is out of range. Set to 0.");
					}
					if (!UpgradeLogging.ValidateDecimalRange(colNameKeyDic["TaxBasis"], taxBasis))
					{
						taxBasis = 0;
						UpgradeLogging.WarningList.Add("TaxInfoID: " + id + " - taxBasis is out of range. Set to 0.");
					}
					if (!UpgradeLogging.ValidateDecimalRange(colNameKeyDic["TaxTotal"], taxTotal))
					{
						taxTotal = 0;
						UpgradeLogging.WarningList.Add("TaxInfoID: " + id + " - taxTotal is out of range. Set to 0.");
					}
					if (!UpgradeLogging.ValidateDecimalRange(colNameKeyDic["Rate"], rate))
					{
						rate = 0;
						UpgradeLogging.WarningList.Add("TaxInfoID: " + id + " - rate is out of range. Set to 0.");
					}
					if (!UpgradeLogging.ValidateDecimalRange(colNameKeyDic["ECRate"], eCRate))
					{
						eCRate = 0;
						UpgradeLogging.WarningList.Add("TaxInfoID: " + id + " - ECRate is out of range. Set to 0.");
					}
					_taxinformationTableAdapter.Insert(id, recType, subTotal, taxBasis, taxTotal, rate, eCRate, saPurchaseId, cashTransId, taxCodeId, elementId, tif);
					num++;
					EventDetails.CurrentStepItemNumber = num;
					UpgraderStatusChanged();
				}
				// The indexes are created after the loop, still inside the identity-insert scope,
				// so each is built once over all inserted rows.
				ExecuteNonQuery(this.DestDbCeConnection, "CREATE INDEX IX_TaxInformation_SaleAndPurchaseID " + "ON TaxInformation (SalesAndPurchaseRecordID)");
				ExecuteNonQuery(this.DestDbCeConnection, "CREATE INDEX IX_TaxInformation_CashTransactionID " + "ON TaxInformation (CashTransactionRecordID)");
			}
		}
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposing) return;
            _taxinformationTableAdapter.Dispose();
        }
    }
}

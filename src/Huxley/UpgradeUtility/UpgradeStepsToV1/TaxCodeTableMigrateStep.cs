/*
 * Copies each legacy tax code record into the destination tax code table, and for each one also
 * writes a paid-account link row and a collected-account link row under the same record ID. As
 * rows go through Migrate, it sets the default GST paid and collected accounts in static fields of
 * UpgradeVersionLegacyToV1Helper. For New Zealand data it also builds an S15 row, which is
 * inserted after the loop only if no source row has code S15. Progress is reported once per source
 * row.
 */
using System;
using System.Collections;
using System.Data.Common;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.General;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
	internal class TaxCodeTableMigrateStep : MigrateStep
	{
		private readonly DataSets.TaxCodeDataSetTableAdapters.TaxCodeTableAdapter _taxcodeTableAdapter;
		private readonly DataSets.TaxCodesPaidAccountDataSetTableAdapters.TaxCodePaidAccountTableAdapter _taxcodePaidAccountTableAdapter;
		private readonly DataSets.TaxCodesCollectedAccountDataSetTableAdapters.TaxCodeCollectedAccountTableAdapter _taxcodeCollectedAccountTableAdapter;
		/// <summary>
		/// Holds the destination table loaded in Migrate. NewTaxCodeRow uses it to create rows with
		/// the table's schema, and the S15 row is added to it before the adapter's Update writes
		/// that row.
		/// </summary>
		private readonly DisposableHandle<TaxCodeDataSet.TaxCodeDataTable> _taxCodeTblHandler = new DisposableHandle<TaxCodeDataSet.TaxCodeDataTable>();
		/// <summary>
		/// Column names of the source PRM record, used as indexers on each PrmDataRow.
		/// </summary>
		private const string RATE = "rate";
		private const string TAX_THRESHOLD = "taxThreshold";
		private const string CARD_PTR = "cardPtr";
		private const string TAX_CODE_TYPE = "taxCodeType";
		private const string CODE4 = "code[4]";
		private const string DESCRIPTION32 = "description[32]";
		private const string TCF = "tcf";
		private const string TAX_PAID_ACCT = "taxPaidAcct";
		private const string TAX_COLLECTED_ACCT = "taxCollectedAcct";
		public TaxCodeTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber) : base(tableAccessor, repositoryDetails, stepNumber)
		{
			_taxcodeTableAdapter = new DataSets.TaxCodeDataSetTableAdapters.TaxCodeTableAdapter { Connection = this.DestDbCeConnection };
			_taxcodePaidAccountTableAdapter = new DataSets.TaxCodesPaidAccountDataSetTableAdapters.TaxCodePaidAccountTableAdapter { Connection = this.DestDbCeConnection };
			_taxcodeCollectedAccountTableAdapter = new DataSets.TaxCodesCollectedAccountDataSetTableAdapters.TaxCodeCollectedAccountTableAdapter { Connection = this.DestDbCeConnection };
			EventDetails.StepDescription = "Tax Codes";
		}
		protected override void Migrate()
		{
			// The first table mapping's DataSet table name serves as the destination table name
			// for the identity-insert scope and for the precision lookup key.
			string destTableName = _taxcodeTableAdapter.Adapter.TableMappings[0].DataSetTable;
			int num = 0;
			_taxCodeTblHandler.Attach(_taxcodeTableAdapter.GetData());
			using (new AutoIdentityInsertEnabler(destTableName, this.DestDbCeConnection))
			{
				// The precision/scale map is shared static state, so it is cleared before the
				// Threshold column's limits are loaded. The key passed to ValidateDecimalRange is
				// the destination table name, a dash, then Threshold.
				UpgradeLogging.DecimalColumnPrecScaleMap.Clear();
				var gstSColumnKey = string.Format("{0}-{1}", destTableName, "Threshold");
				UpgradeLogging.GetDecimalColumnPrecScale(this.DestDbCeConnection, destTableName, "Threshold");
				var isGstSExists = false;
				// Candidate S15 row. A Code that is still empty after the loop means no S row
				// filled it, and the InitS15Tax defaults are used instead.
				var gstSTaxCode = _taxCodeTblHandler.Target.NewTaxCodeRow();
				gstSTaxCode.Code = string.Empty;
				// Tracks the ID of the most recently inserted row, which InitS15Tax uses as the
				// base for the S15 ID.
				var tableLastRecordID = 0;
				var complianceRegion = (ComplianceRegion)PrmTableAccessor.DataFileVersion.ComplianceRegion;
				foreach (PrmDataRow row in PrmTableAccessor.DataRows)
				{
					var id = (int)row[REC_ID];
					var taxCollectedBehaviour = (short)TaxTypeMapper.GetCollectedTaxCodeTransactionType((TaxCodeType)(short)row[TAX_CODE_TYPE]);
					var taxPaidBehaviour = (short)TaxTypeMapper.GetPayedTaxCodeTransactionType((TaxCodeType)(short)row[TAX_CODE_TYPE]);
					string calculationMethod = string.Empty;
					string roundingMethod = TaxTypeMapper.GetRoundingMethod((TaxCodeType)(short)row[TAX_CODE_TYPE]);
					var rate = (double)(decimal)row[RATE];
					var threshold = (decimal)row[TAX_THRESHOLD];
					// A threshold that does not fit the destination column's precision and scale
					// is written as 0, and a warning is logged, instead of failing the insert.
					if (!UpgradeLogging.ValidateDecimalRange(gstSColumnKey, threshold))
					{
						threshold = 0;
						UpgradeLogging.WarningList.Add("TaxCodeId: " + id + " - taxThreshold is out of range. Set to 0.");
					}
					int? taxCategoryId = (int?)row[CARD_PTR];
					int? taxCollectedAcct = (int?)row[TAX_COLLECTED_ACCT];
					int? taxPaidAcct = (int?)row[TAX_PAID_ACCT];
					var taxCodeType = (short)row[TAX_CODE_TYPE];
					string systemCode = PrmDataUtility.ByteArrayToString((byte[])row[CODE4]);
					string description = PrmDataUtility.ByteArrayToString((byte[])row[DESCRIPTION32]);
					// Only the exact code N-T is flagged as a system tax code.
					var isSystem = PrmDataUtility.ByteArrayToString((byte[])row[CODE4]) == "N-T";
					rate = Math.Abs(rate);
					// Bit 2 of the tcf flags decides whether the code is included in the GST
					// return.
					bool includeInGstReturn = ((BitArray)row[TCF])[2];
					_taxcodeTableAdapter.Insert(id, rate, threshold, taxCategoryId, taxCodeType, systemCode, description, includeInGstReturn, isSystem, taxCollectedBehaviour, taxPaidBehaviour, calculationMethod, roundingMethod);
					tableLastRecordID = id;

					//valid Code: N-T, GST, OLD, N-R, FRE, EXP, CAP, N-F
					if (complianceRegion == ComplianceRegion.Australia)
					{
						// The region rules set the default GST accounts unconditionally, from a
						// GST row in Australian data and an S row in New Zealand data. They
						// overwrite any value the zero-check fallback below set from an earlier
						// row.
						if (systemCode.CompareTo("GST") == 0)
						{
							if (taxPaidAcct.HasValue)
							{
								UpgradeVersionLegacyToV1Helper.DefaultGSTPaidAcct = taxPaidAcct.Value;
							}
							if (taxCollectedAcct.HasValue)
							{
								UpgradeVersionLegacyToV1Helper.DefaultGSTCollectedAcct = taxCollectedAcct.Value;
							}
						}
					}
					if (complianceRegion == ComplianceRegion.NewZealand)
					{
						if (systemCode.CompareTo("S") == 0)
						{
							if (taxPaidAcct.HasValue)
							{
								UpgradeVersionLegacyToV1Helper.DefaultGSTPaidAcct = taxPaidAcct.Value;
							}
							if (taxCollectedAcct.HasValue)
							{
								UpgradeVersionLegacyToV1Helper.DefaultGSTCollectedAcct = taxCollectedAcct.Value;
							}

							// Until an S15 row is seen, each S row copies its values into the
							// candidate, so the last such S row wins. The code is forced to S15
							// and the rate to 15.
							if (!isGstSExists)
							{
								gstSTaxCode.Threshold = threshold;
								gstSTaxCode.TaxCodeType = taxCodeType;
								gstSTaxCode.Description = description;
								gstSTaxCode.IncludeInGstReturn = includeInGstReturn;
								gstSTaxCode.IsSystem = isSystem;
								gstSTaxCode.CollectedBehaviour = taxCollectedBehaviour;
								gstSTaxCode.PayedBehaviour = taxPaidBehaviour;
								gstSTaxCode.CalculationMethod = calculationMethod;
								gstSTaxCode.RoundingMethod = roundingMethod;
								gstSTaxCode.Code = "S15";
								gstSTaxCode.Rate = 15;
							}
						}
						if (systemCode.CompareTo("S15") == 0)
						{
							isGstSExists = true;
						}
						// While no S15 has appeared, the candidate's ID follows the latest row:
						// with source IDs 1 to 8 and no S15 it ends as 9. Once S15 is seen it
						// stops updating, and the candidate is never inserted.
						if (!isGstSExists)
						{
							gstSTaxCode.RecordID = id + 1;
						}
					}

					// Need to always populate the default paid/collected account
					if (taxPaidAcct.HasValue && UpgradeVersionLegacyToV1Helper.DefaultGSTPaidAcct == 0)
                    {
                        // Zero means no default yet, so when the region rules have not set one,
                        // the first row that has an account fills each default.
                        UpgradeVersionLegacyToV1Helper.DefaultGSTPaidAcct = taxPaidAcct.Value;
                    }
                    if (taxCollectedAcct.HasValue && UpgradeVersionLegacyToV1Helper.DefaultGSTCollectedAcct == 0)
                    {
                        UpgradeVersionLegacyToV1Helper.DefaultGSTCollectedAcct = taxCollectedAcct.Value;
                    }

					// Both link rows reuse the tax code's record ID; a missing account is inserted
					// as null.
					var taxPaidAcctID = (int)row[REC_ID];
					_taxcodePaidAccountTableAdapter.Insert(taxPaidAcctID, taxPaidAcct);
					var taxCollAcctID = (int)row[REC_ID];
					_taxcodeCollectedAccountTableAdapter.Insert(taxCollAcctID, taxCollectedAcct);

					num++;
					EventDetails.CurrentStepItemNumber = num;
					UpgraderStatusChanged();
				}
				// New Zealand data without an S15 row gets one, built from the last S row or else
				// from InitS15Tax. It is added to the attached table and written by Update, with
				// link rows pointing at the current default GST accounts.
				if (!isGstSExists && complianceRegion == ComplianceRegion.NewZealand)
				{
					if (string.IsNullOrEmpty(gstSTaxCode.Code))
					{
						gstSTaxCode = InitS15Tax(tableLastRecordID);
					}
					_taxCodeTblHandler.Target.Rows.Add(gstSTaxCode);
					_taxcodeTableAdapter.Update(gstSTaxCode);
					_taxcodePaidAccountTableAdapter.Insert(gstSTaxCode.RecordID, UpgradeVersionLegacyToV1Helper.DefaultGSTPaidAcct);
					_taxcodeCollectedAccountTableAdapter.Insert(gstSTaxCode.RecordID, UpgradeVersionLegacyToV1Helper.DefaultGSTCollectedAcct);
				}
			}
		}
		/// <summary>
		/// Builds the fallback S15 row: ID recId + 1, threshold 0, tax code type 3, rate 15,
		/// included in the GST return, not a system code, and BasicProportional calculation. Its
		/// behaviours and rounding come from TaxTypeMapper for type 3. The row is created from the
		/// attached table but not added to it; the caller does that.
		/// </summary>
		protected TaxCodeDataSet.TaxCodeRow InitS15Tax(int recId)
		{
			var gstSTaxCode = _taxCodeTblHandler.Target.NewTaxCodeRow();
			gstSTaxCode.RecordID = recId + 1;
			gstSTaxCode.Threshold = 0.0M;
			gstSTaxCode.TaxCodeType = (short)3;
			gstSTaxCode.Description = "Standard";
			gstSTaxCode.IncludeInGstReturn = true;
			gstSTaxCode.IsSystem = false;
			gstSTaxCode.CollectedBehaviour = (short)TaxTypeMapper.GetCollectedTaxCodeTransactionType((TaxCodeType)(short)gstSTaxCode.TaxCodeType);
			gstSTaxCode.PayedBehaviour = (short)TaxTypeMapper.GetPayedTaxCodeTransactionType((TaxCodeType)(short)gstSTaxCode.TaxCodeType);
			gstSTaxCode.CalculationMethod = "BasicProportional";
			gstSTaxCode.RoundingMethod = TaxTypeMapper.GetRoundingMethod((TaxCodeType)(short)gstSTaxCode.TaxCodeType);
			gstSTaxCode.Code = "S15";
			gstSTaxCode.Rate = 15;
			return gstSTaxCode;
		}
		/// <summary>
		/// Base disposal runs first; the adapters and the table handle are released only on an
		/// explicit Dispose, not on the finalizer path.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (!disposing) return;
			_taxcodeTableAdapter.Dispose();
			_taxcodePaidAccountTableAdapter.Dispose();
			_taxcodeCollectedAccountTableAdapter.Dispose();
			_taxCodeTblHandler.Dispose();
		}
	}
}

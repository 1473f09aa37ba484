/*
 * Migrates every legacy card record into the destination database. For each card it writes the
 * card row and its balance history, and where the data is present an optional payment detail,
 * foreign balance, image, addresses, custom list and field values, and tags. Employee cards also
 * get termination and payroll detail rows plus one payroll line per payroll category. Migrate
 * first builds shared state (the category-to-line-type map, the memo table, the address id
 * counter, the column range keys and the image folder), then calls the Insert helpers per row so
 * that the card row, inserted with its legacy record id, exists before the rows that point to it.
 * Out-of-range values are zeroed or clamped with a warning, except current balances, which abort
 * the step. After the loop the licence product code may be raised when an employee payroll row was
 * written for the NZ compliance region.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.AlphaFileDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CardAddressDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CardBalanceAndHistoryDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CardBalanceForeignDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CardCustomFieldValueDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CardCustomListValueDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CardDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CardImageDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CardTagMappingDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePayrollDetailsDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeePayrollDetailsLineDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EmployeeTerminationDetailsTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.MemoDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PaymentDetailDataSetTableAdapters;
using VALNEVIK.Huxley.Utilities.General;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
	/// <summary>
	/// Created and run by the upgrader as one numbered step; all table adapters share
	/// DestDbCeConnection and are released in Dispose.
	/// </summary>
	internal class CardsTableMigrateStep : MigrateStep
	{
		private readonly PaymentDetailsTableAdapter _paymentDetailTableAdapter;
		private readonly CardTableAdapter _cardTableAdapter;
		private readonly CardAddressTableAdapter _cardAddressTableAdapter;
		private readonly CardCustomFieldValueTableAdapter _cardCustomFieldValueTableAdapter;
		private readonly CardCustomListValueTableAdapter _cardCustomListTableAdapter;
		private readonly CardTagMappingTableAdapter _cardTagMappingTableAdapter;
		private readonly CardImageTableAdapter _cardImageTableAdapter;
		private readonly CardBalanceAndHistoryTableAdapter _cardBalanceHistoryTableAdapter;
		private readonly CardBalanceForeignTableAdapter _cardBalanceForeignTableAdapter;
		private readonly EmployeePayrollDetailsTableAdapter _employeePayrollDetailsTableAdapter;
		private readonly EmployeePayrollDetailsLineTableAdapter _empPrDetailsLineTableAdapter;
		private readonly EmployeeTerminationDetailsTableAdapter _empTerminationDetailsTableAdapter;
		private readonly MemoTableAdapter _memoTableAdapter;
		/// <summary>
		/// Maps a destination column name to the "Table-Column" key that UpgradeLogging range
		/// checks expect. It is static and rebuilt at the start of each Migrate, and column names
		/// must be unique across both tables because Dictionary.Add throws on a duplicate.
		/// </summary>
		private static Dictionary<string, string> _tableColumnMap;
		/// <summary>
		/// Payroll category RecordID to EmpPRDetailsLineType value, built by QueryPRCatTable; left
		/// null when payroll info is not migrated, which makes GetPRListData return an empty list.
		/// </summary>
		private Dictionary<int, int> _prCatIdLineType;
		private readonly ISuperFile _superfile;

		/// <summary>
		/// These numbers are written as ints into the payroll line rows and chosen in
		/// QueryPRCatTable, so renumbering changes the stored data.
		/// </summary>
		private enum EmpPRDetailsLineType
		{
			EmployeePayrollDetailsLine = 1,
			EmployeePayrollDetailsTaxLine = 2,
			EmployeePayrollDetailsDeductionLine = 3,
			EmployeePayrollDetailsUserDefinedDeductionLine = 4,
			EmployeePayrollDetailsEntitlementLine = 5,
			EmployeePayrollDetailsUserDefinedEntitlementLine = 6,
			EmployeePayrollDetailsExpensesLine = 7,
			EmployeePayrollDetailsHourlyWagesLine = 8,
			EmployeePayrollDetailsSuperannuationExpenseLine = 9,
			EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine = 10,
			EmployeePayrollDetailsSuperannuationDeductionAfterTaxLine = 11,
			EmployeePayrollDetailsUserDefinedSuperannuationExpenseLine = 12,
			EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine = 13,
			EmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine = 14
		}

		/// <summary>
		/// PrlCatType is matched against the first element of each PremPRLstMap entry in
		/// GetPRListData.
		/// </summary>
		private enum PremPRListType
		{
			PrlCatType = 77
		}
		/// <summary>
		/// Legacy record type values for customer, vendor and employee cards; CUSTTYPE also serves
		/// as a byte index into the card id in InsertCardtable.
		/// </summary>
		private const int CUSTTYPE = 15;
		private const int VENDTYPE = 16;
		private const int EMPTYPE = 17;
		/// <summary>
		/// Number of addressNPtr fields read per card, address1Ptr through address5Ptr.
		/// </summary>
		private const int NUM_ADDRESSES = 5;
		/// <summary>
		/// Maximum image file size in bytes; larger files are skipped with a warning.
		/// </summary>
		private const long IMAGE_LIMIT = 200000;
		private const int NZ_COMPLIANCE_REGION = 64;
		/// <summary>
		/// Field names in the legacy card row; a bracketed suffix gives the fixed length of the
		/// field.
		/// </summary>
		private const string NOTES_PTR = "notesPtr";
		private const string PAYMENT_METHOD = "paymentMethod";
		private const string CARD_ID = "cardID[16]";
		private const string CARD_NAME = "name[52]";
		private const string IS_INACTIVE = "isInactive";
		private const string CUR_REC_ID_FK = "CurrencyRecordID";
		private const string FLAG = "cf";
		private const string CUR_BAL = "currentBalance";
		private const string INV_HIGHEST = "highestInvoice";
		private const string BAL_HIGHEST = "highestBalance";
		private const string PAID_INV = "paidInvoices";
		private const string DAYS_TIL_PAY = "daysTillPaid";
		private const string LAST_TRANS = "lastTransaction";
		private const string LAST_PAY = "lastPayment";
		private const string ASSC_SINCE = "associatedSince";
		private const string CODES = "codes";
		private const string RECUR_PAY_REC = "recurPayRec";
		/// <summary>
		/// Destination column names; each is used for a precision lookup and as a key of
		/// _tableColumnMap.
		/// </summary>
		private const string COL_CARD_CUR_BAL = "CurrentBalance";
		private const string COL_CARD_CUR_BAL_FOREIGN = "CurrentBalanceForeign";
		private const string COL_CARD_HIS_HIGHEST_TRANS_AMT = "HistoryHighestTransactionAmount";
		private const string COL_CARD_HIS_HIGHEST_TRANS_AMT_FOREIGN = "HistoryHighestTransactionAmountForeign";
		private const string COL_CARD_HIS_HIGHEST_BAL = "HistoryHighestBalance";
		private const string COL_CARD_HIS_HIGHEST_BAL_FOREIGN = "HistoryHighestBalanceForeign";

		private const string COL_PR_ANNUAL_SALARY = "AnnualSalary";
		private const string COL_PR_HOURLY_RATE = "HourlyRate";
		private const string COL_PR_WEEKLY_PAY_PERIOD_HOURS = "WeeklyPayPeriodHours";
		private const string COL_PR_WITHHOLDING_VARIATION_RATE = "WithholdingVariationRate";
		private const string COL_PR_TOTAL_REBATES = "TotalRebates";
		private const string COL_PR_EXTRA_TAX = "ExtraTax";
		private const string COL_PR_BILLING_RATE = "BillingRate";
		private const string COL_PR_COST_PER_HOUR = "CostPerHour";

		/// <summary>
		/// Supplies the explicit identity value for each CardAddress row; reset to 0 in Migrate and
		/// incremented before every insert, so the first row gets 1.
		/// </summary>
		private int _cardAddressRecIDcount;
		private string _cardTableName;
		private string _cardAddressTableName;
		private string _empPRDetailsTableName;
		private string _cardBalanceHistoryTableName;
		/// <summary>
		/// Fallback employee expense account; -1 when the query finds no account.
		/// </summary>
		private int _defFirstExpenseAccountId;
		private string _imageDir;
		/// <summary>
		/// Set by BrowseImageFolder on its own thread and read only after that thread has finished.
		/// </summary>
		private bool _imageFolderSelected;
		/// <summary>
		/// Becomes true once an employee payroll details row is written for the NZ compliance
		/// region on a product code below 30; checked after the main loop.
		/// </summary>
		private bool _nzAccountingPlus;
		/// <summary>
		/// Holds the memo table loaded in Migrate and read by GetMemoFromRecurringPay; disposed
		/// with the step.
		/// </summary>
		private readonly DisposableHandle<MemoDataSet.MemoDataTable> _memoDataTableHandle = new DisposableHandle<MemoDataSet.MemoDataTable>();
		/// <summary>
		/// True when the licence product code is below 30, including the -1 that GetProductCode
		/// returns when no licence row exists.
		/// </summary>
		protected bool _notAccountingPlusOrAbove;

		/// <summary>
		/// Every adapter is bound to the same destination connection, so all inserts of this step
		/// go through DestDbCeConnection.
		/// </summary>
		public CardsTableMigrateStep(PrmTableDataAccessor tableAccessor, VALNEVIK.Huxley.API.Upgrader.IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superfile)
			: base(tableAccessor, repositoryDetails, stepNumber)
		{

			_paymentDetailTableAdapter = new PaymentDetailsTableAdapter {Connection = DestDbCeConnection};
			_cardTableAdapter = new CardTableAdapter { Connection = DestDbCeConnection };
			_cardAddressTableAdapter = new CardAddressTableAdapter { Connection = DestDbCeConnection };
			_cardCustomFieldValueTableAdapter = new CardCustomFieldValueTableAdapter { Connection = DestDbCeConnection };
			_cardCustomListTableAdapter = new CardCustomListValueTableAdapter { Connection = DestDbCeConnection };
			_cardTagMappingTableAdapter = new CardTagMappingTableAdapter { Connection = DestDbCeConnection };
			_cardImageTableAdapter = new CardImageTableAdapter { Connection = DestDbCeConnection };
			_cardBalanceHistoryTableAdapter = new CardBalanceAndHistoryTableAdapter { Connection = DestDbCeConnection };
			_cardBalanceForeignTableAdapter = new CardBalanceForeignTableAdapter {Connection = DestDbCeConnection};
			_employeePayrollDetailsTableAdapter = new EmployeePayrollDetailsTableAdapter { Connection = DestDbCeConnection };
			_empPrDetailsLineTableAdapter = new EmployeePayrollDetailsLineTableAdapter { Connection = DestDbCeConnection };
			_empTerminationDetailsTableAdapter = new EmployeeTerminationDetailsTableAdapter { Connection = DestDbCeConnection };
			_memoTableAdapter = new MemoTableAdapter { Connection = DestDbCeConnection };
			_superfile = superfile;

			EventDetails.StepDescription = "Cards Table";
		}

		protected override void Migrate()
		{
			// Progress counter for this step; incremented once per migrated card.
			EventDetails.CurrentStepItemNumber = 0;
			// The category-to-line-type map only exists when payroll info is migrated.
			// GetPRListData returns no category list entries when it is absent.
			_prCatIdLineType = UpgradeVersionLegacyToV1Helper.PayrollInfo ? QueryPRCatTable() : null;
			// Loaded once here so that memo lookups for each employee don't query the database
			// again.
			_memoDataTableHandle.Attach(_memoTableAdapter.GetData());
			_cardAddressRecIDcount = 0;
			// A fresh dictionary per run keeps the Add calls below from throwing when the step is
			// run again.
			_tableColumnMap = new Dictionary<string, string>();
			_defFirstExpenseAccountId = GetFirstExpenseAccountId();
			_nzAccountingPlus = false;
			// Computed before the loop because the NZ product code check in InsertCardtable reads
			// it for every employee.
			_notAccountingPlusOrAbove = (GetProductCode() < 30);
			AlphaFileDataSet.AlphaFileDataTable alphaTable = AlphaDataTable;

			// Default image folder is a "Graphics" folder beside the original legacy file;
			// InsertCardImagetable falls back to another folder when a file is not found here.
			_imageDir = Path.GetDirectoryName(UpgradeUtility.OriginalFilePath) + Path.DirectorySeparatorChar + "Graphics";

			// Destination table names come from each adapter's first table mapping and are used
			// for identity insert scopes and precision lookups.
			_cardTableName = _cardTableAdapter.Adapter.TableMappings[0].DataSetTable;
			_cardAddressTableName = _cardAddressTableAdapter.Adapter.TableMappings[0].DataSetTable;
			_empPRDetailsTableName = _employeePayrollDetailsTableAdapter.Adapter.TableMappings[0].DataSetTable;
			_cardBalanceHistoryTableName = _cardBalanceHistoryTableAdapter.Adapter.TableMappings[0].DataSetTable;

			// The precision/scale map is cleared and refilled for the columns below; every
			// ValidateDecimalRange call in InsertCardtable depends on these entries.
			UpgradeLogging.DecimalColumnPrecScaleMap.Clear();
			foreach (string column in new[] { COL_CARD_CUR_BAL, COL_CARD_CUR_BAL_FOREIGN, COL_CARD_HIS_HIGHEST_TRANS_AMT, COL_CARD_HIS_HIGHEST_TRANS_AMT_FOREIGN, COL_CARD_HIS_HIGHEST_BAL, COL_CARD_HIS_HIGHEST_BAL_FOREIGN })
			{
				UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, _cardBalanceHistoryTableName, column);
				// Key combines table and column, e.g. the CurrentBalance column of the balance
				// table yields "<balance table name>-CurrentBalance".
				string key = string.Format("{0}-{1}", _cardBalanceHistoryTableName, column);
				_tableColumnMap.Add(column, key);
			}
			foreach (string column in new[] { COL_PR_ANNUAL_SALARY, COL_PR_HOURLY_RATE, COL_PR_WEEKLY_PAY_PERIOD_HOURS, COL_PR_WITHHOLDING_VARIATION_RATE, COL_PR_TOTAL_REBATES, COL_PR_EXTRA_TAX, COL_PR_BILLING_RATE, COL_PR_COST_PER_HOUR })
			{
				UpgradeLogging.GetDecimalColumnPrecScale(DestDbCeConnection, _empPRDetailsTableName, column);
				string key = string.Format("{0}-{1}", _empPRDetailsTableName, column);
				_tableColumnMap.Add(column, key);
			}
			// main loop
			foreach (PrmDataRow dataRow in PrmTableAccessor.DataRows)
			{
				string creditCardDetail = string.Empty;
				bool exportCreditCardDetail = false;

				// REC_TYPE is stored as a short and widened to int for comparison with the type
				// constants.
				int recordId = (int)dataRow[PrmTableDataAccessor.REC_ID];
				int recType = (short)dataRow[PrmTableDataAccessor.REC_TYPE];
				int? notePtr = (int?)dataRow[NOTES_PTR];
				int? paymentId = (int?)dataRow[PAYMENT_METHOD];

				//Set the paymentId to null if the payment method type does not exist 
				if (!UpgradeVersionLegacyToV1Helper.PaymentMethodIds.Any()) { paymentId = null; }
                else if (paymentId != null)
                {
                    paymentId = UpgradeVersionLegacyToV1Helper.PaymentMethodIds.Contains((int)paymentId) ? paymentId : null;
                }
				int? paymentDetailId = null;
				string dailyCarryover = string.Empty;

				// Slot 0 becomes the card's notes column; slots 1 and 2 are used as bank
				// identifier and bank reference for employee cards.
				string[] notes = { "", "", "" };
				// Up to three custom field values, written by InsertCardCustomFieldValue only
				// where non-empty.
				string[] alphaString = { "", "", "" };

				// These fill the PaymentDetails row; notes6 and notes7 are passed as empty
				// strings.
				string notes1 = string.Empty;
				string notes2 = string.Empty;
				string notes3 = string.Empty;
				string notes4 = string.Empty;
				string notes5 = string.Empty;
				string notes6 = string.Empty;
				string notes7 = string.Empty;
				string decryptAccNo = string.Empty;

				// Without a note pointer, or when the alpha row is missing, all note, custom field
				// and image values stay empty.
				if (notePtr != null)
				{
					AlphaFileDataSet.AlphaFileRow noteRow = alphaTable.FindByRecordID((int)notePtr);
					if (noteRow != null)
					{
						alphaString[0] = noteRow.AlphaInfo13;
						alphaString[1] = noteRow.AlphaInfo14;
						alphaString[2] = noteRow.AlphaInfo15;

						notes[0] = noteRow.AlphaInfo01;
						notes[1] = noteRow.AlphaInfo05;
						notes[2] = noteRow.AlphaInfo07;
				
						// Payment fields are read only for record types below EMPTYPE that kept a
						// valid payment method after the check above.
						if (paymentId != null && recType < EMPTYPE)
						{
							string tempString = noteRow.AlphaInfo06;
							// The trimmed value is used only in the credit card export line.
							tempString = tempString.Trim();

							notes1 = noteRow.AlphaInfo03;
							string encryptAccNo = noteRow.AlphaInfo16;
							notes2 = noteRow.AlphaInfo17;
							notes3 = noteRow.AlphaInfo08;
							notes4 = noteRow.AlphaInfo09;
							notes5 = noteRow.AlphaInfo10;

							PremierDecryption rc4 = new PremierDecryption();
							// The stored account number is decrypted and trimmed before any use.
							decryptAccNo = rc4.DecryptString(encryptAccNo);
							decryptAccNo = decryptAccNo.Trim();

							if (UpgradeUtility.ExportCreditCardDetail)
							{
								//Only export data with payment method type as Credit Card
								int methodType = GetPaymentMethodType((int)paymentId);
								exportCreditCardDetail = methodType == 2 || methodType == 3;

								if (exportCreditCardDetail)
									creditCardDetail = $"{GetPaymentMethodName((int)paymentId)},{decryptAccNo},{tempString},{notes2}";
							}

							// Keep only the last four digits of the account number
							int decryptAccLength = decryptAccNo.Length;
							// Example: "4111222233334444" becomes "4444"; values of four or fewer
							// characters are kept whole.
							if (!String.IsNullOrEmpty(decryptAccNo) && decryptAccLength > 4)
								decryptAccNo = decryptAccNo.Substring(decryptAccLength - 4);
						}

						// A non-empty AlphaInfo18 is passed to InsertCardImagetable as the image
						// file name.
						if (noteRow.AlphaInfo18 != "")
							dailyCarryover = noteRow.AlphaInfo18;
					}
				}

				// Same condition as the read above; paymentDetailId stays null for employees and
				// cards without a valid payment method, so the card row links no payment detail.
				if (paymentId != null && recType < EMPTYPE)
				{
					paymentDetailId = _paymentDetailTableAdapter.InsertNewRow(paymentId.GetValueOrDefault(), notes1, notes2, notes3, notes4, notes5, notes6, notes7, decryptAccNo);
				}

				// The card row is inserted first, with its legacy record id, because the image,
				// address, custom value and tag rows all refer to recordId.
				InsertCardtable(dataRow, recordId, paymentDetailId, notes, creditCardDetail, exportCreditCardDetail);
				InsertCardImagetable(recordId,dailyCarryover);
				InsertCardAddresses(dataRow, recordId);
				InsertCardCustomListValue(dataRow, recordId);
				InsertCardCustomFieldValue(recordId, alphaString);
				InsertCardTagMapping(dataRow, recordId);
				EventDetails.CurrentStepItemNumber++;
				// Raised after each card so listeners see the incremented item number.
				UpgraderStatusChanged();
			}

			// Raised once after all cards, when an NZ employee payroll row was written on a lower
			// product.
			if (_nzAccountingPlus)
			{
				UpdateProductCode(30);
			}
		}

		/// <summary>
		/// Base cleanup runs first; adapters and the memo handle are released only on explicit
		/// disposal, not from a finalizer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (!disposing)
				return;
			_cardTableAdapter.Dispose();
			_cardAddressTableAdapter.Dispose();
			_cardCustomFieldValueTableAdapter.Dispose();
			_cardCustomListTableAdapter.Dispose();
			_paymentDetailTableAdapter.Dispose();
			_cardTagMappingTableAdapter.Dispose();
			_cardImageTableAdapter.Dispose();
			_cardBalanceHistoryTableAdapter.Dispose();
			_cardBalanceForeignTableAdapter.Dispose();
			_employeePayrollDetailsTableAdapter.Dispose();
			_empPrDetailsLineTableAdapter.Dispose();
			_empTerminationDetailsTableAdapter.Dispose();
			_memoTableAdapter.Dispose();
			_memoDataTableHandle.Dispose();
		}

		/// <summary>
		/// Finds the recurring pay record in the PL file by record id, then returns the first PL
		/// row sharing its setID whose payrollCat equals prCatId; returns null if either lookup
		/// fails. Each call creates a new accessor and scans the file, and it is called once per
		/// payroll line.
		/// </summary>
		protected PrmDataRow GetPayrollDetailRow(int recurPayRecId, int prCatId)
		{
			using (var prmTableDataAccessor = new PrmTableDataAccessor(eFileID.PL, _superfile))
			{
				PrmDataRow recurPayRecord =
					prmTableDataAccessor.DataRows.Where(t => (int)t[PrmTableDataAccessor.REC_ID] == recurPayRecId).
					FirstOrDefault();
				if (recurPayRecord != null)
				{
					int setId = (int)recurPayRecord["setID"];
					return
					  prmTableDataAccessor.DataRows.Where(transaction => (int)transaction["setID"] == setId && (int)transaction["payrollCat"] == prCatId).
						  FirstOrDefault();
				}
			}
			return null;
		}

		/// <summary>
		/// A card in the local currency gets a null currency id, so only foreign currency cards
		/// carry a currency reference.
		/// </summary>
		private int? GetCurrencyRecordId(PrmDataRow dataRow)
		{
			int? curRecId = (int?)dataRow[CUR_REC_ID_FK];
			return UpgradeVersionLegacyToV1Helper.LocalCurrencyId == curRecId
				? (int?)null
				: curRecId;
		}

		/// <summary>
		/// Writes the card row, its balance history row and, when foreign, a foreign balance row;
		/// for employees it also writes termination, payroll details and payroll line rows.
		/// Out-of-range values are zeroed or clamped with a warning, but an out-of-range current
		/// balance throws and stops the step.
		/// </summary>
		private void InsertCardtable(PrmDataRow dataRow, int recordId, int? paymentDetailId, string[] notes, string creditCardDetail, bool exportCreditCardDetail)
		{
			string cName1 = string.Empty;
			string cName1Prefix = string.Empty;
			string cName2 = (string)dataRow[CARD_NAME];
			// Bit 0 of the flag field chooses how the 52-character name is split below.
			bool isAnOrg = ((BitArray)dataRow[FLAG])[0];

			string orgName = string.Empty;
			string personalName = string.Empty;

			if (isAnOrg)
			{
				if (cName2.Length > 1)
				{
					// The name field is read as a 31-character part followed by a 21-character
					// prefix; e.g. "Smith" and "John" give personalName "John Smith", and orgName
					// stays empty in this branch.
					cName1 = cName2.Substring(0, 31).TrimEnd('\0', ' ', '\t');
					cName1Prefix = cName2.Substring(31, 21).TrimEnd('\0', ' ', '\t');

					if (!String.IsNullOrEmpty(cName1) && !String.IsNullOrEmpty(cName1Prefix))
					{
						personalName = string.Format("{0} {1}", cName1Prefix, cName1);
						personalName = personalName.Trim();
					}
					else if (!String.IsNullOrEmpty(cName1Prefix))
					{
						personalName = cName1Prefix;
						personalName = personalName.Trim();
					}
					else if (!String.IsNullOrEmpty(cName1))
					{
						personalName = cName1;
						personalName = personalName.Trim();
					}
				}
			}
			else
			{
				// In this branch the whole trimmed name goes into both orgName and personalName.
				orgName = cName2.TrimEnd('\0', ' ', '\t');
				personalName = orgName;
				personalName = personalName.Trim();
			}
			byte[] cardId = (byte[])dataRow[CARD_ID];
			// CUSTTYPE (15) is used here as an index: the last byte of the 16-byte card id is
			// zeroed before the bytes are turned into a string.
			cardId[CUSTTYPE] = 0;
			string cardIdString = PrmDataUtility.ByteArrayToString(cardId);

			if (String.IsNullOrEmpty(cardIdString))
			{
				// Cards with an empty id are stored with the literal id "*NONE".
				cardIdString = "*NONE";
			}
			// isInactive of 0 means active; any other value stores the card as inactive.
			bool active = (short)dataRow[IS_INACTIVE] == 0;
			int? currencyRecordId = GetCurrencyRecordId(dataRow);

			int recType = (short)dataRow[PrmTableDataAccessor.REC_TYPE];
			int? empStatus = null;
			decimal curBal1 = 0.0m;
			decimal curBal2 = 0.0m;
			decimal curBal3 = 0.0m;
			int paidInvoice = 0;
			DateTime? lastTransaction = null;
			DateTime? lastPayment = null;
			DateTime? associatedSince = null;
			int daysTillPaid = 0;

			decimal curBal1Foreign = 0.0m;
			decimal curBal2Foreign = 0.0m;
			decimal curBal3Foreign = 0.0m;

			// One export line per customer card of a credit card payment method, prefixed with the
			// personal name and card id.
			if (creditCardDetail != null && exportCreditCardDetail && recType == CUSTTYPE)
			{
				string creditCardListStr = $"{personalName},{cardIdString},{creditCardDetail}";
				UpgradeLogging.CreditCardList.Add(creditCardListStr);
			}

			// Balances and history are kept only for customers and vendors. Vendor amounts are
			// negated, e.g. a vendor balance of 150.00 is stored as -150.00, and every other card
			// type keeps zeros.
			if (recType == CUSTTYPE || recType == VENDTYPE)
			{
				paidInvoice = (int)dataRow[PAID_INV];
				daysTillPaid = (int)dataRow[DAYS_TIL_PAY];
				curBal1 = (recType == VENDTYPE) ? ((decimal)dataRow[CUR_BAL] * -1) : ((decimal)dataRow[CUR_BAL]);
				curBal2 = (recType == VENDTYPE) ? ((decimal)dataRow[INV_HIGHEST] * -1) : ((decimal)dataRow[INV_HIGHEST]);
				curBal3 = (recType == VENDTYPE) ? ((decimal)dataRow[BAL_HIGHEST] * -1) : ((decimal)dataRow[BAL_HIGHEST]);
				lastTransaction = (DateTime?)dataRow[LAST_TRANS];
				// Dates outside the destination range are replaced with UpgradeLogging.DateMin and
				// a warning is logged.
				if (lastTransaction != null && !UpgradeLogging.ValidateDateTimeLimit((DateTime)lastTransaction))
				{
					lastTransaction = UpgradeLogging.DateMin;
					UpgradeLogging.WarningList.Add("CardID: " + recordId + " History Last Transaction is out of range. Set to 1Jan1753.");
				}

				lastPayment = (DateTime?)dataRow[LAST_PAY];
				if (lastPayment != null && !UpgradeLogging.ValidateDateTimeLimit((DateTime)lastPayment))
				{
					lastPayment = UpgradeLogging.DateMin;
					UpgradeLogging.WarningList.Add("CardID: " + recordId + " History Last Payment is out of range. Set to 1Jan1753.");
				}

				associatedSince = (DateTime?)dataRow[ASSC_SINCE];
				if (associatedSince != null && !UpgradeLogging.ValidateDateTimeLimit((DateTime)associatedSince))
				{
					associatedSince = UpgradeLogging.DateMin;
					UpgradeLogging.WarningList.Add("CardID: " + recordId + " History Associated Since is out of range. Set to 1Jan1753.");
				}

				// For foreign cards the read amounts are in the foreign currency, and the local
				// amount is that value divided by the exchange rate, rounded to 2 places away from
				// zero. E.g. 100.00 at rate 0.80 gives 125.00 local. The legacy currency id is
				// then replaced by the mapped one.
				if (currencyRecordId != null)
				{
					CurrencyInfo ci = UpgradeVersionLegacyToV1Helper.GetCurrencyFromMapper((int)currencyRecordId);
					curBal1Foreign = curBal1;
					curBal1 = decimal.Round(curBal1Foreign / ci.ExchangeRate, 2, MidpointRounding.AwayFromZero);
					curBal2Foreign = curBal2;
					curBal2 = decimal.Round(curBal2Foreign / ci.ExchangeRate, 2, MidpointRounding.AwayFromZero);
					curBal3Foreign = curBal3;
					curBal3 = decimal.Round(curBal3Foreign / ci.ExchangeRate, 2, MidpointRounding.AwayFromZero);
					currencyRecordId = ci.Id;

					// A foreign current balance out of range aborts the whole step, while the
					// foreign history highs below are only clamped.
					if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_CARD_CUR_BAL_FOREIGN], curBal1Foreign))
					{
						UpgradeLogging.AddWarning("CardID: {0} Current Balance Foreign is out of range.", recordId);
						throw new HuxleyUpgraderException(ExceptionCodes.UpgraderToolCardBalanceOutOfRange);
					}
					curBal2Foreign = ValidateAndDefaultHistoryHighestAmount(COL_CARD_HIS_HIGHEST_TRANS_AMT_FOREIGN, curBal2Foreign, recordId, "Transaction Amount Foreign");
					curBal3Foreign = ValidateAndDefaultHistoryHighestAmount(COL_CARD_HIS_HIGHEST_BAL_FOREIGN, curBal3Foreign, recordId, "Balance Foreign");
				}

				// The local current balance also aborts on overflow; the local highs are clamped
				// through the same helper.
				if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_CARD_CUR_BAL], curBal1))
				{
					UpgradeLogging.AddWarning("CardID: {0} Current Balance is out of range.", recordId);
					throw new HuxleyUpgraderException(ExceptionCodes.UpgraderToolCardBalanceOutOfRange);
				}
				curBal2 = ValidateAndDefaultHistoryHighestAmount(COL_CARD_HIS_HIGHEST_TRANS_AMT, curBal2, recordId, "Transaction Amount");
				curBal3 = ValidateAndDefaultHistoryHighestAmount(COL_CARD_HIS_HIGHEST_BAL, curBal3, recordId, "Balance");
			}
			else if (recType == EMPTYPE)
			{
				// Bit 19 adds 1 and bit 20 adds 2, so empStatus ranges from 0 to 3.
				empStatus = (((BitArray)dataRow[FLAG])[19] ? 1 : 0) + (((BitArray)dataRow[FLAG])[20] ? 2 : 0);
				// Employee cards, like personal cards in the next branch, are always stored in
				// local currency; a foreign id is dropped with a warning.
				if (currencyRecordId != null)
				{
					currencyRecordId = null;
					UpgradeLogging.AddWarning("[MC] Set default to local currency for Employee CardId: {0}", recordId);
				}
			}
			else
			{
				if (currencyRecordId != null)
				{
					currencyRecordId = null;
					UpgradeLogging.AddWarning("[MC] Set default to local currency for Personal CardId: {0}", recordId);
				}
			}

			// Identity insert keeps the legacy record id as the card's key; the scope ends before
			// the other inserts.
			using (new AutoIdentityInsertEnabler(_cardTableName, DestDbCeConnection))
			{
				_cardTableAdapter.Insert(recordId, recType, orgName, personalName, cardIdString, active, isAnOrg, associatedSince,
					currencyRecordId, notes[0], paymentDetailId, empStatus, string.Empty, false);
			}

			// Every card gets a balance history row, with zeros and null dates for types other
			// than customer and vendor.
			_cardBalanceHistoryTableAdapter.Insert(recordId, curBal1, curBal1Foreign, curBal2, curBal2Foreign, curBal3, curBal3Foreign,
				paidInvoice, lastTransaction, lastPayment, daysTillPaid);

			// The foreign balance row is written only for a foreign currency card with a non-zero
			// foreign current balance.
			if (currencyRecordId != null && curBal1Foreign != 0)
			{
				_cardBalanceForeignTableAdapter.Insert(recordId, 0.00m, curBal1Foreign, currencyRecordId, curBal1);
			}

			if (recType == EMPTYPE)
			{
				// The account is the card's defaultAcct when set; otherwise the company default
				// stored under key 22 when present and non-null; otherwise the first expense
				// account (possibly -1). The choice is then passed through GetArlAccount.
				var employeeDefaultOrdinaryExpenseAccountId = (int?)dataRow["defaultAcct"];
				int employeeAccountId = _defFirstExpenseAccountId;
				if (UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap.ContainsKey(22))
				{
					employeeAccountId = (employeeDefaultOrdinaryExpenseAccountId.HasValue
						? employeeDefaultOrdinaryExpenseAccountId.Value
						: UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap[22].HasValue
							? UpgradeVersionLegacyToV1Helper.CompanyDefaultAccountMap[22].Value
							: employeeAccountId);
				}
				else
				{
					employeeAccountId = (employeeDefaultOrdinaryExpenseAccountId.HasValue
						? employeeDefaultOrdinaryExpenseAccountId.Value
						: employeeAccountId);
				}
				employeeAccountId = GetArlAccount(employeeAccountId);

				var birthDate = (DateTime?)dataRow["birthDate"];
				int gender = 0;
				// Bit 8 gives 1 and bit 9 gives 2; when both are set bit 9 wins, and neither gives
				// 0.
				gender = ((BitArray)dataRow[FLAG])[8] ? 1 : gender;
				gender = ((BitArray)dataRow[FLAG])[9] ? 2 : gender;

				DateTime? hireDate = (DateTime?)dataRow["hireDate"];
				int employmentBasis = (short)dataRow["employmentBasis"];
				int employmentCategory = (short)dataRow["employmentCategory"];
				int employmentStatus = (short)dataRow["employmentStatus"];
				int? employmentClassification = (int?)dataRow["employmentClassification"];
				int payslipDeliveryMethod = (short)dataRow["paySlipDelType"];
				// A wage type of 1 means basePay is an hourly rate; 0 means it is an annual
				// salary.
				int wageType = ((BitArray)dataRow[FLAG])[1] ? 1 : 0;

				decimal basePay = (decimal)dataRow["basePay"];
				int payFrequency = (short)dataRow["payFrequency"];
				// Legacy frequencies 1 to 4 become 0 to 3, and any other value becomes 3; e.g. 2
				// becomes 1, which NumberOfPaysPerYear turns into 26 pays.
				int paymentFrequency = (0 < payFrequency && payFrequency < 5 ? payFrequency - 1 : 3);

				decimal hoursInWorkFreq = (decimal)dataRow["hoursInWorkFreq"];
				// Hours are checked before the salary conversions below, so an out-of-range value
				// becomes 0 and the derived hourly rate then also becomes 0.
				if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_PR_WEEKLY_PAY_PERIOD_HOURS], hoursInWorkFreq))
				{
					hoursInWorkFreq = 0;
					UpgradeLogging.WarningList.Add("EmployeePayrollDetails: " + recordId + " WeeklyPayPeriodHours is out of range. Set to 0.");
				}

				// For hourly cards the salary is rate × pays × hours, e.g. 20 × 52 × 38 =
				// 39,520.00 when paymentFrequency is 0.
				decimal annualSalary = wageType == 0 ? basePay : AlterAnnualSalary(basePay, paymentFrequency, hoursInWorkFreq);
				if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_PR_ANNUAL_SALARY], annualSalary))
				{
					annualSalary = 0;
					UpgradeLogging.WarningList.Add("EmployeePayrollDetails: " + recordId + " AnnualSalary is out of range. Set to 0.");
				}

				// For salaried cards the rate is salary ÷ pays ÷ hours, e.g. 52,000 ÷ 52 ÷ 40 =
				// 25; the value is rounded to 4 places only after the range check.
				decimal hourlyRate = wageType == 1 ? basePay : AlterHourlyRate(basePay, paymentFrequency, hoursInWorkFreq);
				if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_PR_HOURLY_RATE], hourlyRate))
				{
					hourlyRate = 0;
					UpgradeLogging.WarningList.Add("EmployeePayrollDetails: " + recordId + " HourlyRate is out of range. Set to 0.");
				}
				hourlyRate = Math.Round(hourlyRate, 4, MidpointRounding.AwayFromZero);
				int? payMethod = (int?)dataRow[PAYMENT_METHOD];
				string bankIdentifierString = notes[1];
				string bankReferenceString = notes[2];
				decimal witholdingVarTax = (decimal)dataRow["witholdingVarTax"];
				if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_PR_WITHHOLDING_VARIATION_RATE], witholdingVarTax))
				{
					witholdingVarTax = 0;
					UpgradeLogging.WarningList.Add("EmployeePayrollDetails: " + recordId + " WithholdingVariationRate is out of range. Set to 0.");
				}

				int? taxTableId = null;
				// Tax tables are mapped only when tax table migration is enabled; the mapping uses
				// PayrollTaxRevDate, or a fixed default date when it is null.
				if (UpgradeVersionLegacyToV1Helper.PayrollTaxTable)
				{
					short unadjustedTaxationTableId;
					IDictionary<short, int> taxTablePremierIdToHuxleyIdMap;
					using (var taxTableMigrationUtility = new TaxTableMigrationUtility(_superfile, DestDbCeConnection))
					{
						taxTablePremierIdToHuxleyIdMap = taxTableMigrationUtility.GetPremierIdToHuxleyIdMapping(UpgradeVersionLegacyToV1Helper.PayrollTaxRevDate.GetValueOrDefault(new DateTime(2010, 1, 1)));
						unadjustedTaxationTableId = taxTableMigrationUtility.PremierTaxTableIds.Last();
					}
					short taxationTableId = (short)dataRow["maritalStatus(0)"];

					//NOTE: We need to default the tax table id to the "Zero Tax Threshold" zero tax table id 
					if (witholdingVarTax != 0 && taxationTableId != unadjustedTaxationTableId)
					{
						taxationTableId = unadjustedTaxationTableId;
					}
					// Zero means no tax table; any other id missing from the mapping stops the
					// step with an exception.
					if (taxationTableId != 0)
					{
						if (!taxTablePremierIdToHuxleyIdMap.ContainsKey(taxationTableId))
						{
							throw new HuxleyUpgraderException(ExceptionCodes.UpgraderToolEmployeeInvalidTaxTable,
								string.Format("Encountered employee card associated with unexpected Tax Table ID {0}. The appropriate updated tax tables may not have been loaded in the legacy product.", taxationTableId));
						}
						// Assert the tax table id belongs to the list of updated tax tables
						taxTableId = taxTablePremierIdToHuxleyIdMap[taxationTableId];
					}
				}

				decimal allowances = (decimal)dataRow["allowances(0)"];
				if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_PR_TOTAL_REBATES], allowances))
				{
					allowances = 0;
					UpgradeLogging.WarningList.Add("EmployeePayrollDetails: " + recordId + " TotalRebates is out of range. Set to 0.");
				}

				decimal extraTax = (decimal)dataRow["extraWithheld(0)"];
				if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_PR_EXTRA_TAX], extraTax))
				{
					extraTax = 0;
					UpgradeLogging.WarningList.Add("EmployeePayrollDetails: " + recordId + " ExtraTax is out of range. Set to 0.");
				}

				decimal billingRate = (decimal)dataRow["billingRate"];
				if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_PR_BILLING_RATE], billingRate))
				{
					billingRate = 0;
					UpgradeLogging.WarningList.Add("EmployeePayrollDetails: " + recordId + " BillingRate is out of range. Set to 0.");
				}

				decimal costPerHour = (decimal)dataRow["costPerHour"];
				if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[COL_PR_COST_PER_HOUR], costPerHour))
				{
					costPerHour = 0;
					UpgradeLogging.WarningList.Add("EmployeePayrollDetails: " + recordId + " CostPerHour is out of range. Set to 0.");
				}

				int? defaultPayCategoryId = null;
				int? terminationDetailId = null;
				string employeeMemo1 = string.Empty;
				string employeeMemo2 = string.Empty;
				int? employeeMemoId = (int?)dataRow["notes2Ptr"];
				// AlphaInfo01 fills memo 2 and AlphaInfo02 fills memo 1; memo 2 is replaced below
				// when the card has a recurring pay record.
				if (employeeMemoId != null)
				{
					AlphaFileDataSet.AlphaFileRow alphaRow = AlphaDataTable.FindByRecordID((int)employeeMemoId);
					if (alphaRow != null)
					{
						employeeMemo2 = alphaRow.AlphaInfo01;
						employeeMemo1 = alphaRow.AlphaInfo02;
					}
				}
				DateTime? terminationDate = (DateTime?)dataRow["termDate"];
				int terminationMothod = (short)dataRow["methodTermination"];
				string customerMemberString = string.Empty;
				string otherString = string.Empty;
				int? moreEmpAlphaInfo = (int?)dataRow["moreEmpAlphaInfo"];
				if (moreEmpAlphaInfo != null)
				{
					AlphaFileDataSet.AlphaFileRow alphaRow = AlphaDataTable.FindByRecordID((int)moreEmpAlphaInfo);
					if (alphaRow != null)
					{
						customerMemberString = alphaRow.AlphaInfo01;
						otherString = alphaRow.AlphaInfo02;
					}
				}

				// The termination row is inserted before payroll details so that its identity,
				// read right after the insert, can be stored on that row.
				if (terminationDate != null)
				{
					_empTerminationDetailsTableAdapter.Insert((DateTime)terminationDate, customerMemberString, terminationMothod, otherString);
					terminationDetailId = MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
				}

				// With a recurring pay record, the default category and the memo come from the
				// first PL row of its set; the memo is replaced even when that lookup yields an
				// empty string.
				var recurPayRecId = (int?)dataRow[RECUR_PAY_REC];
				if (recurPayRecId != null)
				{
					defaultPayCategoryId = GetEmployeeDefaultCategoryId((int)recurPayRecId);
					employeeMemo2 = GetMemoFromRecurringPay((int)recurPayRecId);
				}

				int? empPayrollDetailsId = null;
				// Payroll details are written when payroll info is migrated or when the card has a
				// non-zero cost or billing rate; otherwise empPayrollDetailsId stays null and no
				// payroll lines are written.
				if (UpgradeVersionLegacyToV1Helper.PayrollInfo ||
					costPerHour != 0.00m || billingRate != 0.00m)
				{
					_employeePayrollDetailsTableAdapter.Insert(recordId, employeeAccountId, birthDate, gender, hireDate,
						employmentBasis, employmentCategory,
						employmentStatus, employmentClassification, payslipDeliveryMethod, employeeMemo1, wageType,
						annualSalary,
						hourlyRate, paymentFrequency, hoursInWorkFreq, payMethod, bankIdentifierString, bankReferenceString,
						taxTableId, witholdingVarTax, allowances,
						extraTax,
						billingRate, costPerHour, defaultPayCategoryId, terminationDetailId, employeeMemo2,
						false, null);
					empPayrollDetailsId = MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
					// Set at most once per run; the product code update itself happens after the
					// card loop.
					if (UpgradeVersionLegacyToV1Helper.DataComplianceRegion == NZ_COMPLIANCE_REGION
						&& _notAccountingPlusOrAbove && !_nzAccountingPlus)
					{
						_nzAccountingPlus = empPayrollDetailsId != null && empPayrollDetailsId > 0;
					}
				}

				// Payroll lines come from the category list for this card, with one line per
				// non-zero category id.
				List<int[]> prListData = GetPRListData(recordId);
				if (prListData.Count > 0 && empPayrollDetailsId != null)
				{
					foreach (var prData in prListData)
					{
						int prCatId = prData[0];
						int catLineType = prData[1];
						int? jobId = null;
						// Defaults apply when the PL file has no matching row; line types matched
						// by none of the branches below keep an expense of 0 and a null hourly
						// rate.
						decimal? amount = 0.00m;decimal? units = 0.00m;decimal? hourlyRateTemp = null;
						decimal? expense = 0.00m;
						bool isUD = false;

						if (recurPayRecId != null)
						{
							//Get Job, Amount, Units and isUD from PRDetails file
							PrmDataRow dataPayroll = GetPayrollDetailRow((int)recurPayRecId, prCatId);
							if (dataPayroll != null)
							{
								jobId = (int?)dataPayroll["jobPtr"];
								amount = (decimal?)dataPayroll["amount"];
								units = (decimal?)dataPayroll["units"];
								// Bit 2 of the rcf flags marks the line as user defined and flips
								// the sign of the expense in the branches below.
								isUD = ((BitArray)dataPayroll["rcf"])[2];
							}
						}

						//Hourly wage and user defined entitlement lines
						if (catLineType == (int)EmpPRDetailsLineType.EmployeePayrollDetailsHourlyWagesLine
							|| catLineType == (int)EmpPRDetailsLineType.EmployeePayrollDetailsUserDefinedEntitlementLine)
						{
							// For hourly and user defined entitlement lines the units go into the
							// hourly rate column and the amount into the expense, e.g. amount 500
							// with the flag set gives -500.
							hourlyRateTemp = (units != null) ? units : 0.00m;
							decimal amountTemp = ((amount != null) ? (decimal)amount : 0.00m);

							//For system wage category, set units to card hours, amount = hourly rate * units
							if (recurPayRecId == null && IsSystemPRCatId(prCatId))
							{
								hourlyRateTemp = hoursInWorkFreq;
								// E.g. a card rate of 25.0000 and 38 hours gives an expense of
								// 950.
								amountTemp = hourlyRate * (decimal)hourlyRateTemp;
							}
							expense = isUD ? -amountTemp : amountTemp;
						}

						//Salary and user defined superannuation expense lines
						if (new [] { (int)EmpPRDetailsLineType.EmployeePayrollDetailsLine,(int)EmpPRDetailsLineType.EmployeePayrollDetailsUserDefinedSuperannuationExpenseLine }.Contains(catLineType))
						{
							decimal expensesAmount = ((amount != null) ? (decimal)amount : 0.00m);

							//For system salary category, set amount to card annual salary  
							if (recurPayRecId == null && IsSystemPRCatId(prCatId))
							{
								// System salary categories without recurring pay use the card's
								// validated annual salary.
								expensesAmount = annualSalary;
							}
							expense = isUD ? -expensesAmount : expensesAmount;
						}

						if (new[] { 
							(int)EmpPRDetailsLineType.EmployeePayrollDetailsUserDefinedDeductionLine,
							(int)EmpPRDetailsLineType.EmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine,
							(int)EmpPRDetailsLineType.EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine
						}.Contains(catLineType))
						{
							// User defined deduction lines use the opposite sign rule: the amount
							// is kept when the flag is set and negated otherwise; a null amount
							// gives 0.
							expense = (amount != null ? (isUD ? amount : -amount) : 0.00m);
						}
						// empPayrollDetailsId is non-null here because of the check before the
						// loop.
						_empPrDetailsLineTableAdapter.InsertNewRow(catLineType, (int)empPayrollDetailsId, prCatId, jobId, expense, hourlyRateTemp);
					}
				}
			}
		}

		/// <summary>
		/// Returns the value unchanged when in range. Otherwise, when the column limits are known,
		/// it returns the maximum if the value is above it, else the minimum; e.g. with a maximum
		/// of 99,999.99, 120,000 becomes 99,999.99. When no limits are known it logs a warning and
		/// throws.
		/// </summary>
		private decimal ValidateAndDefaultHistoryHighestAmount(string column, decimal historyHighestValue, int recordId, string description)
		{
			DecimalMaxMin? maxMin;
			if (!UpgradeLogging.ValidateDecimalRange(_tableColumnMap[column], historyHighestValue, out maxMin))
			{
				if (maxMin != null)
				{
					historyHighestValue = historyHighestValue > maxMin.Value.DecimalMax ? maxMin.Value.DecimalMax : maxMin.Value.DecimalMin;
					UpgradeLogging.AddWarning("CardID: {0} History Highest {1} is out of range. Set to {2}", recordId, description, historyHighestValue);
				}
				else
				{
					UpgradeLogging.AddWarning("CardID: {0} History Highest {1} is out of range.", recordId, description);
					throw new HuxleyUpgraderException(ExceptionCodes.UpgraderToolCardBalanceOutOfRange);
				}
			}
			return historyHighestValue;
		}

		/// <summary>
		/// Runs on the STA thread started by InsertCardImagetable; a cancelled dialog leaves the
		/// secondary folder and _imageFolderSelected unchanged.
		/// </summary>
		private void BrowseImageFolder()
		{
			FolderBrowserDialog folderDialog = new FolderBrowserDialog();
			folderDialog.Description = "Specify graphic folder path";
			folderDialog.SelectedPath = Path.GetDirectoryName(UpgradeUtility.OriginalFilePath);
			folderDialog.ShowNewFolderButton = false;
			if (folderDialog.ShowDialog() != DialogResult.OK) return;
			var folderPath = folderDialog.SelectedPath;
			// The stored folder always ends in a separator so file names can be appended directly.
			folderPath = folderPath.EndsWith(@"\") ? folderPath : folderPath + Path.DirectorySeparatorChar;
			UpgradeVersionLegacyToV1Helper.PremierImageSecondaryStoredDirectory = folderPath;
			_imageFolderSelected = true;
		}

		/// <summary>
		/// Looks for the image in the default folder, then in a secondary folder. The first miss
		/// may prompt for that folder, and either way the secondary folder is stored afterwards, so
		/// later cards don't prompt again. Files that are still missing, or over IMAGE_LIMIT, are
		/// skipped with a warning.
		/// </summary>
		private void InsertCardImagetable(int cardRecordId,string imageStr)
		{
			// An empty image name means the card has no image, and nothing is written.
			if(imageStr.Length <= 0) return;
            var name = _imageDir + Path.DirectorySeparatorChar + imageStr;
            if (!File.Exists(name))
            {
                var imageDirectory = UpgradeVersionLegacyToV1Helper.PremierImageSecondaryStoredDirectory;
                if (String.IsNullOrEmpty(imageDirectory))
                {
                    _imageFolderSelected = false;
                    if (UpgradeUtility.PromptMessageBox)
                    {
                        var bothDirectoriesErrorMessage = string.Format("One or more card images cannot be found in a default graphic folder. You can select another folder where the graphics could be found. If you do not select a folder, images will not be upgraded.\n\nWould you like to select another folder?");
                        var exceededMaxLengthMessage = string.Format("The card image(s) path would be too long. You can try select a location that has a shorter path. If you do not select a folder, images will not be upgraded.\n\nWould you like to select another folder?");
                        // The length message is used when the default folder or file path reaches
                        // the path length limits.
                        var messageToUse = _imageDir.Length >= UpgradeLogging.MAX_PATH_ALLOWED || name.Length >= UpgradeLogging.MAX_PATH_TB_ALLOWED ? exceededMaxLengthMessage : bothDirectoriesErrorMessage;
                        if (MessageBox.Show(messageToUse, "Warning", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            // The dialog runs on a separate STA thread, and this thread loops
                            // until that thread ends, so _imageFolderSelected is read only after
                            // the dialog has closed.
                            var executeThread = new Thread(BrowseImageFolder){Name = "BrowseImageFolder"};
                            executeThread.SetApartmentState(ApartmentState.STA);
                            executeThread.Start();
                            do
                            {
                            } while (executeThread.IsAlive);
                        }
                    }
                    // Without a chosen folder the default folder is stored as the secondary one,
                    // so later misses search it again and log warnings without a prompt.
                    if (!_imageFolderSelected)
                    {
                        imageDirectory = _imageDir;
                        imageDirectory = imageDirectory.EndsWith(@"\") ? imageDirectory : imageDirectory + Path.DirectorySeparatorChar;
                        UpgradeVersionLegacyToV1Helper.PremierImageSecondaryStoredDirectory = imageDirectory;
                    }
                    else
                    {
                        imageDirectory = UpgradeVersionLegacyToV1Helper.PremierImageSecondaryStoredDirectory;
                    }
                }
                // imageDirectory ends in a separator, so plain concatenation forms the path.
                name = imageDirectory + imageStr;
                
                if (!File.Exists(name))
                {
                    // Warns about path length when either limit is reached, otherwise logs a plain
                    // not-found warning; no image row is written in either case.
                    if (imageDirectory.Length >= UpgradeLogging.MAX_PATH_ALLOWED
						|| name.Length >= UpgradeLogging.MAX_PATH_TB_ALLOWED)
                    {
					    UpgradeLogging.WarningList.Add("ItemImage for CardID - " + cardRecordId +
													" has exceeded the limit of " + UpgradeLogging.MAX_PATH_ALLOWED +
													" characters for a directory, or " + UpgradeLogging.MAX_PATH_TB_ALLOWED +
													" for a directory and file name : " + name);
				    }
			        else
				    {
                        UpgradeLogging.WarningList.Add("CardImage for CardID - " + cardRecordId + " File not found : " + name);                        
			        }
                    return;
                }
            }
			// At this point name is either the default path or the secondary path, and that file
			// exists.
			var fInfo = new FileInfo(name);
			if (fInfo.Exists)
			{
				var fileSize = fInfo.Length;
				if (fileSize <= IMAGE_LIMIT)
				{
					// The Image is loaded only to read its format; the raw file bytes are stored
					// unchanged, and the size limit keeps the int cast of the length in range.
					using (var image = Image.FromFile(name))
					using (var reader = new BinaryReader(new FileStream(name, FileMode.Open, FileAccess.Read)))
					{
						ImageFormat imgFormat = image.RawFormat;
						var imageBytes = reader.ReadBytes((int)fileSize);
						_cardImageTableAdapter.Insert(imageBytes, imgFormat.ToString(), cardRecordId);
					}
				}
				else
				{
					UpgradeLogging.WarningList.Add("CardImage for CardID - " + cardRecordId + " has exceeded the size limit.");
				}
			}
		}

		/// <summary>
		/// Writes one CardAddress row for each non-null addressNPtr, with N stored as the address
		/// index 1 to 5. A card with none gets a new blank Address row linked as index 1. The
		/// explicit ids come from _cardAddressRecIDcount, which needs identity insert.
		/// </summary>
		private void InsertCardAddresses(PrmDataRow dataRow, int cardRecordId)
		{
			bool hasAddress = false;
			AutoIdentityInsertEnabler autoId = new AutoIdentityInsertEnabler(_cardAddressTableName, DestDbCeConnection);
			try
			{
				for (int i = 1; i <= NUM_ADDRESSES; i++)
				{
					string addrPtr = "address" + i + "Ptr";
					int? addressPtr = (int?)dataRow[addrPtr];
					if (addressPtr != null)
					{
						_cardAddressRecIDcount++;
						_cardAddressTableAdapter.Insert(_cardAddressRecIDcount, cardRecordId, i, (int)addressPtr);
						hasAddress = true;
					}
				}
			}
			finally
			{
				// The identity insert scope is closed before AddNewAddressRow, which inserts into
				// Address using that table's own identity.
				if (autoId != null) autoId.Dispose();
			}

			if (!hasAddress)
			{
				int addressRow = AddNewAddressRow();
				autoId = new AutoIdentityInsertEnabler(_cardAddressTableName, DestDbCeConnection);
				try
				{
					_cardAddressRecIDcount++;
					_cardAddressTableAdapter.Insert(_cardAddressRecIDcount, cardRecordId, 1, addressRow);
				}
				finally
				{
					if (autoId != null) autoId.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns the identity of the blank Address row just inserted.
		/// </summary>
		private int AddNewAddressRow()
		{
			// addressPtr not exist -> must have at least one address per card
			string insertAddressQuery = string.Format("INSERT into {0} ({1}) VALUES ('{2}')", "Address", "Street", string.Empty);
			// The Address identity is updated before the insert so the new row gets an id after
			// any rows already migrated.
			MigrateStepHelpers.UpdateIdentityForTable("Address", DestDbCeConnection);
			HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, insertAddressQuery);
			return MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
		}

		private void InsertCardCustomListValue(PrmDataRow dataRow, int cardRecordId)
		{
			// Each of the three custom list pointers that is set gives one row; null pointers are
			// skipped.
			int? listPtr1 = (int?)dataRow["customList(0)"];
			int? listPtr2 = (int?)dataRow["customList(1)"];
			int? listPtr3 = (int?)dataRow["customList(2)"];
			if (listPtr1 != null)
			{
				_cardCustomListTableAdapter.Insert(cardRecordId, (int)listPtr1);
			}
			if (listPtr2 != null)
			{
				_cardCustomListTableAdapter.Insert(cardRecordId, (int)listPtr2);
			}
			if (listPtr3 != null)
			{
				_cardCustomListTableAdapter.Insert(cardRecordId, (int)listPtr3);
			}
		}

		private void InsertCardCustomFieldValue(int cardRecordId, string[] alphaString)
		{
			// Index 0 to 2 is stored as the custom field number, and empty values are skipped.
			for (int i = 0; i < 3; i++)
			{
				if (!String.IsNullOrEmpty(alphaString[i]))
				{
					_cardCustomFieldValueTableAdapter.Insert(cardRecordId, i, alphaString[i]);
				}
			}
		}

		private void InsertCardTagMapping(PrmDataRow dataRow, int cardRecordId)
		{
			BitArray tags = (BitArray)dataRow[CODES];
			// Bits 0 to 25 of the codes field map to tag ids 1 to 26, e.g. bit 0 gives tag 1.
			for (int i = 0; i < 26; i++)
			{
				if (tags[i])
				{
					_cardTagMappingTableAdapter.Insert(cardRecordId, i+1);
				}
			}
		}

		/// <summary>
		/// Converts a salary to an hourly rate rounded to 6 places; zero hours gives 0 instead of
		/// dividing by zero.
		/// </summary>
		private static decimal AlterHourlyRate(decimal annSalary, int payFrequency, decimal hoursInWeeklyPayPeriod)
		{
			return NumberOfPaysPerYear(payFrequency) == 0 || hoursInWeeklyPayPeriod == 0 ? 0 : Math.Round(annSalary / NumberOfPaysPerYear(payFrequency) / hoursInWeeklyPayPeriod, 6, MidpointRounding.AwayFromZero);
		}

		private static decimal AlterAnnualSalary(decimal hourlyRate, int payFrequency, decimal hoursInWeeklyPayPeriod)
		{
			// Rounded to 2 places away from zero, e.g. 25 × 26 × 40 = 26,000.00.
			return Math.Round(hourlyRate * NumberOfPaysPerYear(payFrequency) * hoursInWeeklyPayPeriod, 2, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Takes the 0-based frequency from InsertCardtable: 1 gives 26, 2 gives 24, 3 gives 12,
		/// and 0 or any other value gives 52.
		/// </summary>
		private static decimal NumberOfPaysPerYear(int newValue)
		{
			decimal numOfPays = 52;
			switch (newValue)
			{
				case 1:
					numOfPays = 26;
					break;
				case 2:
					numOfPays = 24;
					break;
				case 3:
					numOfPays = 12;
					break;
			}

			return numOfPays;
		}

		/// <summary>
		/// Get PList and return PRCatId and PRCat LineType in a list
		/// </summary>
		/// <param name="parentId"></param>
		/// <returns>
		/// return the PRCatId and PRCat LineType in a list
		/// </returns>
		private List<int[]> GetPRListData(int parentId)
		{
			// Each PremPRLstMap entry holds the list record id, the parent card id and the record
			// type, followed by 20 category slots. Only entries with id PrlCatType, this card as
			// parent and record type 11 are used, and non-zero slots become pairs of category id
			// and line type.
			List<int[]> data = new List<int[]>();
			List<int> dataTemp = new List<int>();
			List<int[]> prList = UpgradeVersionLegacyToV1Helper.PremPRLstMap;

			if (prList != null && prList.Count > 0 && _prCatIdLineType != null)
			{
				foreach (int[] pListData in prList)
				{
					int recID = pListData[0];		//List Record ID
					int parent = pListData[1];		//<Card> List Parent ID
					int recType = pListData[2];		//Record Type

					if (recID == (int)PremPRListType.PrlCatType
						&& parent == parentId
						&& recType == 11)
					{
						for (int i = 0; i < 20; i++)
						{
							int? prData = pListData[i + 3];
							int[] temp = new int[2];
							if (prData.Value != 0)
							{
								temp[0] = prData.Value;
								// Every category id in the list must be a key of _prCatIdLineType,
								// or the indexer throws KeyNotFoundException.
								temp[1] = _prCatIdLineType[prData.Value];
								data.Add(temp);
								dataTemp.Add(prData.Value);
							}
						}
					}
					dataTemp.Clear();
				}
			}
			return data;
		}

		/// <summary>
		/// Query the PRCat table and return the PRCatType in a dictionary
		/// </summary>
		/// <returns> the PRCatType</returns>
		private Dictionary<int, int> QueryPRCatTable()
		{
			// Reads every destination payroll category and maps its RecordID to a line type; an
			// empty table gives an empty map.
			Dictionary<int, int> prCatDic = new Dictionary<int, int>();
			PayrollCategoryDataSet.PayrollCategoryDataTable prCat = new PayrollCategoryDataSet.PayrollCategoryDataTable();
			HuxleySQLAccess.GetData2(prCat, DestDbCeConnection, string.Format("SELECT * FROM PayrollCategory"));

			if (prCat.Count > 0)
			{
				foreach (var data in prCat.Select())
				{
					int[] prData = new int[3];
					int tempLineType = 0;
					prData[0] = (int)data["RecordID"];		//PRCatId
					prData[1] = (int)data["Type"];			//PRCatType
					// Calculation basis is read only for types 3 to 5 and 8 to 10; every other
					// type, and a null basis, gets -1.
					if (3 <= prData[1] && prData[1] <= 5
						|| 8 <= prData[1] && prData[1] <= 10)
					{
						int? temp = (int?)data["CalculationBasis"];
						if (temp != null)
						{
							prData[2] = temp.Value; //PRCatCalBasis
						}
						else
						{
							prData[2] = -1;
						}
					}
					else
					{
						prData[2] = -1;
					}

					// Type 2 maps by WageType (1 to hourly, 0 to the salary line). Types 6, 11, 7
					// and 5 map to fixed line types. Types 3, 4, 8, 9 and 10 choose the user
					// defined variant when the basis is 0, e.g. type 4 with basis 0 gives 6.
					// Unlisted types get 0.
					switch (prData[1])
					{
						case 2:
							int wageType = (int)data["WageType"];
							if (wageType == 1)
							{
								tempLineType = (int)EmpPRDetailsLineType.EmployeePayrollDetailsHourlyWagesLine;
							}
							else if (wageType == 0)
							{
								tempLineType = (int)EmpPRDetailsLineType.EmployeePayrollDetailsLine;
							}
							break;
						case 6:
							tempLineType = (int)EmpPRDetailsLineType.EmployeePayrollDetailsLine;
							break;
						case 11:
							tempLineType = (int)EmpPRDetailsLineType.EmployeePayrollDetailsHourlyWagesLine;
							break;
						case 7:
							tempLineType = (int)EmpPRDetailsLineType.EmployeePayrollDetailsTaxLine;
							break;
						case 3:
							if (prData[2] == 0)
							{
								tempLineType = (int)EmpPRDetailsLineType.EmployeePayrollDetailsUserDefinedDeductionLine;
							}
							else
							{
								tempLineType = (int)EmpPRDetailsLineType.EmployeePayrollDetailsDeductionLine;
							}
							break;
						case 4:
							if (prData[2] == 0)
							{
								tempLineType = (int)EmpPRDetailsLineType.EmployeePayrollDetailsUserDefinedEntitlementLine;
							}
							else
							{
								tempLineType = (int)EmpPRDetailsLineType.EmployeePayrollDetailsEntitlementLine;
							}
							break;
						case 5:
							tempLineType = (int)EmpPRDetailsLineType.EmployeePayrollDetailsExpensesLine;
							break;
						case 8:
							if (prData[2] == 0)
							{
								tempLineType = (int)EmpPRDetailsLineType.EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine;
							}
							else
							{
								tempLineType = (int)EmpPRDetailsLineType.EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine;
							}
							break;
						case 9:
							if (prData[2] == 0)
							{
								tempLineType = (int)EmpPRDetailsLineType.EmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine;
							}
							else
							{
								tempLineType = (int)EmpPRDetailsLineType.EmployeePayrollDetailsSuperannuationDeductionAfterTaxLine;
							}
							break;
						case 10:
							if (prData[2] == 0)
							{
								tempLineType = (int)EmpPRDetailsLineType.EmployeePayrollDetailsUserDefinedSuperannuationExpenseLine;
							}
							else
							{
								tempLineType = (int)EmpPRDetailsLineType.EmployeePayrollDetailsSuperannuationExpenseLine;
							}
							break;
					}
					prCatDic.Add(prData[0], tempLineType);
				}
			}
			return prCatDic;
		}

		private bool IsSystemPRCatId(int prCatId)
		{
			// One query per call; a category with no row converts from null to false.
			return Convert.ToBoolean(ExecuteScalar(DestDbCeConnection, string.Format("SELECT IsSystem FROM PayrollCategory WHERE RecordID = {0}", prCatId)));
		}

		/// <summary>
		/// Takes the first PL row with the same setID as the recurring pay record, which may be
		/// that record itself, and returns MemoInfo1 of the memo its memoPtr points to. Returns an
		/// empty string when any lookup fails.
		/// </summary>
		protected string GetMemoFromRecurringPay(int recurPayRecId)
		{
			int? memoPtr = null;
			using (var prmTableDataAccessor = new PrmTableDataAccessor(eFileID.PL, _superfile))
			{
				PrmDataRow recurPayRecord =
					prmTableDataAccessor.DataRows.Where(t => (int)t[PrmTableDataAccessor.REC_ID] == recurPayRecId).
					FirstOrDefault();
				if (recurPayRecord != null)
				{
					int setId = (int)recurPayRecord["setID"];
					PrmDataRow transaction =
						prmTableDataAccessor.DataRows.Where(t => (int)t["setID"] == setId).
						FirstOrDefault();
					if (transaction != null)
					{
						memoPtr = (int?)transaction["memoPtr"];
					}
				}
			}
			if (memoPtr != null)
			{
				MemoDataSet.MemoRow row =
					_memoDataTableHandle.Target.FindByRecordID((int)memoPtr);
				if (row != null)
				{
					return row.MemoInfo1;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Same set lookup as GetMemoFromRecurringPay but returns the CategoryID of the first row
		/// in the set; null when the record is missing.
		/// </summary>
		protected int? GetEmployeeDefaultCategoryId(int recurPayRecId)
		{
			using (var prmTableDataAccessor = new PrmTableDataAccessor(eFileID.PL, _superfile))
			{
				int? categoryId = null;
				PrmDataRow recurPayRecord =
					prmTableDataAccessor.DataRows.Where(t => (int)t[PrmTableDataAccessor.REC_ID] == recurPayRecId).
						FirstOrDefault();
				if (recurPayRecord != null)
				{
					int setId = (int)recurPayRecord["setID"];
					PrmDataRow transaction =
						prmTableDataAccessor.DataRows.Where(t => (int)t["setID"] == setId).
							FirstOrDefault();
					if (transaction != null)
					{
						categoryId = (int?)transaction["CategoryID"];
					}
				}
				return categoryId;
			}
		}

		/// <summary>
		/// Returns the first RecordID the query yields, or -1 when there is none.
		/// </summary>
		protected int GetFirstExpenseAccountId()
		{
			object result = HuxleySQLAccess.ExecuteScalar(DestDbCeConnection,
				string.Format("SELECT RecordID FROM Account WHERE AcctType=6 AND IsHeader=0"));

			return result == null ? -1 : Convert.ToInt32(result);
		}

		/// <summary>
		/// Returns -1 when the payment method has no row, so the credit card export check is false.
		/// </summary>
		protected int GetPaymentMethodType(int paymentMethodId)
		{
			object result = HuxleySQLAccess.ExecuteScalar(DestDbCeConnection,
				string.Format("SELECT MethodType FROM PaymentMethod WHERE RecordId={0}",
			   paymentMethodId));

			return result == null ? -1 : Convert.ToInt32(result);
		}

		/// <summary>
		/// Returns an empty string when the payment method has no row.
		/// </summary>
		protected string GetPaymentMethodName(int paymentMethodId)
		{
			object result = HuxleySQLAccess.ExecuteScalar(DestDbCeConnection,
			   string.Format("SELECT Description FROM PaymentMethod WHERE RecordId={0}",
			   paymentMethodId));

			return result == null ? string.Empty : Convert.ToString(result);
		}

		protected int GetProductCode()
		{

			object result = HuxleySQLAccess.ExecuteScalar(DestDbCeConnection,
				string.Format("SELECT ProductCode FROM Licence"));

			// Returns -1 when the licence table has no row.
			return result == null ? -1 : Convert.ToInt32(result);
		}

		protected void UpdateProductCode(short productCode)
		{
			// The statement has no WHERE clause, so every Licence row gets the new product code.
			string sql = string.Format("UPDATE Licence SET ProductCode={0}", productCode);
			HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, sql);
		}
	}
}

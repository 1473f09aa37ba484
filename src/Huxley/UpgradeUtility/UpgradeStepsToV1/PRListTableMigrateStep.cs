/*
 * Copies the legacy payroll list records into a shared in-memory map, then builds the electronic
 * payment summary reporting data in the destination SQL CE database. Migrate first stores every
 * payroll list row in UpgradeVersionLegacyToV1Helper.PremPRLstMap as a 23-int array. When the
 * payroll year is 2010 or later, it then scans the PayrollSettings records of type 61. For each
 * one whose feesDesc resolves to an alpha row, it inserts contact details, company details, a data
 * template, two specification versions with a session, and the standard field list. Descriptions
 * from the descPtr alpha row are then written onto fixed ReportablePaymentSummaryField record ids.
 * If no record produced specification versions, a default template with placeholder company data
 * is inserted, so years from 2010 on get at least one session. Each insert helper reads back the
 * new identity on the same connection, so inserts run one at a time with parents before children.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
#region

using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using System.Text;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.AlphaFileDataSetTableAdapters;
using VALNEVIK.Huxley.Utilities;

#endregion

/// <summary>
/// Implementation of <see cref="MigrateStep"/> for Payroll List
/// </summary>
internal class PRListTableMigrateStep : MigrateStep
{
	/// <summary>
	/// Record type value compared with REC_TYPE on each PayrollSettings row; only rows of this type
	/// feed the payment summary setup.
	/// </summary>
	private const short PRCOGCTYPE = 61;
	/// <summary>
	/// Source file used in Migrate to open a second accessor over the PayrollSettings table.
	/// </summary>
	private readonly ISuperFile _superFile;
	/// <summary>
	/// Version text stored in ElectronicReportingSpecification, paired with
	/// ElectronicSpecificationVersion_IntroDate_V10 as its effective date.
	/// </summary>
	private const string ElectronicSpecificationVersion_V10 = "10.0";

	/// <summary>
	/// Version text paired with ElectronicSpecificationVersion_IntroDate_V11; AddErsVersions
	/// inserts it next to the 10.0 row for every template.
	/// </summary>
	private const string ElectronicSpecificationVersion_V11 = "11.0";

	/// <summary>
	/// Threshold year in AddErsVersions: a payroll year below it links the session to the 10.0 row,
	/// and this year or later links it to the 11.0 row.
	/// </summary>
	private const int EtpCodeYearOfIntroduction = 2013;

	/// <summary>
	/// Effective date for the 10.0 row, written into the SQL text as yyyy-MM-ddTHH:mm:ss.fff.
	/// </summary>
	private readonly DateTime ElectronicSpecificationVersion_IntroDate_V10 = new DateTime(2010, 1, 1);

	/// <summary>
	/// Effective date for the 11.0 row, formatted the same way as the 10.0 date.
	/// </summary>
	private readonly DateTime ElectronicSpecificationVersion_IntroDate_V11 = new DateTime(2012, 7, 1);

	public PRListTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber, ISuperFile superFile)
	: base(tableAccessor, repositoryDetails, stepNumber)
	{
		// Kept only to open the PayrollSettings accessor later; the payroll list rows themselves
		// come through the base class accessor.
		this._superFile = superFile;
		EventDetails.StepDescription = (@"Payroll List Table");
	}

	protected override void Migrate()
	{
		// Returns before the map is reset, so PremPRLstMap keeps its earlier value when payroll
		// info is not being migrated.
		if (UpgradeVersionLegacyToV1Helper.PayrollInfo.Equals(false))
			return;
		var count = 0;

		// Replaced on every run. Entry layout: [0] record type, [1] parentRec, [2] parentFile,
		// [3..22] recList(0) to recList(19).
		UpgradeVersionLegacyToV1Helper.PremPRLstMap = new List<int[]>();

		foreach (var row in this.PrmTableAccessor.DataRows)
		{
			// 23 slots = 3 header values + 20 list entries; the array starts zeroed.
			var intarr = new int[23];

			intarr[0] = (short) row[REC_TYPE];
			intarr[1] = (int) row["parentRec"];
			intarr[2] = (short) row["parentFile"];

			for (var i = 0; i < 20; i++)
			{
				// A list entry without a value leaves its slot at 0, so entry recList(5) lands in
				// intarr[8] only when present.
				var rn = (int?) row["recList(" + i + ")"];
				if (rn.HasValue)
					intarr[i + 3] = rn.Value;
			}

			UpgradeVersionLegacyToV1Helper.PremPRLstMap.Add(intarr);

			count++;
			// Progress is reported once per payroll list row, before the ERS phase starts.
			EventDetails.CurrentStepItemNumber = count;
			UpgraderStatusChanged();
		}

		// Read from the destination PayrollSettings table, so that data has to be in place before
		// this step runs.
		var prCurrentYear = GetPayrollYear();

		// Years before 2010 get no ERS data at all, not even the default template.
		if (prCurrentYear < 2010)
			return;

		// Set once any type 61 record creates versions; if it stays false after the loop, the
		// default template is added instead.
		var isErsVersionAdded = false;

		// Disposed at the end of the using block, after all type 61 rows have been handled.
		using (var payrollTableAccessor = new PrmTableDataAccessor(eFileID.PayrollSettings, this._superFile))
		{
			//AlphaFile Table in Legacy Database
			var alphaFileTable = AlphaDataTable;

			//Loop through entire PayrollSettings table in search record type 61
			foreach (var row in payrollTableAccessor.DataRows)
			{
				// REC_TYPE holds a short, so the cast and the comparison with PRCOGCTYPE are done
				// in short.
				var rectype = (short) row[REC_TYPE];

				if (PRCOGCTYPE != rectype)
					continue;

				// Two separate pointers into the AlphaFile table: feesDesc supplies company and
				// contact details, and descPtr supplies the field descriptions.
				var feesDesc = (int?) row["feesDesc"];
				var descPtr = (int?) row["descPtr"];

				AlphaFileDataSet.AlphaFileRow alphaRowFeesDesc = null;

				if (feesDesc.HasValue)
					alphaRowFeesDesc = alphaFileTable.FindByRecordID(feesDesc.Value);

				// With no fees description row, no template, versions or fields are inserted for
				// this record, but the descPtr updates below still run.
				if (alphaRowFeesDesc != null)
				{
					//Insert Row into PaymentSummaryCompanyContactDetail
					var coName = alphaRowFeesDesc.AlphaInfo03;
					// AlphaInfo03 to AlphaInfo17 map in order to name, address, contact, ABN,
					// branch, signatory and trade name; AlphaInfo01 and 02 are not read here.
					var street1 = alphaRowFeesDesc.AlphaInfo04;
					var street2 = alphaRowFeesDesc.AlphaInfo05;
					var city = alphaRowFeesDesc.AlphaInfo06;
					var state = alphaRowFeesDesc.AlphaInfo07;
					var postcode = alphaRowFeesDesc.AlphaInfo08;
					var country = alphaRowFeesDesc.AlphaInfo09;
					var contactName = alphaRowFeesDesc.AlphaInfo10;
					var contactNumber = alphaRowFeesDesc.AlphaInfo11;
					var fax = alphaRowFeesDesc.AlphaInfo12;
					var email = alphaRowFeesDesc.AlphaInfo13;
					var abn = alphaRowFeesDesc.AlphaInfo14;
					var branch = alphaRowFeesDesc.AlphaInfo15;
					var signatory = alphaRowFeesDesc.AlphaInfo16;
					var tradeName = alphaRowFeesDesc.AlphaInfo17;

					// Contact details go first because both new ids are needed by the template
					// insert; the int? casts match that method's nullable parameters.
					var contactDetailsId = (int?) InsertRowPaymentSummaryCompanyContactDetail(
						contactName,
						contactNumber, fax, email,
						abn, branch, signatory);
					// A blank branch becomes AbnBranch 0 in the contact insert above; the company
					// row here takes its address strings as they are.
					var companyDetailsId = (int?) InsertRowPaymentSummaryCompanyDetails(
						coName, tradeName,
						street1, street2, city,
						state, postcode, country);
					// The template row joins the company and contact rows; its id is the parent
					// for the versions, the session and the fields.
					var electronicReportingSpecificationDataTemplateId =
						InsertElectronicReportingSpecificationDataTemplate(companyDetailsId,
						                                                   contactDetailsId);

					// Each qualifying record adds its own pair of versions and its own session, so
					// several type 61 records give several sessions.
					AddErsVersions(prCurrentYear, electronicReportingSpecificationDataTemplateId);
					isErsVersionAdded = true;
					// Adds the 35 standard fields under this template, each with LineNumber 0 and
					// an empty Description.
					InsertAllReportablePaymentSummaryFields(prCurrentYear, electronicReportingSpecificationDataTemplateId);
				}

				AlphaFileDataSet.AlphaFileRow alphaRowDescPtr = null;
				if (descPtr.HasValue)
					alphaRowDescPtr = alphaFileTable.FindByRecordID(descPtr.Value);

				// Records without a description row skip all of the description updates.
				if (alphaRowDescPtr == null)
					continue;

				//Update each field with it's own description
				var gross = alphaRowDescPtr.AlphaInfo01;
				// Record ids are fixed: AlphaInfo01 goes to RecordID 2, AlphaInfo02–09 to 3–10,
				// and AlphaInfo10–18 to 18–26; an id with no matching row updates nothing.
				UpdateRowReportablePaymentSummaryField(gross, 2);

				var allowance1 = alphaRowDescPtr.AlphaInfo02;
				UpdateRowReportablePaymentSummaryField(allowance1, 3);

				var allowance2 = alphaRowDescPtr.AlphaInfo03;
				UpdateRowReportablePaymentSummaryField(allowance2, 4);

				var allowance3 = alphaRowDescPtr.AlphaInfo04;
				UpdateRowReportablePaymentSummaryField(allowance3, 5);

				var allowance4 = alphaRowDescPtr.AlphaInfo05;
				UpdateRowReportablePaymentSummaryField(allowance4, 6);

				var allowance5 = alphaRowDescPtr.AlphaInfo06;
				UpdateRowReportablePaymentSummaryField(allowance5, 7);

				var allowance6 = alphaRowDescPtr.AlphaInfo07;
				UpdateRowReportablePaymentSummaryField(allowance6, 8);

				var allowance7 = alphaRowDescPtr.AlphaInfo08;
				UpdateRowReportablePaymentSummaryField(allowance7, 9);

				var allowance8 = alphaRowDescPtr.AlphaInfo09;
				UpdateRowReportablePaymentSummaryField(allowance8, 10);

				var allowance9 = alphaRowDescPtr.AlphaInfo10;
				// The target ids jump from 10 to 18 here; ids 11 to 17 get no description from
				// this record.
				UpdateRowReportablePaymentSummaryField(allowance9, 18);

				var terminationRedundancy = alphaRowDescPtr.AlphaInfo11;
				UpdateRowReportablePaymentSummaryField(terminationRedundancy, 19);

				var terminationRedundancy2 = alphaRowDescPtr.AlphaInfo12;
				UpdateRowReportablePaymentSummaryField(terminationRedundancy2, 20);

				var pathfeee = alphaRowDescPtr.AlphaInfo13;
				UpdateRowReportablePaymentSummaryField(pathfeee, 21);

				var pathfeed = alphaRowDescPtr.AlphaInfo14;
				UpdateRowReportablePaymentSummaryField(pathfeed, 22);

				var pathfeec = alphaRowDescPtr.AlphaInfo15;
				UpdateRowReportablePaymentSummaryField(pathfeec, 23);

				var pathfeeb = alphaRowDescPtr.AlphaInfo16;
				UpdateRowReportablePaymentSummaryField(pathfeeb, 24);

				var pathfeea = alphaRowDescPtr.AlphaInfo17;
				UpdateRowReportablePaymentSummaryField(pathfeea, 25);

				var pathfe = alphaRowDescPtr.AlphaInfo18;
				// Last mapped slot: AlphaInfo18 to RecordID 26.
				UpdateRowReportablePaymentSummaryField(pathfe, 26);
			}
		}

		//if the company is upgrading from a premier that doesn't include ERS data, then add a default electronic
		if (!isErsVersionAdded)
			AddDefaultElectronicReportingSpecification(prCurrentYear);
	}

	/// <summary>
	/// Inserts all reportable payment summary fields for the data template
	/// </summary>
	/// <param name="prCurrentYear">year</param>
	private void InsertAllReportablePaymentSummaryFields(int prCurrentYear, int elecRptSpecDataTemplateId)
	{
		// Each field's own description is stored as GeneratedDescription. The user Description is
		// empty and LineNumber is 0, in list order.
		GetReportablePaymentSummaryFields(prCurrentYear).ForEach(field =>
		{
			InsertReportablePaymentSummaryField(
				elecRptSpecDataTemplateId,
				field.Name,
				field.Description,
				string.Empty,
				field.Type,
				0);
		});
	}

	/// <summary>
	/// Builds the same chain as the per-record path in Migrate, with fixed placeholder company data
	/// instead of alpha row values.
	/// </summary>
	private void AddDefaultElectronicReportingSpecification(int prCurrentYear)
	{
		// The empty branch argument passes the blank check and is stored as AbnBranch 0.
		var contactDetailsId = (int?)InsertRowPaymentSummaryCompanyContactDetail("HuxleyRemove", "02 9999 9999", string.Empty, string.Empty, "62 745 203 911", string.Empty, string.Empty);
		var companyDetailsId = (int?)InsertRowPaymentSummaryCompanyDetails("HuxleyRemove", string.Empty,
			"Empty", string.Empty, "Empty", "VIC", "3000", string.Empty);

		var electronicReportingSpecificationDataTemplateId =
			InsertElectronicReportingSpecificationDataTemplate(companyDetailsId, contactDetailsId);

		// Versions and session come before the fields, the same order used in Migrate.
		AddErsVersions(prCurrentYear, electronicReportingSpecificationDataTemplateId);
		InsertAllReportablePaymentSummaryFields(prCurrentYear, electronicReportingSpecificationDataTemplateId);
	}

	/// <summary>
	/// Both versions are inserted for every template, and only the session chooses between them.
	/// </summary>
	private void AddErsVersions(int prCurrentYear, int elecRptSpecDataTemplateId)
	{
		var ersId10 = InsertElectronicReportingSpecification(ElectronicSpecificationVersion_V10, ElectronicSpecificationVersion_IntroDate_V10, elecRptSpecDataTemplateId);
		var ersId11 = InsertElectronicReportingSpecification(ElectronicSpecificationVersion_V11, ElectronicSpecificationVersion_IntroDate_V11, elecRptSpecDataTemplateId);

		// Example: prCurrentYear 2012 gives 2012 < 2013, so ersId10 is used; 2013 gives ersId11.
		var currentErsId = prCurrentYear < EtpCodeYearOfIntroduction ? ersId10 : ersId11;

		InsertPaymentSummarySession(prCurrentYear, currentErsId);
	}

	/// <summary>
	/// The method retrieves the Payroll (Financial) Year
	/// </summary>
	/// <returns></returns>
	private int GetPayrollYear()
	{
		const string queryString = "SELECT CurrentYear FROM " + "PayrollSettings";
		// If the scalar is null, for example when PayrollSettings has no row, the legacy fiscal
		// year from the helper is used.
		var value = HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, string.Format(queryString));
		if (value != null)
			return Convert.ToInt32(value);
		return UpgradeVersionLegacyToV1Helper.PremierCurrentFiscalYear;
	}

	/// <summary>
	/// Gets the fields required for payment summary
	/// </summary>
	/// <param name="year"></param>
	/// <returns></returns>
	private IList<ReportablePaymentSummaryField> GetReportablePaymentSummaryFields(int year)
	{
		// Type codes stored with each field; allowances and deductions share code 2.
		const int amountType = 1;
		const int allowanceType = 2;
		const int deductionType = 2;
		const int superannuationType = 3;
		const int fringeBenefitType = 4;
		const int exemptFringeBenefitType = 5;

		// For year 2013 the three E descriptions are "Accrued in 2011-2012", "Accrued in
		// 2010-2011" and "Accrued prior to 1/7/2010".
		var lumpSumPaymentsECurrentYearLastDescription =
		 string.Format("Accrued in {0}-{1}",
		year - 2,
		year - 1);

		var lumpSumPaymentsEYearCBeforeLastDescriber =
			string.Format(
				"Accrued in {0}-{1}",
				year - 3,
				year - 2);

		var lumpSumPaymentsEYearBBeforeLastDescriber =
			string.Format(
				"Accrued prior to 1/7/{0}",
				year - 3);

		// List order is the insert order; 35 entries, with extra text only on the A and E lump sum
		// rows.
		var fields = new List<ReportablePaymentSummaryField>
			{
				new ReportablePaymentSummaryField("Gross Payments", amountType, ""),
				new ReportablePaymentSummaryField("Allowance 1", allowanceType, ""),
				new ReportablePaymentSummaryField("Allowance 2", allowanceType, ""),
				new ReportablePaymentSummaryField("Allowance 3", allowanceType, ""),
				new ReportablePaymentSummaryField("Allowance 4", allowanceType, ""),
				new ReportablePaymentSummaryField("Allowance 5", allowanceType, ""),
				new ReportablePaymentSummaryField("Allowance 6", allowanceType, ""),
				new ReportablePaymentSummaryField("Allowance 7", allowanceType, ""),
				new ReportablePaymentSummaryField("Allowance 8", allowanceType, ""),
				new ReportablePaymentSummaryField("Allowance 9", allowanceType, ""),
				new ReportablePaymentSummaryField("Lump Sum Payments A", amountType, "Termination"),
				new ReportablePaymentSummaryField(
					"Lump Sum Payments A", amountType, "Redundancy"),
				new ReportablePaymentSummaryField("Lump Sum Payments B", amountType, ""),
				new ReportablePaymentSummaryField("Lump Sum Payments D", amountType, ""),
				new ReportablePaymentSummaryField(
					"Lump Sum Payments E", amountType, lumpSumPaymentsECurrentYearLastDescription),
				new ReportablePaymentSummaryField(
					"Lump Sum Payments E", amountType, lumpSumPaymentsEYearCBeforeLastDescriber),
				new ReportablePaymentSummaryField(
					"Lump Sum Payments E", amountType, lumpSumPaymentsEYearBBeforeLastDescriber),
				new ReportablePaymentSummaryField("Work Place Giving 1", deductionType, ""),
				new ReportablePaymentSummaryField("Work Place Giving 2", deductionType, ""),
				new ReportablePaymentSummaryField("Work Place Giving 3", deductionType, ""),
				new ReportablePaymentSummaryField(
					"Deduction 1 - Union Fees", deductionType, ""),
				new ReportablePaymentSummaryField(
					"Deduction 2 - Prof Assoc", deductionType, ""),
				new ReportablePaymentSummaryField("Deduction 3", deductionType, ""),
				new ReportablePaymentSummaryField("Deduction 4", deductionType, ""),
				new ReportablePaymentSummaryField("Deduction 5", deductionType, ""),
				new ReportablePaymentSummaryField("Deduction 6", deductionType, ""),
				new ReportablePaymentSummaryField("CDEP Salary or Wages", amountType, ""),
				new ReportablePaymentSummaryField(
					"Exempt Foreign Income", amountType, ""),
				new ReportablePaymentSummaryField("Total Tax Withheld", amountType, ""),
				new ReportablePaymentSummaryField("ETP - Taxable component", amountType, ""),
				new ReportablePaymentSummaryField("ETP - Tax free component", amountType, ""),
				new ReportablePaymentSummaryField("ETP - Tax Withheld", amountType, ""),
				new ReportablePaymentSummaryField(
					"Reportable Superannuation", superannuationType, ""),
				new ReportablePaymentSummaryField(
					"Reportable Fringe Benefit", fringeBenefitType, ""),
				new ReportablePaymentSummaryField(
					"Exempt Reportable Fringe Benefit", exemptFringeBenefitType, "")
			};

		return fields;
	}

	/// <summary>
	/// Inserts a new row in the ElectronicReportingSpecification table
	/// </summary>
	/// <param name="version">The version of ATO specifications used in the file.</param>
	/// <param name="effectiveDate">The date applicable for the version of the ATO specifications used.</param>
	/// <param name="electronicReportingSpecificationDataTemplateId">Foreign key to the ElectronicReportingSpecificationDataTemplate table.</param>
	/// <returns>id of the inserted row</returns>
	private int InsertElectronicReportingSpecification(string version, DateTime effectiveDate, int electronicReportingSpecificationDataTemplateId)
	{
		// Values are formatted straight into the SQL text, and each one is wrapped in quotes.
		const string fmt = @"INSERT into ElectronicReportingSpecification (Version, EffectiveDate, ElectronicReportingSpecificationDataTemplateId) VALUES ('{0}', '{1}', '{2}')";
		var sql = string.Format(fmt, version, effectiveDate.ToString("yyyy-MM-ddTHH:mm:ss.fff"), electronicReportingSpecificationDataTemplateId);

		// The scalar result is ignored; the new id comes from SelectIdentity on the same
		// connection straight after the insert.
		HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, sql);
		return
			MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
	}

	/// <summary>
	/// Inserts a new row in the PaymentSummarySession table
	/// </summary>
	/// <param name="payrollYear">The year applicable for the version of the ATO specifications used.</param>
	/// <param name="electronicReportingSpecificationId">Foreign key to the ElectronicReportingSpecification table.</param>
	/// <returns>id of the inserted row</returns>
	private int InsertPaymentSummarySession(int payrollYear, int electronicReportingSpecificationId)
	{
		// The session links a payroll year to the specification row chosen in AddErsVersions.
		const string fmt = @"INSERT into PaymentSummarySession (payrollYear, ElectronicReportingSpecificationId) VALUES ('{0}', '{1}')";
		var sql = string.Format(fmt, payrollYear, electronicReportingSpecificationId);

		HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, sql);
		return
			MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
	}

	/// <summary>
	/// Inserts a new row in the ReportablePaymentSummaryField table
	/// </summary>
	/// <returns>id of the inserted row</returns>
	private int InsertReportablePaymentSummaryField(
		int electronicReportingSpecificationDataTemplateId,
		string name,
		string generatedDescription,
		string description,
		int type,
		int lineNumber)
	{
		// Unlike the template and specification inserts, this one passes its values as SqlCe
		// parameters.
		var insertStatement = new StringBuilder();

		insertStatement.Append("INSERT into ReportablePaymentSummaryField (ElectronicReportingSpecificationDataTemplateId, Name, GeneratedDescription, Description, Type, LineNumber) ");
		insertStatement.Append("VALUES (@ElectronicReportingSpecificationDataTemplateId, @Name, @GeneratedDescription, @Description, @Type, @LineNumber)");

		using (var command = new SqlCeCommand())
		{
			command.Parameters.Add(new SqlCeParameter("ElectronicReportingSpecificationDataTemplateId", electronicReportingSpecificationDataTemplateId));
			command.Parameters.Add(new SqlCeParameter("Name", name));
			command.Parameters.Add(new SqlCeParameter("GeneratedDescription", generatedDescription));
			command.Parameters.Add(new SqlCeParameter("Description", description));
			command.Parameters.Add(new SqlCeParameter("Type", type));
			command.Parameters.Add(new SqlCeParameter("LineNumber", lineNumber));

			command.CommandText = insertStatement.ToString();
			command.Connection = DestDbCeConnection;
			// ExecuteScalar runs the insert; the identity is read separately, as in the other
			// insert helpers.
			command.ExecuteScalar();
			return MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
		}
	}

	/// <summary>
	/// Inserts a new row in the PaymentSummaryCompanyContactDetail
	/// </summary>
	/// <param name="name">The registered company name.</param>
	/// <param name="phone">The phone number.</param>
	/// <param name="fax">The fax number.</param>
	/// <param name="email">The email address.</param>
	/// <param name="abn">The abn related to the company.</param>
	/// <param name="branch">branch number for the abn related to the company.</param>
	/// <param name="signatory">Name of the officer authorised to sign the payment summary.</param>
	/// <returns>id of the inserted row</returns>
	private int InsertRowPaymentSummaryCompanyContactDetail(
		string name,
		string phone,
		string fax,
		string email,
		string abn,
		string branch,
		string signatory)
	{
		var insertStatement = new StringBuilder();
		insertStatement.Append("INSERT into PaymentSummaryCompanyContactDetails (Name, Phone, Fax, Email, AbnWpn, AbnBranch, AuthorizedSignatory) ");
		insertStatement.Append("VALUES (@Name, @Phone, @Fax, @Email, @AbnWpn, @AbnBranch, @AuthorizedSignatory) ");

		using (var command = new SqlCeCommand())
		{
			command.Parameters.Add(new SqlCeParameter("Name", name));
			command.Parameters.Add(new SqlCeParameter("Phone", phone));
			command.Parameters.Add(new SqlCeParameter("Fax", fax));
			command.Parameters.Add(new SqlCeParameter("Email", email));
			command.Parameters.Add(new SqlCeParameter("AbnWpn", abn));
			// Blank or whitespace branch becomes 0; any other text is parsed as an int, and
			// non-numeric text makes Convert.ToInt32 throw FormatException.
			command.Parameters.Add(new SqlCeParameter("AbnBranch", string.IsNullOrEmpty(branch.Trim()) ? 0 : Convert.ToInt32(branch)));
			command.Parameters.Add(new SqlCeParameter("AuthorizedSignatory", signatory));

			command.CommandText = insertStatement.ToString();
			command.Connection = DestDbCeConnection;
			command.ExecuteScalar();
			// Returns the contact id, which Migrate and AddDefaultElectronicReportingSpecification
			// pass as the template's second argument.
			return MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
		}
	}

	/// <summary>
	/// Inserts a new row in the PaymentSummaryCompanyDetails
	/// </summary>
	/// <param name="coName">The irregular registered company name.</param>
	/// <param name="tradeName">The irregular trade name.</param>
	/// <param name="street1">The irregular street address 1.</param>
	/// <param name="street2">The irregular street address 2.</param>
	/// <param name="city">The irregular city.</param>
	/// <param name="state">The irregular state.</param>
	/// <param name="code">The irregular postcode.</param>
	/// <param name="country">The irregular country.</param>
	/// <returns>id of the inserted row</returns>
	private int InsertRowPaymentSummaryCompanyDetails(
		string coName,
		string tradeName,
		string street1,
		string street2,
		string city,
		string state,
		string code,
		string country)
	{
		var insertStatement = new StringBuilder();
		insertStatement.Append("INSERT into PaymentSummaryCompanyDetails (CompanyName, TradingName, StreetAddress1, StreetAddress2, City, State, Postcode, Country) ");
		insertStatement.Append("VALUES (@CoName, @TradeName, @Street1, @Street2, @City, @State, @Code, @Country) ");

		using (var command = new SqlCeCommand())
		{
			command.Parameters.Add(new SqlCeParameter("CoName", coName));
			command.Parameters.Add(new SqlCeParameter("TradeName", tradeName));
			command.Parameters.Add(new SqlCeParameter("Street1", street1));
			command.Parameters.Add(new SqlCeParameter("Street2", street2));
			command.Parameters.Add(new SqlCeParameter("City", city));
			command.Parameters.Add(new SqlCeParameter("State", state));
			command.Parameters.Add(new SqlCeParameter("Code", code));
			command.Parameters.Add(new SqlCeParameter("Country", country));

			command.CommandText = insertStatement.ToString();
			command.Connection = DestDbCeConnection;
			command.ExecuteScalar();
			// Returns the company id, which becomes the template's first argument.
			return MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
		}
	}

	private int InsertElectronicReportingSpecificationDataTemplate(int? cId, int? dId)
	{
		// cId fills CompanyDetailsId and dId fills CompanyContactDetailsId; both are formatted
		// into the SQL text without quotes.
		const string fmt = @"INSERT into ElectronicReportingSpecificationDataTemplate (CompanyDetailsId, CompanyContactDetailsId) VALUES ({0}, {1})";
		var sql = string.Format(fmt, cId, dId);
		HuxleySQLAccess.ExecuteScalar(DestDbCeConnection, sql);
		return MigrateStepHelpers.SelectIdentity(DestDbCeConnection);
	}

	private void UpdateRowReportablePaymentSummaryField(string value, int recId)
	{
		using (var command = new SqlCeCommand())
		{
			// A null description is sent as DBNull, so the column is set to NULL.
			command.Parameters.Add(new SqlCeParameter("Description", (object)value ?? DBNull.Value));
			command.Parameters.Add(new SqlCeParameter("RecordID", recId));

			command.CommandText = "UPDATE ReportablePaymentSummaryField SET Description=@Description where RecordID=@RecordID";
			command.Connection = DestDbCeConnection;
			// Matches by RecordID only; when no row has that id, nothing changes and nothing is
			// reported.
			command.ExecuteScalar();
		}
	}
}
}

/*
 * Fills the CompanyDefaultForm table with one row per form type, each naming the default form for
 * that type. InitialiseStep must run first: it builds the type-to-name dictionary and returns its
 * size as the step's item count. ProcessStep then inserts each entry with a parameterised command
 * on the destination connection and raises a progress update after each row. Dispose only empties
 * the dictionary.
 */
namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    using System.Collections.Generic;
    using System.Data.SqlServerCe;

    /// <summary>
    /// Upgrade step for populating CompanyDefaultForm table
    /// </summary>
    internal class CompanyDefaultFormTablePostMigrateStep : UpgradeStep
    {
        #region Enumerators

        /// <summary>
        /// These numeric values are stored as the FormType keys, so renumbering a member changes
        /// the data written. The values run from 0 to 27 with no gaps.
        /// </summary>
        private enum CompanyDefaultFormType
        {
            Cheques_Regular = 0,
            Cheques_Payable = 1,
            Cheques_Refund = 2,
            Cheques_Cheque = 3,
            Paycheques = 4,
            Invoices_Service = 5,
            Invoices_Item = 6,
            Invoices_Professional = 7,
            Invoices_TimeBilling = 8,
            Invoices_Service_PackingSlip = 9,
            Invoices_Item_PackingSlip = 10,
            Invoices_Professional_PackingSlip = 11,
            Invoices_Service_Label = 12,
            Invoices_Item_Label = 13,
            Invoices_Professional_Label = 14,
            Invoices_TimeBilling_Label = 15,
            MailingLabels_Card = 16,
            PaymentSummaries = 17,
            Payslips = 18,
            PurchaseOrders_Service = 19,
            PurchaseOrders_Item = 20,
            PurchaseOrders_Professional = 21,
            Receipts = 22,
            RemittanceAdvice_PayBills = 23,
            RemittanceAdvice_SpendMoney = 24,
            RemittanceAdvice_CreditRefunds = 25,
            Statements_Invoice = 26,
            Statements_Activity = 27
        }

        #endregion Enumerators

        #region Fields

        /// <summary>
        /// Dictionary holder of company default form
        /// </summary>
        private Dictionary<int, string> _companyDefaultFormDict;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Creates a new instance of CompanyDefaultFormTablePostMigrateStep
        /// </summary>
        public CompanyDefaultFormTablePostMigrateStep(API.Upgrader.IRepositoryDetails repositoryDetails, int stepNumber)
            : base(repositoryDetails, stepNumber)
        {
            this.EventDetails.StepDescription = "Company Default Form Table";
        }

        #endregion Constructors

        #region Overrides

        /// <summary>
        /// Builds the list of default forms and returns its size.
        /// </summary>
        public override int InitialiseStep()
        {
            // build the default company list
            this._companyDefaultFormDict = new Dictionary<int, string>();
            // Dictionary.Add throws on a duplicate key, so each member can be added only once. The
            // five cheque and paycheque types all share the same continuous-feed cheque form.
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Cheques_Regular, "Continuous Feed Cheque");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Cheques_Payable, "Continuous Feed Cheque");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Cheques_Refund, "Continuous Feed Cheque");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Cheques_Cheque, "Continuous Feed Cheque");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Paycheques, "Continuous Feed Cheque");
            // The run of spaces between each form code and its description is part of the stored
            // FormName value and is written exactly as it appears here.
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Invoices_Service, "INCSIPLN-2009         Tax Inclusive Plain Paper Inv");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Invoices_Item, "INCIIPRE-2009         Tax Inclusive Pre-Printed Inv");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Invoices_Professional, "INCPIPLN-2009         Tax Inclusive Plain Paper Inv");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Invoices_TimeBilling, "INCTIPLN-2009         Tax Inclusive Plain Paper Inv");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Invoices_Service_PackingSlip, "INCPSSPL-2009         Tax Inclusive Plain Paper Pac");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Invoices_Item_PackingSlip, "INCPSIPL-2009         Tax Inclusive Plain Paper Pac");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Invoices_Professional_PackingSlip, "INCPSPPL-2009         Tax Inclusive Plain Paper Pac");
            // All four invoice label types share one shipping-label form, while card mailing
            // labels get a separate mailing-label form.
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Invoices_Service_Label, "2 up Shipping Labels");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Invoices_Item_Label, "2 up Shipping Labels");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Invoices_Professional_Label, "2 up Shipping Labels");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Invoices_TimeBilling_Label, "2 up Shipping Labels");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.MailingLabels_Card, "2 up Mailing Labels");
            // Payment summaries and payslips use underscore-style names rather than the
            // display-style names of the other forms.
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.PaymentSummaries, "Payroll_PaymentSummaryEtp");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Payslips, "Payroll_PaySlipSummary");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.PurchaseOrders_Service, "INCSPPLN-2009         Tax Inclusive Plain Paper P.O.");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.PurchaseOrders_Item, "INCIPPLN-2009         Tax Inclusive Plain Paper P.O.");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.PurchaseOrders_Professional, "INCPPPLN-2009         Tax Inclusive Plain Paper P.O.");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Receipts, "Plain Paper Receipt");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.RemittanceAdvice_PayBills, "Remittance Advice Pay Bills");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.RemittanceAdvice_SpendMoney, "Remittance Advice Spend Money");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.RemittanceAdvice_CreditRefunds, "Remittance Advice Credit Refunds");
            // Both statement types have distinct form codes but the same description.
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Statements_Invoice, "MPS-INVSTAT-2009        VALNEVIK MPowered Statement");
            this._companyDefaultFormDict.Add((int)CompanyDefaultFormType.Statements_Activity, "MPS-ACTSTAT-2009        VALNEVIK MPowered Statement");

            // Every member is added, so the count is 28, and this becomes the number of progress
            // items that ProcessStep will report.
            return this._companyDefaultFormDict.Count;

        }

        /// <summary>
        /// Inserts each default form into the CompanyDefaultForm table.
        /// </summary>
        protected override void ProcessStep()
        {
            // Progress restarts from zero, so each inserted row moves the counter one step toward
            // the count returned by InitialiseStep.
            this.EventDetails.CurrentStepItemNumber = 0;
            // One command is reused for every insert and is disposed when the loop ends, even if
            // an insert throws.
            using (SqlCeCommand command = new SqlCeCommand())
            {
                command.Connection = this.DestDbCeConnection;

                // The dictionary is created only in InitialiseStep, so that call must come before
                // this one.
                foreach (KeyValuePair<int, string> row in this._companyDefaultFormDict)
                {
                    // The SQL text is the same on every pass; only the parameter values change.
                    command.CommandText =
                        "INSERT INTO [CompanyDefaultForm] " +
                      "([FormType], [FormName]) " +
                      "VALUES (@FormType, @FormName)";
                    // Clearing first leaves only this row's two parameters; without it, the
                    // previous row's parameters would remain in the collection.
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@FormType", row.Key);
                    command.Parameters.AddWithValue("@FormName", row.Value);
                    // If this insert throws, the loop stops and the remaining entries are not
                    // written.
                    command.ExecuteNonQuery();

                    // The counter and status event advance only after the row is written, so each
                    // reported item is a stored row.
                    this.EventDetails.CurrentStepItemNumber++;
                    this.UpgraderStatusChanged();
                }
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the Control and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The null check covers a step disposed before InitialiseStep ran. The dictionary is
            // emptied whether or not disposing is true.
            base.Dispose(disposing);

            if (this._companyDefaultFormDict != null)
                this._companyDefaultFormDict.Clear();
        }

        #endregion Overrides
    }
}

/*
 * Describes company preference records. They hold many boolean flags, a few int and short codes,
 * aging settings, two dates, default email strings, default customer and supplier terms, and a run
 * of numbered preferences. The table defines each column once, and the adapter repeats the same
 * names after RecordID as one comma-joined string. Insert takes one argument per name, in that
 * order. The three lists are kept in step by hand, because the column names are plain strings that
 * the compiler does not check against each other or against Insert's parameters.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class CompanyPreferencesDataSet : DataSet
    {
        public class CompanyPreferencesDataTable : TypedTable<CompanyPreferencesRow>
        {
            /// <summary>
            /// The columns are not grouped by number. CoPref4Bit14 to CoPref4Bit19 sit among the
            /// DefaultEmails columns, and DefaultEmails03 and 04 come after 05 and 06. The adapter
            /// string and Insert copy this order, so a new column has to go at the same position in
            /// all three. CoPref3Bit23 and CoPref4Bit23 are int columns among bool neighbours with
            /// the same naming, and AgeFirst, AgeSecond, AgeThird and IdentifyAgeBy are shorts.
            /// </summary>
            public CompanyPreferencesDataTable()
                : base("CompanyPreferences", "RecordID", "RecordID", typeof(int), "CoPreferencesBit4", typeof(bool), "CoPreferencesBit5", typeof(bool),
                    "CoPreferencesBit6", typeof(bool), "CoPreferencesBit7", typeof(bool), "CoPreferencesBit10", typeof(bool),
                    "CoPreferencesBit11", typeof(bool), "CoPreferencesBit21", typeof(bool), "CoPreferencesBit23", typeof(bool),
                    "CoPreferencesBit25", typeof(bool), "CoPreferencesBit26", typeof(bool), "CoPreferencesBit27", typeof(bool),
                    "CoPreferencesBit29", typeof(bool), "MoreCoPreferencesBit7", typeof(bool), "MoreCoPreferencesBit8", typeof(bool),
                    "MoreCoPreferencesBit10", typeof(bool), "MoreCoPreferencesBit18", typeof(bool), "MoreCoPreferencesBit24", typeof(bool),
                    "MoreCoPreferencesBit26", typeof(bool), "MoreCoPreferencesBit27", typeof(bool), "MoreCoPreferencesBit28", typeof(bool),
                    "MoreCoPreferencesBit29", typeof(bool), "MoreCoPreferencesBit30", typeof(bool), "CoPref3Bit8", typeof(bool), "CoPref3Bit16", typeof(bool),
                    "CoPref3Bit17", typeof(bool), "CoPref3Bit22", typeof(bool), "CoPref3Bit23", typeof(int), "CoPref4Bit4", typeof(bool),
                    "CoPref4Bit5", typeof(bool), "CoPref4Bit21", typeof(bool), "CoPref4Bit22", typeof(bool), "CoPref4Bit23", typeof(int),
                    "CoPref4Bit27", typeof(bool), "CoPref5Bit2", typeof(bool), "CoPref5Bit3", typeof(bool), "CoPref5Bit20", typeof(bool),
                    "AlarmWindowsOnTop", typeof(int), "TimesheetWeekStart", typeof(int), "DailyAging", typeof(bool), "AgeFirst", typeof(short),
                    "AgeSecond", typeof(short), "AgeThird", typeof(short), "IdentifyAgeBy", typeof(short), "StsDate", typeof(DateTime),
                    "DuplicateInvoiceWarningType", typeof(short), "DuplicatePurchaseWarningType", typeof(short), "LockDate", typeof(DateTime),
                    "CoPref4Bit14", typeof(bool), "DefaultEmails01", typeof(string), "DefaultEmails02", typeof(string), "CoPref4Bit16", typeof(bool),
                    "DefaultEmails05", typeof(string), "DefaultEmails06", typeof(string), "CoPref4Bit15", typeof(bool), "DefaultEmails03", typeof(string),
                    "DefaultEmails04", typeof(string), "CoPref4Bit17", typeof(bool), "DefaultEmails07", typeof(string), "DefaultEmails08", typeof(string),
                    "CoPref4Bit18", typeof(bool), "DefaultEmails09", typeof(string), "DefaultEmails10", typeof(string), "CoPref4Bit19", typeof(bool),
                    "DefaultEmails11", typeof(string), "DefaultEmails12", typeof(string), "DefaultEmails13", typeof(string), "DefaultEmails14", typeof(string),
                    "DefaultEmails15", typeof(string), "DefaultEmails16", typeof(string), "DefaultEmails17", typeof(string), "DefaultEmails18", typeof(string),
                    "DefaultPriceLevelRecordID", typeof(int), "MoreCoPreferencesBit20", typeof(bool), "MoreCoPreferencesBit21", typeof(bool),
                    "DefaultTaxStatusCustomer", typeof(int), "DefaultTaxStatusSupplier", typeof(int), "DefaultFreightTaxStatusCustomer", typeof(int),
                    "DefaultFreightTaxStatusSupplier", typeof(int), "DefaultCreditLimitCustomer", typeof(decimal),
                    "DefaultCreditLimitSupplier", typeof(decimal), "CustomerPaymentType", typeof(short), "CustomerNumberOfDaysForDiscount", typeof(short),
                    "CustomerNumberOfDaysForBalanceDue", typeof(short), "CustomerDiscountForEarlyPayment", typeof(double),
                    "CustomerChargeForLatePayment", typeof(double), "SupplierPaymentType", typeof(short), "SupplierNumberOfDaysForDiscount", typeof(short),
                    "SupplierNumberOfDaysForBalanceDue", typeof(short), "SupplierDiscountForEarlyPayment", typeof(double),
                    "SupplierChargeForLatePayment", typeof(double), "TaxablePaymentsReporting", typeof(bool), "Preference92", typeof(bool),
                    "Preference93", typeof(bool), "Preference94", typeof(int), "Preference95", typeof(string), "Preference96", typeof(string),
                    "DefaultSaleLayout", typeof(string), "Preference98", typeof(string), "Preference99", typeof(string), "Preference100", typeof(string),
                    "ExportDetail", typeof(string), "Preference102", typeof(string), "Preference103", typeof(bool), "Preference104", typeof(bool),
                    "Preference105", typeof(bool), "Preference106", typeof(bool), "Preference107", typeof(bool))
            {
            }

            /// <summary>
            /// Returns the TaxablePaymentsReporting column object by looking its name up in Columns
            /// on each read, so this string has to match the name defined above.
            /// </summary>
            public DataColumn TaxablePaymentsReportingColumn => Columns["TaxablePaymentsReporting"];
        }

        public class CompanyPreferencesRow : TypedRow
        {
            /// <summary>
            /// The row declares no column readers of its own, unlike the card and transaction rows,
            /// so this type adds nothing beyond its base row.
            /// </summary>
            internal CompanyPreferencesRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CompanyPreferencesDataSetTableAdapters
{
    public class CompanyPreferencesTableAdapter : TableAdapterBase<CompanyPreferencesDataSet.CompanyPreferencesDataTable>
    {
        /// <summary>
        /// The pieces are constant strings, so they are joined into one string at compile time.
        /// Each piece ends with a comma, and dropping one would fuse two names, turning
        /// "CoPreferencesBit11," and "CoPreferencesBit21" into
        /// "CoPreferencesBit11CoPreferencesBit21".
        /// </summary>
        public CompanyPreferencesTableAdapter()
            : base("CoPreferencesBit4,CoPreferencesBit5,CoPreferencesBit6,CoPreferencesBit7,CoPreferencesBit10,CoPreferencesBit11," +
                "CoPreferencesBit21,CoPreferencesBit23,CoPreferencesBit25,CoPreferencesBit26,CoPreferencesBit27,CoPreferencesBit29," +
                "MoreCoPreferencesBit7,MoreCoPreferencesBit8,MoreCoPreferencesBit10,MoreCoPreferencesBit18,MoreCoPreferencesBit24," +
                "MoreCoPreferencesBit26,MoreCoPreferencesBit27,MoreCoPreferencesBit28,MoreCoPreferencesBit29,MoreCoPreferencesBit30," +
                "CoPref3Bit8,CoPref3Bit16,CoPref3Bit17,CoPref3Bit22,CoPref3Bit23,CoPref4Bit4,CoPref4Bit5,CoPref4Bit21,CoPref4Bit22," +
                "CoPref4Bit23,CoPref4Bit27,CoPref5Bit2,CoPref5Bit3,CoPref5Bit20,AlarmWindowsOnTop,TimesheetWeekStart,DailyAging,AgeFirst," +
                "AgeSecond,AgeThird,IdentifyAgeBy,StsDate,DuplicateInvoiceWarningType,DuplicatePurchaseWarningType,LockDate,CoPref4Bit14," +
                "DefaultEmails01,DefaultEmails02,CoPref4Bit16,DefaultEmails05,DefaultEmails06,CoPref4Bit15,DefaultEmails03," +
                "DefaultEmails04,CoPref4Bit17,DefaultEmails07,DefaultEmails08,CoPref4Bit18,DefaultEmails09,DefaultEmails10,CoPref4Bit19," +
                "DefaultEmails11,DefaultEmails12,DefaultEmails13,DefaultEmails14,DefaultEmails15,DefaultEmails16,DefaultEmails17," +
                "DefaultEmails18,DefaultPriceLevelRecordID,MoreCoPreferencesBit20,MoreCoPreferencesBit21,DefaultTaxStatusCustomer," +
                "DefaultTaxStatusSupplier,DefaultFreightTaxStatusCustomer,DefaultFreightTaxStatusSupplier,DefaultCreditLimitCustomer," +
                "DefaultCreditLimitSupplier,CustomerPaymentType,CustomerNumberOfDaysForDiscount,CustomerNumberOfDaysForBalanceDue," +
                "CustomerDiscountForEarlyPayment,CustomerChargeForLatePayment,SupplierPaymentType,SupplierNumberOfDaysForDiscount," +
                "SupplierNumberOfDaysForBalanceDue,SupplierDiscountForEarlyPayment,SupplierChargeForLatePayment,TaxablePaymentsReporting," +
                "Preference92,Preference93,Preference94,Preference95,Preference96,DefaultSaleLayout,Preference98,Preference99," +
                "Preference100,ExportDetail,Preference102,Preference103,Preference104,Preference105,Preference106,Preference107")
        {
        }

        /// <summary>
        /// The parameters follow the adapter's column list one for one, including the interleaved
        /// CoPref4Bit and DefaultEmails run. Because many neighbours share a type, swapping two of
        /// them, such as coPref4Bit15 and coPref4Bit16, still compiles and silently changes which
        /// flag is set. Only stsDate, lockDate, defaultPriceLevelRecordID and preference94 are
        /// nullable, and the strings accept null. Every other flag, code and amount must be given.
        /// Credit limits are decimal, but the discount and late-charge rates are double, so a rate
        /// such as 0.1 is stored as the nearest binary value, not exactly 0.1.
        /// </summary>
        public int Insert(bool coPreferencesBit4, bool coPreferencesBit5, bool coPreferencesBit6, bool coPreferencesBit7, bool coPreferencesBit10,
            bool coPreferencesBit11, bool coPreferencesBit21, bool coPreferencesBit23, bool coPreferencesBit25, bool coPreferencesBit26,
            bool coPreferencesBit27, bool coPreferencesBit29, bool moreCoPreferencesBit7, bool moreCoPreferencesBit8, bool moreCoPreferencesBit10,
            bool moreCoPreferencesBit18, bool moreCoPreferencesBit24, bool moreCoPreferencesBit26, bool moreCoPreferencesBit27, bool moreCoPreferencesBit28,
            bool moreCoPreferencesBit29, bool moreCoPreferencesBit30, bool coPref3Bit8, bool coPref3Bit16, bool coPref3Bit17, bool coPref3Bit22,
            int coPref3Bit23, bool coPref4Bit4, bool coPref4Bit5, bool coPref4Bit21, bool coPref4Bit22, int coPref4Bit23, bool coPref4Bit27, bool coPref5Bit2,
            bool coPref5Bit3, bool coPref5Bit20, int alarmWindowsOnTop, int timesheetWeekStart, bool dailyAging, short ageFirst, short ageSecond,
            short ageThird, short identifyAgeBy, DateTime? stsDate, short duplicateInvoiceWarningType, short duplicatePurchaseWarningType, DateTime? lockDate,
            bool coPref4Bit14, string defaultEmails01, string defaultEmails02, bool coPref4Bit16, string defaultEmails05, string defaultEmails06,
            bool coPref4Bit15, string defaultEmails03, string defaultEmails04, bool coPref4Bit17, string defaultEmails07, string defaultEmails08,
            bool coPref4Bit18, string defaultEmails09, string defaultEmails10, bool coPref4Bit19, string defaultEmails11, string defaultEmails12,
            string defaultEmails13, string defaultEmails14, string defaultEmails15, string defaultEmails16, string defaultEmails17, string defaultEmails18,
            int? defaultPriceLevelRecordID, bool moreCoPreferencesBit20, bool moreCoPreferencesBit21, int defaultTaxStatusCustomer,
            int defaultTaxStatusSupplier, int defaultFreightTaxStatusCustomer, int defaultFreightTaxStatusSupplier, decimal defaultCreditLimitCustomer,
            decimal defaultCreditLimitSupplier, short customerPaymentType, short customerNumberOfDaysForDiscount, short customerNumberOfDaysForBalanceDue,
            double customerDiscountForEarlyPayment, double customerChargeForLatePayment, short supplierPaymentType, short supplierNumberOfDaysForDiscount,
            short supplierNumberOfDaysForBalanceDue, double supplierDiscountForEarlyPayment, double supplierChargeForLatePayment,
            bool taxablePaymentsReporting, bool preference92, bool preference93, int? preference94, string preference95, string preference96,
            string defaultSaleLayout, string preference98, string preference99, string preference100, string exportDetail, string preference102,
            bool preference103, bool preference104, bool preference105, bool preference106, bool preference107) =>
            InsertRow(coPreferencesBit4, coPreferencesBit5, coPreferencesBit6, coPreferencesBit7, coPreferencesBit10, coPreferencesBit11, coPreferencesBit21,
                coPreferencesBit23, coPreferencesBit25, coPreferencesBit26, coPreferencesBit27, coPreferencesBit29, moreCoPreferencesBit7,
                moreCoPreferencesBit8, moreCoPreferencesBit10, moreCoPreferencesBit18, moreCoPreferencesBit24, moreCoPreferencesBit26, moreCoPreferencesBit27,
                moreCoPreferencesBit28, moreCoPreferencesBit29, moreCoPreferencesBit30, coPref3Bit8, coPref3Bit16, coPref3Bit17, coPref3Bit22, coPref3Bit23,
                coPref4Bit4, coPref4Bit5, coPref4Bit21, coPref4Bit22, coPref4Bit23, coPref4Bit27, coPref5Bit2, coPref5Bit3, coPref5Bit20, alarmWindowsOnTop,
                timesheetWeekStart, dailyAging, ageFirst, ageSecond, ageThird, identifyAgeBy, stsDate, duplicateInvoiceWarningType,
                duplicatePurchaseWarningType, lockDate, coPref4Bit14, defaultEmails01, defaultEmails02, coPref4Bit16, defaultEmails05, defaultEmails06,
                coPref4Bit15, defaultEmails03, defaultEmails04, coPref4Bit17, defaultEmails07, defaultEmails08, coPref4Bit18, defaultEmails09, defaultEmails10,
                coPref4Bit19, defaultEmails11, defaultEmails12, defaultEmails13, defaultEmails14, defaultEmails15, defaultEmails16, defaultEmails17,
                defaultEmails18, defaultPriceLevelRecordID, moreCoPreferencesBit20, moreCoPreferencesBit21, defaultTaxStatusCustomer, defaultTaxStatusSupplier,
                defaultFreightTaxStatusCustomer, defaultFreightTaxStatusSupplier, defaultCreditLimitCustomer, defaultCreditLimitSupplier, customerPaymentType,
                customerNumberOfDaysForDiscount, customerNumberOfDaysForBalanceDue, customerDiscountForEarlyPayment, customerChargeForLatePayment,
                supplierPaymentType, supplierNumberOfDaysForDiscount, supplierNumberOfDaysForBalanceDue, supplierDiscountForEarlyPayment,
                supplierChargeForLatePayment, taxablePaymentsReporting, preference92, preference93, preference94, preference95, preference96,
                defaultSaleLayout, preference98, preference99, preference100, exportDetail, preference102, preference103, preference104, preference105,
                preference106, preference107);
    }
}

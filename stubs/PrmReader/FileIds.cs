// Stand-in for the legacy Premier file reader's file and record identifiers.
namespace VALNEVIK.Huxley.MigrationTool.PrmReader
{
    /// <summary>
    /// The Premier files of a data file. Several names denote the same file and share its value;
    /// PrmTables names the stand-in table of each value. The invoice file is 15 and the cash
    /// transaction (JET) file is 7: tax information records carry their owner's file id.
    /// </summary>
    public enum eFileID : short
    {
        /// <summary>No file named: the record type alone picks the records (company, user and system records of Misc).</summary>
        DummyFile = 0,
        Misc = 1, MISC = Misc, V8_Misc = Misc,
        Cards = 2, filCARDFILEMAIN = Cards,
        Chart = 3, Accn = Chart, AccountTableFileID = Chart,
        Alpha = 4,
        Memos = 5,
        Comments = 6,
        JET = 7, CashTransactionTableFileID = JET, ACCOUNTLINE = JET,
        Currency = 8, CURRENCY = Currency, CurrencyTableFileID = Currency, ACCCURRENCY = Currency,
        CURTAG = 9,
        Location = 10, LOCATION = Location, Locations = Location,
        PrmDefaultLocation = Location, SPBillOrgLocation = Location,
        TAXCODE = 11, TaxRateTables = TAXCODE, TaxCodeTableFileID = TAXCODE,
        TaxAuthorities = 12, TaxRateTableFileID = TaxAuthorities,
        InvoiceText = 13,
        AddressDetails = 14,
        Invoices = 15, INVOICE = Invoices, InvoiceTableFileID = Invoices,
        PurchaseInvoices = 16,
        IVCTEXT = 17,
        StockItems = 18, INVENTRY = StockItems, FI_ITM_DATA_FILE = StockItems,
        FILE_ITEMLOCSTAT = 19,
        Journal = 20,
        AutoItems = 21,
        Jobs = 22,
        JobHistory = 23,
        JCashJetMap = 24,
        SalesHistory = 25,
        RecurringJET = 26,
        RecurringSaleInvoices = 27, PrmBizEvtTmpl = RecurringSaleInvoices,
        RecurringSaleJournal = 28,
        ActivitySlips = 29,
        SINVASLPX = 30,
        BusinessCal = 31,
        ConsolidatedTaxCodes = 32,
        ContactLog = 33,
        PAYROLL = 34, PayrollSettings = PAYROLL, Wages = PAYROLL, PayrollTaxTables = PAYROLL,
        PayCategories = 35,
        PayItems = 36,
        PRHistory = 37,
        PL = 38,
        LeaveFileID = 39,
        EmployeePaymentEventHeaderFileID = 40,
    }

    /// <summary>Record types of the Misc file that PrmTableDataAccessor reads with eFileID.DummyFile.</summary>
    public enum DataFileTable : short
    {
        SystemInformation = 1,
        User = 52,
    }

    /// <summary>Record types of the Misc and payroll records.</summary>
    public enum eMiscRecords : short
    {
        psPRTAXHIST = 62,
    }

    /// <summary>Record types of the payroll (Wages) file; the tax table records are the payroll tax history records.</summary>
    public enum eWages : short
    {
        eTaxTable = eMiscRecords.psPRTAXHIST,
    }
}

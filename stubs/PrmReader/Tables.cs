// Stand-in for the legacy Premier file reader's table definitions: the stand-in table that holds
// each Premier file, and the flag bits of the card file's cf field.
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.MigrationTool.PrmReader;

namespace Huxley.VersionIndependent.PrmReader.Tables
{
    public static class PrmTables
    {
        // Indexed by eFileID value; DummyFile (0) reads the Misc records.
        static readonly string[] Names =
        {
            "Misc", "Misc", "Cards", "Chart", "Alpha", "Memos", "Comments", "JET", "Currency", "CurrencyTag",
            "Location", "TaxCode", "TaxInfo", "Terms", "AddressDetails", "Invoice", "InvoiceLines", "IPText", "Items", "ItemLocStat",
            "ItemHistory", "AutoItems", "Jobs", "JobHistory", "JCashJetMap", "SalesHistory", "RecurringJET", "RecurringSaleInvoices", "RecurringSaleJournal", "ActivitySlips",
            "SINVASLPX", "BusinessCal", "ConsolidatedTaxCodes", "ContactLog", "Payroll", "PayCategories", "PayItems", "PRHistory", "PL", "Leave",
            "EmployeePayment",
        };

        public static string TableName(eFileID fileId)
        {
            var index = (int)fileId;
            if (index < 0 || index >= Names.Length)
            {
                throw new ApplicationException("Unknown Premier file " + index);
            }
            return Names[index];
        }

        /// <summary>One file id for each Premier file.</summary>
        public static IEnumerable<eFileID> Files => Enumerable.Range(1, Names.Length - 1).Select(i => (eFileID)i);
    }
}

namespace Huxley.VersionIndependent.PrmReader.Tables.CFlags
{
    /// <summary>Bit offsets in a supplier card's cf field (free offsets beside the card flags).</summary>
    public enum SupplierPaymentDetailCFlags
    {
        EnableCheques = 20,
    }

    public enum SupplierBuyingDetailCFlags
    {
        DoNotUseFlags = 26,
        UseRegistrationsAndCharges = 27,
    }
}

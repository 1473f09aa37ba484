/*
 * Declares the CompanySettings table and the adapter that writes one row of it. The table is built
 * from its name, then RecordID on its own, then a long run of column name and type pairs. These
 * cover setup and preference flags, last-used document numbers, purge, backup and verify dates,
 * default record IDs, billing rates, layouts, currency text, card-code settings, journal prefixes,
 * and a BusinessWeek byte array next to one flag per weekday. The adapter passes a comma-separated
 * list of every column except RecordID, and Insert forwards its parameters to InsertRow in exactly
 * that order, so the table, the list and the parameter list must change together.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    /// <summary>
    /// Adds nothing to DataSet beyond holding the nested CompanySettings table and row types, so
    /// everything the set can do comes from DataSet itself.
    /// </summary>
    public class CompanySettingsDataSet : DataSet
    {
        /// <summary>
        /// The generic argument ties this table to CompanySettingsRow. Its only member is the
        /// constructor that declares the columns.
        /// </summary>
        public class CompanySettingsDataTable : TypedTable<CompanySettingsRow>
        {
            /// <summary>
            /// Each type follows its column name, so inserting or moving a pair shifts the position
            /// of every later column. The adapter's list and Insert's parameters follow this same
            /// order, from CoSetupBit0 to BusinessWeekSaturday. BusinessWeek is the only byte[]
            /// column, LastJournalNumber runs from 0 to 5, and the two billing rates and the cost
            /// per hour are the only decimal columns.
            /// </summary>
            public CompanySettingsDataTable()
                : base("CompanySettings", "RecordID", "RecordID", typeof(int), "CoSetupBit0", typeof(bool), "CoSetupBit1", typeof(bool),
                    "CoSetupBit2", typeof(bool), "CoSetupBit3", typeof(bool), "CoSetupBit4", typeof(bool), "CoSetupBit5", typeof(bool),
                    "CoSetupBit6", typeof(bool), "CoPref5Bit17", typeof(bool), "CoPref5Bit18", typeof(bool), "CoPreferencesBit8", typeof(bool),
                    "MoreCoPreferencesBit22", typeof(bool), "CoPref3Bit24", typeof(bool), "CoPref3Bit25", typeof(bool), "CoPref3Bit26", typeof(bool),
                    "CoPref3Bit27", typeof(bool), "CompanyAlphaInfo22", typeof(string), "CompanyAlphaInfo21", typeof(string),
                    "LastJournalNumber0", typeof(int), "LastJournalNumber1", typeof(int), "LastJournalNumber2", typeof(int), "LastJournalNumber3", typeof(int),
                    "LastJournalNumber4", typeof(int), "LastJournalNumber5", typeof(int), "LastInvoiceNumber", typeof(int), "LastPurchaseNumber", typeof(int),
                    "PurgeDate", typeof(DateTime), "LastBackupDate", typeof(DateTime), "NeedTALExport", typeof(bool), "BusinessWeek", typeof(byte[]),
                    "LastSlipNumber", typeof(int), "LastVerifyDate", typeof(DateTime), "LastReceiptNumber", typeof(int),
                    "DefaultSalespersonRecordID", typeof(int), "DefaultCustomerAccountRecordID", typeof(int), "DefaultSupplierAccountRecordID", typeof(int),
                    "DefaultCustomerBillingRate", typeof(decimal), "DefaultSupplierBillingRate", typeof(decimal),
                    "DefaultSupplierCostPerHour", typeof(decimal), "DefaultSaleLayout", typeof(short), "DefaultPurchaseLayout", typeof(short),
                    "AoEntityId", typeof(int), "AoAccountantId", typeof(int), "DefaultCustomerPaymentMethodRecordID", typeof(int),
                    "DefaultSupplierPaymentMethodRecordID", typeof(int), "LastPaymentNumber", typeof(int), "PurgeInvoiceDate", typeof(DateTime),
                    "PurgeBillDate", typeof(DateTime), "PurgeInvoiceDetailDate", typeof(DateTime), "PurgeBillDetailDate", typeof(DateTime),
                    "PaySuperAccountRecordID", typeof(int), "ConnectionId", typeof(int), "EPayAccountRecordID", typeof(int),
                    "NumberOfIBoxConnections", typeof(short), "LocalCurrencyCode", typeof(string), "LocalCurrencyName", typeof(string),
                    "LocalCurrencySymbol", typeof(string), "CardCodePaymentAge", typeof(int), "CardCodePriceLevel", typeof(int),
                    "CardCodeLetter", typeof(string), "CardCodeLeadingZeroes", typeof(bool), "CardCodeCategory", typeof(int),
                    "CardCodeSeparator", typeof(string), "CardCodeItemCategory", typeof(int), "CoPref3Bit18", typeof(bool), "CoPref4Bit20", typeof(bool),
                    "CoPref4Bit24", typeof(bool), "GeneralJournalPrefix", typeof(string), "CashReceiptPrefix", typeof(string),
                    "InventoryJournalPrefix", typeof(string), "CoPreferencesBit9", typeof(bool), "BusinessWeekSunday", typeof(bool),
                    "BusinessWeekMonday", typeof(bool), "BusinessWeekTuesday", typeof(bool), "BusinessWeekWednesday", typeof(bool),
                    "BusinessWeekThursday", typeof(bool), "BusinessWeekFriday", typeof(bool), "BusinessWeekSaturday", typeof(bool))
            {
            }
        }

        /// <summary>
        /// Declares no column properties, so a settings row's values are reached only through what
        /// TypedRow and DataRow offer, by column name.
        /// </summary>
        public class CompanySettingsRow : TypedRow
        {
            /// <summary>
            /// Being internal, it can only be called from this assembly. The DataRowBuilder it
            /// needs is the one a DataTable supplies when it creates a row.
            /// </summary>
            internal CompanySettingsRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.CompanySettingsDataSetTableAdapters
{
    /// <summary>
    /// Its own members are only the column list and Insert; anything else it can do is inherited
    /// from TableAdapterBase.
    /// </summary>
    public class CompanySettingsTableAdapter : TableAdapterBase<CompanySettingsDataSet.CompanySettingsDataTable>
    {
        /// <summary>
        /// The list is one literal joined with +, so every piece except the last must end with a
        /// comma, or two names run together into one. RecordID is the only table column left out,
        /// and the rest appear in table order, which is also Insert's parameter order.
        /// </summary>
        public CompanySettingsTableAdapter()
            : base("CoSetupBit0,CoSetupBit1,CoSetupBit2,CoSetupBit3,CoSetupBit4,CoSetupBit5,CoSetupBit6,CoPref5Bit17,CoPref5Bit18," +
                "CoPreferencesBit8,MoreCoPreferencesBit22,CoPref3Bit24,CoPref3Bit25,CoPref3Bit26,CoPref3Bit27,CompanyAlphaInfo22," +
                "CompanyAlphaInfo21,LastJournalNumber0,LastJournalNumber1,LastJournalNumber2,LastJournalNumber3,LastJournalNumber4," +
                "LastJournalNumber5,LastInvoiceNumber,LastPurchaseNumber,PurgeDate,LastBackupDate,NeedTALExport,BusinessWeek," +
                "LastSlipNumber,LastVerifyDate,LastReceiptNumber,DefaultSalespersonRecordID,DefaultCustomerAccountRecordID," +
                "DefaultSupplierAccountRecordID,DefaultCustomerBillingRate,DefaultSupplierBillingRate,DefaultSupplierCostPerHour," +
                "DefaultSaleLayout,DefaultPurchaseLayout,AoEntityId,AoAccountantId,DefaultCustomerPaymentMethodRecordID," +
                "DefaultSupplierPaymentMethodRecordID,LastPaymentNumber,PurgeInvoiceDate,PurgeBillDate,PurgeInvoiceDetailDate," +
                "PurgeBillDetailDate,PaySuperAccountRecordID,ConnectionId,EPayAccountRecordID,NumberOfIBoxConnections,LocalCurrencyCode," +
                "LocalCurrencyName,LocalCurrencySymbol,CardCodePaymentAge,CardCodePriceLevel,CardCodeLetter,CardCodeLeadingZeroes," +
                "CardCodeCategory,CardCodeSeparator,CardCodeItemCategory,CoPref3Bit18,CoPref4Bit20,CoPref4Bit24,GeneralJournalPrefix," +
                "CashReceiptPrefix,InventoryJournalPrefix,CoPreferencesBit9,BusinessWeekSunday,BusinessWeekMonday,BusinessWeekTuesday," +
                "BusinessWeekWednesday,BusinessWeekThursday,BusinessWeekFriday,BusinessWeekSaturday")
        {
        }

        /// <summary>
        /// Takes one parameter per listed column, in list order, and returns InsertRow's int
        /// result. Every date, the five Default...RecordID values, aoAccountantId,
        /// paySuperAccountRecordID and ePayAccountRecordID are nullable. aoEntityId, connectionId,
        /// the flags, the last-used numbers, the rates and the layouts must always be given. The
        /// strings and businessWeek are reference types, so the language also lets them be passed
        /// as null.
        /// </summary>
        public int Insert(bool coSetupBit0, bool coSetupBit1, bool coSetupBit2, bool coSetupBit3, bool coSetupBit4, bool coSetupBit5, bool coSetupBit6,
            bool coPref5Bit17, bool coPref5Bit18, bool coPreferencesBit8, bool moreCoPreferencesBit22, bool coPref3Bit24, bool coPref3Bit25, bool coPref3Bit26,
            bool coPref3Bit27, string companyAlphaInfo22, string companyAlphaInfo21, int lastJournalNumber0, int lastJournalNumber1, int lastJournalNumber2,
            int lastJournalNumber3, int lastJournalNumber4, int lastJournalNumber5, int lastInvoiceNumber, int lastPurchaseNumber, DateTime? purgeDate,
            DateTime? lastBackupDate, bool needTALExport, byte[] businessWeek, int lastSlipNumber, DateTime? lastVerifyDate, int lastReceiptNumber,
            int? defaultSalespersonRecordID, int? defaultCustomerAccountRecordID, int? defaultSupplierAccountRecordID, decimal defaultCustomerBillingRate,
            decimal defaultSupplierBillingRate, decimal defaultSupplierCostPerHour, short defaultSaleLayout, short defaultPurchaseLayout, int aoEntityId,
            int? aoAccountantId, int? defaultCustomerPaymentMethodRecordID, int? defaultSupplierPaymentMethodRecordID, int lastPaymentNumber,
            DateTime? purgeInvoiceDate, DateTime? purgeBillDate, DateTime? purgeInvoiceDetailDate, DateTime? purgeBillDetailDate, int? paySuperAccountRecordID,
            int connectionId, int? ePayAccountRecordID, short numberOfIBoxConnections, string localCurrencyCode, string localCurrencyName,
            string localCurrencySymbol, int cardCodePaymentAge, int cardCodePriceLevel, string cardCodeLetter, bool cardCodeLeadingZeroes,
            int cardCodeCategory, string cardCodeSeparator, int cardCodeItemCategory, bool coPref3Bit18, bool coPref4Bit20, bool coPref4Bit24,
            string generalJournalPrefix, string cashReceiptPrefix, string inventoryJournalPrefix, bool coPreferencesBit9, bool businessWeekSunday,
            bool businessWeekMonday, bool businessWeekTuesday, bool businessWeekWednesday, bool businessWeekThursday, bool businessWeekFriday,
            bool businessWeekSaturday) =>
            InsertRow(coSetupBit0, coSetupBit1, coSetupBit2, coSetupBit3, coSetupBit4, coSetupBit5, coSetupBit6, coPref5Bit17, coPref5Bit18, coPreferencesBit8,
                moreCoPreferencesBit22, coPref3Bit24, coPref3Bit25, coPref3Bit26, coPref3Bit27, companyAlphaInfo22, companyAlphaInfo21, lastJournalNumber0,
                lastJournalNumber1, lastJournalNumber2, lastJournalNumber3, lastJournalNumber4, lastJournalNumber5, lastInvoiceNumber, lastPurchaseNumber,
                purgeDate, lastBackupDate, needTALExport, businessWeek, lastSlipNumber, lastVerifyDate, lastReceiptNumber, defaultSalespersonRecordID,
                defaultCustomerAccountRecordID, defaultSupplierAccountRecordID, defaultCustomerBillingRate, defaultSupplierBillingRate,
                defaultSupplierCostPerHour, defaultSaleLayout, defaultPurchaseLayout, aoEntityId, aoAccountantId, defaultCustomerPaymentMethodRecordID,
                defaultSupplierPaymentMethodRecordID, lastPaymentNumber, purgeInvoiceDate, purgeBillDate, purgeInvoiceDetailDate, purgeBillDetailDate,
                paySuperAccountRecordID, connectionId, ePayAccountRecordID, numberOfIBoxConnections, localCurrencyCode, localCurrencyName, localCurrencySymbol,
                cardCodePaymentAge, cardCodePriceLevel, cardCodeLetter, cardCodeLeadingZeroes, cardCodeCategory, cardCodeSeparator, cardCodeItemCategory,
                coPref3Bit18, coPref4Bit20, coPref4Bit24, generalJournalPrefix, cashReceiptPrefix, inventoryJournalPrefix, coPreferencesBit9,
                businessWeekSunday, businessWeekMonday, businessWeekTuesday, businessWeekWednesday, businessWeekThursday, businessWeekFriday,
                businessWeekSaturday);
    }
}

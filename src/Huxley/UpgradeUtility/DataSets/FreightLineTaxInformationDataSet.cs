/*
 * Defines the FreightLineTaxInformation table, with RecordID flagged by Identity, and a typed row
 * that exposes three of its columns as read-only properties.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class FreightLineTaxInformationDataSet : DataSet
    {
        public class FreightLineTaxInformationDataTable : TypedTable<FreightLineTaxInformationRow>
        {
            public FreightLineTaxInformationDataTable()
                : base("FreightLineTaxInformation", "RecordID", "RecordID", typeof(int), "SalesAndPurchaseRecordId", typeof(int),
                    "TaxCodeRecordId", typeof(int), "TaxType", typeof(int), "Amount", typeof(decimal))
            {
                Identity("RecordID");
            }
        }

        public class FreightLineTaxInformationRow : TypedRow
        {
            internal FreightLineTaxInformationRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// These properties are getter-only, reading TaxCodeRecordId, TaxType and Amount
            /// through Get; RecordID and SalesAndPurchaseRecordId have no property.
            /// </summary>
            public int TaxCodeRecordId => Get<int>("TaxCodeRecordId");
            public int TaxType => Get<int>("TaxType");
            public decimal Amount => Get<decimal>("Amount");
        }
    }
}

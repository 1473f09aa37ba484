/*
 * Maps the TaxTransactionComponent table so that component rows can be built in memory and then
 * written by the adapter's inherited Update. A caller gets a row from
 * NewTaxTransactionComponentRow and fills it through the typed setters. It then adds the row with
 * AddTaxTransactionComponentRow and passes the table to Update, which sends each added row as an
 * INSERT over the columns that AutoInsertColumns.Of gives.
 */
using System;
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class TaxTransactionComponentAutoInsertDataSet : DataSet
    {
        public class TaxTransactionComponentDataTable : TypedTable<TaxTransactionComponentRow>
        {
            public TaxTransactionComponentDataTable()
                : base("TaxTransactionComponent", "RecordID", "RecordID", typeof(int), "Type", typeof(int), "TaxTransactionId", typeof(int),
                    "TaxCodeId", typeof(int), "AccountId", typeof(int), "Amount", typeof(decimal), "AmountForeign", typeof(decimal),
                    "ForeignCurrencyId", typeof(int), "Rate", typeof(double), "Threshold", typeof(decimal), "ThresholdForeign", typeof(decimal),
                    "CalculatedTaxAmount", typeof(decimal), "TaxBasisAmount", typeof(decimal), "TaxBasisAmountForeign", typeof(decimal),
                    "CalculatedTaxAmountForeign", typeof(decimal))
            {
                Identity("RecordID");
            }

            /// <summary>
            /// The row comes back detached, with RecordID already counted down from -1. It is not
            /// part of the table until AddTaxTransactionComponentRow is called.
            /// </summary>
            public TaxTransactionComponentRow NewTaxTransactionComponentRow() => NewTypedRow();

            /// <summary>
            /// Rows.Add throws a ConstraintException if the row's RecordID is already in the table,
            /// for example after RecordID was set by hand to a value that another row holds.
            /// </summary>
            public void AddTaxTransactionComponentRow(TaxTransactionComponentRow row) => Rows.Add(row);
        }

        public class TaxTransactionComponentRow : TypedRow
        {
            internal TaxTransactionComponentRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Getters read through Get, and every getter here returns a value type, so Get throws
            /// StrongTypingException when the column holds DBNull. Properties with only a setter
            /// can be written but not read back.
            /// </summary>
            public int RecordID { get => Get<int>("RecordID"); set => Set("RecordID", value); }
            public int Type { set => Set("Type", value); }
            public int TaxTransactionId { get => Get<int>("TaxTransactionId"); set => Set("TaxTransactionId", value); }
            public int TaxCodeId { get => Get<int>("TaxCodeId"); set => Set("TaxCodeId", value); }
            public int AccountId { set => Set("AccountId", value); }
            public decimal Amount { set => Set("Amount", value); }
            public decimal AmountForeign { set => Set("AmountForeign", value); }
            public int ForeignCurrencyId { set => Set("ForeignCurrencyId", value); }
            public double Rate { get => Get<double>("Rate"); set => Set("Rate", value); }
            public decimal Threshold { get => Get<decimal>("Threshold"); set => Set("Threshold", value); }
            public decimal ThresholdForeign { set => Set("ThresholdForeign", value); }
            public decimal CalculatedTaxAmount { set => Set("CalculatedTaxAmount", value); }
            public decimal TaxBasisAmount { get => Get<decimal>("TaxBasisAmount"); set => Set("TaxBasisAmount", value); }
            public decimal TaxBasisAmountForeign { set => Set("TaxBasisAmountForeign", value); }
            public decimal CalculatedTaxAmountForeign { set => Set("CalculatedTaxAmountForeign", value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxTransactionComponentAutoInsertDataSetTableAdapters
{
    /// <summary>
    /// The adapter declares no Insert method, so these rows reach the database only through Update.
    /// </summary>
    public class TaxTransactionComponentTableAdapter
        : TableAdapterBase<TaxTransactionComponentAutoInsertDataSet.TaxTransactionComponentDataTable>
    {
        public TaxTransactionComponentTableAdapter()
            : base(AutoInsertColumns.Of<TaxTransactionComponentAutoInsertDataSet.TaxTransactionComponentDataTable>())
        {
        }
    }
}

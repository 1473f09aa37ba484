/*
 * Maps the TaxCode table, holding each code's rate, threshold, type, code and description,
 * reporting flags, collected and paid behaviours, and calculation and rounding methods. The table
 * finds rows by RecordID and creates new typed rows, and the row has read-write properties for
 * every column except LinkedCardRecordID. The adapter inserts whole rows with a caller-chosen
 * RecordID and rewrites the CalculationMethod of one row found by its key.
 */
using System.Data;

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets
{
    public class TaxCodeDataSet : DataSet
    {
        public class TaxCodeDataTable : TypedTable<TaxCodeRow>
        {
            /// <summary>
            /// Rate is a double while Threshold is a decimal, and CalculationMethod and
            /// RoundingMethod are stored as strings.
            /// </summary>
            public TaxCodeDataTable()
                : base("TaxCode", "RecordID", "RecordID", typeof(int), "Rate", typeof(double), "Threshold", typeof(decimal), "LinkedCardRecordID", typeof(int),
                    "TaxCodeType", typeof(short), "Code", typeof(string), "Description", typeof(string), "IncludeInGstReturn", typeof(bool),
                    "IsSystem", typeof(bool), "CollectedBehaviour", typeof(short), "PayedBehaviour", typeof(short), "CalculationMethod", typeof(string),
                    "RoundingMethod", typeof(string))
            {
            }

            /// <summary>
            /// Looks a row up by its RecordID key through the base FindTypedRow.
            /// </summary>
            public TaxCodeRow FindByRecordID(int recordID) => FindTypedRow(recordID);

            /// <summary>
            /// Returns a row with this table's columns, built by the base NewTypedRow.
            /// </summary>
            public TaxCodeRow NewTaxCodeRow() => NewTypedRow();
        }

        public class TaxCodeRow : TypedRow
        {
            internal TaxCodeRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// RecordID has a setter, so a row from NewTaxCodeRow can be given its key by the
            /// caller.
            /// </summary>
            public int RecordID { get => Get<int>("RecordID"); set => Set("RecordID", value); }
            public double Rate { get => Get<double>("Rate"); set => Set("Rate", value); }
            public decimal Threshold { get => Get<decimal>("Threshold"); set => Set("Threshold", value); }
            public short TaxCodeType { get => Get<short>("TaxCodeType"); set => Set("TaxCodeType", value); }
            public string Code { get => Get<string>("Code"); set => Set("Code", value); }
            public string Description { get => Get<string>("Description"); set => Set("Description", value); }
            public bool IncludeInGstReturn { get => Get<bool>("IncludeInGstReturn"); set => Set("IncludeInGstReturn", value); }
            public bool IsSystem { get => Get<bool>("IsSystem"); set => Set("IsSystem", value); }
            public short CollectedBehaviour { get => Get<short>("CollectedBehaviour"); set => Set("CollectedBehaviour", value); }
            public short PayedBehaviour { get => Get<short>("PayedBehaviour"); set => Set("PayedBehaviour", value); }
            public string CalculationMethod { get => Get<string>("CalculationMethod"); set => Set("CalculationMethod", value); }
            public string RoundingMethod { get => Get<string>("RoundingMethod"); set => Set("RoundingMethod", value); }
        }
    }
}

namespace VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxCodeDataSetTableAdapters
{
    public class TaxCodeTableAdapter : TableAdapterBase<TaxCodeDataSet.TaxCodeDataTable>
    {
        /// <summary>
        /// linkedCardRecordID is the only nullable argument; TaxCodeRow has no accessor for it, so
        /// it is written here but not read through the row type.
        /// </summary>
        public int Insert(int recordID, double rate, decimal threshold, int? linkedCardRecordID, short taxCodeType, string code, string description,
            bool includeInGstReturn, bool isSystem, short collectedBehaviour, short payedBehaviour, string calculationMethod, string roundingMethod) =>
            InsertRow(recordID, rate, threshold, linkedCardRecordID, taxCodeType, code, description, includeInGstReturn, isSystem, collectedBehaviour,
                payedBehaviour, calculationMethod, roundingMethod);

        public int UpdateCalculationMethod(string calculationMethod, int recordID, int original_RecordID) =>
            Execute("UPDATE [TaxCode] SET [CalculationMethod] = @p0 WHERE [RecordID] = @p1", calculationMethod, original_RecordID);
    }
}

/*
 * Routes each row of one legacy PRM table to one of several destination tables by its record type:
 * comments, shipping methods, referral sources, payment methods, employment classifications,
 * superannuation funds or custom list values. Each insert keeps the source record ID and the
 * textInfo[V] text with trailing nulls removed, and runs inside its own AutoIdentityInsertEnabler
 * scope for the target table. Superannuation fund rows also take notes from the shared alpha
 * table. Payment method IDs are added to UpgradeVersionLegacyToV1Helper.PaymentMethodIds. Rows of
 * any other type are skipped but still counted in the progress reported after each row.
 */
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.UpgradeUtility;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CommentDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CustomListValueDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.EmploymentClassificationDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.PaymentMethodDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ReferralSourceDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.ShippingMethodDataSetTableAdapters;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.SuperFundDataSetTableAdapters;
using VALNEVIK.Huxley.Utilities.General;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    /// <summary>
    /// Class that handles the migration of the Comments, Employee Classification and Shipping Method Tables
    /// </summary>
    internal class CommentsTableMigrateStep : MigrateStep
    {
        private readonly CommentTableAdapter _commentTableAdapter;        
        private readonly EmploymentClassificationTableAdapter _empClassTableAdapter;
        private readonly PaymentMethodTableAdapter _paymentMethodTableAdapter;
        private readonly ReferralSourceTableAdapter _referralSourceTableAdapter;
        private readonly ShippingMethodTableAdapter _shippingMethodTableAdapter;
        private readonly CustomListValueTableAdapter _customListValueTableAdapter;
        private readonly SuperannuationFundTableAdapter _superFundAdapter;
        /// <summary>
        /// Holds the shared alpha table once Migrate attaches it. Superannuation fund rows look up
        /// their notes through its Target.
        /// </summary>
        private readonly DisposableHandle<AlphaFileDataSet.AlphaFileDataTable> _alphaTableHandle = new DisposableHandle<AlphaFileDataSet.AlphaFileDataTable>();

        /// <summary>
        /// Legacy record type codes for the fifteen custom lists. The mapping in Migrate turns each
        /// code into a destination list number.
        /// </summary>
        private enum CustomListValueType
        {
            Itemlist1Type = 110,
            Itemlist2Type = 111,
            Itemlist3Type = 112,
            Custlist1Type = 113,
            Custlist2Type = 114,
            Custlist3Type = 115,
            Vendlist1Type = 116,
            Vendlist2Type = 117,
            Vendlist3Type = 118,
            Emplist1Type = 119,
            Emplist2Type = 120,
            Emplist3Type = 121,
            Perslist1Type = 122,
            Perslist2Type = 123,
            Perslist3Type = 124
        }

        /// <summary>
        /// Record type codes that send a row to its own destination table in the switch in Migrate.
        /// </summary>
        private const int CMNT_COMMENT_TYPE = 29;
        private const int CMNT_SHIPPINGMTHD_TYPE = 46;
        private const int CMNT_REFERRAL_TYPE = 145;
        private const int CMNT_PAYMETHOD_TYPE = 146;
        private const int CMNT_SUPERFUND_TYPE = 132;
        private const int CMNT_EMPCLASS_TYPE = 209;

        private const String PAY_TYPE = "paymentType";
        private const String DESC = "textInfo[V]";

        public CommentsTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, int stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _commentTableAdapter = new CommentTableAdapter {Connection = DestDbCeConnection};
            // Like every adapter here, it is bound to the destination connection, so all inserts
            // of this step go through that connection.
            _paymentMethodTableAdapter = new PaymentMethodTableAdapter();
            _paymentMethodTableAdapter.Connection = DestDbCeConnection;
            _referralSourceTableAdapter = new ReferralSourceTableAdapter();
            _referralSourceTableAdapter.Connection = DestDbCeConnection;
            _shippingMethodTableAdapter = new ShippingMethodTableAdapter();
            _shippingMethodTableAdapter.Connection = DestDbCeConnection;
            _customListValueTableAdapter = new CustomListValueTableAdapter();
            _customListValueTableAdapter.Connection = DestDbCeConnection;
            _empClassTableAdapter = new EmploymentClassificationTableAdapter { Connection = DestDbCeConnection };
            _superFundAdapter = new SuperannuationFundTableAdapter { Connection = DestDbCeConnection };
            EventDetails.StepDescription = "Comments Table";
        }

        protected override void Migrate()
        {
            var step = 0;
            // The dataset table of each adapter is fetched once and given to a new
            // AutoIdentityInsertEnabler for every insert into that table.
            var commentTable = _commentTableAdapter.Adapter.TableMappings[0].DataSetTable;
            var customListTable = _customListValueTableAdapter.Adapter.TableMappings[0].DataSetTable;
            var shippingMthdTable = _shippingMethodTableAdapter.Adapter.TableMappings[0].DataSetTable;
            var referralTable = _referralSourceTableAdapter.Adapter.TableMappings[0].DataSetTable;
            var paymentMthdTable = _paymentMethodTableAdapter.Adapter.TableMappings[0].DataSetTable;
            var empClassTable = _empClassTableAdapter.Adapter.TableMappings[0].DataSetTable;
            var superTable = _superFundAdapter.Adapter.TableMappings[0].DataSetTable;

            // This must come before the loop, because the superannuation fund case reads
            // _alphaTableHandle.Target.
            _alphaTableHandle.Attach(AlphaDataTable);

            //map cmnt_recType
            var customListMapping = new Dictionary<short, int>
            {
                {(short)CustomListValueType.Custlist1Type, 4},
                {(short)CustomListValueType.Custlist2Type, 5},
                {(short)CustomListValueType.Custlist3Type, 6},
                {(short)CustomListValueType.Emplist1Type, 10},
                {(short)CustomListValueType.Emplist2Type, 11},
                {(short)CustomListValueType.Emplist3Type, 12},
                {(short)CustomListValueType.Itemlist1Type, 1},
                {(short)CustomListValueType.Itemlist2Type, 2},
                {(short)CustomListValueType.Itemlist3Type, 3},
                {(short)CustomListValueType.Perslist1Type, 13},
                {(short)CustomListValueType.Perslist2Type, 14},
                {(short)CustomListValueType.Perslist3Type, 15},
                {(short)CustomListValueType.Vendlist1Type, 7},
                {(short)CustomListValueType.Vendlist2Type, 8},
                {(short)CustomListValueType.Vendlist3Type, 9}
            };

            // REC_ID, the text and REC_TYPE are read for every row. paymentType and alphaInfo are
            // read only in the cases that use them.
            foreach (PrmDataRow prmDataRow in PrmTableAccessor.DataRows)
            {
                var recordId = (int)prmDataRow[REC_ID];
                var description = (string) prmDataRow[DESC];
                var recordType = (short) prmDataRow[REC_TYPE];

                switch (recordType)
                {
                    //Comment 
                    case CMNT_COMMENT_TYPE:
                        // Each case opens and disposes its own enabler around a single insert, so
                        // only one table is inside that scope at a time.
                        using (new AutoIdentityInsertEnabler(commentTable, DestDbCeConnection))
                        {
                            _commentTableAdapter.Insert(recordId, description.TrimEnd('\0'));
                        }
                        break;
                    //Shipping Method
                    case CMNT_SHIPPINGMTHD_TYPE:
                        using (new AutoIdentityInsertEnabler(shippingMthdTable, DestDbCeConnection))
                        {
                            _shippingMethodTableAdapter.Insert(recordId, description.TrimEnd('\0'));
                        }
                        break;
                    //Referral
                    case CMNT_REFERRAL_TYPE:
                        using (new AutoIdentityInsertEnabler(referralTable, DestDbCeConnection))
                        {
                            _referralSourceTableAdapter.Insert(recordId, description.TrimEnd('\0'));
                        }
                        break;

                    //Payment Method
                    case CMNT_PAYMETHOD_TYPE:
                        // Only payment method rows carry a paymentType short, and it is passed
                        // unchanged as the second insert value.
                        var paymentType = (short) prmDataRow[PAY_TYPE] ;
                        using (new AutoIdentityInsertEnabler(paymentMthdTable, DestDbCeConnection))
                        {
                            _paymentMethodTableAdapter.Insert(recordId, paymentType, description.TrimEnd('\0'));
                            // The ID is added right after the insert and inside the enabler scope,
                            // so an insert that throws leaves the ID unrecorded.
                            UpgradeVersionLegacyToV1Helper.PaymentMethodIds.Add(recordId);
                        }
                        break;
                    case CMNT_EMPCLASS_TYPE:
                        using (new AutoIdentityInsertEnabler(empClassTable, DestDbCeConnection))
                        {
                            _empClassTableAdapter.Insert(recordId, description.TrimEnd('\0'));
                        }
                        break;

                    case CMNT_SUPERFUND_TYPE:
                        var notes1 = string.Empty;
                        var notes2 = string.Empty;
                        var notes3 = string.Empty;
                        // The cast to int? means a null alphaInfo leaves all three notes empty
                        // instead of failing.
                        var pfKey = (int?) prmDataRow["alphaInfo"];
                        var isSpectrumSuper = false;

                        //Spectrum Super LastpayDate = null
                        int? lastPayPeriodDate = null; 

                        if (pfKey.HasValue)
                        {
                            // The notes come from alpha fields 01, 04 and 05 of the matching row.
                            // A missing row is logged as a warning, and the fund is still inserted
                            // with empty notes.
                            var superAlphaRow = _alphaTableHandle.Target.FindByRecordID(pfKey.Value);

                            if (superAlphaRow != null)
                            {
                                notes1 = superAlphaRow.AlphaInfo01;
                                notes2 = superAlphaRow.AlphaInfo04;
                                notes3 = superAlphaRow.AlphaInfo05;
                            }
                            else
                            {
                                UpgradeLogging.WarningList.Add("Missing AlphaFK for RecordId :" + pfKey.Value);
                            }

                        }
                       
                        // The text is compared after removing nulls and upper-casing, so "Spectrum
                        // Super\0" sets the flag. Any other spacing or spelling does not.
                        if (description.TrimEnd('\0').ToUpper().Equals("SPECTRUM SUPER"))
                        {
                            isSpectrumSuper = true;
                            
                        }
                        
                        using (new AutoIdentityInsertEnabler(superTable, DestDbCeConnection))
                        {
                            // lastPayPeriodDate stays null, so every fund is inserted without a
                            // last pay period date.
                            _superFundAdapter.Insert(recordId, description.TrimEnd('\0'), notes1, notes2, notes3, isSpectrumSuper, lastPayPeriodDate);
                        }
                        break;
                    default:
                        // Only the fifteen custom list codes are in customListMapping. For
                        // example, record type 113 (Custlist1Type) is stored with list number 4,
                        // and 122 (Perslist1Type) with 13. Any other type inserts nothing.
                        if (customListMapping.ContainsKey(recordType))
                            using (new AutoIdentityInsertEnabler(customListTable, DestDbCeConnection))
                            {
                                _customListValueTableAdapter.Insert(recordId, customListMapping[recordType], description.TrimEnd('\0'));
                            }
                            break;
                }
                // The counter grows for every row whichever branch ran, so the final number equals
                // the source row count.
                step++;
                EventDetails.CurrentStepItemNumber = step;
                this.UpgraderStatusChanged();
            }
        }
        #region IDisposable Override

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // The adapters are disposed only on an explicit Dispose, and the base class is
            // disposed first in either case.
            if (!disposing)
                return;

            _commentTableAdapter.Dispose();
            _empClassTableAdapter.Dispose();
            _paymentMethodTableAdapter.Dispose();
            _referralSourceTableAdapter.Dispose();
            _shippingMethodTableAdapter.Dispose();
            _customListValueTableAdapter.Dispose();
            _superFundAdapter.Dispose();
        }

        #endregion
    }
}

/*
 * Fills the destination currency table from the currency list in the embedded Currency.xml, using
 * source rows only to set exchange rates and gather linked account ids. The step does nothing
 * unless multi-currency is enabled. Each source row's code is matched without regard to case
 * against the list. The match gets the reciprocal of the source rate and is stored in
 * UpgradeVersionLegacyToV1Helper.CurrencyIdMapper under the source record id. For currencies other
 * than the local one, the linked trade creditor and trade debtor account ids are added to the
 * helper's lists. An unknown code aborts the step before anything is inserted. After the loop,
 * every currency from the XML list is inserted with its XML id, under identity insert.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Upgrader;
using VALNEVIK.Huxley.DataAccessLayer.Utilities;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.CurrencyDataSetTableAdapters;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class CurrencyTableMigrateStep : MigrateStep
    {
        private readonly CurrencyTableAdapter _currencyTableAdapter;

        // Column names
        private const String EXCHANGE_RATE = "ExchangeRate";
        /// <summary>
        /// Holds the code as bytes, which are turned into a string before matching.
        /// </summary>
        private const String CODE4 = "Code[4]";

        /// <summary>
        /// Builds the source column name from the enum value, e.g. PayableAccountTradeCreditor
        /// gives "LinkedAccounts(6)".
        /// </summary>
        private readonly Func<CurrencyLinkedAccountType, String> LINKED_ACCOUNT = delegate(CurrencyLinkedAccountType type)
        {
            return string.Format("LinkedAccounts({0})", (int)type);
        };

        enum CurrencyLinkedAccountType
        {
            ReceivableAccountTradeDebtor = 0,
            PayableAccountTradeCreditor = 6
        }

        public CurrencyTableMigrateStep(PrmTableDataAccessor tableAccessor, IRepositoryDetails repositoryDetails, Int32 stepNumber)
            : base(tableAccessor, repositoryDetails, stepNumber)
        {
            _currencyTableAdapter = new CurrencyTableAdapter() { Connection = DestDbCeConnection };
            EventDetails.StepDescription = "Currency Table";
        }

        protected override void Migrate()
        {
            // When disabled, no rows are read, nothing is inserted and no progress is reported.
            if (!UpgradeVersionLegacyToV1Helper.IsMultiCurrencyEnabled)
                return;

            Int32 numberOfRecordsProcessed = 0;
            // One timestamp is reused for every time column of every inserted row.
            var timestamp = DateUtility.NowForClient();

            //This has to be a string, assignment to String invoke an implicit cast operator.
            String tableName = _currencyTableAdapter.Adapter.TableMappings[0].DataSetTable;

            // Loaded before the loop because rows change the objects in this list, and those same
            // objects are inserted afterwards.
            var srcCurrencyList = GetCurrencyList();

            using (new AutoIdentityInsertEnabler(tableName, DestDbCeConnection))
            {
                foreach (PrmDataRow srcRow in PrmTableAccessor.DataRows)
                {
                    var recordId = (Int32)srcRow[REC_ID];
                    var exchangeRate = (decimal)srcRow[EXCHANGE_RATE];
                    var isoCode = PrmDataUtility.ByteArrayToString((Byte[])srcRow[CODE4]);

                    // If the XML lists the same code twice, the first entry wins.
                    var currency =
                        srcCurrencyList.FirstOrDefault(
                            a => a.Code.Equals(isoCode, StringComparison.InvariantCultureIgnoreCase));

                    if (currency != null)
                    {
                        // Example: a source rate of 0.75 gives 1 / 0.75 = 1.3333…, rounded to
                        // 1.33333333. A rate of zero or less gives 1, which also avoids division
                        // by zero.
                        currency.ExchangeRate = exchangeRate > 0 ? Math.Round(1 / exchangeRate, 8, MidpointRounding.AwayFromZero) : 1;
                        UpgradeVersionLegacyToV1Helper.CurrencyIdMapper[recordId] = currency;

                        // The local currency's linked accounts are not collected.
                        if (recordId != UpgradeVersionLegacyToV1Helper.LocalCurrencyId)
                        {
                            var tradeCreditorAccountId = (Int32?)srcRow[LINKED_ACCOUNT(CurrencyLinkedAccountType.PayableAccountTradeCreditor)];
                            if (tradeCreditorAccountId != null)
                            {
                                UpgradeVersionLegacyToV1Helper.TradeCreditorAccounts.Add((Int32)tradeCreditorAccountId);
                            }

                            var tradeDebtorAccountId = (Int32?)srcRow[LINKED_ACCOUNT(CurrencyLinkedAccountType.ReceivableAccountTradeDebtor)];
                            if (tradeDebtorAccountId != null)
                            {
                                UpgradeVersionLegacyToV1Helper.TradeDebtorAccounts.Add((Int32)tradeDebtorAccountId);
                            }
                        }
                    }
                    else
                    {
                        // Thrown before the insert loop, so no currency rows are written when any
                        // source code is unknown.
                        throw new HuxleyUpgraderException(ExceptionCodes.UnsupportedCurrency, "Currency Code: " + isoCode + ". Not supported in AccountRight Live.");
                    }

                    numberOfRecordsProcessed++;
                    EventDetails.CurrentStepItemNumber = numberOfRecordsProcessed;
                    UpgraderStatusChanged();
                }

                // Inserts every currency in the XML list, matched or not; unmatched ones keep the
                // rate 1.0 set in GetCurrencyList.
                foreach (var currencyInfo in srcCurrencyList)
                {
                    _currencyTableAdapter.Insert(currencyInfo.Id, Guid.NewGuid(), currencyInfo.Code, currencyInfo.IsActive, timestamp, currencyInfo.ExchangeRate, timestamp, currencyInfo.Name, 1, timestamp);
                }
            }
        }

        /// <summary>
        /// Returns an empty list when the resource is missing or empty, when there is no
        /// "currencies" root, or when its childTag attribute is missing or empty. Elements named by
        /// that attribute are read, and any without an id attribute, Code or Name element is
        /// skipped. A missing IsActive means active. int.Parse and bool.Parse throw on malformed
        /// text. With an empty list, Migrate throws on the first source row.
        /// </summary>
        public static IList<CurrencyInfo> GetCurrencyList()
        {
            var result = new List<CurrencyInfo>();
            var embeddedResource = DbScriptsUtil.GetEmbeddedResource("Currency.xml");
            if (string.IsNullOrEmpty(embeddedResource)) return result;

            var document = XDocument.Load(new StringReader(embeddedResource));
            var docElement = document.Element("currencies");
            if (docElement == null) return result;

            var childTagAttribute = docElement.Attribute("childTag");
            if (childTagAttribute == null || string.IsNullOrEmpty(childTagAttribute.Value)) return result;
            var childTag = childTagAttribute.Value;



            foreach (var currencyNode in docElement.Elements(childTag))
            {
                var idAttribute = currencyNode.Attribute("id");
                if (idAttribute == null) continue;

                var codeElement = currencyNode.Element("Code");
                if (codeElement == null) continue;

                var nameElement = currencyNode.Element("Name");
                if (nameElement == null) continue;

                var isActiveElement = currencyNode.Element("IsActive");

                var currencyInfo = new CurrencyInfo()
                {
                    Id = int.Parse(idAttribute.Value),
                    Code = codeElement.Value,
                    Name = nameElement.Value,
                    IsActive = isActiveElement == null || bool.Parse(isActiveElement.Value),
                    ExchangeRate = 1.0M
                };

                result.Add(currencyInfo);
            }

            return result;
        }

        /// <summary>
        /// Disposes the base first, then the adapter when disposing is true.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            base.Dispose(disposing);

            if (disposing)
                _currencyTableAdapter.Dispose();
        }
    }
}

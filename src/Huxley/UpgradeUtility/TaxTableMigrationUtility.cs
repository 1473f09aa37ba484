using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using VALNEVIK.Huxley.MigrationTool.PrmReader;
using VALNEVIK.Huxley.UpgradeUtility.DataSets;
using VALNEVIK.Huxley.UpgradeUtility.DataSets.TaxTableDataSetTableAdapters;

namespace VALNEVIK.Huxley.UpgradeUtility
{
    public class TaxTableMigrationUtility : IDisposable
    {
        readonly PrmTableDataAccessor _PremierTableAccessor;
        readonly TaxTableTableAdapter _TaxTableAdapter;

        bool _Disposed;

        /// <summary>
        /// Each description is joined to TaxTable.Description with default string equality, which
        /// is case-sensitive and ordinal. The text must match the stored value exactly or that id
        /// is left out of the mapping.
        /// </summary>
        static readonly Dictionary<int, string> _PremierIdToHuxleyDescription = new Dictionary<int, string>
        {
            {1, "No Tax Free Threshold"},
            {2, "Tax Free Threshold"},
            {3, "Foreign Resident"},
            {4, "No Tax File Number Resident"},
            {5, "No Tax File Number Foreign Resident"},
            {6, "Full Medicare Exemption"},
            {7, "Half Medicare Exemption"},
            {8, "No Tax Free Threshold + HELP"},
            {9, "Tax Free Threshold + HELP"},
            {10, "Foreign Resident + HELP"},
            {11, "Full Medicare Exemption + HELP"},
            {12, "Half Medicare Exemption + HELP"},
            {13, "Shearer / Horticultural Resident"},
            {14, "Shearer / Horticultural Foreign Resident"},
            {15, "No Tax Free Threshold + FS"},
            {16, "No Tax Free Threshold HELP + FS"},
            {17, "Tax Free Threshold + FS"},
            {18, "Tax Free Threshold HELP + FS"},
            {19, "Foreign Resident + FS"},
            {20, "Foreign Resident HELP + FS"},
            {21, "Full Medicare Exemption + FS"},
            {22, "Full Medicare Exemption HELP + FS"},
            {23, "Half Medicare Exemption + FS"},
            {24, "Half Medicare Exemption HELP + FS"},
            {25, "Senior Single"},
            {26, "Senior Illness Separated"},
            {27, "Senior Member Of A Couple"},
            {28, "No Tax File Number Working Holiday Maker"},
            {29, "Working Holiday Maker"},
            {30, "Senior Single - Half Medicare Exemption"},
            {31, "Senior Single - Full Medicare Exemption"},
            {32, "Senior Illness Separated - Half Medicare Exemption"},
            {33, "Senior Illness Separated - Full Medicare Exemption"},
            {34, "Senior Member Of A Couple - Half Medicare Exemption"},
            {35, "Senior Member Of A Couple - Full Medicare Exemption"}    
        };

        static readonly Dictionary<int, string> _PremierIdToHuxleyDescription2023 = new Dictionary<int, string>
        {
            {1, "No Tax Free Threshold"},
            {2, "Tax Free Threshold"},
            {3, "Foreign Resident"},
            {4, "No Tax File Number Resident"},
            {5, "No Tax File Number Foreign Resident"},
            {6, "Full Medicare Exemption"},
            {7, "Half Medicare Exemption"},
            {8, "No Tax Free Threshold + HELP"},
            {9, "Tax Free Threshold + HELP"},
            {10, "Foreign Resident + HELP"},
            {11, "Full Medicare Exemption + HELP"},
            {12, "Half Medicare Exemption + HELP"},
            {13, "Shearer / Horticultural Resident"},
            {14, "Shearer / Horticultural Foreign Resident"},
            {15, "No Tax Free Threshold + FS"},
            {16, "No Tax Free Threshold HELP + FS"},
            {17, "Tax Free Threshold + FS"},
            {18, "Tax Free Threshold HELP + FS"},
            {19, "Foreign Resident + FS"},
            {20, "Foreign Resident HELP + FS"},
            {21, "Full Medicare Exemption + FS"},
            {22, "Full Medicare Exemption HELP + FS"},
            {23, "Half Medicare Exemption + FS"},
            {24, "Half Medicare Exemption HELP + FS"},
            {25, "Senior Single"},
            {26, "Senior Illness Separated"},
            {27, "Senior Member Of A Couple"},
            {28, "No Tax File Number Working Holiday Maker"},
            {29, "Working Holiday Maker"}
        };

        static readonly Dictionary<int, string> _PremierIdToHuxleyDescription2016 = new Dictionary<int, string>
        {
            {1, "No Tax Free Threshold"},
            {2, "Tax Free Threshold"},
            {3, "Foreign Resident"},
            {4, "No Tax File Number Resident"},
            {5, "No Tax File Number Foreign Resident"},
            {6, "Full Medicare Exemption"},
            {7, "Half Medicare Exemption"},
            {8, "No Tax Free Threshold + HELP"},
            {9, "Tax Free Threshold + HELP"},
            {10, "Foreign Resident + HELP"},
            {11, "Full Medicare Exemption + HELP"},
            {12, "Half Medicare Exemption + HELP"},
            {13, "Shearer / Horticultural Resident"},
            {14, "Shearer / Horticultural Foreign Resident"},
            {15, "No Tax Free Threshold + FS"},
            {16, "No Tax Free Threshold HELP + FS"},
            {17, "Tax Free Threshold + FS"},
            {18, "Tax Free Threshold HELP + FS"},
            {19, "Foreign Resident + FS"},
            {20, "Foreign Resident HELP + FS"},
            {21, "Full Medicare Exemption + FS"},
            {22, "Full Medicare Exemption HELP + FS"},
            {23, "Half Medicare Exemption + FS"},
            {24, "Half Medicare Exemption HELP + FS"},
            {25, "Senior Single"},
            {26, "Senior Illness Separated"},
            {27, "Senior Member Of A Couple"}
        };

        static readonly Dictionary<int, string> _PremierIdToHuxleyDescription2011 = new Dictionary<int, string>
        {
            {1, "No Tax Free Threshold"},
            {2, "Tax Free Threshold"},
            {3, "Foreign Resident"},
            {4, "No Tax File Number Resident"},
            {5, "No Tax File Number Foreign Resident"},
            {6, "Full Medicare Exemption"},
            {7, "Half Medicare Exemption"},
            {8, "Tax Free Threshold/No LL"},
            {9, "No Tax Free Threshold + HELP"},
            {10, "Tax Free Threshold + HELP"},
            {11, "Foreign Resident + HELP"},
            {12, "Full Medicare Exemption + HELP"},
            {13, "Half Medicare Exemption + HELP"},
            {14, "Tax Free Threshold/No LL + HELP"},
            {15, "Shearer Resident"},
            {16, "Shearer Foreign Resident"},
            {17, "No Tax Free Threshold + FS"},
            {18, "No Tax Free Threshold HELP + FS"},
            {19, "Tax Free Threshold + FS"},
            {20, "Tax Free Threshold HELP + FS"},
            {21, "Foreign Resident + FS"},
            {22, "Foreign Resident HELP + FS"},
            {23, "Full Medicare Exemption + FS"},
            {24, "Full Medicare Exemption HELP + FS"},
            {25, "Half Medicare Exemption + FS"},
            {26, "Half Medicare Exemption HELP + FS"},
            {27, "Tax Free Threshold/No LL + FS"},
            {28, "Tax Free Threshold/No LL HELP + FS"},
            {29, "Senior Single"},
            {30, "Senior Illness Separated"},
            {31, "Senior Member Of A Couple"},
            {32, "Horticultural Resident"},
            {33, "Horticultural Foreign Resident"},
            {34, "EX FL-No Tax Free Threshold"},
            {35, "EX FL-Tax Free Threshold"},
            {36, "EX FL-Foreign Residents"},
            {37, "EX FL-Full Medicare Exemption"},
            {38, "EX FL-Half Medicare Exemption"},
            {39, "EX FL-Tax Free Threshold/No LL"},
            {40, "EX FL-No Tax Free Threshold + HELP"},
            {41, "EX FL-Tax Free Threshold + HELP"},
            {42, "EX FL-Foreign Residents + HELP"},
            {43, "EX FL-Full Medicare Exemption + HELP"},
            {44, "EX FL-Half Medicare Exemption + HELP"},
            {45, "EX FL-Tax Free Threshold/No LL + HELP"},
            {46, "EX FL-No Tax Free Threshold + FS"},
            {47, "EX FL-No Tax Free Threshold HELP + FS"},
            {48, "EX FL-Tax Free Threshold + FS"},
            {49, "EX FL-Tax Free Threshold HELP + FS"},
            {50, "EX FL-Foreign Resident + FS"},
            {51, "EX FL-Foreign Resident HELP + FS"},
            {52, "EX FL-Full Medicare Exemption + FS"},
            {53, "EX FL-Full Medicare Exemption HELP + FS"},
            {54, "EX FL-Half Medicare Exemption + FS"},
            {55, "EX FL-Half Medicare Exemption HELP + FS"},
            {56, "EX FL-Tax Free Threshold/No LL + FS"},
            {57, "EX FL-Tax Free Threshold/No LL HELP + FS"},
            {58, "EX FL-Senior Single"},
            {59, "EX FL-Senior Illness Separated"},
            {60, "EX FL-Senior Member Of A Couple"}
        };

        public IList<short> PremierTaxTableIds
        {
            // The list is built once per instance. The PayrollTaxTable flag is read only on first
            // access, and a later change to the flag does not alter the cached list. The
            // description lookup also relies on this list's last element.
            get { return _PremierTaxTableIds ?? (_PremierTaxTableIds = GetPremierTaxTableIds()); }
        }
        IList<short> _PremierTaxTableIds;

        public TaxTableMigrationUtility(ISuperFile superFile, SqlCeConnection ceConnection)
        {
            _PremierTableAccessor = new PrmTableDataAccessor(eFileID.Wages, superFile, (short)eWages.eTaxTable);
            _TaxTableAdapter = new TaxTableTableAdapter { Connection = ceConnection };
        }

        /// <summary>
        /// The Huxley tax table migration utility takes advantage of the fact that the user-defined tax tables in Premier
        /// are stored in fixed ID's, from 1 to 35 in generally the order that the user entered them. This is of course, 
        /// not exactly true. A user could have had entered "No Tax Free Threshold" (Tax Table ID = 1) followed by "Tax Free Threshold" (Tax Table ID = 2),
        /// and then deleted "No Tax Free Threshold", which would in fact increment all the subsequent Tax Table ID's entered.
        /// 
        /// This is properly mitigated by checking the next SupplierId after the last one entered.
        /// </summary>
        /// <returns></returns>
        IList<short> GetPremierTaxTableIds()
        {
            if (!UpgradeStepsToV1.UpgradeVersionLegacyToV1Helper.PayrollTaxTable)
            {
                return new List<short>();
            }
            
            // Values are de-duplicated and sorted ascending so that Last() below is the highest
            // id.
            var list = _PremierTableAccessor.DataRows.Select(r => (short)r["maritalStatus"]).Distinct().OrderBy(s => s).ToList();

            // add 1 to the last supplier id in the list to find any 
            // tax table records that may have been deleted, thus breaking the golden rule that
            // Entered.Order == Premier.MaritalStatusType = Premier.SuperFields.SupplierID
            // see CB Jira 2604
            list.Add((short)(list.Last() + 1));

            // Last() throws InvalidOperationException on an empty list, so once the flag is set at
            // least one data row is required. The sum is computed as int and cast back to short.
            return list.AsReadOnly();
        }

        /// <summary>
        /// Ids whose description has no TaxTable row drop out of the inner join without error. Two
        /// TaxTable rows with the same description give the same Premier id twice, and ToDictionary
        /// then throws ArgumentException. When the PayrollTaxTable flag is off, the id list is
        /// empty, so the result is an empty dictionary and the description lookup is never called.
        /// </summary>
        public IDictionary<short, int> GetPremierIdToHuxleyIdMapping(DateTime revisionDate)
        {
            var taxTable = new TaxTableDataSet.TaxTableDataTable();
            // The whole TaxTable is read again on every call.
            _TaxTableAdapter.Fill(taxTable);

            // lots of linq lining to be frank, but we need to map Premier Id's to Huxley dynamic id's

            return PremierTaxTableIds
                // create a simple structure from the Premier Id and Huxley Description
                .Select(premierId => new {premierId, huxleyDescription = GetHuxleyDescriptionForPremierId(revisionDate, premierId)})
                // Join this with the TaxTable ADO.NET DataTable (the phrase Impedence Mismatch comes to mind, but it's not accurate)
                .Join(taxTable,
                // our outer joining key is the Huxley description we just created
                a => a.huxleyDescription,
                // our inner joining key is the Description from the Huxley TaxTable table
                huxleyRow => huxleyRow.Description,
                // This is the projection, which just takes our previously created Tax Table surrogate, and a 
                // huxley table row and creates another surrogate structure with the Premier and Huxley ID's
                (a, huxleyRow) => new {a.premierId, huxleyId = huxleyRow.RecordID})
                // Finally select a dictionary with the outer joining key (Premier ID) and the inner joining key
                // (the Huxley ID)
                .ToDictionary(o => o.premierId, o => o.huxleyId);
        }

        /// <summary>
        /// Years are tested newest first, and the order matters because each test only bounds from
        /// below. After 2023 the 35-entry table is used, 2017 to 2023 the 29-entry table, 2012 to
        /// 2016 the 27-entry table, and 2011 or earlier the 60-entry table. An id missing from the
        /// chosen table throws KeyNotFoundException, for example id 30 with a 2020 revision.
        /// </summary>
        public string GetHuxleyDescriptionForPremierId(DateTime revisionDate, short premierTaxTableId)
        {
            if (!UpgradeStepsToV1.UpgradeVersionLegacyToV1Helper.PayrollTaxTable)
            {
                throw new InvalidOperationException("The premier file being migrated does not have any tax tables");
            }

            // The appended id (highest maritalStatus + 1) is checked before any year table, so it
            // never reaches a dictionary lookup. For maritalStatus values 1, 2 and 5 the list is
            // 1, 2, 5, 6, and only 6 maps to "Withholding Variation".
            if (premierTaxTableId == PremierTaxTableIds.Last())
            {
                return "Withholding Variation";
            }
            
            // API Tax Table Descriptions vary by revision

            if (revisionDate.Year > 2023)
            {
                return _PremierIdToHuxleyDescription[premierTaxTableId];
            }

            if (revisionDate.Year > 2016)
            {
                return _PremierIdToHuxleyDescription2023[premierTaxTableId];
            }

            if (revisionDate.Year > 2011)
            {
                return _PremierIdToHuxleyDescription2016[premierTaxTableId];
            }

            // From id 8 onward this numbering differs from the later tables. Id 9 is "No Tax Free
            // Threshold + HELP" here but "Tax Free Threshold + HELP" in the later ones.
            return _PremierIdToHuxleyDescription2011[premierTaxTableId];
        }
        #region IDisposable
        public void Dispose()
        {
            // Repeated calls are no-ops.
            if (_Disposed)
                return;

            _TaxTableAdapter.Dispose();
            _PremierTableAccessor.Dispose();

            _Disposed = true;
        }
        #endregion IDisposable
    }
}

/*
 * Builds summary tables from the rows already written to CategoryRegister. ProcessStep reads the
 * distinct category ids once. PopulateCategoryCache then writes one CategoryCache row per category
 * with each column summed, and PopulateCategoryBalance writes one CategoryBalance row per category
 * and account with all twelve columns added into CurrentBalance. Both walk the same id list in
 * batches of CategoriesPerBatch. Each advances progress by one, matching the two items
 * InitialiseStep reports.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlServerCe;
using System.Linq;
using VALNEVIK.Huxley.API.Upgrader;

namespace VALNEVIK.Huxley.UpgradeUtility.UpgradeStepsToV1
{
    internal class CategoryRegisterTablePostMigrateStep : UpgradeStep
    {
        /// <summary>
        /// Number of category ids placed in each IN list; with 12 ids the batches hold 5, 5 and 2.
        /// </summary>
        private const int CategoriesPerBatch = 5;

        public CategoryRegisterTablePostMigrateStep(IRepositoryDetails repositoryDetails, int stepNumber)
            : base(repositoryDetails, stepNumber)
        {
            EventDetails.StepDescription = "Processing Category Summary Data";
        }

        /// <summary>
        /// Returns the progress item total: one for each populate method, since each increments
        /// CurrentStepItemNumber once when it finishes.
        /// </summary>
        public override int InitialiseStep()
        {
            const int ExtraSteps = 2; /* 2 - Populate Caches */
            return ExtraSteps;
        }

        protected override void ProcessStep()
        {
            // ToList runs the query once so both passes see the same ids; neither pass reads the
            // table the other writes.
            var categoriesToProcess = GetCategoryRegisterCategories().ToList();

            PopulateCategoryCache(categoriesToProcess, CategoriesPerBatch);
            PopulateCategoryBalance(categoriesToProcess, CategoriesPerBatch);
        }

        /// <summary>
        /// Reads every distinct CategoryId from CategoryRegister. An empty table gives an empty
        /// list; both populate methods then run no SQL but still report their progress item.
        /// </summary>
        private IEnumerable<int> GetCategoryRegisterCategories()
        {
            var result = new List<int>();

            using (var cmd = new SqlCeCommand())
            {
                cmd.Connection = DestDbCeConnection;
                cmd.CommandText = "SELECT DISTINCT([CategoryId]) FROM [CategoryRegister];";

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(reader.GetInt32(0));
                    }
                }
            }

            return result;
        }

        private void PopulateCategoryCache(IList<int> categoriesToProcess, int categoriesPerBatch)
        {
            var processBatchCategoryCacheSql =
                @"INSERT INTO [CategoryCache] ([CategoryId], [Asset], [Asset13Period], [Liability], [Liability13Period], [Equity], [Equity13Period], [Income], [Income13Period], [Cost], [Cost13Period], [Expense], [Expense13Period]) 
                                SELECT	[CategoryId], 
		                                SUM([Asset]), 
		                                SUM([Asset13Period]), 
		                                SUM([Liability]), 
		                                SUM([Liability13Period]), 
		                                SUM([Equity]), 
		                                SUM([Equity13Period]), 
		                                SUM([Income]), 
		                                SUM([Income13Period]), 
		                                SUM([Cost]), 
		                                SUM([Cost13Period]),  
		                                SUM([Expense]), 
		                                SUM([Expense13Period]) 
		                                FROM [CategoryRegister] 
                                WHERE [CategoryId] IN ({0})
                                GROUP BY [CategoryId];";

            var currentBatch = 0;

            using (var cmd = new SqlCeCommand())
            {
                cmd.Connection = DestDbCeConnection;

                // Walks the list by offset: currentBatch takes 0, 5, 10 and so on, Skip and Take
                // pick up to five ids, and the loop stops once the offset reaches Count. The ids
                // are joined with commas into the IN clause, such as 3,7,9, and one command object
                // is reused with new text for each batch.
                while (currentBatch < categoriesToProcess.Count)
                {
                    var currentCategories =
                        categoriesToProcess.Skip(currentBatch).Take(categoriesPerBatch);

                    var sql = string.Format(processBatchCategoryCacheSql, string.Join(",", currentCategories));
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();

                    currentBatch += categoriesPerBatch;
                }
            }
            EventDetails.CurrentStepItemNumber++;
            UpgraderStatusChanged();
        }


        /// <summary>
        /// Groups by category and account. Rows written by CategoryRegisterTableMigrateStep fill
        /// only the column pair for their account type, so CurrentBalance equals that pair's total
        /// for the account; OpeningBalance is written as 0 for every row.
        /// </summary>
        private void PopulateCategoryBalance(IList<int> categoriesToProcess, int categoriesPerBatch)
        {
            var processBatchCategoryBalanceSql =
                @"INSERT INTO [CategoryBalance] ([CategoryId], [AccountId], [CurrentBalance], [OpeningBalance])
                                SELECT	[CategoryId], 
		                                [AccountId],
		                                (
			                                SUM([Asset]) + 
			                                SUM([Asset13Period]) + 
			                                SUM([Liability]) + 
			                                SUM([Liability13Period]) + 
			                                SUM([Equity]) + 
			                                SUM([Equity13Period]) + 
			                                SUM([Income]) + 
			                                SUM([Income13Period]) + 
			                                SUM([Cost]) + 
			                                SUM([Cost13Period]) + 
			                                SUM([Expense]) + 
			                                SUM([Expense13Period]) 
		                                ) [CurrentBalance], 
		                                0 [OpeningBalance] 
                                FROM [CategoryRegister] 
                                WHERE [CategoryId] IN({0})
                                GROUP BY [CategoryId], [AccountId];";

            var currentBatch = 0;

            using (var cmd = new SqlCeCommand())
            {
                cmd.Connection = DestDbCeConnection;

                // Same offset batching as PopulateCategoryCache, so each category's rows are
                // summed in exactly one batch.
                while (currentBatch < categoriesToProcess.Count)
                {
                    var currentCategories =
                        categoriesToProcess.Skip(currentBatch).Take(categoriesPerBatch);

                    var sql = string.Format(processBatchCategoryBalanceSql, string.Join(",", currentCategories));
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();

                    currentBatch += categoriesPerBatch;
                }
            }
            EventDetails.CurrentStepItemNumber++;
            UpgraderStatusChanged();
        }
    }
}

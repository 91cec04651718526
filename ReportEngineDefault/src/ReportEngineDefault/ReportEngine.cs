/*
 * Builds a commission report workbook from a Calculation and saves it to the given path. It writes
 * a Parameters sheet from the calculation's own properties, then Details and Totals tables, then
 * one sheet per distinct salesperson. Progress is reported before each step through the shared
 * feedback sink.
 */
using Model.Report;
using ReportEngineInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Helpers;
using DevExpress.Spreadsheet;

namespace ReportEngineDefault
{
    public class ReportEngine : IReportEngine
    {
        /// <summary>
        /// Backed by the static provider in General, so setting it on any engine instance changes
        /// feedback for every instance.
        /// </summary>
        public IProgress<FeedbackUpdateStatusDataModel> FeedbackProvider { get => General.FeedbackProvider; set => General.FeedbackProvider = value; }
        public async Task ReportAsync(Calculation reportData, string outputFileOrFolder)
        {
            General.ProvideFeedback("Generating the commissions report...");

            using (Workbook wb = new Workbook())
            {
                General.ProvideFeedback("Creating the Parameters tab...");
                wb.PopulateObjectData("Parameters", reportData);

                General.ProvideFeedback("Creating the Details tab...");
                wb.PopulateListData("Details", reportData.Details);

                General.ProvideFeedback("Creating the Totals tab...");
                wb.PopulateListData("Totals", reportData.Totals);

                // Sorted distinct ids give one tab per salesperson in ascending order; Details is
                // filtered again for each id to pick that person's rows.
                var salesPersonExternalIds = (from d in reportData.Details
                                              select d.SalesPersonExternalId).OrderBy(s => s).Distinct();
                foreach (var salesPersonExternalId in salesPersonExternalIds)
                {
                    General.ProvideFeedback($"Creating the tab for sales person '{salesPersonExternalId}'...");
                    var salesPersonData = reportData.Details.Where(d => d.SalesPersonExternalId == salesPersonExternalId);
                    ReportOneSalesperson(wb, salesPersonExternalId, salesPersonData);
                }

                // A new Workbook starts with a default sheet ahead of the added ones; removing it
                // makes Parameters the first and active sheet, with A1 selected.
                wb.Worksheets.Remove(wb.Worksheets.First());
                wb.Worksheets.ActiveWorksheet = wb.Worksheets.First();
                wb.Worksheets.First().SelectedCell = wb.Worksheets.First().Rows[0][0];

                General.ProvideFeedback("Saving the file...");
                await wb.SaveDocumentAsync(outputFileOrFolder);
            }
        }

        private void ReportOneSalesperson(Workbook wb, string salesPersonExternalId, IEnumerable<CalculationDetail> data)
        {
            try
            {
                // Uppercased, passed through Cleanup and cut by Left to fit Excel's 31-character
                // sheet name limit; any exception here or while filling is reported as feedback
                // instead of thrown, so the remaining tabs still get written.
                string workSheetName = salesPersonExternalId.ToUpper()
                    .Cleanup(StringExtensions.SpecialCharactersAndSpace, "")
                    .Left(31);
                wb.PopulateListData(workSheetName, data);
            }
            catch (Exception ex)
            {
                General.ProvideFeedback($"Unable to generate worksheet for salesperson '{salesPersonExternalId}' due to the following error: {ex.Message}.");
            }
        }
    }
}

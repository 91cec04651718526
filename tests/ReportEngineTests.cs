/*
 * Exercises the report engine that AppConfig names, created by reflection as the program creates
 * it. The Report helper builds a draft calculation from salesperson ids and has the engine write
 * an .xlsx file to the temp folder while a progress sink records its messages. It then reopens the
 * file with ClosedXML and deletes it. The tests check sheet names and order, the layout and cell
 * types of the fixed sheets, and the rows copied to each salesperson's sheet. They also check that
 * a clashing sheet name is reported without stopping the rest.
 */
using ClosedXML.Excel;
using Helpers;
using Model.Report;
using ReportEngineInterface;
using Xunit;

namespace Tests;

public class ReportEngineTests
{
    /// <summary>
    /// Progress sink handed to the engine, which keeps each reported Message in arrival order so
    /// the tests can search them.
    /// </summary>
    private class Messages : IProgress<FeedbackUpdateStatusDataModel>
    {
        public List<string> Texts { get; } = new List<string>();

        public void Report(FeedbackUpdateStatusDataModel value) => Texts.Add(value.Message);
    }

    private static async Task<(XLWorkbook workbook, List<string> messages)> Report(params string[] salesPersons)
    {
        Calculation calculation = new Calculation { Id = 4, Description = "January", DateFrom = new DateTime(2026, 1, 1), Status = CalculationStatusEnum.Draft };
        // One detail per argument, with duplicates kept: for ("sp-1", "x", "sp-1") the details are
        // IN0, IN1 and IN2, with variable commission 0, 10 and 20.
        calculation.Details = salesPersons.Select((sp, i) => new CalculationDetail { SalesPersonExternalId = sp, InvoiceNo = "IN" + i, InvoiceDate = new DateTime(2026, 1, 15), CommissionAmountVariable = 10 * i }).ToList();
        // Totals get one row per distinct salesperson, each with 25.5 variable commission.
        calculation.Totals = salesPersons.Distinct().Select(sp => new CalculationTotal { SalesPersonExternalId = sp, CommissionAmountVariable = 25.5m, PostingStatus = PostingStatusEnum.Success }).ToList();
        AppConfig config = new AppConfig();
        IReportEngine engine = (IReportEngine)Activator.CreateInstance(config.ReportEngineAssembly, config.ReportEngineTypeName).Unwrap();
        Messages messages = new Messages();
        engine.FeedbackProvider = messages;
        string file = Path.Combine(Path.GetTempPath(), $"report-{Guid.NewGuid()}.xlsx");

        await engine.ReportAsync(calculation, file);

        XLWorkbook workbook = new XLWorkbook(file);
        File.Delete(file);
        return (workbook, messages.Texts);
    }

    [Fact]
    public async Task TheWorkbookHoldsParametersDetailsTotalsAndASheetPerSalesPerson()
    {
        (XLWorkbook workbook, List<string> messages) = await Report("sp-1", "a.very long salesperson identifier 0123456789", "sp-1");

        // Sheet names are upper-cased, with characters other than letters and digits dropped, and
        // cut to Excel's 31-character limit: the long id becomes AVERYLONGSALESPERSONIDENTIFIER0
        // and sp-1 becomes SP1. Salesperson sheets follow the three fixed ones in name order.
        Assert.Equal(["Parameters", "Details", "Totals", "AVERYLONGSALESPERSONIDENTIFIER0", "SP1"], workbook.Worksheets.Select(w => w.Name));
        IXLWorksheet parameters = workbook.Worksheet("Parameters");
        Assert.True(parameters.TabActive);
        Assert.Equal("A1", parameters.ActiveCell.Address.ToString());
        Assert.Equal(("Id", 4.0), (parameters.Cell(1, 1).GetString(), parameters.Cell(1, 2).GetDouble()));
        Assert.Equal(("Description", "January"), (parameters.Cell(2, 1).GetString(), parameters.Cell(2, 2).GetString()));
        // One row per public property of Calculation.
        Assert.Equal(typeof(Calculation).GetProperties().Length, parameters.LastRowUsed().RowNumber());

        IXLWorksheet details = workbook.Worksheet("Details");
        Assert.Equal(typeof(CalculationDetail).GetProperties().Select(p => p.Name), details.Row(1).CellsUsed().Select(c => c.GetString()));
        // The header row plus the three details gives 4.
        Assert.Equal(4, details.LastRowUsed().RowNumber());
        IXLWorksheet totals = workbook.Worksheet("Totals");
        int due = totals.Row(1).CellsUsed().First(c => c.GetString() == "CommissionAmountDue").Address.ColumnNumber;
        Assert.Equal((XLDataType.Number, 25.5), (totals.Cell(2, due).DataType, totals.Cell(2, due).GetDouble()));
        Assert.Equal(XLDataType.DateTime, details.Cell(2, details.Row(1).CellsUsed().First(c => c.GetString() == "InvoiceDate").Address.ColumnNumber).DataType);
        // The two sp-1 details, IN0 and IN2, land on SP1, and Skip(1) drops the header.
        Assert.Equal(["IN0", "IN2"], workbook.Worksheet("SP1").Column(details.Row(1).CellsUsed().First(c => c.GetString() == "InvoiceNo").Address.ColumnNumber).CellsUsed().Skip(1).Select(c => c.GetString()));
        Assert.Contains("Saving the file...", messages);
    }

    [Fact]
    public async Task ASalesPersonSheetThatCannotBeMadeIsReportedAndTheRestIsWritten()
    {
        (XLWorkbook workbook, List<string> messages) = await Report("sp-1", "SP1");

        // sp-1 and SP1 both map to sheet SP1, so only one such sheet exists, and the failed one
        // yields exactly one message.
        Assert.Equal(["Parameters", "Details", "Totals", "SP1"], workbook.Worksheets.Select(w => w.Name));
        Assert.Single(messages, m => m.StartsWith("Unable to generate worksheet for salesperson"));
    }
}

/*
 * Builds in-memory setups and invoices for the calculation tests and runs the calculation engine
 * that AppConfig names, created by reflection. Setup lets a test change Options before the rate
 * tables are ordered and initialised, so those changes take effect, while Invoice resolves split
 * salespersons by external id. NewDatabase saves a configuration for a named database, deletes its
 * SQLite file beside the test assembly and migrates a fresh one. Test parallelization is switched
 * off for the assembly, since these helpers save configuration and replace database files.
 */
using CalcEngineInterface;
using DataAccess;
using Helpers;
using Microsoft.EntityFrameworkCore;
using Model.ERP;
using Model.Report;
using Model.Setup;
using Model.Smart;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

/// <summary>
/// Builds setups and ERP data for the tests: rate table "Std" pays 5% up to 1,000 and 10% above; SP1 and SP2 are
/// on it; customer C1 gives SP2 100%.
/// </summary>
internal static class TestData
{
    public static RateTable Table(string description, params (decimal upTo, decimal rate)[] ranges)
    {
        // One detail per (upTo, rate) pair, in the order given.
        return new RateTable { Description = description, Details = ranges.Select(r => new RateTableDetail { UpTo = r.upTo, Rate = r.rate }).ToList() };
    }

    public static SetupData Setup(Action<Options> options = null)
    {
        // 999999 acts as the upper bound of the last range.
        RateTable std = Table("Std", (1000, 5), (999999, 10));
        RateTable high = Table("High", (999999, 20));
        SalesPerson sp1 = new SalesPerson { Id = 1, ExternalId = "SP1", Name = "Ann", RateTable = std };
        SalesPerson sp2 = new SalesPerson { Id = 2, ExternalId = "SP2", Name = "Bob", RateTable = std };
        Customer c1 = new Customer { Id = 1, ExternalId = "C1", Name = "Acme", SalesSplits = [new CustomerSalesSplit { SalesPerson = sp2, SalesPersonId = 2, SplitPercentage = 100 }] };
        SetupData setup = new SetupData
        {
            Options = new Options(),
            RateTables = [std, high],
            SalesPersons = [sp1, sp2],
            Customers = [c1],
            SmartFieldsSelections = [],
            SmartRules = []
        };
        // Runs before OrderAndInitDetails so that a changed RangePrecision is used, and a null
        // callback keeps the default Options.
        options?.Invoke(setup.Options);
        setup.RateTables.ForEach(t => t.OrderAndInitDetails(setup.Options.RangePrecision));
        return setup;
    }

    /// <summary>
    /// The invoice always belongs to the first customer, C1. Each split's salesperson is looked up
    /// by ExternalId, and First throws if none matches.
    /// </summary>
    public static Invoice Invoice(SetupData setup, string no, decimal gross, decimal net, decimal cost, params (string salesPerson, decimal percentage)[] splits)
    {
        return new Invoice
        {
            Customer = setup.Customers[0],
            InvoiceNo = no,
            InvoiceDate = new DateTime(2026, 1, 15),
            SalesAmountWithTaxes = gross,
            SalesAmountWithoutTaxes = net,
            CostAmount = cost,
            SalesSplits = splits.Select(s =>
            {
                SalesPerson sp = setup.SalesPersons.First(p => p.ExternalId == s.salesPerson);
                return new InvoiceSalesSplit { SalesPerson = sp, SalesPersonId = sp.Id, SplitPercentage = s.percentage };
            }).ToList()
        };
    }

    /// <summary>
    /// Runs the engine that AppConfig names, created the way the program creates it.
    /// </summary>
    public static Calculation Calculate(SetupData setup, params Invoice[] invoices)
    {
        return Calculate(setup, new ErpData { Invoices = invoices.ToList() });
    }

    public static Calculation Calculate(SetupData setup, ErpData data)
    {
        AppConfig config = new AppConfig();
        ICalcEngine engine = (ICalcEngine)Activator.CreateInstance(config.CalcEngineAssembly, config.CalcEngineTypeName).Unwrap();
        return engine.Calculate(setup, data);
    }

    /// <summary>
    /// Points the configuration at a fresh stand-in database of this name and migrates it.
    /// </summary>
    public static void NewDatabase(string name)
    {
        new AppConfig { SqlServer = "localhost", SqlDatabase = name, SqlUser = "sa", SqlPassword = "" }.Save();
        // The database is a file named after it beside the test assembly. File.Delete does nothing
        // if the file is absent, and Migrate then creates it anew.
        string file = Path.Combine(Path.GetDirectoryName(typeof(TestData).Assembly.Location), name + ".sqlite");
        File.Delete(file);
        using CCContext context = new CCContext();
        context.Database.Migrate();
    }
}

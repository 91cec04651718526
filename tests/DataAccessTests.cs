/*
 * Tests CCContext against a fresh database that TestData.NewDatabase prepares: saving setup rows
 * and reading them back through GetSetupData, discarding pending changes with RollBack, the unique
 * ExternalId of customers, and Migrate on a database that already has tables but no migration
 * history.
 */
using DataAccess;
using Microsoft.EntityFrameworkCore;
using Model.Setup;
using Model.Smart;
using Xunit;

namespace Tests;

public class DataAccessTests
{
    [Fact]
    public void SetupIsSavedReadBackAndRolledBack()
    {
        // Each of the three contexts below works in the same database, so the second and third see
        // only what the earlier ones saved.
        TestData.NewDatabase("CoreTests");
        using (CCContext context = new CCContext())
        {
            // A second Migrate finds the migration applied and changes nothing.
            context.Database.Migrate();
            RateTable std = TestData.Table("Std", (1000, 5), (999999, 10));
            SalesPerson sp = new SalesPerson { ExternalId = "SP1", Name = "Ann", RateTable = std, PaymentMethod = PaymentMethodEnum.Bill };
            SmartField field = new SmartField { Code = "ARCUS.IDGRP", Description = "Customer Group", Table = "ARCUS", Field = "IDGRP" };
            context.Options.Add(new Options { RateTableRangeBase = RateTableRangeBaseEnum.ProfitPercentage, BillPrefix = "B" });
            context.Customers.Add(new Customer { ExternalId = "C1", Name = "Acme", SalesSplits = [new CustomerSalesSplit { SalesPerson = sp, SplitPercentage = 62.5m }] });
            context.SmartFieldLocations.Add(new SmartFieldLocation { Description = "Customer", Fields = [field] });
            context.SmartFieldSelections.Add(new SmartFieldSelection { SmartField = field });
            context.SmartRules.Add(new SmartRule
            {
                Code = "R1",
                Description = "West",
                Conditions = [new SmartCondition { Field = field, Comparison = SmartComparisonEnum.Equal, Value1 = "WEST" }],
                SplitOverrides = [new SmartOverrideSplit { SalesPerson = sp, SplitPercentage = 100 }],
                RateOverrides = [new SmartOverrideRate { SalesPerson = sp, RateTable = std }]
            });
            context.SaveChanges();
        }

        using (CCContext context = new CCContext())
        {
            SetupData setup = context.GetSetupData();
            Assert.Equal(RateTableRangeBaseEnum.ProfitPercentage, setup.Options.RateTableRangeBase);
            // Ranges follow on at the profit percentage precision of six decimals.
            Assert.Equal([0m, 1000.000001m], setup.RateTables.Single().Details.Select(d => d.From));
            Assert.Equal("Std", setup.SalesPersons.Single().RateTable.Description);
            Assert.Equal(62.5m, setup.Customers.Single().SalesSplits.Single().SplitPercentage);
            Assert.Equal("Customer Group", setup.SmartFieldsSelections.Single().SmartField.Description);
            SmartRule rule = setup.SmartRules.Single();
            Assert.Equal("WEST", rule.Conditions.Single().Value1);
            // GetSetupData links a rule's overrides to the same salesperson and rate table objects
            // that its lists hold, not to copies.
            Assert.Same(setup.SalesPersons[0], rule.SplitOverrides.Single().SalesPerson);
            Assert.Same(setup.RateTables[0], rule.RateOverrides.Single().RateTable);

            setup.SalesPersons[0].Name = "Changed";
            context.Customers.Remove(setup.Customers[0]);
            context.SalesPersons.Add(new SalesPerson { ExternalId = "SP9" });
            // RollBack discards the rename, the removal and the addition, so the following
            // SaveChanges writes nothing, as the third context confirms.
            context.RollBack();
            context.SaveChanges();
        }

        using (CCContext context = new CCContext())
        {
            Assert.Equal("Ann", context.SalesPersons.Single().Name);
            Assert.Single(context.Customers);
        }
    }

    [Fact]
    public void ExternalIdsAreUnique()
    {
        TestData.NewDatabase("CoreTests");
        using CCContext context = new CCContext();
        context.Customers.Add(new Customer { ExternalId = "C1" });
        context.Customers.Add(new Customer { ExternalId = "C1" });
        // Two customers with the same ExternalId are rejected only when saved.
        Assert.Throws<DbUpdateException>(() => context.SaveChanges());
    }

    [Fact]
    public void MigrateLeavesAnExistingDatabaseAlone()
    {
        TestData.NewDatabase("OldDatabase");
        using CCContext context = new CCContext();
        context.Database.EnsureDeleted();
        context.Database.ExecuteSqlRaw("CREATE TABLE Options (Id INTEGER PRIMARY KEY)");

        context.Database.Migrate();

        // OBJECT_ID with 'U' checks for a user table: after Migrate the history table exists, but
        // Customers was not created next to the hand-made Options table.
        Assert.Equal([1], context.Database.SqlQuery<int>($"SELECT COUNT(OBJECT_ID({"__EFMigrationsHistory"}, 'U'))"));
        Assert.Equal([0], context.Database.SqlQuery<int>($"SELECT COUNT(OBJECT_ID({"Customers"}, 'U'))"));
    }
}

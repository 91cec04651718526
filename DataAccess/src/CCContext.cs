/*
 * Maps the commission application's setup, calculation and smart-rule entities to SQL Server
 * through Entity Framework Core, and reads them back already ordered, with their child collections
 * eagerly loaded. Each kind of setup data has two readers. The List readers return a snapshot,
 * while the BindingList readers load rows into the change tracker and return the context's live
 * local view, so grid edits are saved by a later SaveChanges on the same context. Rate tables get
 * their details ordered and initialised with the range precision read from the options row.
 * GetSetupData gathers the options and the List readers into one object.
 */
using Helpers;
using Microsoft.EntityFrameworkCore;
using Model;
using Model.Report;
using Model.Setup;
using Model.Smart;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DataAccess
{
    public class CCContext : DbContext
    {
        public CCContext() : base()
        {
        }

        public DbSet<Options> Options { get; set; }
        public DbSet<RateTable> RateTables { get; set; }
        public DbSet<SalesPerson> SalesPersons { get; set; }
        public DbSet<Customer> Customers { get; set; }
        public DbSet<Calculation> Calculations { get; set; }
        public DbSet<CalculationDetail> CalculationDetails { get; set; }
        public DbSet<CalculationTotal> CalculationTotals { get; set; }
        public DbSet<SmartFieldLocation> SmartFieldLocations { get; set; }
        public DbSet<SmartField> SmartFields { get; set; }
        public DbSet<SmartFieldSelection> SmartFieldSelections { get; set; }
        public DbSet<SmartRule> SmartRules { get; set; }
        public DbSet<SmartCondition> SmartConditions { get; set; }
        public DbSet<SmartOverrideRate> SmartOverrideRates { get; set; }
        public DbSet<SmartOverrideSplit> SmartOverrideSplits { get; set; }

        /// <summary>
        /// Loads the application config every time a context instance is configured, so a changed
        /// connection string or name takes effect for new contexts only.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            AppConfig appConfig = AppConfig.LoadAppConfig();
            optionsBuilder.UseSqlServer(appConfig.SqlConnectionStringOrName);
        }

        /// <summary>
        /// Decimal columns are 18 digits in total, with 3 decimals for invoice amounts and the rate
        /// table amount, and 6 for rates, percentages, brackets and computed commissions. Changing
        /// a precision changes the mapped column type. RateTableDetail and CustomerSalesSplit have
        /// no DbSet here but are still configured, because they are reached through the Details and
        /// SalesSplits navigations.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder builder)
        {
            builder.Entity<RateTableDetail>().Property(p => p.Amount).HasPrecision(18, 3);
            builder.Entity<RateTableDetail>().Property(p => p.Rate).HasPrecision(18, 6);
            builder.Entity<RateTableDetail>().Property(p => p.UpTo).HasPrecision(18, 6);
            builder.Entity<CustomerSalesSplit>().Property(p => p.SplitPercentage).HasPrecision(18, 6);
            builder.Entity<Calculation>().Property(p => p.TotalDue).HasPrecision(18, 6);
            builder.Entity<CalculationDetail>().Property(p => p.InvoiceAmount).HasPrecision(18, 3);
            builder.Entity<CalculationDetail>().Property(p => p.InvoiceAmountNoTaxes).HasPrecision(18, 3);
            builder.Entity<CalculationDetail>().Property(p => p.InvoiceCostAmount).HasPrecision(18, 3);
            builder.Entity<CalculationDetail>().Property(p => p.InvoiceCommissionBase).HasPrecision(18, 3);
            builder.Entity<CalculationDetail>().Property(p => p.SalesSplitPercentage).HasPrecision(18, 6);
            builder.Entity<CalculationDetail>().Property(p => p.SalesSplitSalesAmount).HasPrecision(18, 6);
            builder.Entity<CalculationDetail>().Property(p => p.SalesSplitCostAmount).HasPrecision(18, 6);
            builder.Entity<CalculationDetail>().Property(p => p.SalesSplitCommissionBase).HasPrecision(18, 6);
            builder.Entity<CalculationDetail>().Property(p => p.SalesPersonRateTableRangeSelector).HasPrecision(18, 6);
            builder.Entity<CalculationDetail>().Property(p => p.DateSplitAmount).HasPrecision(18, 6);
            builder.Entity<CalculationDetail>().Property(p => p.DateSplitPercentage).HasPrecision(18, 6);
            builder.Entity<CalculationDetail>().Property(p => p.DateSplitCommissionBase).HasPrecision(18, 6);
            builder.Entity<CalculationDetail>().Property(p => p.CommissionBracketFrom).HasPrecision(18, 6);
            builder.Entity<CalculationDetail>().Property(p => p.CommissionBracketUpTo).HasPrecision(18, 6);
            builder.Entity<CalculationDetail>().Property(p => p.CommissionBaseInBracket).HasPrecision(18, 6);
            builder.Entity<CalculationDetail>().Property(p => p.CommissionBaseInBracketForDateSplit).HasPrecision(18, 6);
            builder.Entity<CalculationDetail>().Property(p => p.CommissionRate).HasPrecision(18, 6);
            builder.Entity<CalculationDetail>().Property(p => p.CommissionAmountVariable).HasPrecision(18, 6);
            builder.Entity<CalculationDetail>().Property(p => p.CommissionAmountFixed).HasPrecision(18, 6);
            builder.Entity<CalculationDetail>().Property(p => p.CommissionAmountDue).HasPrecision(18, 6);
            builder.Entity<CalculationTotal>().Property(p => p.SalesSplitCommissionBase).HasPrecision(18, 6);
            builder.Entity<CalculationTotal>().Property(p => p.CommissionBracketFrom).HasPrecision(18, 6);
            builder.Entity<CalculationTotal>().Property(p => p.CommissionBracketUpTo).HasPrecision(18, 6);
            builder.Entity<CalculationTotal>().Property(p => p.CommissionBaseInBracket).HasPrecision(18, 6);
            builder.Entity<CalculationTotal>().Property(p => p.CommissionRate).HasPrecision(18, 6);
            builder.Entity<CalculationTotal>().Property(p => p.CommissionAmountVariable).HasPrecision(18, 6);
            builder.Entity<CalculationTotal>().Property(p => p.CommissionAmountFixed).HasPrecision(18, 6);
            builder.Entity<CalculationTotal>().Property(p => p.CommissionAmountDue).HasPrecision(18, 6);
            builder.Entity<SmartOverrideSplit>().Property(p => p.SplitPercentage).HasPrecision(18, 6);
        }

        /// <summary>
        /// Uses 6 decimals when the Options table has no row. Each call sends its own query.
        /// </summary>
        private int GetRateTableRangePrecision()
        {
            return Options.FirstOrDefault()?.RangePrecision ?? 6;
        }

        /// <summary>
        /// Returns a detached-from-UI snapshot ordered by description. Details are eagerly loaded
        /// so that OrderAndInitDetails can work on them without further queries.
        /// </summary>
        public List<RateTable> GetRateTables()
        {
            List<RateTable> rateTables = RateTables
                .OrderBy(t => t.Description)
                .Include(t => t.Details)
                .ToList();

            // Reads the precision once per rate table because it is passed inside the lambda.
            rateTables.ForEach(t => t.OrderAndInitDetails(GetRateTableRangePrecision()));

            return rateTables;
        }
        /// <summary>
        /// Load fills the change tracker instead of returning results. The binding list is then the
        /// tracker's local view, which holds every tracked RateTable and not only this query's
        /// rows. Rows added or removed through it are inserted or deleted on the next SaveChanges.
        /// </summary>
        public BindingList<RateTable> GetRateTablesBindingList()
        {
            RateTables
                .OrderBy(t => t.Description)
                .Include(t => t.Details)
                .Load();

            BindingList<RateTable> rateTables = RateTables.Local.ToBindingList();

            foreach (RateTable rt in rateTables)
            {
                rt.OrderAndInitDetails(GetRateTableRangePrecision());
            }

            return rateTables;
        }

        public List<SalesPerson> GetSalesPersons()
        {
            return
                SalesPersons
                 .OrderBy(sp => sp.Name)
                 .Include(sp => sp.RateTable)
                 .ToList();
        }
        /// <summary>
        /// Same tracked-local-view pattern as GetRateTablesBindingList. Each person's rate table is
        /// loaded with it.
        /// </summary>
        public BindingList<SalesPerson> GetSalesPersonsBindingList()
        {
            SalesPersons
                 .OrderBy(sp => sp.Name)
                 .Include(sp => sp.RateTable)
                 .Load();

            return SalesPersons.Local.ToBindingList();
        }

        public List<Customer> GetCustomers()
        {
            return
                Customers
                 .OrderBy(c => c.Name)
                 .Include(c => c.SalesSplits)
                 .ToList();
        }
        /// <summary>
        /// Same tracked-local-view pattern, with each customer's sales splits loaded.
        /// </summary>
        public BindingList<Customer> GetCustomersBindingList()
        {
            Customers
                 .OrderBy(c => c.Name)
                 .Include(c => c.SalesSplits)
                 .Load();

            return Customers.Local.ToBindingList();
        }

        public List<SmartField> GetSmartFields()
        {
            return SmartFields.Include(f => f.Location).ToList();
        }

        /// <summary>
        /// Ordered by Id so selections come back in creation order of their keys, each with its
        /// smart field.
        /// </summary>
        public List<SmartFieldSelection> GetSmartFieldSelections()
        {
            return SmartFieldSelections.OrderBy(s => s.Id)
               .Include(s => s.SmartField)
               .ToList();
        }

        /// <summary>
        /// Rules are ordered by EvaluationOrder, with Code breaking ties, so two rules with the
        /// same order always come back in a fixed sequence. All three child collections are loaded
        /// so callers can evaluate rules without the context.
        /// </summary>
        public List<SmartRule> GetSmartRules()
        {
            return SmartRules.OrderBy(r => r.EvaluationOrder)
                .ThenBy(r => r.Code)
                .Include(r => r.Conditions)
                .Include(r => r.SplitOverrides)
                .Include(r => r.RateOverrides)
                .ToList();
        }
        /// <summary>
        /// Tracked-local-view variant of GetSmartRules, with the same ordering and includes for the
        /// initial load.
        /// </summary>
        public BindingList<SmartRule> GetSmartRulesBindingList()
        {
            SmartRules.OrderBy(r => r.EvaluationOrder)
                .ThenBy(r => r.Code)
                .Include(r => r.Conditions)
                .Include(r => r.SplitOverrides)
                .Include(r => r.RateOverrides)
                .Load();

            return SmartRules.Local.ToBindingList();
        }

        /// <summary>
        /// Options.First() throws when the Options table is empty, unlike
        /// GetRateTableRangePrecision, which falls back to 6. Each reader runs its own query in the
        /// order listed.
        /// </summary>
        public SetupData GetSetupData()
        {
            SetupData setupData = new SetupData()
            { 
                Options = Options.First(),
                SalesPersons = GetSalesPersons(),
                Customers = GetCustomers(),
                RateTables = GetRateTables(),
                SmartFieldsSelections = GetSmartFieldSelections(),
                SmartRules = GetSmartRules()
            };

            return setupData;
        }

        /// <summary>
        /// Deletes conditions and rate or split overrides whose SmartRuleId is null, meaning they
        /// belong to no rule.
        /// </summary>
        public void HandleSmartRuleOrphans()
        {
            SmartConditions.RemoveRange(SmartConditions.Where(s => s.SmartRuleId == null));
            SmartOverrideRates.RemoveRange(SmartOverrideRates.Where(s => s.SmartRuleId == null));
            SmartOverrideSplits.RemoveRange(SmartOverrideSplits.Where(s => s.SmartRuleId == null));

            // SaveChanges commits every pending change tracked by this context, not only these
            // deletions.
            SaveChanges();
        }
    }
}

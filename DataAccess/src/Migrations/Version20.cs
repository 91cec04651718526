namespace DataAccess.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Builders;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed class Version20 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Version20));
        
        string IMigrationMetadata.Id
        {
            get { return "202308292009021_Version20"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            CreateTable(
                "dbo.CalculationDetails",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        CalculationId = c.Int(nullable: false),
                        ProductCode = c.String(maxLength: 60),
                        Description = c.String(maxLength: 60),
                        ProductGroup = c.String(maxLength: 60),
                        Date = c.DateTime(nullable: false),
                        DepartmentCode = c.String(maxLength: 60),
                        InventoryAccount = c.String(maxLength: 60),
                        CostOfSalesAccount = c.String(maxLength: 60),
                        RevenueAccount = c.String(maxLength: 60),
                        Uom = c.String(maxLength: 60),
                        UnitPrice = c.Decimal(nullable: false, precision: 18, scale: 3),
                        SpecPrice = c.Decimal(nullable: false, precision: 18, scale: 3),
                        UnitPriceCalcBy = c.Decimal(nullable: false, precision: 18, scale: 3),
                        Quantity = c.Decimal(nullable: false, precision: 18, scale: 3),
                        SalesPersonVendorId = c.String(maxLength: 60),
                        SalesPersonLiabilityAccount = c.String(maxLength: 60),
                        SalesPersonPaymentMethod = c.String(maxLength: 60),
                        RevenueRate = c.Decimal(nullable: false, precision: 18, scale: 6),
                        RevenueEarned = c.Decimal(nullable: false, precision: 18, scale: 6),
                        SalesBonusBaseline = c.Decimal(nullable: false, precision: 18, scale: 6),
                        DiscountPercentage = c.Decimal(nullable: false, precision: 18, scale: 6),
                        DiscountAmount = c.Decimal(nullable: false, precision: 18, scale: 6),
                        FactoryEarningCode = c.String(maxLength: 60),
                        FactoryEarningType = c.Int(nullable: false),
                        InvoiceDate = c.DateTime(),
                        FactoryEarningUom = c.String(maxLength: 60),
                        FixedAmount = c.Decimal(precision: 18, scale: 6),
                        EarningRate = c.Decimal(precision: 18, scale: 6),
                        Amount = c.Decimal(nullable: false, precision: 18, scale: 6),
                        LineType = c.Int(nullable: false),
                        EarningAmount = c.Decimal(precision: 18, scale: 6),
                        GrossAmount = c.Decimal(precision: 18, scale: 6),
                        NetAmount = c.Decimal(precision: 18, scale: 6),
                        CostAmount = c.Decimal(precision: 18, scale: 6),
                        MarginAmount = c.Decimal(precision: 18, scale: 6),
                        BonusAmount = c.Decimal(precision: 18, scale: 6),
                        AdjustmentAmount = c.Decimal(precision: 18, scale: 6),
                        TotalAmount = c.Decimal(precision: 18, scale: 6),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Calculations", t => t.CalculationId, cascadeDelete: true)
                .Index(t => t.CalculationId);
            
            CreateTable(
                "dbo.Calculations",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Company = c.String(maxLength: 250),
                        Date = c.DateTime(nullable: false),
                        DateStamp = c.DateTime(nullable: false),
                        Served = c.Boolean(nullable: false),
                        ServedFrom = c.String(maxLength: 60),
                        ServedTo = c.String(maxLength: 60),
                        VoidReason = c.Int(nullable: false),
                        Expenses = c.Decimal(nullable: false, precision: 18, scale: 6),
                        Meat = c.String(nullable: false, maxLength: 255),
                        CalculatedAt = c.DateTime(nullable: false),
                        Year = c.Int(nullable: false),
                        Month = c.Int(nullable: false),
                        DocumentNumber = c.Int(nullable: false),
                        RecordNumber = c.Int(nullable: false),
                        DocumentIndex = c.Int(nullable: false),
                        RecordIndex = c.Int(nullable: false),
                        Batch = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.CalculationTotals",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        CalculationId = c.Int(nullable: false),
                        Uom = c.String(maxLength: 60),
                        ProductGroup = c.String(maxLength: 60),
                        Quantity = c.Decimal(nullable: false, precision: 18, scale: 6),
                        EarnedRevenue = c.String(maxLength: 60),
                        RevenueRate = c.Decimal(precision: 18, scale: 6),
                        PaymentMethod = c.Int(nullable: false),
                        RevenueEarned = c.Decimal(precision: 18, scale: 6),
                        SalesBonusBaseline = c.Decimal(precision: 18, scale: 6),
                        DiscountAmount = c.Decimal(precision: 18, scale: 6),
                        Amount = c.Decimal(nullable: false, precision: 18, scale: 6),
                        FactoryEarningRate = c.Decimal(nullable: false, precision: 18, scale: 6),
                        EarningAmount = c.Decimal(nullable: false, precision: 18, scale: 6),
                        FactoryEarningType = c.Int(nullable: false),
                        FactoryEarningCode = c.String(),
                        LineCount = c.Int(nullable: false),
                        Note = c.String(maxLength: 255),
                        CreatedAt = c.DateTime(),
                        FactoryEarningUom = c.String(maxLength: 60),
                        UpdatedAt = c.DateTime(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Calculations", t => t.CalculationId, cascadeDelete: true)
                .Index(t => t.CalculationId);
            
            AddColumn("dbo.SalesPersons", "PaymentMethod", c => c.Int(nullable: false));
            AddColumn("dbo.SalesPersons", "VendorId", c => c.String(maxLength: 60));
            AddColumn("dbo.SalesPersons", "EmployeeId", c => c.String(maxLength: 60));
            AddColumn("dbo.SalesPersons", "LiabilityAccount", c => c.String(maxLength: 60));
            AddColumn("dbo.SalesPersons", "EarningCode", c => c.String(maxLength: 60));
            AddColumn("dbo.Options", "DefaultPaymentMethod", c => c.Int(nullable: false));
            AddColumn("dbo.Options", "DefaultLiabilityAccount", c => c.String());
            AddColumn("dbo.Options", "DefaultEarningCode", c => c.String());
            AddColumn("dbo.Options", "BillPrefix", c => c.String(maxLength: 12));
            AddColumn("dbo.Options", "BillNextNumber", c => c.Int(nullable: false));
            AddColumn("dbo.Options", "BillNumericLength", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.CalculationTotals", "CalculationId", "dbo.Calculations");
            DropForeignKey("dbo.CalculationDetails", "CalculationId", "dbo.Calculations");
            DropIndex("dbo.CalculationTotals", new[] { "CalculationId" });
            DropIndex("dbo.CalculationDetails", new[] { "CalculationId" });
            DropColumn("dbo.Options", "BillNumericLength");
            DropColumn("dbo.Options", "BillNextNumber");
            DropColumn("dbo.Options", "BillPrefix");
            DropColumn("dbo.Options", "DefaultEarningCode");
            DropColumn("dbo.Options", "DefaultLiabilityAccount");
            DropColumn("dbo.Options", "DefaultPaymentMethod");
            DropColumn("dbo.SalesPersons", "EarningCode");
            DropColumn("dbo.SalesPersons", "LiabilityAccount");
            DropColumn("dbo.SalesPersons", "EmployeeId");
            DropColumn("dbo.SalesPersons", "VendorId");
            DropColumn("dbo.SalesPersons", "PaymentMethod");
            DropTable("dbo.CalculationTotals");
            DropTable("dbo.Calculations");
            DropTable("dbo.CalculationDetails");
        }
    }
}

using System.Windows.Forms;
using Commission_Calculator.License;
using Commission_Calculator.Setup;
using DataAccess;
using Helpers;
using Main;
using Microsoft.EntityFrameworkCore;
using Model.Setup;
using Xunit;

namespace Tests;

/// <summary>
/// The program's windows, driven as a user does, on the stand-in database AppTests and the tests' company.
/// </summary>
public class ProgramTests : IDisposable
{
    private static readonly string LicenseFile = Path.Combine(Path.GetDirectoryName(typeof(ProgramTests).Assembly.Location), "License.xml");

    public ProgramTests()
    {
        Ui.Configure();
        Ui.Messages.Clear();
        Ui.Answer = DialogResult.OK;
    }

    public void Dispose()
    {
        Ui.Run(() => Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Close()));
    }

    private static MainForm Start(bool newLicense = true)
    {
        if (newLicense)
            File.Delete(LicenseFile);
        return Ui.Run(() =>
        {
            MainForm form = new MainForm();
            form.Show();
            return form;
        });
    }

    /// <summary>
    /// Double-clicks the group's icon, then the screen's icon, in the main window.
    /// </summary>
    internal static T Open<T>(MainForm main, string group, string item) where T : Form, new()
    {
        Ui.Run(() =>
        {
            ListView icons = Ui.Field<ListView>(main, "lvwMain");
            foreach (string name in new[] { group, item })
            {
                icons.SelectedItems.Clear();
                icons.Items[name].Selected = true;
                Ui.Call(main, "lvwMain_DoubleClick", icons, EventArgs.Empty);
            }
        });
        return Ui.Run(() => Application.OpenForms.OfType<T>().Single());
    }

    private static CCContext Database() => new CCContext();

    [Fact]
    public void StartsWithAnEvaluationLicense()
    {
        MainForm main = Start();

        Assert.Contains("Your license will expire in 30 days. Please contact your business partner for a new license.", Ui.Messages);
        Assert.True(File.Exists(LicenseFile));
        Assert.Equal(("Evaluation", DateTime.Today.AddDays(30).ToShortDateString(), "Professional Edition, 10 Sales Persons"),
            Ui.Run(() => (Ui.Field<ToolStripStatusLabel>(main, "toolStripLicensedTo").Text, Ui.Field<ToolStripStatusLabel>(main, "toolStripExpirationDate").Text, Ui.Field<ToolStripStatusLabel>(main, "toolStripLicenseOther").Text)));
        Assert.Equal(["Setup", "Smart Rules", "Commissions"], Ui.Run(() => Ui.Field<DevExpress.XtraBars.Navigation.AccordionControl>(main, "accordionMain").Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToList()));
        Assert.Equal(["Setup", "Smart Rules", "Commissions"], Ui.Run(() => Ui.Field<ListView>(main, "lvwMain").Items.Cast<ListViewItem>().Select(i => i.Text).ToList()));
    }

    [Fact]
    public void AnExpiredLicenseBlocksTheScreens()
    {
        LicenseHelper.CreateEvaluationLicense();
        LicenseHelper.License.SetComponentValue("ExpirationDate", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
        LicenseHelper.SaveLicense();

        MainForm main = Start(newLicense: false);
        Ui.Messages.Clear();
        Ui.Run(() =>
        {
            ListView icons = Ui.Field<ListView>(main, "lvwMain");
            icons.Items["Setup"].Selected = true;
            Ui.Call(main, "lvwMain_DoubleClick", icons, EventArgs.Empty);
        });

        Assert.Equal(ZENVIVO.Licensing.LicenseStatusEnum.Expired, LicenseHelper.License.Status);
        Assert.Equal(["The license is either invalid or expired. Please enter a valid license in the Settings menu."], Ui.Messages);
        Assert.Equal(["Setup", "Smart Rules", "Commissions"], Ui.Run(() => Ui.Field<ListView>(main, "lvwMain").Items.Cast<ListViewItem>().Select(i => i.Text).ToList()));
        Assert.Equal("Unknown", Ui.Run(() => Ui.Field<ToolStripStatusLabel>(main, "toolStripLicensedTo").Text));
    }

    [Fact]
    public void AnActivationCodeIsRefused()
    {
        Start();
        LicenseForm form = Ui.Run(() =>
        {
            LicenseForm license = new LicenseForm { License = LicenseHelper.License.Clone() };
            license.Show();
            license.txtActivationCode.Text = "QUJDLTEyMy1YWVo=";
            license.cmdOK.PerformClick();
            return license;
        });

        Assert.Contains("The activation code is invalid. Please contact your business partner for a new license.", Ui.Messages);
        Assert.Equal((DialogResult.None, true, 30), Ui.Run(() => (form.DialogResult, form.Visible, LicenseHelper.EvaluationDaysLeft)));
    }

    [Fact]
    public void SettingsAreSavedAndBecomeCurrent()
    {
        Start();
        Ui.Run(() =>
        {
            SettingsForm settings = new SettingsForm { Config = AppConfig.Config.Clone() };
            settings.Show();
            Assert.Equal("AppTests", settings.txtSqlDatabase.Text);
            settings.txtSqlServer.Text = "sql01";
            settings.chkSqlTrustServerCertificate.Checked = true;
            settings.txtAccpacVersion.Text = "68A";
            settings.cmdOK.PerformClick();
        });

        AppConfig saved = AppConfig.LoadAppConfig();
        Assert.Equal(("sql01", true, "68A", "AppTests", "ADMIN"), (saved.SqlServer, saved.SqlTrustServerCertificate, saved.AccpacVersion, saved.SqlDatabase, saved.AccpacPassword));
        Assert.Equal("sql01", AppConfig.Config.SqlServer);
    }

    [Fact]
    public void OptionsAreSaved()
    {
        MainForm main = Start();
        OptionsForm options = Open<OptionsForm>(main, "Setup", "Options");
        Ui.Run(() =>
        {
            options.cboCommissionPaidOn.SelectedValue = CommissionPaidOnEnum.InvoiceDueDate;
            options.cboRateTableRangeType.SelectedValue = RateTableRangeTypeEnum.Cumulative;
            options.txtBillPrefix.Text = "CB";
            options.numBillNextNumber.Value = 41;
            options.cmdOK.PerformClick();
        });

        using CCContext database = Database();
        Options saved = database.Options.Single();
        Assert.Equal((CommissionPaidOnEnum.InvoiceDueDate, RateTableRangeTypeEnum.Cumulative, "CB", 41), (saved.CommissionPaidOn, saved.RateTableRangeType, saved.BillPrefix, saved.BillNextNumber));
    }

    [Fact]
    public void SynchronizeAddsAndUpdatesCustomersAndSalesPersons()
    {
        MainForm main = Start();
        Ui.Run(() =>
        {
            CCContext context = Factory.GetDbContext();
            Customer known = context.Customers.FirstOrDefault(c => c.ExternalId == "C2");
            if (known == null)
                context.Customers.Add(known = new Customer { ExternalId = "C2" });
            (known.Name, known.GroupID) = ("Old name", "OLD");
            context.SaveChanges();
        });
        SynchronizeForm form = Open<SynchronizeForm>(main, "Setup", "Synchronize");

        Ui.Wait(() => form.SynchronizeAsync());

        using CCContext database = Database();
        Assert.Equal([("C1", "Acme", "WHL"), ("C2", "Bolt", "RTL")], database.Customers.OrderBy(c => c.ExternalId).Select(c => new { c.ExternalId, c.Name, c.GroupID }).AsEnumerable().Select(c => (c.ExternalId, c.Name, c.GroupID)));
        Assert.Equal(["SP1", "SP2"], database.SalesPersons.OrderBy(s => s.ExternalId).Select(s => s.ExternalId));
        Assert.Contains("2 customers and 2 sales persons read;", Ui.Run(() => form.txtLog.Text));
    }

    /// <summary>
    /// Options, the synchronized customers and sales persons and the rate table Std, where they are not there yet.
    /// </summary>
    private static void Seed()
    {
        Ui.Run(() =>
        {
            CCContext context = Factory.GetDbContext();
            if (!context.Options.Any())
                context.Options.Add(new Options { DefaultPaymentMethod = PaymentMethodEnum.Bill, DefaultLiabilityAccount = "2100", BillPrefix = "CB" });
            RateTable std = context.RateTables.FirstOrDefault(t => t.Description == "Std") ?? context.RateTables.Add(TestData.Table("Std", (1000, 5), (999999, 10))).Entity;
            foreach ((string id, string name, string vendor) in new[] { ("SP1", "Ann", "V1"), ("SP2", "Bob", "V2") })
                if (!context.SalesPersons.Any(s => s.ExternalId == id))
                    context.SalesPersons.Add(new SalesPerson { ExternalId = id, Name = name, VendorId = vendor, RateTable = std });
            foreach ((string id, string name) in new[] { ("C1", "Acme"), ("C2", "Bolt") })
                if (!context.Customers.Any(c => c.ExternalId == id))
                    context.Customers.Add(new Customer { ExternalId = id, Name = name });
            context.SaveChanges();
        });
    }

    /// <summary>
    /// Types the text into a grid cell and leaves the cell, as a user does.
    /// </summary>
    private static void Type(DataGridView grid, int row, string column, string text)
    {
        grid.Focus();
        grid.CurrentCell = grid.Rows[row].Cells[column];
        grid.BeginEdit(true);
        grid.EditingControl.Text = text;
        grid.NotifyCurrentCellDirty(true);
        grid.EndEdit();
    }

    private static DataGridView Grid(DevExpress.XtraGrid.GridControl grid) => grid.Controls.OfType<DataGridView>().Single();

    /// <summary>
    /// Clicks the grid's navigator button.
    /// </summary>
    private static void Navigate(DevExpress.XtraGrid.GridControl grid, string button) => grid.Controls.OfType<ToolStrip>().Single().Items[button].PerformClick();

    [Fact]
    public void RateTablesAreEditedWithRangesInOrder()
    {
        Seed();
        MainForm main = Start();
        RateTablesFormNew form = Open<RateTablesFormNew>(main, "Setup", "RateTables");
        string error = Ui.Run(() =>
        {
            DevExpress.XtraGrid.GridControl tablesGrid = Ui.Field<DevExpress.XtraGrid.GridControl>(form, "dxgRateTables"), detailsGrid = Ui.Field<DevExpress.XtraGrid.GridControl>(form, "dxgRateTableDetails");
            DataGridView tables = Grid(tablesGrid), details = Grid(detailsGrid);
            Navigate(tablesGrid, "Append");
            Type(tables, tables.CurrentCell.RowIndex, "colRateTableName", "Gold");
            Navigate(detailsGrid, "Append");
            Type(details, 0, "colRangeTo", "2000");
            Type(details, 0, "colPercentage", "4");
            Navigate(detailsGrid, "Append");
            Assert.Equal("colRangeTo", details.CurrentCell.OwningColumn.Name);
            Assert.Equal(2000.01m, ((RateTableDetail)details.Rows[1].DataBoundItem).From);
            Type(details, 1, "colRangeTo", "999999");
            Type(details, 1, "colPercentage", "8");
            Type(details, 1, "colRangeTo", "1500");
            string text = details.Rows[1].Cells["colRangeTo"].ErrorText;
            details.CancelEdit();
            Ui.Field<DevExpress.XtraEditors.SimpleButton>(form, "cmdOK").PerformClick();
            return text;
        });

        Assert.Equal("Values in the ranges must be arranged in ascending order.", error);
        using CCContext database = Database();
        Assert.Equal([(2000m, 4m), (999999m, 8m)], database.RateTables.Include(t => t.Details).Single(t => t.Description == "Gold").Details.OrderBy(d => d.UpTo).Select(d => (d.UpTo, d.Rate)));
    }
}

/*
 * Drives the program's main window and its screens the way a user would, by setting control
 * values, clicking buttons and invoking private handlers found by name. It then checks the outcome
 * on screen, in Ui.Messages and in the database, which is read back through a fresh CCContext.
 * Most Facts begin with Start, which by default deletes License.xml beside the assembly so the
 * program begins on a new evaluation license. They reach screens through Open, which clicks the
 * accordion group and double-clicks the icon. Seed rewrites a shared baseline of options, the Std
 * rate table, two sales persons and two customers over whatever earlier Facts left, while
 * OnNewDatabase points AppConfig.Config at a freshly numbered database for steps that need one of
 * their own. The constructor resets Ui.Messages and Ui.Answer, and Dispose closes every open form
 * so that Open's Single lookup meets one instance of each screen.
 */
using System.Windows.Forms;
using Commission_Calculator.Calculations;
using Commission_Calculator.License;
using Commission_Calculator.Setup;
using Commission_Calculator.Smart;
using DataAccess;
using Helpers;
using Main;
using Microsoft.EntityFrameworkCore;
using Model.Report;
using Model.Setup;
using Model.Smart;
using Xunit;

namespace Tests;

/// <summary>
/// The program's windows, driven as a user does, on the stand-in database AppTests and the tests' company.
/// </summary>
public class ProgramTests : IDisposable
{
    /// <summary>
    /// License.xml beside the test assembly; Start deletes it unless told otherwise,
    /// AnExpiredLicenseBlocksTheScreens writes it through LicenseHelper.SaveLicense, and the
    /// Configuration.xml removed in one Fact is looked for in this same directory.
    /// </summary>
    private static readonly string LicenseFile = Path.Combine(Path.GetDirectoryName(typeof(ProgramTests).Assembly.Location), "License.xml");

    /// <summary>
    /// xUnit builds a new instance for each Fact, so this runs before every one; clearing
    /// Ui.Messages here lets a Fact assert the exact list of messages it caused.
    /// </summary>
    public ProgramTests()
    {
        Ui.Configure();
        Ui.Messages.Clear();
        Ui.Answer = DialogResult.OK;
    }

    /// <summary>
    /// Runs after each Fact; ToList copies Application.OpenForms first because closing a form takes
    /// it out of that collection, which would otherwise change under the enumeration.
    /// </summary>
    public void Dispose()
    {
        Ui.Run(() => Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Close()));
    }

    /// <summary>
    /// With newLicense true the license file is removed first (File.Delete does nothing when it is
    /// absent), so the new MainForm starts as on a first run; pass false to keep a file the Fact
    /// has just written.
    /// </summary>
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
    /// Clicks the group in the accordion, then double-clicks the screen's icon.
    /// </summary>
    internal static T Open<T>(MainForm main, string group, string item) where T : Form, new()
    {
        Ui.Run(() =>
        {
            // The groups are the children of the accordion's first node, matched by their shown
            // text, e.g. "Smart Rules"; Single throws when the group is missing or shown twice.
            TreeNode node = Ui.Field<DevExpress.XtraBars.Navigation.AccordionControl>(main, "accordionMain").Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == group);
            // A left single click at 0,0 on the group node, passed to its TreeView's
            // OnNodeMouseClick, before the icon is double-clicked.
            Ui.Call(node.TreeView, "OnNodeMouseClick", new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0));
            DoubleClick(main, item);
        });
        // Exactly one open form of type T must exist afterwards; Single throws when the
        // double-click opened nothing or a copy from earlier is still open, which is why Dispose
        // closes forms between Facts.
        return Ui.Run(() => Application.OpenForms.OfType<T>().Single());
    }

    /// <summary>
    /// Double-clicks the icon of the main window.
    /// </summary>
    private static void DoubleClick(MainForm main, string item)
    {
        ListView icons = Ui.Field<ListView>(main, "lvwMain");
        // Clearing first makes the named icon the only selected one when lvwMain_DoubleClick runs,
        // whatever was selected before.
        icons.SelectedItems.Clear();
        // Items[item] looks an icon up by its key, not its text: "SmartRules" finds the icon shown
        // as "Smart Rules".
        icons.Items[item].Selected = true;
        Ui.Call(main, "lvwMain_DoubleClick", icons, EventArgs.Empty);
    }

    /// <summary>
    /// A new context each call, separate from the instance Factory.GetDbContext hands the program,
    /// so the checks read what was saved; callers dispose it with using.
    /// </summary>
    private static CCContext Database() => new CCContext();

    [Fact]
    public void StartsWithAnEvaluationLicense()
    {
        MainForm main = Start();

        // With no license file, startup must announce a 30-day evaluation and write the file back.
        Assert.Contains("Your license will expire in 30 days. Please contact your business partner for a new license.", Ui.Messages);
        Assert.True(File.Exists(LicenseFile));
        // The three status-bar labels are read in one Ui.Run and compared as a tuple, so a single
        // failure shows all three values.
        Assert.Equal(("Evaluation", DateTime.Today.AddDays(30).ToShortDateString(), "Professional Edition, 10 Sales Persons"),
            Ui.Run(() => (Ui.Field<ToolStripStatusLabel>(main, "toolStripLicensedTo").Text, Ui.Field<ToolStripStatusLabel>(main, "toolStripExpirationDate").Text, Ui.Field<ToolStripStatusLabel>(main, "toolStripLicenseOther").Text)));
        // The accordion groups and the list icons must show the same three entries in the same
        // order.
        Assert.Equal(["Setup", "Smart Rules", "Commissions"], Ui.Run(() => Ui.Field<DevExpress.XtraBars.Navigation.AccordionControl>(main, "accordionMain").Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToList()));
        Assert.Equal(["Setup", "Smart Rules", "Commissions"], Ui.Run(() => Ui.Field<ListView>(main, "lvwMain").Items.Cast<ListViewItem>().Select(i => i.Text).ToList()));
    }

    [Fact]
    public void AnExpiredLicenseBlocksTheScreens()
    {
        // An evaluation license is built, its expiry set to yesterday in the yyyy-MM-dd form the
        // file uses, then sealed after that change and saved;
        // AnEditedOrDamagedLicenseFileIsInvalid shows a file changed without sealing reads as
        // Invalid, not Expired.
        LicenseHelper.CreateEvaluationLicense();
        LicenseHelper.License.SetComponentValue("ExpirationDate", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
        LicenseHelper.License.Seal();
        LicenseHelper.SaveLicense();

        MainForm main = Start(newLicense: false);
        // Messages from startup are dropped, so the assertion below sees only what the Setup
        // double-click caused, which must be exactly one message.
        Ui.Messages.Clear();
        Ui.Run(() => DoubleClick(main, "Setup"));

        Assert.Equal(ZENVIVO.Licensing.LicenseStatusEnum.Expired, LicenseHelper.License.Status);
        Assert.Equal(["The license is either invalid or expired. Please enter a valid license in the Settings menu."], Ui.Messages);
        Assert.Equal(["Setup", "Smart Rules", "Commissions"], Ui.Run(() => Ui.Field<ListView>(main, "lvwMain").Items.Cast<ListViewItem>().Select(i => i.Text).ToList()));
        // Besides blocking the screen, the expired license shows Unknown as the licensee while the
        // icons stay listed.
        Assert.Equal("Unknown", Ui.Run(() => Ui.Field<ToolStripStatusLabel>(main, "toolStripLicensedTo").Text));
    }

    [Fact]
    public void AnEditedOrDamagedLicenseFileIsInvalid()
    {
        Start();
        string saved = File.ReadAllText(LicenseFile);
        // The expiry date is replaced with a much later one directly in the saved text, without
        // resealing.
        string edited = saved.Replace(DateTime.Today.AddDays(30).ToString("yyyy-MM-dd"), DateTime.Today.AddDays(1478).ToString("yyyy-MM-dd"));
        // Guards the replace: if the file wrote dates in another form, edited would equal saved
        // and the loop would test a valid file.
        Assert.NotEqual(saved, edited);

        // Two damaged files in turn: one with the changed date and one cut to its first half.
        foreach (string text in new[] { edited, saved.Substring(0, saved.Length / 2) })
        {
            File.WriteAllText(LicenseFile, text);
            // LicenseHelper.License is cleared and messages reset on each pass, so the status and
            // both messages asserted below belong to the file just written.
            LicenseHelper.License = null;
            Ui.Messages.Clear();
            MainForm main = Start(newLicense: false);
            Ui.Run(() => DoubleClick(main, "Setup"));

            Assert.Equal(ZENVIVO.Licensing.LicenseStatusEnum.Invalid, LicenseHelper.License.Status);
            // Both messages in this order: first the activation-code message, then the
            // blocked-screen one from the Setup double-click.
            Assert.Equal(["Activation Code is invalid. Please contact your business partner for a new license.", "The license is either invalid or expired. Please enter a valid license in the Settings menu."], Ui.Messages);
        }
    }

    [Fact]
    public void AnActivationCodeIsRefused()
    {
        Start();
        LicenseForm form = Ui.Run(() =>
        {
            // The form edits a clone, so the refused code leaves LicenseHelper.License as it was;
            // the 30 days asserted below depend on that.
            LicenseForm license = new LicenseForm { License = LicenseHelper.License.Clone() };
            license.Show();
            license.txtActivationCode.Text = "QUJDLTEyMy1YWVo=";
            license.cmdOK.PerformClick();
            return license;
        });

        Assert.Contains("The activation code is invalid. Please contact your business partner for a new license.", Ui.Messages);
        // After the refusal the form stays open with DialogResult None, and the evaluation still
        // has 30 days left.
        Assert.Equal((DialogResult.None, true, 30), Ui.Run(() => (form.DialogResult, form.Visible, LicenseHelper.EvaluationDaysLeft)));
    }

    [Fact]
    public void SettingsAreSavedAndBecomeCurrent()
    {
        Start();
        Ui.Run(() =>
        {
            // The settings screen works on a clone of AppConfig.Config; it starts showing the
            // AppTests database the Facts run on.
            SettingsForm settings = new SettingsForm { Config = AppConfig.Config.Clone() };
            settings.Show();
            Assert.Equal("AppTests", settings.txtSqlDatabase.Text);
            settings.txtSqlServer.Text = "sql01";
            settings.chkSqlTrustServerCertificate.Checked = true;
            settings.txtAccpacVersion.Text = "68A";
            settings.cmdOK.PerformClick();
        });

        // LoadAppConfig reads the saved file again, so the tuple proves the three edited values
        // reached disk while the untouched database name and password kept theirs.
        AppConfig saved = AppConfig.LoadAppConfig();
        Assert.Equal(("sql01", true, "68A", "AppTests", "ADMIN"), (saved.SqlServer, saved.SqlTrustServerCertificate, saved.AccpacVersion, saved.SqlDatabase, saved.AccpacPassword));
        // The in-memory AppConfig.Config must carry the new server too, without a restart.
        Assert.Equal("sql01", AppConfig.Config.SqlServer);
    }

    [Fact]
    public void BeforeTheSettingsAScreenSaysThatNoDatabaseIsSet()
    {
        MainForm main = Start();
        // The configuration file is deleted after startup, beside the license file, before the
        // Smart Rules screen is opened.
        File.Delete(Path.Combine(Path.GetDirectoryName(LicenseFile), "Configuration.xml"));
        Ui.Messages.Clear();

        Open<SmartRulesListForm>(main, "Smart Rules", "SmartRules");

        Assert.Contains("Cannot open the database: no SQL Server database is set in the settings.", Ui.Messages);
    }

    [Fact]
    public void OptionsAreSaved()
    {
        MainForm main = Start();
        OptionsForm options = Open<OptionsForm>(main, "Setup", "Options");
        Ui.Run(() =>
        {
            // Four option values are changed; the comparison below reads them back through a fresh
            // context.
            options.cboCommissionPaidOn.SelectedValue = CommissionPaidOnEnum.InvoiceDueDate;
            options.cboRateTableRangeType.SelectedValue = RateTableRangeTypeEnum.Cumulative;
            options.txtBillPrefix.Text = "CB";
            options.numBillNextNumber.Value = 41;
            options.cmdOK.PerformClick();
        });

        using CCContext database = Database();
        // Single also requires that the Options table holds exactly one row after the save.
        Options saved = database.Options.Single();
        Assert.Equal((CommissionPaidOnEnum.InvoiceDueDate, RateTableRangeTypeEnum.Cumulative, "CB", 41), (saved.CommissionPaidOn, saved.RateTableRangeType, saved.BillPrefix, saved.BillNextNumber));
    }

    [Fact]
    public void SynchronizeAddsAndUpdatesCustomersAndSalesPersons()
    {
        MainForm main = Start();
        Ui.Run(() =>
        {
            // C2 is created if missing and given a stale name and group, so synchronizing must
            // update an existing customer as well as add C1.
            CCContext context = Factory.GetDbContext();
            Customer known = context.Customers.FirstOrDefault(c => c.ExternalId == "C2");
            if (known == null)
                context.Customers.Add(known = new Customer { ExternalId = "C2" });
            (known.Name, known.GroupID) = ("Old name", "OLD");
            context.SaveChanges();
        });
        SynchronizeForm form = Open<SynchronizeForm>(main, "Setup", "Synchronize");

        // The Fact waits until SynchronizeAsync completes before reading the database.
        Ui.Wait(() => form.SynchronizeAsync());

        using CCContext database = Database();
        // The query projects to an anonymous type and builds tuples only after AsEnumerable,
        // because a C# expression tree may not contain a tuple literal.
        Assert.Equal([("C1", "Acme", "WHL"), ("C2", "Bolt", "RTL")], database.Customers.OrderBy(c => c.ExternalId).Select(c => new { c.ExternalId, c.Name, c.GroupID }).AsEnumerable().Select(c => (c.ExternalId, c.Name, c.GroupID)));
        Assert.Equal(["SP1", "SP2"], database.SalesPersons.OrderBy(s => s.ExternalId).Select(s => s.ExternalId));
        // The log must report what was read, not only the database rows.
        Assert.Contains("2 customers and 2 sales persons read;", Ui.Run(() => form.txtLog.Text));
    }

    [Fact]
    public void SynchronizeSignsOnWithTheCompanyOfTheSettings()
    {
        Company.Create("EMPTYCO");
        MainForm main = Start();
        SynchronizeForm form = Open<SynchronizeForm>(main, "Setup", "Synchronize");
        DevExpress.XtraEditors.SimpleButton synchronize = Ui.Field<DevExpress.XtraEditors.SimpleButton>(form, "cmdSynchronize");
        Ui.Messages.Clear();
        List<string> logs = new List<string>();

        // Three passes: a company that does not exist, the Facts' own company, and EMPTYCO created
        // above; AppConfig.Config.AccpacCompany is set before each click.
        foreach (string company in new[] { "NOSUCH", Company.Id, "EMPTYCO" })
        {
            AppConfig.Config.AccpacCompany = company;
            Ui.Run(() => synchronize.PerformClick());
            // The loop only moves on once the button is enabled again, and then reads the last
            // line of the log.
            Ui.Until(() => synchronize.Enabled);
            logs.Add(Ui.Run(() => form.txtLog.Lines.LastOrDefault()));
        }

        // Only the unknown company may produce a message; Trim drops surrounding whitespace from
        // it.
        Assert.Equal(["Invalid signon information for company 'NOSUCH'."], Ui.Messages.Select(m => m.Trim()));
        // Skip(1) drops the failed pass, and Split(';')[0] keeps the text before the first
        // semicolon, e.g. "2 customers and 2 sales persons read; ..." gives "2 customers and 2
        // sales persons read".
        Assert.Equal(["2 customers and 2 sales persons read", "0 customers and 0 sales persons read"], logs.Skip(1).Select(l => l.Split(';')[0]));
    }

    /// <summary>
    /// Options paid by invoice date and by bill, the rate table Std, the customers and the sales persons paid by bill
    /// from their vendors, whatever other tests made of them.
    /// </summary>
    private static void Seed()
    {
        Ui.Run(() =>
        {
            CCContext context = Factory.GetDbContext();
            // Each record is found or added, then given fixed values, so running Seed again on the
            // same database resets the rows instead of duplicating them.
            Options options = context.Options.FirstOrDefault() ?? context.Options.Add(new Options()).Entity;
            (options.CommissionPaidOn, options.RateTableRangeType, options.RateApplyTo, options.SalesSplitPriority) = (CommissionPaidOnEnum.InvoiceDate, RateTableRangeTypeEnum.Progressive, RateApplyToEnum.IndividualTransactions, SalesSplitPriorityEnum.InvoiceThanCustomer);
            (options.DefaultPaymentMethod, options.DefaultLiabilityAccount, options.BillPrefix, options.BillNumericLength) = (PaymentMethodEnum.Bill, "2100", "CB", 6);
            // Std is only created when absent, with rows (1000, 5) and (999999, 10); an existing
            // Std keeps its rows.
            RateTable std = context.RateTables.FirstOrDefault(t => t.Description == "Std") ?? context.RateTables.Add(TestData.Table("Std", (1000, 5), (999999, 10))).Entity;
            // SP1 and SP2 are linked to Std, paid by the default method, given vendors V1 and V2
            // and left without an employee id.
            foreach ((string id, string name, string vendor) in new[] { ("SP1", "Ann", "V1"), ("SP2", "Bob", "V2") })
            {
                SalesPerson salesPerson = context.SalesPersons.FirstOrDefault(s => s.ExternalId == id) ?? context.SalesPersons.Add(new SalesPerson { ExternalId = id, Name = name }).Entity;
                (salesPerson.RateTable, salesPerson.PaymentMethod, salesPerson.VendorId, salesPerson.EmployeeId) = (std, PaymentMethodEnum.Default, vendor, null);
            }
            // Customers are only added when absent; an existing C1 or C2 keeps its name and group.
            foreach ((string id, string name) in new[] { ("C1", "Acme"), ("C2", "Bolt") })
                if (!context.Customers.Any(c => c.ExternalId == id))
                    context.Customers.Add(new Customer { ExternalId = id, Name = name });
            // One SaveChanges stores everything; the Std added above is saved along with the sales
            // persons that point to it.
            context.SaveChanges();
        });
    }

    /// <summary>
    /// Types the text into a grid cell and leaves the cell, as a user does.
    /// </summary>
    private static void Type(DataGridView grid, int row, string column, string text)
    {
        // Focus comes first so the grid takes the edit; BeginEdit(true) opens the cell's editor
        // with its text selected, and the text is then replaced.
        grid.Focus();
        grid.CurrentCell = grid.Rows[row].Cells[column];
        grid.BeginEdit(true);
        grid.EditingControl.Text = text;
        // Marks the cell changed as a key press would, so EndEdit commits the value and runs the
        // grid's validation; a refused value leaves its ErrorText on the cell, as
        // RateTablesAreEditedWithRangesInOrder reads.
        grid.NotifyCurrentCellDirty(true);
        grid.EndEdit();
    }

    /// <summary>
    /// Picks the item shown as this text in the cell's drop-down (none where text is null), then moves to another cell
    /// of the row, as a user does.
    /// </summary>
    private static void Pick(DataGridView grid, int row, string column, string text)
    {
        grid.Focus();
        grid.CurrentCell = grid.Rows[row].Cells[column];
        grid.BeginEdit(true);
        // The cast throws unless the column edits through a combo box.
        ComboBox box = (ComboBox)grid.EditingControl;
        // FindStringExact returns -1 for text that is not listed, and SelectedIndex -1 leaves no
        // item selected; null leaves the box as BeginEdit opened it.
        if (text != null)
            box.SelectedIndex = box.FindStringExact(text);
        // Moving to the first other visible cell of the same row ends the edit through the grid's
        // own cell change, the way the user's next click would.
        grid.CurrentCell = grid.Rows[row].Cells.Cast<DataGridViewCell>().First(c => c.Visible && c.OwningColumn.Name != column);
    }

    /// <summary>
    /// The GridControl must hold exactly one DataGridView among its child controls; Single throws
    /// otherwise.
    /// </summary>
    private static DataGridView Grid(DevExpress.XtraGrid.GridControl grid) => grid.Controls.OfType<DataGridView>().Single();

    /// <summary>
    /// Clicks the grid's navigator button.
    /// </summary>
    private static void Navigate(DevExpress.XtraGrid.GridControl grid, string button) => grid.Controls.OfType<ToolStrip>().Single().Items[button].PerformClick();

    /// <summary>
    /// Static, so numbering carries across every OnNewDatabase call in the run: NewDatabase1,
    /// NewDatabase2 and so on.
    /// </summary>
    private static int _newDatabases;

    /// <summary>
    /// Runs the steps with the program on a new database of its own that holds only the options, then gives it its
    /// own back.
    /// </summary>
    private static void OnNewDatabase(Action steps)
    {
        // A name of its own each time: the program migrates a database only when it first meets it.
        AppConfig.Config.SqlDatabase = "NewDatabase" + ++_newDatabases;
        // Saved as well as set, so the new name is in the configuration file as well as in memory.
        AppConfig.Config.Save();
        // A .sqlite file left beside the assembly under the same name is removed, so the steps
        // start from an empty database.
        File.Delete(Path.Combine(Path.GetDirectoryName(typeof(ProgramTests).Assembly.Location), AppConfig.Config.SqlDatabase + ".sqlite"));
        try
        {
            Ui.Run(() =>
            {
                CCContext context = Factory.GetDbContext();
                // A single default Options row; nothing else is added.
                context.Options.Add(new Options());
                context.SaveChanges();
            });
            // The steps start the main window themselves, after the switch, so the program opens
            // on the new database.
            steps();
        }
        finally
        {
            // In finally, so this also runs when an assertion in the steps throws.
            Ui.Configure();
        }
    }

    [Fact]
    public void RateTablesAreAddedOnANewDatabase()
    {
        OnNewDatabase(() =>
        {
            MainForm main = Start();
            RateTablesFormNew form = Open<RateTablesFormNew>(main, "Setup", "RateTables");
            (bool, string, bool) appended = Ui.Run(() =>
            {
                // Both the tables grid and the ranges grid, whose ranges belong to the current
                // table.
                DevExpress.XtraGrid.GridControl tablesGrid = Ui.Field<DevExpress.XtraGrid.GridControl>(form, "dxgRateTables"), detailsGrid = Ui.Field<DevExpress.XtraGrid.GridControl>(form, "dxgRateTableDetails");
                DataGridView tables = Grid(tablesGrid), details = Grid(detailsGrid);
                // The new database has no tables, so the appended table is row 0 and its first
                // range is also row 0.
                Navigate(tablesGrid, "Append");
                Type(tables, 0, "colRateTableName", "Gold");
                Navigate(detailsGrid, "Append");
                // The navigators' buttons are as high as their text.
                bool shown = new[] { tablesGrid, detailsGrid }.SelectMany(g => g.Controls.OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>()).All(i => i.Height >= i.Font.Height);
                (bool, string, bool) focus = (details.Focused, details.CurrentCell.OwningColumn.Name, shown);
                Type(details, 0, "colRangeTo", "2000");
                Type(details, 0, "colPercentage", "4");
                Navigate(detailsGrid, "Append");
                Type(details, 1, "colRangeTo", "999999");
                Type(details, 1, "colPercentage", "8");
                Ui.Field<DevExpress.XtraEditors.SimpleButton>(form, "cmdOK").PerformClick();
                return focus;
            });

            Assert.Equal((true, "colRangeTo", true), appended);
            using CCContext database = Database();
            // Ranges come back ordered by UpTo, each as (UpTo, Rate).
            Assert.Equal([(2000m, 4m), (999999m, 8m)], database.RateTables.Include(t => t.Details).Single(t => t.Description == "Gold").Details.OrderBy(d => d.UpTo).Select(d => (d.UpTo, d.Rate)));
        });
    }

    [Fact]
    public void RateTablesAreEditedWithRangesInOrder()
    {
        Seed();
        MainForm main = Start();
        RateTablesFormNew form = Open<RateTablesFormNew>(main, "Setup", "RateTables");
        (string error, int stdRanges) = Ui.Run(() =>
        {
            DevExpress.XtraGrid.GridControl tablesGrid = Ui.Field<DevExpress.XtraGrid.GridControl>(form, "dxgRateTables"), detailsGrid = Ui.Field<DevExpress.XtraGrid.GridControl>(form, "dxgRateTableDetails");
            DataGridView tables = Grid(tablesGrid), details = Grid(detailsGrid);
            Navigate(tablesGrid, "Append");
            // On the seeded database Std already exists, so the appended row's index is read from
            // CurrentCell rather than assumed to be 0.
            Type(tables, tables.CurrentCell.RowIndex, "colRateTableName", "Gold");
            foreach ((int row, string upTo, string rate) in new[] { (0, "2000", "4"), (1, "5000", "6"), (2, "999999", "8") })
            {
                Navigate(detailsGrid, "Append");
                Type(details, row, "colRangeTo", upTo);
                Type(details, row, "colPercentage", rate);
            }
            // Each range starts one cent above the previous limit: the first ends at 2000, so the
            // second starts at 2000.01.
            Assert.Equal(2000.01m, ((RateTableDetail)details.Rows[1].DataBoundItem).From);
            // 1500 is below the 2000 of the range before it, so the cell must carry the ordering
            // error; CancelEdit then drops the value.
            Type(details, 1, "colRangeTo", "1500");
            string text = details.Rows[1].Cells["colRangeTo"].ErrorText;
            details.CancelEdit();
            // From the third range, to a table of two ranges.
            details.CurrentCell = details.Rows[2].Cells["colRangeTo"];
            // Selecting Std must show its own two ranges, not the three of Gold.
            tables.CurrentCell = tables.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["colRateTableName"].Value == "Std").Cells[0];
            int shown = details.Rows.Count;
            Ui.Field<DevExpress.XtraEditors.SimpleButton>(form, "cmdOK").PerformClick();
            return (text, shown);
        });

        Assert.Equal(("Values in the ranges must be arranged in ascending order.", 2), (error, stdRanges));
        using CCContext database = Database();
        // Gold keeps 5000 as its second limit: the refused 1500 was never saved.
        Assert.Equal([(2000m, 4m), (5000m, 6m), (999999m, 8m)], database.RateTables.Include(t => t.Details).Single(t => t.Description == "Gold").Details.OrderBy(d => d.UpTo).Select(d => (d.UpTo, d.Rate)));
    }

    [Fact]
    public void RemoveDeletesTheRowTheUserChose()
    {
        OnNewDatabase(() =>
        {
            MainForm main = Start();
            RateTablesFormNew form = Open<RateTablesFormNew>(main, "Setup", "RateTables");
            Ui.Run(() =>
            {
                DevExpress.XtraGrid.GridControl tablesGrid = Ui.Field<DevExpress.XtraGrid.GridControl>(form, "dxgRateTables"), detailsGrid = Ui.Field<DevExpress.XtraGrid.GridControl>(form, "dxgRateTableDetails");
                DataGridView tables = Grid(tablesGrid), details = Grid(detailsGrid);
                // Each name goes into the row just appended, so the three tables are added in this
                // order and Tiers ends as the current table.
                foreach (string name in new[] { "TempA", "TempB", "Tiers" })
                {
                    Navigate(tablesGrid, "Append");
                    Type(tables, tables.CurrentCell.RowIndex, "colRateTableName", name);
                }
                // These three ranges belong to Tiers, the current table.
                foreach ((int row, string upTo) in new[] { (0, "2000"), (1, "5000"), (2, "8000") })
                {
                    Navigate(detailsGrid, "Append");
                    Type(details, row, "colRangeTo", upTo);
                }
                // On the first range, a click on the third one's header, then Remove.
                details.CurrentCell = details.Rows[0].Cells["colRangeTo"];
                // A left click 5 pixels inside the third row's display area at x = 5; with the
                // current cell on the first range, Remove must delete the clicked range, so 2000
                // and 5000 remain.
                Ui.Call(details, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, details.GetRowDisplayRectangle(2, false).Top + 5, 0));
                Navigate(detailsGrid, "Remove");
                // TempA's name in an open editor, then Remove.
                tables.CurrentCell = tables.Rows[0].Cells["colRateTableName"];
                // TempA's name is changed in an open editor and not committed when Remove is
                // clicked; the table is deleted and Renamed is never saved.
                tables.BeginEdit(true);
                tables.EditingControl.Text = "Renamed";
                Navigate(tablesGrid, "Remove");
                Ui.Field<DevExpress.XtraEditors.SimpleButton>(form, "cmdOK").PerformClick();
            });

            using CCContext database = Database();
            // Ordered by Id, the remaining tables come back in the order they were added.
            Assert.Equal(["TempB", "Tiers"], database.RateTables.OrderBy(t => t.Id).Select(t => t.Description));
            Assert.Equal([2000m, 5000m], database.RateTables.Include(t => t.Details).Single(t => t.Description == "Tiers").Details.OrderBy(d => d.UpTo).Select(d => d.UpTo));
        });
    }

    [Fact]
    public void AfterRemoveTheRowThatTakesItsPlaceIsTheOneShownAndRemovedNext()
    {
        OnNewDatabase(() =>
        {
            MainForm main = Start();
            RateTablesFormNew form = Open<RateTablesFormNew>(main, "Setup", "RateTables");
            decimal[] shown = Ui.Run(() =>
            {
                DevExpress.XtraGrid.GridControl tablesGrid = Ui.Field<DevExpress.XtraGrid.GridControl>(form, "dxgRateTables"), detailsGrid = Ui.Field<DevExpress.XtraGrid.GridControl>(form, "dxgRateTableDetails");
                DataGridView tables = Grid(tablesGrid), details = Grid(detailsGrid);
                // Three tables, each with one range: T1 1000, T2 2000 and T3 3000.
                foreach ((string name, string upTo) in new[] { ("T1", "1000"), ("T2", "2000"), ("T3", "3000") })
                {
                    Navigate(tablesGrid, "Append");
                    Type(tables, tables.CurrentCell.RowIndex, "colRateTableName", name);
                    Navigate(detailsGrid, "Append");
                    Type(details, 0, "colRangeTo", upTo);
                }
                tables.CurrentCell = tables.Rows[0].Cells["colRateTableName"];
                Navigate(tablesGrid, "Remove");
                // After T1 is removed, the ranges grid must show the range of the table now in its
                // place, T2's 2000.
                decimal[] ranges = details.Rows.Cast<DataGridViewRow>().Select(r => ((RateTableDetail)r.DataBoundItem).UpTo).ToArray();
                // The second Remove must delete that table, T2, so only T3 is saved.
                Navigate(tablesGrid, "Remove");
                Ui.Field<DevExpress.XtraEditors.SimpleButton>(form, "cmdOK").PerformClick();
                return ranges;
            });

            Assert.Equal([2000m], shown);
            using CCContext database = Database();
            Assert.Equal(["T3"], database.RateTables.Select(t => t.Description));
        });
    }

    [Fact]
    public void SalesPersonsGetTheirRateTableAndPayment()
    {
        Seed();
        Ui.Run(() =>
        {
            CCContext context = Factory.GetDbContext();
            // Top, a single range at 12, is added only when absent, and every sales person's rate
            // table is cleared so the picks start from none.
            if (!context.RateTables.Any(t => t.Description == "Top"))
                context.RateTables.Add(TestData.Table("Top", (999999, 12)));
            context.SalesPersons.ToList().ForEach(s => s.RateTableId = null);
            context.SaveChanges();
        });
        MainForm main = Start();
        SalesPersonsForm form = Open<SalesPersonsForm>(main, "Setup", "SalesPersons");
        Ui.Messages.Clear();
        string rateTable = Ui.Run(() =>
        {
            DataGridView grid = Ui.Field<DataGridView>(form, "dgv");
            // Rows are found by their ExternalId cell, since the grid's order is not assumed.
            int Row(string id) => grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["ExternalId"].Value == id).Index;
            Pick(grid, Row("SP1"), "RateTable", "Top");
            Pick(grid, Row("SP1"), "PaymentMethod", "Payroll Timecard");
            Type(grid, Row("SP1"), "EmployeeId", "E7");
            // Null picks on SP2 leave both drop-downs as they open; SP2 must still be saved with
            // no rate table and the default payment method.
            Pick(grid, Row("SP2"), "RateTable", null);
            Pick(grid, Row("SP2"), "PaymentMethod", null);
            // FormattedValue is the text shown in the cell, so the grid must display the table's
            // name, not its id.
            string shown = (string)grid.Rows[Row("SP1")].Cells["RateTable"].FormattedValue;
            Ui.Field<Button>(form, "cmdOK").PerformClick();
            return shown;
        });

        Assert.Equal("Top", rateTable);
        Assert.Empty(Ui.Messages);
        using CCContext database = Database();
        int top = database.RateTables.Single(t => t.Description == "Top").Id;
        // The item shown as Payroll Timecard is stored as PaymentMethodEnum.Timecard, and SP1 is
        // saved with Top's id.
        Assert.Equal([(top, PaymentMethodEnum.Timecard, "E7"), (null, PaymentMethodEnum.Default, null)],
            database.SalesPersons.Where(s => s.ExternalId == "SP1" || s.ExternalId == "SP2").OrderBy(s => s.ExternalId).AsEnumerable().Select(s => (s.RateTableId, s.PaymentMethod, s.EmployeeId)));
    }

    [Fact]
    public void CustomersGetSalesSplitsWithoutRepeatedSalesPersons()
    {
        Seed();
        MainForm main = Start();
        CustomersFormNew form = Open<CustomersFormNew>(main, "Setup", "Customers");
        Ui.Messages.Clear();
        (List<string> refused, string footer) = Ui.Run(() =>
        {
            DataGridView customers = Grid(Ui.Field<DevExpress.XtraGrid.GridControl>(form, "dxgCustomers"));
            DevExpress.XtraGrid.GridControl splitsGrid = Ui.Field<DevExpress.XtraGrid.GridControl>(form, "dxgSalesSplit");
            DataGridView splits = Grid(splitsGrid);
            // C2 is selected, and its existing splits are removed one at a time until the grid is
            // empty, whatever earlier Facts left.
            customers.CurrentCell = customers.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["colExternalId"].Value == "C2").Cells[0];
            while (splits.Rows.Count > 0)
                Navigate(splitsGrid, "Remove");
            // Both splits name Ann, so the first OK must refuse the customer for the repeated
            // sales person.
            foreach (decimal percentage in new[] { 60m, 40m })
            {
                Navigate(splitsGrid, "Append");
                Pick(splits, splits.CurrentRow.Index, "colSalesPerson", "Ann");
                Type(splits, splits.CurrentRow.Index, "colSalesSplit", percentage.ToString());
            }
            Ui.Field<DevExpress.XtraEditors.SimpleButton>(form, "cmdOK").PerformClick();
            // The messages are copied with ToList before the second save, which must raise none.
            List<string> messages = Ui.Messages.ToList();
            Pick(splits, 1, "colSalesPerson", "Bob");
            // The footer sums the splits with six decimals: 60 + 40 shows as SUM=100.000000.
            string sum = splitsGrid.Controls.OfType<Label>().Single().Text;
            Ui.Field<DevExpress.XtraEditors.SimpleButton>(form, "cmdOK").PerformClick();
            return (messages, sum);
        });

        Assert.Equal(["The following customers have the same sales person assigned multiple times: 'C2-Bolt'"], refused);
        Assert.Equal("SUM=100.000000", footer);
        using CCContext database = Database();
        // After the second split is changed to Bob, C2 is saved with SP1 at 60 and SP2 at 40.
        Assert.Equal([("SP1", 60m), ("SP2", 40m)], database.Customers.Include(c => c.SalesSplits).ThenInclude(s => s.SalesPerson).Single(c => c.ExternalId == "C2").SalesSplits
            .OrderBy(s => s.SalesPerson.ExternalId).Select(s => (s.SalesPerson.ExternalId, s.SplitPercentage)));
    }

    [Fact]
    public void CancelledEditsAreNotShownAgain()
    {
        Seed();
        MainForm main = Start();
        // Selects C1 and counts the split rows the screen shows for it.
        int Splits(CustomersFormNew form) => Ui.Run(() =>
        {
            DataGridView customers = Grid(Ui.Field<DevExpress.XtraGrid.GridControl>(form, "dxgCustomers"));
            customers.CurrentCell = customers.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["colExternalId"].Value == "C1").Cells[0];
            return Grid(Ui.Field<DevExpress.XtraGrid.GridControl>(form, "dxgSalesSplit")).Rows.Count;
        });
        CustomersFormNew customers = Open<CustomersFormNew>(main, "Setup", "Customers");
        int before = Splits(customers);
        Ui.Run(() =>
        {
            Navigate(Ui.Field<DevExpress.XtraGrid.GridControl>(customers, "dxgSalesSplit"), "Append");
            Navigate(Ui.Field<DevExpress.XtraGrid.GridControl>(customers, "dxgSalesSplit"), "Append");
            // Two appended splits are dropped by Cancel; the count after reopening and the saved
            // count must both equal the count before.
            Ui.Field<DevExpress.XtraEditors.SimpleButton>(customers, "cmdCancel").PerformClick();
        });
        // Open's Single only succeeds here if Cancel closed the first Customers screen.
        int shown = Splits(Open<CustomersFormNew>(main, "Setup", "Customers"));

        // A rate override added to a rule, then cancelled.
        string code = "C" + DateTime.Now.Ticks % 100000;
        Ui.Run(() =>
        {
            CCContext context = Factory.GetDbContext();
            context.SmartRules.Add(new SmartRule { Code = code, Description = "Cancelled" });
            context.SaveChanges();
        });
        SmartRulesListForm list = Open<SmartRulesListForm>(main, "Smart Rules", "SmartRules");
        DataGridViewRow Rule() => Grid(Ui.Field<DevExpress.XtraGrid.GridControl>(list, "dxgSmartRules")).Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["colCode"].Value == code);
        Ui.Run(() => Rule().DataGridView.CurrentCell = Rule().Cells[0]);
        // The Edit click goes through Ui.Post and the edit window is fetched with Ui.WaitFor,
        // unlike the other clicks.
        Ui.Post(() => Ui.Field<DevExpress.XtraEditors.SimpleButton>(list, "cmdEdit").PerformClick());
        SmartRuleEditForm edit = Ui.WaitFor<SmartRuleEditForm>();
        Ui.Run(() =>
        {
            edit.cmdAddRate.PerformClick();
            Pick(edit.dgvRateOverrides, 0, "colRateSalesPerson", "Bob");
            Ui.Field<DevExpress.XtraEditors.SimpleButton>(edit, "cmdCancel").PerformClick();
        });
        // Waits until the edit window is disposed before checking that the rule's rate-override
        // count is still 0.
        Ui.Until(() => edit.IsDisposed);

        using CCContext database = Database();
        Assert.Equal((before, before), (shown, database.Customers.Include(c => c.SalesSplits).Single(c => c.ExternalId == "C1").SalesSplits.Count));
        Assert.Equal(0, Ui.Run(() => Rule().Cells["colRateOverridesCount"].Value));
    }

    /// <summary>
    /// Checks the offered fields with these descriptions in the Smart Fields screen and saves.
    /// </summary>
    private static SmartFieldSelectionForm SelectSmartFields(MainForm main, params string[] descriptions)
    {
        SmartFieldSelectionForm form = Open<SmartFieldSelectionForm>(main, "Smart Rules", "SmartFields");
        // The tree is only read after form.Loading completes.
        Ui.Wait(() => form.Loading);
        Ui.Run(() =>
        {
            // Every field node under every location is set, checked only when its text is named,
            // so a field chosen earlier but not named now is unchecked.
            foreach (TreeNode node in form.tvwFields.Nodes.Cast<TreeNode>().SelectMany(l => l.Nodes.Cast<TreeNode>()))
                node.Checked = descriptions.Contains(node.Text);
            form.cmdOK.PerformClick();
        });
        return form;
    }

    [Fact]
    public void SmartFieldsAreChosenFromTheOfferedOnes()
    {
        MainForm main = Start();
        SmartFieldSelectionForm form = Open<SmartFieldSelectionForm>(main, "Smart Rules", "SmartFields");
        Ui.Wait(() => form.Loading);
        // The five locations the screen offers, in this order.
        Assert.Equal(["Customer", "Customer Optional Fields", "Invoice", "Invoice Optional Fields", "Ship-To Location Optional Fields"], Ui.Run(() => form.tvwFields.Nodes.Cast<TreeNode>().Select(n => n.Text).ToList()));
        Ui.Run(() => form.Close());

        SelectSmartFields(main, "Customer Group", "Region");

        using CCContext database = Database();
        // Only the two named fields remain selected, sorted by code in memory after AsEnumerable.
        Assert.Equal([("Customer", "ARCUS.IDGRP"), ("Invoice Optional Fields", "AROBLO.VALUE.REGION")],
            database.SmartFieldSelections.Include(s => s.SmartField).ThenInclude(f => f.Location).AsEnumerable().Select(s => (s.SmartField.Location.Description, s.SmartField.Code)).OrderBy(s => s.Code));
    }

    [Fact]
    public void SmartRulesAreAddedWithConditionsAndOverrides()
    {
        Seed();
        MainForm main = Start();
        SelectSmartFields(main, "Customer Group", "Region", "Score");
        SmartRulesListForm list = Open<SmartRulesListForm>(main, "Smart Rules", "SmartRules");
        // The tick count modulo 100000 gives a code of up to five digits after R, so repeated runs
        // on one database rarely collide.
        string code = "R" + DateTime.Now.Ticks % 100000;

        Ui.Post(() => Ui.Field<DevExpress.XtraEditors.SimpleButton>(list, "cmdAdd").PerformClick());
        SmartRuleEditForm edit = Ui.WaitFor<SmartRuleEditForm>();
        Ui.Messages.Clear();
        Ui.Run(() =>
        {
            (edit.txtCode.Text, edit.txtDescription.Text) = (code, "High scores");
            // One key press in the box.
            edit.numEvaluationOrder.Controls.OfType<TextBox>().Single().Text = "3";
            edit.cmdAddCondition.PerformClick();
            // Fields are listed as location and description joined by " : ".
            Pick(edit.dgvConditions, 0, "colField", "Invoice Optional Fields : Score");
            Pick(edit.dgvConditions, 0, "colComparison", "Between");
            Type(edit.dgvConditions, 0, "colValue1", "10");
            // 2O with a letter O must be refused with one message; the next line retypes it as 20.
            Type(edit.dgvConditions, 0, "colValue2", "2O");
            Type(edit.dgvConditions, 0, "colValue2", "20");
            edit.cmdAddSplit.PerformClick();
            Pick(edit.dgvSplitOverrides, 0, "colSplitSalesPerson", "Bob");
            Type(edit.dgvSplitOverrides, 0, "colSplitPercentage", "100");
            edit.cmdAddRate.PerformClick();
            // The rate table is first left empty, then chosen after the sales person.
            Pick(edit.dgvRateOverrides, 0, "colRateTable", null);
            Pick(edit.dgvRateOverrides, 0, "colRateSalesPerson", "Bob");
            Pick(edit.dgvRateOverrides, 0, "colRateTable", "Std");
            edit.cmdOK.PerformClick();
        });
        Ui.Until(() => edit.IsDisposed);

        Assert.Equal(["'2O' is not a valid number value."], Ui.Messages);
        using CCContext database = Database();
        SmartRule rule = database.SmartRules.Include(r => r.Conditions).ThenInclude(c => c.Field).Include(r => r.SplitOverrides).ThenInclude(o => o.SalesPerson)
            .Include(r => r.RateOverrides).ThenInclude(o => o.RateTable).Include(r => r.RateOverrides).ThenInclude(o => o.SalesPerson).Single(r => r.Code == code);
        SmartCondition condition = rule.Conditions.Single();
        // Value1IfNumber and Value2IfNumber must hold the two bounds of Between as numbers, 10 and
        // 20.
        Assert.Equal(("High scores", 3, "AROBLO.VALUE.SCORE", SmartComparisonEnum.Between, 10m, 20m), (rule.Description, rule.EvaluationOrder, condition.Field.Code, condition.Comparison, condition.Value1IfNumber.Value, condition.Value2IfNumber.Value));
        Assert.Equal(("SP2", 100m), (rule.SplitOverrides.Single().SalesPerson.ExternalId, rule.SplitOverrides.Single().SplitPercentage));
        Assert.Equal(("SP2", "Std"), (rule.RateOverrides.Single().SalesPerson.ExternalId, rule.RateOverrides.Single().RateTable.Description));
        Assert.Contains(code, Ui.Run(() => Grid(Ui.Field<DevExpress.XtraGrid.GridControl>(list, "dxgSmartRules")).Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["colCode"].Value).ToList()));
    }

    private static Calculation NewCalculation(CalculationsListForm form, bool filter = false)
    {
        Calculation calculation = null;
        // The January period, with the sales-person range SP2 to SP2 that only counts when filter
        // is true; the result is assigned inside the awaited lambda.
        Ui.Wait(async () => calculation = await form.CreateCalculationAsync("January", new DateTime(2026, 1, 1), new DateTime(2026, 1, 31), filter, "SP2", "SP2"));
        return calculation;
    }

    [Fact]
    public void ANewCalculationIsCalculatedAndSavedAsDraft()
    {
        Seed();
        MainForm main = Start();
        CalculationsListForm form = Open<CalculationsListForm>(main, "Commissions", "CalculationsList");

        Calculation calculation = NewCalculation(form);
        Calculation filtered = NewCalculation(form, filter: true);

        using CCContext database = Database();
        Calculation saved = database.Calculations.Include(c => c.Details).Include(c => c.Totals).Single(c => c.Id == calculation.Id);
        Assert.Equal(("January", CalculationStatusEnum.Draft, Environment.UserName, CommissionPaidOnEnum.InvoiceDate), (saved.Description, saved.Status, saved.CreatedBy, saved.CommissionPaidOn));
        // The unfiltered calculation covers exactly the invoices IN1 and IN2.
        Assert.Equal(["IN1", "IN2"], saved.Details.Select(d => d.InvoiceNo).Distinct().OrderBy(n => n));
        // TotalDue must equal the sum of the totals' amounts due, and NumberOfSalesPersons the
        // count of distinct sales persons among them.
        Assert.Equal((saved.Totals.Sum(t => t.CommissionAmountDue), saved.Totals.Select(t => t.SalesPersonExternalId).Distinct().Count()), (saved.TotalDue, saved.NumberOfSalesPersons));
        Assert.True(saved.TotalDue > 0);
        // The filtered calculation has totals for SP2 only and keeps its filter values.
        Assert.Equal(["SP2"], database.CalculationTotals.Where(t => t.CalculationId == filtered.Id).Select(t => t.SalesPersonExternalId).Distinct());
        Assert.Equal((true, "SP2", "SP2"), (filtered.FilterBySalesPerson, filtered.SalesPersonExternalIdFrom, filtered.SalesPersonExternalIdTo));
        // The list grid must hold the very object returned by the create call.
        Assert.Contains(calculation, Ui.Run(() => form.dgvCalculations.Rows.Cast<DataGridViewRow>().Select(r => r.DataBoundItem).ToList()));
    }

    [Fact]
    public void ANewCalculationShowsItsTotalsAtOnce()
    {
        Seed();
        Ui.Run(() =>
        {
            CCContext context = Factory.GetDbContext();
            // Every calculation is removed first, so the new one is the only row in the list.
            context.Calculations.RemoveRange(context.Calculations);
            context.SaveChanges();
        });
        MainForm main = Start();
        CalculationsListForm form = Open<CalculationsListForm>(main, "Commissions", "CalculationsList");

        Calculation calculation = NewCalculation(form);
        // Its totals must appear in the totals grid at once, in the same order, with no row
        // selected again.
        Assert.Equal(calculation.Totals.Select(t => t.SalesPersonExternalId), Ui.Run(() => form.dgvTotals.Rows.Cast<DataGridViewRow>().Select(r => ((CalculationTotal)r.DataBoundItem).SalesPersonExternalId).ToList()));
    }

    [Fact]
    public void ARuleRateOverrideAppliesToTheInvoiceSplitsOfItsSalesPersons()
    {
        OnNewDatabase(() =>
        {
            Seed();
            MainForm main = Start();
            SelectSmartFields(main, "Customer Group");
            Ui.Run(() =>
            {
                CCContext context = Factory.GetDbContext();
                SmartCondition wholesale = new SmartCondition { Field = context.SmartFields.Single(f => f.Code == "ARCUS.IDGRP"), Comparison = SmartComparisonEnum.Equal, Value1 = "WHL" };
                // The override gives SP1 a new table Top with a single range at 20.
                SmartOverrideRate top = new SmartOverrideRate { SalesPerson = context.SalesPersons.Single(s => s.ExternalId == "SP1"), RateTable = TestData.Table("Top", (999999, 20)) };
                context.SmartRules.Add(new SmartRule { Code = "WHL", Description = "Wholesale", Conditions = [wholesale], RateOverrides = [top] });
                context.SaveChanges();
            });
            CalculationsListForm form = Open<CalculationsListForm>(main, "Commissions", "CalculationsList");

            Calculation calculation = NewCalculation(form);

            // For IN1, SP1 is rated 20 under the rule WHL while SP2 keeps the Std rates 5 and 10
            // with no rule code; OrderBy compares the tuples by sales person, then code, then
            // rate.
            Assert.Equal([("SP1", "WHL", 20m), ("SP2", null, 5m), ("SP2", null, 10m)],
                calculation.Details.Where(d => d.InvoiceNo == "IN1").Select(d => (d.SalesPersonExternalId, d.RateTableSmartRuleCode, d.CommissionRate.Value)).OrderBy(d => d));
        });
    }

    [Fact]
    public void NewAndPostFollowTheOptionsSavedWhileTheScreenIsOpen()
    {
        Seed();
        MainForm main = Start();
        CalculationsListForm form = Open<CalculationsListForm>(main, "Commissions", "CalculationsList");
        Calculation first = NewCalculation(form);
        // The first calculation is posted with the options Seed set; the options are then changed
        // while the calculations list stays open.
        Ui.Wait(() => form.PostAsync(first, new DateTime(2026, 2, 5)));
        OptionsForm options = Open<OptionsForm>(main, "Setup", "Options");
        Ui.Run(() =>
        {
            options.cboCommissionPaidOn.SelectedValue = CommissionPaidOnEnum.InvoiceDueDate;
            options.txtBillPrefix.Text = "DD";
            options.cmdOK.PerformClick();
        });

        // The second calculation must follow the new options: paid on invoice due date, with bills
        // prefixed DD.
        Calculation calculation = NewCalculation(form);
        Ui.Wait(() => form.PostAsync(calculation, new DateTime(2026, 2, 5)));

        using CCContext database = Database();
        Calculation saved = database.Calculations.Include(c => c.Totals).Single(c => c.Id == calculation.Id);
        Assert.Equal((CommissionPaidOnEnum.InvoiceDueDate, CalculationStatusEnum.Posted), (saved.CommissionPaidOn, saved.Status));
        Assert.All(saved.Totals, t => Assert.StartsWith("DD", t.ErpDocumentId));
        // The next bill number must be one past the highest issued: DD000042 gives 42 after
        // Substring(2), so 43 is expected; Max on the strings works because the numbers have a
        // fixed width.
        Assert.Equal(int.Parse(saved.Totals.Max(t => t.ErpDocumentId).Substring(2)) + 1, database.Options.Single().BillNextNumber);
    }

    [Fact]
    public void ACalculationIsReportedToAWorkbook()
    {
        Seed();
        MainForm main = Start();
        CalculationsListForm form = Open<CalculationsListForm>(main, "Commissions", "CalculationsList");
        Calculation calculation = NewCalculation(form);
        string file = Path.Combine(Path.GetTempPath(), $"calculation-{Guid.NewGuid()}.xlsx");

        // The Fact waits until ReportAsync has written the workbook file.
        Ui.Wait(() => form.ReportAsync(calculation, file));

        using (ClosedXML.Excel.XLWorkbook workbook = new ClosedXML.Excel.XLWorkbook(file))
            Assert.Equal(new[] { "Parameters", "Details", "Totals" }.Concat(calculation.Totals.Select(t => t.SalesPersonExternalId).Distinct().OrderBy(s => s)), workbook.Worksheets.Select(w => w.Name));
        // Deleted only after the using block has disposed the workbook.
        File.Delete(file);
    }

    [Fact]
    public void ACalculationIsPostedAsBillsAndDeleted()
    {
        Seed();
        MainForm main = Start();
        CalculationsListForm form = Open<CalculationsListForm>(main, "Commissions", "CalculationsList");
        Calculation calculation = NewCalculation(form);
        // The next bill number is read before posting, to check how far posting moves it.
        int next = Ui.Run(() => Factory.GetDbContext().Options.First().BillNextNumber);

        Ui.Wait(() => form.PostAsync(calculation, new DateTime(2026, 2, 5)));

        using (CCContext database = Database())
        {
            Calculation saved = database.Calculations.Include(c => c.Totals).Single(c => c.Id == calculation.Id);
            Assert.Equal(CalculationStatusEnum.Posted, saved.Status);
            Assert.All(saved.Totals, t => Assert.Equal((PostingStatusEnum.Success, Environment.UserName, new DateTime(2026, 2, 5)), (t.PostingStatus, t.PostedBy, t.ErpDocumentDate.Value)));
            // Seed pays both sales persons by bill, so posting uses two numbers: next becomes next
            // + 2.
            Assert.Equal(next + 2, database.Options.First().BillNextNumber);
            // SP1's bill takes the first number, padded to six digits: with next 7 the id is
            // CB000007.
            Assert.Equal($"CB{next:000000}", saved.Totals.First(t => t.SalesPersonExternalId == "SP1").ErpDocumentId);
        }

        // Ui.Answer is set to Yes before cmdDelete is clicked; the checks below expect the
        // calculation and all its totals gone.
        Ui.Answer = DialogResult.Yes;
        Ui.Run(() =>
        {
            form.dgvCalculations.CurrentCell = form.dgvCalculations.Rows.Cast<DataGridViewRow>().Single(r => r.DataBoundItem == calculation).Cells[0];
            form.cmdDelete.PerformClick();
        });

        using (CCContext database = Database())
        {
            Assert.False(database.Calculations.Any(c => c.Id == calculation.Id));
            Assert.False(database.CalculationTotals.Any(t => t.CalculationId == calculation.Id));
        }
    }

    [Fact]
    public void ACalculationWhoseBillsAreAllRefusedKeepsItsStatus()
    {
        Seed();
        Ui.Run(() =>
        {
            CCContext context = Factory.GetDbContext();
            // Every sales person gets the vendor NOSUCH, so each bill of the posting is refused.
            context.SalesPersons.ToList().ForEach(s => s.VendorId = "NOSUCH");
            context.SaveChanges();
        });
        MainForm main = Start();
        CalculationsListForm form = Open<CalculationsListForm>(main, "Commissions", "CalculationsList");
        Calculation calculation = NewCalculation(form);

        Ui.Wait(() => form.PostAsync(calculation, new DateTime(2026, 2, 5)));

        using CCContext database = Database();
        Calculation saved = database.Calculations.Include(c => c.Totals).Single(c => c.Id == calculation.Id);
        // With every total in error the calculation stays a draft.
        Assert.Equal(CalculationStatusEnum.Draft, saved.Status);
        Assert.All(saved.Totals, t => Assert.Equal(PostingStatusEnum.Error, t.PostingStatus));
    }

    [Fact]
    public void HelpOpensTheUserGuideAndTheAboutBox()
    {
        MainForm main = Start();
        Ui.Messages.Clear();

        // The user-guide menu handler is invoked directly; no message may result.
        Ui.Run(() => Ui.Call(main, "mnuHelpUserGuide_Click", main, EventArgs.Empty));
        AboutBox about = Ui.Run(() =>
        {
            AboutBox box = new AboutBox();
            box.Show();
            return box;
        });

        Assert.Empty(Ui.Messages);
        // The guide PDF must sit in the Resources folder beside the program's assembly.
        Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "Resources", "ZENVIVO Commissions Master User Guide.pdf")));
        Assert.Equal(("Commission Calculator", "Version 3.0.0.0", "Copyright © 2024"), Ui.Run(() => (about.lblProduct.Text, about.lblVersion.Text, about.lblCopyright.Text)));
    }
}

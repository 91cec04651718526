/*
 * Drives the main window, a two-level icon menu gated by the license. On load it reads the app
 * config, fills the list view with the top-level categories, then loads the license or creates and
 * saves an evaluation one, and reports its status. Clicking a category in the accordion, or
 * double-clicking it in the list view, replaces the list view items with that category's entries.
 * Double-clicking an entry opens its form through ShowForm. The license checks here and in the
 * double-click handler use the license state held by LicenseHelper, which the License menu can
 * replace.
 */
using Commission_Calculator.Calculations;
using Commission_Calculator.License;
using Commission_Calculator.Setup;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Navigation;
using Helpers;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace Main
{
	public partial class MainForm : DevExpress.XtraEditors.XtraForm
	{
		public MainForm()
		{
			InitializeComponent();
		}

		private void frmMain_Load(object sender, EventArgs e)
		{
			try
			{
				Trace.WriteLine("Hello");

				// The config is loaded before anything else so that later code can rely on it.
				AppConfig.Config = AppConfig.LoadAppConfig();

				// The icons are filled in before the license check, so the list view has items
				// even when an invalid or expired license ends the method early.
				GenerateMainNavigationIcons();

				if (LicenseHelper.LicenseFileExists())
				{
					LicenseHelper.LoadLicense();
				}
				else
				{
					LicenseHelper.CreateEvaluationLicense();
					LicenseHelper.SaveLicense();
				}

				// Invalid and Expired return before ShowLicenseInfo, so the status bar keeps its
				// "Unknown" text. Evaluation warns and then carries on. An unlisted status throws,
				// and the catch below reports it.
				switch (LicenseHelper.License.Status)
				{
					case ZENVIVO.Licensing.LicenseStatusEnum.Invalid:
						Feedback.UIMessage("Activation Code is invalid. Please contact your business partner for a new license.", MessageBoxButtons.OK, MessageBoxIcon.Error, false, TraceEventType.Information);
						return;
					case ZENVIVO.Licensing.LicenseStatusEnum.Expired:
						Feedback.UIMessage("The license has expired. Please contact your business partner for a new license.", MessageBoxButtons.OK, MessageBoxIcon.Warning, false, TraceEventType.Information);
						return;
					case ZENVIVO.Licensing.LicenseStatusEnum.Evaluation:
						Feedback.UIMessage($"Your license will expire in {LicenseHelper.EvaluationDaysLeft} days. Please contact your business partner for a new license.", MessageBoxButtons.OK, MessageBoxIcon.Information, false, TraceEventType.Information);
						break;
					case ZENVIVO.Licensing.LicenseStatusEnum.Licensed:
						break;
					default:
						throw new InvalidOperationException("Invalid value of license status.");
				}

				ShowLicenseInfo();
			}
			catch (Exception ex)
			{
				General.ReportErrors(ex);
			}
		}

		/// <summary>
		/// Any form with a parameterless constructor can be opened this way. If the form that
		/// Factory returns is already visible, it is brought to the front instead of being shown
		/// again.
		/// </summary>
		private void ShowForm<T>() where T : Form, new()
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				T frm = Factory.GetForm<T>();
				if (frm.Visible)
					frm.BringToFront();
				else
					frm.Show();
			}
			catch (Exception ex)
			{
				General.ReportErrors(ex);
			}
			finally
			{
				// Runs in finally so the wait cursor is reset even when creating or showing the
				// form throws.
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// The same validity and version test as lvwMain_DoubleClick decides whether real license
		/// details appear.
		/// </summary>
		private void ShowLicenseInfo()
		{
			if (!LicenseHelper.License.IsValid || LicenseHelper.Version != "3.0")
			{
				toolStripLicensedTo.Text = "Unknown";
				toolStripExpirationDate.Text = "Unknown";
			}
			else
			{
				toolStripLicensedTo.Text = LicenseHelper.License.GetComponentValue("LicensedTo");
				// A null expiration date gives a null Text, so the label shows blank.
				toolStripExpirationDate.Text = LicenseHelper.License.GetExpirationDate()?.ToShortDateString();
				// For example, a Standard edition license with 5 sales persons shows "Standard
				// Edition, 5 Sales Persons".
				toolStripLicenseOther.Text = $"{LicenseHelper.Edition.ToString()} Edition, {LicenseHelper.SalesPersonsCount} Sales Persons";
			}
		}

		private void mnuSettingsSettings_Click(object sender, EventArgs e)
		{
			try
			{
				var frmSettings = new SettingsForm();
				frmSettings.Config = AppConfig.Config.Clone();

				frmSettings.ShowDialog(this);

				frmSettings.Dispose();
			}
			catch (Exception ex)
			{
				General.ReportErrors(ex);
			}
		}

		private void mnuHelpAbout_Click(object sender, EventArgs e)
		{
			try
			{
				var frmAbout = new AboutBox();
				frmAbout.ShowDialog(this);

				frmAbout.Dispose();
			}
			catch (Exception ex)
			{
				General.ReportErrors(ex);
			}
		}

		private void mnuSettingsLicense_Click(object sender, EventArgs e)
		{
			try
			{
				using (var frmLicense = new LicenseForm())
				{
					// The dialog gets the value returned by Clone. LicenseHelper.License is only
					// reassigned and saved when the dialog closes with OK.
					frmLicense.License = LicenseHelper.License.Clone();
					frmLicense.ShowDialog(this);
					if (frmLicense.DialogResult == DialogResult.OK)
					{
						LicenseHelper.License = frmLicense.License;
						LicenseHelper.SaveLicense();

						ShowLicenseInfo();
					}
				}
			}
			catch (Exception ex)
			{
				General.ReportErrors(ex);
			}
			finally
			{
				// Feedback.Hide runs whether the dialog succeeded, was cancelled or threw.
				Feedback.Hide();
			}
		}

		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void lvwMain_DoubleClick(object sender, EventArgs e)
		{

			// The license is checked before the selection, so every double-click is blocked while
			// the license is invalid or the version string does not match.
			if (!LicenseHelper.License.IsValid || LicenseHelper.Version != "3.0")
			{
				Feedback.UIMessage("The license is either invalid or expired. Please enter a valid license in the Settings menu.", MessageBoxButtons.OK, MessageBoxIcon.Warning, false, TraceEventType.Information);
				return;
			}

			if (lvwMain.SelectedItems.Count == 0)
				return;

			// Only the first selected item is used. Its Name must match one of the case labels,
			// which are the Name values set in the Generate...NavigationIcons methods.
			switch (lvwMain.SelectedItems[0].Name)
			{
				// The category entries Setup, Commissions and Smart rebuild the list and select
				// the matching accordion element, so both panes show the same category.
				case "Setup":
					GenerateSetupNavigationIcons();
					accordionMain.SelectElement(navSetup);
					break;
				case "Commissions":
					GenerateCalculationsNavigationIcons();
					accordionMain.SelectElement(Commissions);
					break;
				case "Smart":
					GenerateSmartNavigationIcons();
					accordionMain.SelectElement(navSmart);
					break;

				case "Options":
					ShowForm<OptionsForm>();
					break;
				case "Synchronize":
					ShowForm<SynchronizeForm>();
					break;
				case "RateTables":
					ShowForm<RateTablesFormNew>();
					break;
				case "SalesPersons":
					ShowForm<SalesPersonsForm>();
					break;
				case "Customers":
					ShowForm<CustomersFormNew>();
					break;

				case "CalculationsList":
					ShowForm<CalculationsListForm>();
					break;

				case "SmartFields":
					// Smart fields and smart rules are refused in the Standard edition. Every
					// other edition opens the form.
					if (LicenseHelper.Edition == EditionEnum.Standard)
					{
						Feedback.UIMessage("This feature is not available in the Standard edition.", MessageBoxButtons.OK, MessageBoxIcon.Warning, false, TraceEventType.Information);
						break;
					}

					ShowForm<Commission_Calculator.Smart.SmartFieldSelectionForm>();
					break;

				case "SmartRules":
					if (LicenseHelper.Edition == EditionEnum.Standard)
					{
						Feedback.UIMessage("This feature is not available in the Standard edition.", MessageBoxButtons.OK, MessageBoxIcon.Warning, false, TraceEventType.Information);
						break;
					}

					ShowForm<Commission_Calculator.Smart.SmartRulesListForm>();
					break;

				// Any unmatched Name is just shown back to the user in a message.
				default:
					Feedback.UIMessage(lvwMain.SelectedItems[0].Name, MessageBoxButtons.OK, MessageBoxIcon.Information, true, TraceEventType.Information);
					break;
			}
		}

		/// <summary>
		/// Each Generate method clears the list and rebuilds it. Each ImageKey must match a key set
		/// on imageLarge, the list view's LargeImageList, or the item is drawn without an icon.
		/// </summary>
		private void GenerateMainNavigationIcons()
		{
			lvwMain.Items.Clear();
			lvwMain.Items.Add(new ListViewItem { Name = "Setup", Text = "Setup", ImageKey = "imgSetup" });
			lvwMain.Items.Add(new ListViewItem { Name = "Smart", Text = "Smart Rules", ImageKey = "imgSmart" });
			lvwMain.Items.Add(new ListViewItem { Name = "Commissions", Text = "Commissions", ImageKey = "imgCommissions" });
		}

		private void GenerateSetupNavigationIcons()
		{
			lvwMain.Items.Clear();
			lvwMain.Items.Add(new ListViewItem { Name = "Options", Text = "Options", ImageKey = "imgOptions" });
			lvwMain.Items.Add(new ListViewItem { Name = "Synchronize", Text = "Synchronize", ImageKey = "imgSynchronize" });
			lvwMain.Items.Add(new ListViewItem { Name = "RateTables", Text = "Rate Tables", ImageKey = "imgTable" });
			lvwMain.Items.Add(new ListViewItem { Name = "SalesPersons", Text = "Sales Persons", ImageKey = "imgSalesPersons" });
			lvwMain.Items.Add(new ListViewItem { Name = "Customers", Text = "Customers", ImageKey = "imgCustomers" });
		}

		private void GenerateSmartNavigationIcons()
		{
			lvwMain.Items.Clear();
			lvwMain.Items.Add(new ListViewItem { Name = "SmartFields", Text = "Smart Fields", ImageKey = "imgSmartFields" });
			lvwMain.Items.Add(new ListViewItem { Name = "SmartRules", Text = "Smart Rules", ImageKey = "imgSmartRules" });
		}

		private void GenerateCalculationsNavigationIcons()
		{
			lvwMain.Items.Clear();
			lvwMain.Items.Add(new ListViewItem { Name = "CalculationsList", Text = "Calculations", ImageKey = "imgCalculate" });
		}

		private void navSetup_Click(object sender, EventArgs e)
		{
			GenerateSetupNavigationIcons();
		}

		private void navSmart_Click(object sender, EventArgs e)
		{
			GenerateSmartNavigationIcons();
		}

		private void navCalculations_Click(object sender, EventArgs e)
		{
			GenerateCalculationsNavigationIcons();
		}

		/// <summary>
		/// The guide is expected under a Resources folder next to the running assembly.
		/// </summary>
		private void mnuHelpUserGuide_Click(object sender, EventArgs e)
		{
			try
			{
				// Get the executable's directory
				string exeDir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

				// Build the path to the PDF
				string pdfPath = System.IO.Path.Combine(exeDir, "Resources", "ZENVIVO Commissions Master User Guide.pdf");

				// Use explorer to open the PDF
				using (var p = new Process())
				{
					p.StartInfo.FileName = "explorer";
					// The path is wrapped in quotes so that spaces in the file name reach explorer
					// as a single argument.
					p.StartInfo.Arguments = "\"" + pdfPath + "\"";
					p.Start();
				}
			}
			catch (Exception ex)
			{
				General.ReportErrors(ex);
			}
		}

	}
}

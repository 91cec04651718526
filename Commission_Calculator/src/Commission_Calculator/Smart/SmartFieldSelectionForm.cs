/*
 * Lets the user choose which fields that the accounting system offers, grouped by location, are
 * kept as smart field selections. Load reads the offered fields and the saved selections, then
 * checks each field node whose code is saved. OK walks the field nodes, removes the selections of
 * unchecked fields, adds selections for newly checked ones, and saves. Both steps use the one
 * context that the load makes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DataAccess;
using Helpers;
using Model.Smart;

namespace Commission_Calculator.Smart;

/// <summary>
/// Lists the fields the accounting system offers by location; the checked ones are saved as the smart fields that
/// rules can test.
/// </summary>
public class SmartFieldSelectionForm : DevExpress.XtraEditors.XtraForm
{
    /// <summary>
    /// Made when the form loads and used again by OK; it is null if the load failed before it was
    /// made, and the close handler allows for that.
    /// </summary>
    private CCContext _context;

    private DevExpress.XtraEditors.LabelControl lblHelp;
    internal TreeView tvwFields;
    internal DevExpress.XtraEditors.SimpleButton cmdOK;
    private DevExpress.XtraEditors.SimpleButton cmdCancel;

    public SmartFieldSelectionForm()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The reading of the fields that Load starts.
    /// </summary>
    internal Task Loading { get; private set; }

    private async void SmartFieldSelectionForm_Load(object sender, EventArgs e)
    {
        try
        {
            // Kept in Loading so a caller can wait for the tree to fill.
            Loading = LoadFieldsAsync();
            await Loading;
        }
        catch (Exception ex)
        {
            ex.ReportErrors();
            Close();
        }
        finally
        {
            // Closes the progress window that the accounting interface reports to while it reads,
            // whether or not the read succeeded.
            Feedback.Hide();
        }
    }

    private async Task LoadFieldsAsync()
    {
        _context = Factory.GetDbContext();
        List<SmartFieldLocation> locations = await Factory.GetErpInterface().GetSmartFieldsAsync();
        // Fields are matched to saved selections by code, not by database key.
        HashSet<string> selected = new HashSet<string>(_context.GetSmartFieldSelections().Select(s => s.SmartField.Code));

        tvwFields.Nodes.Clear();
        foreach (SmartFieldLocation location in locations)
        {
            TreeNode locationNode = tvwFields.Nodes.Add(location.Description);
            foreach (SmartField field in location.Fields)
                locationNode.Nodes.Add(new TreeNode(field.Description) { Tag = field, Checked = selected.Contains(field.Code) });
            locationNode.Expand();
        }
    }

    private void cmdOK_Click(object sender, EventArgs e)
    {
        try
        {
            List<SmartFieldSelection> selections = _context.GetSmartFieldSelections();
            foreach (TreeNode locationNode in tvwFields.Nodes)
            {
                foreach (TreeNode fieldNode in locationNode.Nodes)
                {
                    SmartField offered = (SmartField)fieldNode.Tag;
                    SmartFieldSelection selection = selections.FirstOrDefault(s => s.SmartField.Code == offered.Code);
                    if (!fieldNode.Checked)
                    {
                        if (selection != null)
                            _context.SmartFieldSelections.Remove(selection);
                        continue;
                    }

                    if (selection != null)
                        continue;

                    // A field saved before is reused as it is stored; only a field never saved is
                    // copied from the offer.
                    SmartField field = _context.SmartFields.FirstOrDefault(f => f.Code == offered.Code);
                    if (field == null)
                    {
                        field = offered.Clone();
                        // The database query does not see a location added earlier in this loop
                        // and not yet saved, so Local is searched next. With two new fields under
                        // one new location, the first field makes the location, the second finds
                        // it in Local, and one location row is saved.
                        field.Location = _context.SmartFieldLocations.FirstOrDefault(l => l.Description == locationNode.Text)
                            ?? _context.SmartFieldLocations.Local.FirstOrDefault(l => l.Description == locationNode.Text)
                            ?? new SmartFieldLocation { Description = locationNode.Text };
                    }
                    _context.SmartFieldSelections.Add(new SmartFieldSelection { SmartField = field });
                }
            }

            _context.SaveChanges();
            Close();
        }
        catch (Exception ex)
        {
            ex.ReportErrors();
        }
    }

    private void cmdCancel_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void SmartFieldSelectionForm_FormClosed(object sender, FormClosedEventArgs e)
    {
        _context?.RollBack<SmartFieldLocation, SmartField, SmartFieldSelection>();
        // Lets Factory.GetForm make a new form next time.
        this.DisposeForm();
    }

    /// <summary>
    /// Enter clicks OK and Escape clicks Cancel, because they are the form's accept and cancel
    /// buttons.
    /// </summary>
    private void InitializeComponent()
    {
        lblHelp = new DevExpress.XtraEditors.LabelControl();
        tvwFields = new TreeView();
        cmdOK = new DevExpress.XtraEditors.SimpleButton();
        cmdCancel = new DevExpress.XtraEditors.SimpleButton();
        SuspendLayout();
        // 
        // lblHelp
        // 
        lblHelp.Location = new System.Drawing.Point(12, 12);
        lblHelp.Name = "lblHelp";
        lblHelp.Text = "Check the fields that smart rules can test. The values of the first ten are kept with each calculation.";
        // 
        // tvwFields
        // 
        tvwFields.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        tvwFields.CheckBoxes = true;
        tvwFields.Location = new System.Drawing.Point(12, 36);
        tvwFields.Name = "tvwFields";
        tvwFields.Size = new System.Drawing.Size(520, 380);
        tvwFields.TabIndex = 0;
        // 
        // cmdOK
        // 
        cmdOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        cmdOK.Location = new System.Drawing.Point(356, 426);
        cmdOK.Name = "cmdOK";
        cmdOK.Size = new System.Drawing.Size(85, 23);
        cmdOK.TabIndex = 1;
        cmdOK.Text = "OK";
        cmdOK.Click += cmdOK_Click;
        // 
        // cmdCancel
        // 
        cmdCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        cmdCancel.Location = new System.Drawing.Point(447, 426);
        cmdCancel.Name = "cmdCancel";
        cmdCancel.Size = new System.Drawing.Size(85, 23);
        cmdCancel.TabIndex = 2;
        cmdCancel.Text = "Cancel";
        cmdCancel.Click += cmdCancel_Click;
        // 
        // SmartFieldSelectionForm
        // 
        AcceptButton = cmdOK;
        CancelButton = cmdCancel;
        ClientSize = new System.Drawing.Size(544, 461);
        Controls.Add(cmdCancel);
        Controls.Add(cmdOK);
        Controls.Add(tvwFields);
        Controls.Add(lblHelp);
        Name = "SmartFieldSelectionForm";
        StartPosition = FormStartPosition.CenterScreen;
        Text = "Smart Fields";
        FormClosed += SmartFieldSelectionForm_FormClosed;
        Load += SmartFieldSelectionForm_Load;
        ResumeLayout(false);
        PerformLayout();
    }
}

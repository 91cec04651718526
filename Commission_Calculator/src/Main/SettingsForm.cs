using System;
using System.Windows.Forms;
using Helpers;

namespace Main
{
    /// <summary>
    /// Edits the SQL Server and Sage 300 settings of the AppConfig it is given; OK saves them and makes them the current
    /// configuration.
    /// </summary>
    public class SettingsForm : DevExpress.XtraEditors.XtraForm
    {
        private TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.LabelControl lblSqlServer;
        private DevExpress.XtraEditors.LabelControl lblSqlDatabase;
        private DevExpress.XtraEditors.LabelControl lblSqlUser;
        private DevExpress.XtraEditors.LabelControl lblSqlPassword;
        private DevExpress.XtraEditors.LabelControl lblAccpacCompany;
        private DevExpress.XtraEditors.LabelControl lblAccpacUser;
        private DevExpress.XtraEditors.LabelControl lblAccpacPassword;
        private DevExpress.XtraEditors.LabelControl lblAccpacVersion;
        internal TextBox txtSqlServer;
        internal TextBox txtSqlDatabase;
        internal TextBox txtSqlUser;
        internal TextBox txtSqlPassword;
        internal CheckBox chkSqlTrustServerCertificate;
        internal TextBox txtAccpacCompany;
        internal TextBox txtAccpacUser;
        internal TextBox txtAccpacPassword;
        internal TextBox txtAccpacVersion;
        internal DevExpress.XtraEditors.SimpleButton cmdOK;
        private DevExpress.XtraEditors.SimpleButton cmdCancel;

        public SettingsForm()
        {
            InitializeComponent();
        }

        public AppConfig Config { get; set; }

        /// <summary>
        /// Config must be set before the form is shown; it is read here without a null check.
        /// </summary>
        private void SettingsForm_Load(object sender, EventArgs e)
        {
            txtSqlServer.Text = Config.SqlServer;
            txtSqlDatabase.Text = Config.SqlDatabase;
            txtSqlUser.Text = Config.SqlUser;
            txtSqlPassword.Text = Config.SqlPassword;
            chkSqlTrustServerCertificate.Checked = Config.SqlTrustServerCertificate;
            txtAccpacCompany.Text = Config.AccpacCompany;
            txtAccpacUser.Text = Config.AccpacUser;
            txtAccpacPassword.Text = Config.AccpacPassword;
            txtAccpacVersion.Text = Config.AccpacVersion;
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            try
            {
                // The texts are stored as typed, without trimming, so spaces around a server or
                // user name are kept.
                Config.SqlServer = txtSqlServer.Text;
                Config.SqlDatabase = txtSqlDatabase.Text;
                Config.SqlUser = txtSqlUser.Text;
                Config.SqlPassword = txtSqlPassword.Text;
                Config.SqlTrustServerCertificate = chkSqlTrustServerCertificate.Checked;
                Config.AccpacCompany = txtAccpacCompany.Text;
                Config.AccpacUser = txtAccpacUser.Text;
                Config.AccpacPassword = txtAccpacPassword.Text;
                Config.AccpacVersion = txtAccpacVersion.Text;

                // Saved before it becomes current: if saving throws, the error is reported, the
                // form stays open and AppConfig.Config is not replaced.
                Config.Save();
                AppConfig.Config = Config;

                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                ex.ReportErrors();
            }
        }

        /// <summary>
        /// Closing a modal form without a result returns Cancel, so the caller keeps its
        /// configuration; Esc reaches here too through CancelButton.
        /// </summary>
        private void cmdCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            tableLayoutPanel1 = new TableLayoutPanel();
            lblSqlServer = new DevExpress.XtraEditors.LabelControl();
            lblSqlDatabase = new DevExpress.XtraEditors.LabelControl();
            lblSqlUser = new DevExpress.XtraEditors.LabelControl();
            lblSqlPassword = new DevExpress.XtraEditors.LabelControl();
            lblAccpacCompany = new DevExpress.XtraEditors.LabelControl();
            lblAccpacUser = new DevExpress.XtraEditors.LabelControl();
            lblAccpacPassword = new DevExpress.XtraEditors.LabelControl();
            lblAccpacVersion = new DevExpress.XtraEditors.LabelControl();
            txtSqlServer = new TextBox();
            txtSqlDatabase = new TextBox();
            txtSqlUser = new TextBox();
            txtSqlPassword = new TextBox();
            chkSqlTrustServerCertificate = new CheckBox();
            txtAccpacCompany = new TextBox();
            txtAccpacUser = new TextBox();
            txtAccpacPassword = new TextBox();
            txtAccpacVersion = new TextBox();
            cmdOK = new DevExpress.XtraEditors.SimpleButton();
            cmdCancel = new DevExpress.XtraEditors.SimpleButton();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(lblSqlServer, 0, 0);
            tableLayoutPanel1.Controls.Add(txtSqlServer, 1, 0);
            tableLayoutPanel1.Controls.Add(lblSqlDatabase, 0, 1);
            tableLayoutPanel1.Controls.Add(txtSqlDatabase, 1, 1);
            tableLayoutPanel1.Controls.Add(lblSqlUser, 0, 2);
            tableLayoutPanel1.Controls.Add(txtSqlUser, 1, 2);
            tableLayoutPanel1.Controls.Add(lblSqlPassword, 0, 3);
            tableLayoutPanel1.Controls.Add(txtSqlPassword, 1, 3);
            tableLayoutPanel1.Controls.Add(chkSqlTrustServerCertificate, 1, 4);
            tableLayoutPanel1.Controls.Add(lblAccpacCompany, 0, 5);
            tableLayoutPanel1.Controls.Add(txtAccpacCompany, 1, 5);
            tableLayoutPanel1.Controls.Add(lblAccpacUser, 0, 6);
            tableLayoutPanel1.Controls.Add(txtAccpacUser, 1, 6);
            tableLayoutPanel1.Controls.Add(lblAccpacPassword, 0, 7);
            tableLayoutPanel1.Controls.Add(txtAccpacPassword, 1, 7);
            tableLayoutPanel1.Controls.Add(lblAccpacVersion, 0, 8);
            tableLayoutPanel1.Controls.Add(txtAccpacVersion, 1, 8);
            tableLayoutPanel1.Location = new System.Drawing.Point(12, 12);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 9;
            tableLayoutPanel1.Size = new System.Drawing.Size(420, 261);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // labels
            // 
            lblSqlServer.Name = "lblSqlServer";
            lblSqlServer.Text = "SQL Server:";
            lblSqlDatabase.Name = "lblSqlDatabase";
            lblSqlDatabase.Text = "Database:";
            lblSqlUser.Name = "lblSqlUser";
            lblSqlUser.Text = "User:";
            lblSqlPassword.Name = "lblSqlPassword";
            lblSqlPassword.Text = "Password:";
            lblAccpacCompany.Name = "lblAccpacCompany";
            lblAccpacCompany.Text = "Sage 300 company:";
            lblAccpacUser.Name = "lblAccpacUser";
            lblAccpacUser.Text = "Sage 300 user:";
            lblAccpacPassword.Name = "lblAccpacPassword";
            lblAccpacPassword.Text = "Sage 300 password:";
            lblAccpacVersion.Name = "lblAccpacVersion";
            lblAccpacVersion.Text = "Sage 300 version:";
            // 
            // inputs
            // 
            txtSqlServer.Dock = DockStyle.Fill;
            txtSqlServer.Name = "txtSqlServer";
            txtSqlDatabase.Dock = DockStyle.Fill;
            txtSqlDatabase.Name = "txtSqlDatabase";
            txtSqlUser.Dock = DockStyle.Fill;
            txtSqlUser.Name = "txtSqlUser";
            txtSqlPassword.Dock = DockStyle.Fill;
            txtSqlPassword.Name = "txtSqlPassword";
            txtSqlPassword.UseSystemPasswordChar = true;
            chkSqlTrustServerCertificate.AutoSize = true;
            chkSqlTrustServerCertificate.Name = "chkSqlTrustServerCertificate";
            chkSqlTrustServerCertificate.Text = "Trust the server certificate";
            txtAccpacCompany.Dock = DockStyle.Fill;
            txtAccpacCompany.Name = "txtAccpacCompany";
            txtAccpacUser.Dock = DockStyle.Fill;
            txtAccpacUser.Name = "txtAccpacUser";
            txtAccpacPassword.Dock = DockStyle.Fill;
            txtAccpacPassword.Name = "txtAccpacPassword";
            txtAccpacPassword.UseSystemPasswordChar = true;
            txtAccpacVersion.Dock = DockStyle.Fill;
            txtAccpacVersion.Name = "txtAccpacVersion";
            // 
            // cmdOK
            // 
            cmdOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cmdOK.Location = new System.Drawing.Point(256, 284);
            cmdOK.Name = "cmdOK";
            cmdOK.Size = new System.Drawing.Size(85, 23);
            cmdOK.TabIndex = 1;
            cmdOK.Text = "OK";
            cmdOK.Click += cmdOK_Click;
            // 
            // cmdCancel
            // 
            cmdCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cmdCancel.Location = new System.Drawing.Point(347, 284);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new System.Drawing.Size(85, 23);
            cmdCancel.TabIndex = 2;
            cmdCancel.Text = "Cancel";
            cmdCancel.Click += cmdCancel_Click;
            // 
            // SettingsForm
            // 
            AcceptButton = cmdOK;
            CancelButton = cmdCancel;
            ClientSize = new System.Drawing.Size(444, 319);
            Controls.Add(cmdCancel);
            Controls.Add(cmdOK);
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SettingsForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Settings";
            Load += SettingsForm_Load;
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}

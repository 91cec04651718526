namespace Main
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSettingsSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSettingsLicense = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpUserGuide = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.accordionMain = new DevExpress.XtraBars.Navigation.AccordionControl();
            this.accordionControlElement1 = new DevExpress.XtraBars.Navigation.AccordionControlElement();
            this.navSetup = new DevExpress.XtraBars.Navigation.AccordionControlElement();
            this.navSmart = new DevExpress.XtraBars.Navigation.AccordionControlElement();
            this.Commissions = new DevExpress.XtraBars.Navigation.AccordionControlElement();
            this.imageLarge = new System.Windows.Forms.ImageList(this.components);
            this.lvwMain = new System.Windows.Forms.ListView();
            this.imageSmall = new System.Windows.Forms.ImageList(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripLicensedTo = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripExpirationDate = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripLicenseOther = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.accordionMain)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.settingsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(3, 1, 0, 1);
            this.menuStrip1.Size = new System.Drawing.Size(668, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFileExit});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 22);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // mnuFileExit
            // 
            this.mnuFileExit.Name = "mnuFileExit";
            this.mnuFileExit.Size = new System.Drawing.Size(92, 22);
            this.mnuFileExit.Text = "E&xit";
            this.mnuFileExit.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSettingsSettings,
            this.mnuSettingsLicense});
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(61, 22);
            this.settingsToolStripMenuItem.Text = "&Settings";
            // 
            // mnuSettingsSettings
            // 
            this.mnuSettingsSettings.Name = "mnuSettingsSettings";
            this.mnuSettingsSettings.Size = new System.Drawing.Size(125, 22);
            this.mnuSettingsSettings.Text = "&Settings...";
            this.mnuSettingsSettings.Click += new System.EventHandler(this.mnuSettingsSettings_Click);
            // 
            // mnuSettingsLicense
            // 
            this.mnuSettingsLicense.Name = "mnuSettingsLicense";
            this.mnuSettingsLicense.Size = new System.Drawing.Size(125, 22);
            this.mnuSettingsLicense.Text = "&License...";
            this.mnuSettingsLicense.Click += new System.EventHandler(this.mnuSettingsLicense_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuHelpUserGuide,
            this.mnuHelpAbout});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 22);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // mnuHelpUserGuide
            // 
            this.mnuHelpUserGuide.Name = "mnuHelpUserGuide";
            this.mnuHelpUserGuide.Size = new System.Drawing.Size(180, 22);
            this.mnuHelpUserGuide.Text = "User Guide (PDF)...";
            this.mnuHelpUserGuide.Click += new System.EventHandler(this.mnuHelpUserGuide_Click);
            // 
            // mnuHelpAbout
            // 
            this.mnuHelpAbout.Name = "mnuHelpAbout";
            this.mnuHelpAbout.Size = new System.Drawing.Size(180, 22);
            this.mnuHelpAbout.Text = "&About...";
            this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(0, 27);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.accordionMain);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.lvwMain);
            this.splitContainer1.Size = new System.Drawing.Size(668, 425);
            this.splitContainer1.SplitterDistance = 141;
            this.splitContainer1.TabIndex = 8;
            // 
            // accordionMain
            // 
            this.accordionMain.AllowItemSelection = true;
            this.accordionMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.accordionMain.Elements.AddRange(new DevExpress.XtraBars.Navigation.AccordionControlElement[] {
            this.accordionControlElement1});
            this.accordionMain.Images = this.imageLarge;
            this.accordionMain.Location = new System.Drawing.Point(0, 0);
            this.accordionMain.Margin = new System.Windows.Forms.Padding(2);
            this.accordionMain.Name = "accordionMain";
            this.accordionMain.OptionsMinimizing.AllowMinimizeMode = DevExpress.Utils.DefaultBoolean.False;
            this.accordionMain.Size = new System.Drawing.Size(141, 425);
            this.accordionMain.TabIndex = 0;
            // 
            // accordionControlElement1
            // 
            this.accordionControlElement1.Elements.AddRange(new DevExpress.XtraBars.Navigation.AccordionControlElement[] {
            this.navSetup,
            this.navSmart,
            this.Commissions});
            this.accordionControlElement1.Expanded = true;
            this.accordionControlElement1.Name = "accordionControlElement1";
            this.accordionControlElement1.Text = "Main Menu";
            // 
            // navSetup
            // 
            this.navSetup.ImageOptions.ImageIndex = 1;
            this.navSetup.ImageOptions.ImageLayoutMode = DevExpress.XtraBars.Navigation.ImageLayoutMode.AutoLayout;
            this.navSetup.Name = "navSetup";
            this.navSetup.Style = DevExpress.XtraBars.Navigation.ElementStyle.Item;
            this.navSetup.Text = "Setup";
            this.navSetup.Click += new System.EventHandler(this.navSetup_Click);
            // 
            // navSmart
            // 
            this.navSmart.ImageOptions.ImageIndex = 9;
            this.navSmart.ImageOptions.ImageLayoutMode = DevExpress.XtraBars.Navigation.ImageLayoutMode.AutoLayout;
            this.navSmart.Name = "navSmart";
            this.navSmart.Style = DevExpress.XtraBars.Navigation.ElementStyle.Item;
            this.navSmart.Text = "Smart Rules";
            this.navSmart.Click += new System.EventHandler(this.navSmart_Click);
            // 
            // Commissions
            // 
            this.Commissions.ImageOptions.ImageIndex = 2;
            this.Commissions.ImageOptions.ImageLayoutMode = DevExpress.XtraBars.Navigation.ImageLayoutMode.AutoLayout;
            this.Commissions.Name = "Commissions";
            this.Commissions.Style = DevExpress.XtraBars.Navigation.ElementStyle.Item;
            this.Commissions.Text = "Commissions";
            this.Commissions.Click += new System.EventHandler(this.navCalculations_Click);
            // 
            // imageLarge
            // 
            this.imageLarge.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageLarge.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageLarge.ImageStream")));
            this.imageLarge.TransparentColor = System.Drawing.Color.Transparent;
            this.imageLarge.Images.SetKeyName(0, "imgHome");
            this.imageLarge.Images.SetKeyName(1, "imgSetup");
            this.imageLarge.Images.SetKeyName(2, "imgCommissions");
            this.imageLarge.Images.SetKeyName(3, "imgOptions");
            this.imageLarge.Images.SetKeyName(4, "imgTable");
            this.imageLarge.Images.SetKeyName(5, "imgCustomers");
            this.imageLarge.Images.SetKeyName(6, "imgSalesPersons");
            this.imageLarge.Images.SetKeyName(7, "imgCalculate");
            this.imageLarge.Images.SetKeyName(8, "imgSynchronize");
            this.imageLarge.Images.SetKeyName(9, "imgSmart");
            this.imageLarge.Images.SetKeyName(10, "imgSmartFields");
            this.imageLarge.Images.SetKeyName(11, "imgSmartRules");
            // 
            // lvwMain
            // 
            this.lvwMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwMain.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.lvwMain.LargeImageList = this.imageLarge;
            this.lvwMain.Location = new System.Drawing.Point(0, 0);
            this.lvwMain.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lvwMain.Name = "lvwMain";
            this.lvwMain.Size = new System.Drawing.Size(523, 425);
            this.lvwMain.TabIndex = 0;
            this.lvwMain.UseCompatibleStateImageBehavior = false;
            this.lvwMain.DoubleClick += new System.EventHandler(this.lvwMain_DoubleClick);
            // 
            // imageSmall
            // 
            this.imageSmall.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageSmall.ImageStream")));
            this.imageSmall.TransparentColor = System.Drawing.Color.Transparent;
            this.imageSmall.Images.SetKeyName(0, "imgHome");
            this.imageSmall.Images.SetKeyName(1, "imgSetup");
            this.imageSmall.Images.SetKeyName(2, "imgCommissions");
            this.imageSmall.Images.SetKeyName(3, "imgOptions");
            this.imageSmall.Images.SetKeyName(4, "imgTable");
            this.imageSmall.Images.SetKeyName(5, "imgCustomers");
            this.imageSmall.Images.SetKeyName(6, "imgSalesPersons");
            this.imageSmall.Images.SetKeyName(7, "imgCalculate");
            this.imageSmall.Images.SetKeyName(8, "imgSmart");
            this.imageSmall.Images.SetKeyName(9, "imgSmartFields");
            this.imageSmall.Images.SetKeyName(10, "imgSmartRules");
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripLicensedTo,
            this.toolStripStatusLabel3,
            this.toolStripExpirationDate,
            this.toolStripLicenseOther});
            this.statusStrip1.Location = new System.Drawing.Point(0, 452);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 12, 0);
            this.statusStrip1.Size = new System.Drawing.Size(668, 22);
            this.statusStrip1.TabIndex = 9;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(72, 17);
            this.toolStripStatusLabel1.Text = "Licensed To:";
            // 
            // toolStripLicensedTo
            // 
            this.toolStripLicensedTo.Name = "toolStripLicensedTo";
            this.toolStripLicensedTo.Size = new System.Drawing.Size(58, 17);
            this.toolStripLicensedTo.Text = "Unknown";
            // 
            // toolStripStatusLabel3
            // 
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel3.Size = new System.Drawing.Size(89, 17);
            this.toolStripStatusLabel3.Text = "Expiration Date:";
            // 
            // toolStripExpirationDate
            // 
            this.toolStripExpirationDate.Name = "toolStripExpirationDate";
            this.toolStripExpirationDate.Size = new System.Drawing.Size(58, 17);
            this.toolStripExpirationDate.Text = "Unknown";
            // 
            // toolStripLicenseOther
            // 
            this.toolStripLicenseOther.Name = "toolStripLicenseOther";
            this.toolStripLicenseOther.Size = new System.Drawing.Size(0, 17);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(668, 474);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Commissions Master";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.accordionMain)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuFileExit;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuSettingsSettings;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuHelpAbout;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ListView lvwMain;
        private System.Windows.Forms.ImageList imageSmall;
        private System.Windows.Forms.ImageList imageLarge;
        private System.Windows.Forms.ToolStripMenuItem mnuSettingsLicense;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripLicensedTo;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
        private System.Windows.Forms.ToolStripStatusLabel toolStripExpirationDate;
        private DevExpress.XtraBars.Navigation.AccordionControl accordionMain;
        private DevExpress.XtraBars.Navigation.AccordionControlElement accordionControlElement1;
        private DevExpress.XtraBars.Navigation.AccordionControlElement accordionControlElement5;
        private DevExpress.XtraBars.Navigation.AccordionControlElement accordionControlElement2;
        private DevExpress.XtraBars.Navigation.AccordionControlElement accordionControlElement3;
        private DevExpress.XtraBars.Navigation.AccordionControlElement navSetup;
        private DevExpress.XtraBars.Navigation.AccordionControlElement navSmart;
        private DevExpress.XtraBars.Navigation.AccordionControlElement Commissions;
        private System.Windows.Forms.ToolStripStatusLabel toolStripLicenseOther;
        private System.Windows.Forms.ToolStripMenuItem mnuHelpUserGuide;
    }
}

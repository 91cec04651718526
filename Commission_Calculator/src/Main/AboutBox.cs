using System;
using System.Reflection;
using System.Windows.Forms;

namespace Main
{
    /// <summary>
    /// The product, version, copyright and description that the assembly states.
    /// </summary>
    public class AboutBox : DevExpress.XtraEditors.XtraForm
    {
        internal DevExpress.XtraEditors.LabelControl lblProduct;
        internal DevExpress.XtraEditors.LabelControl lblVersion;
        internal DevExpress.XtraEditors.LabelControl lblCopyright;
        internal DevExpress.XtraEditors.LabelControl lblDescription;
        private DevExpress.XtraEditors.SimpleButton cmdOK;

        public AboutBox()
        {
            InitializeComponent();

            // The assembly that holds this form, so its attributes are the ones shown.
            Assembly assembly = Assembly.GetExecutingAssembly();
            // With the attribute missing the label is left empty.
            lblProduct.Text = assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product;
            lblVersion.Text = "Version " + assembly.GetName().Version;
            lblCopyright.Text = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;
            lblDescription.Text = assembly.GetCustomAttribute<AssemblyDescriptionAttribute>()?.Description;
            // The title reads just "About " when there is no product attribute.
            Text = "About " + lblProduct.Text;
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            lblProduct = new DevExpress.XtraEditors.LabelControl();
            lblVersion = new DevExpress.XtraEditors.LabelControl();
            lblCopyright = new DevExpress.XtraEditors.LabelControl();
            lblDescription = new DevExpress.XtraEditors.LabelControl();
            cmdOK = new DevExpress.XtraEditors.SimpleButton();
            SuspendLayout();
            // 
            // lblProduct
            // 
            lblProduct.Location = new System.Drawing.Point(12, 12);
            lblProduct.Name = "lblProduct";
            // 
            // lblVersion
            // 
            lblVersion.Location = new System.Drawing.Point(12, 36);
            lblVersion.Name = "lblVersion";
            // 
            // lblCopyright
            // 
            lblCopyright.Location = new System.Drawing.Point(12, 60);
            lblCopyright.Name = "lblCopyright";
            // 
            // lblDescription
            // 
            lblDescription.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            lblDescription.Location = new System.Drawing.Point(12, 84);
            lblDescription.Name = "lblDescription";
            lblDescription.Size = new System.Drawing.Size(360, 60);
            // 
            // cmdOK
            // 
            cmdOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cmdOK.Location = new System.Drawing.Point(287, 154);
            cmdOK.Name = "cmdOK";
            cmdOK.Size = new System.Drawing.Size(85, 23);
            cmdOK.TabIndex = 0;
            cmdOK.Text = "OK";
            cmdOK.Click += cmdOK_Click;
            // 
            // AboutBox
            // 
            AcceptButton = cmdOK;
            ClientSize = new System.Drawing.Size(384, 189);
            Controls.Add(cmdOK);
            Controls.Add(lblDescription);
            Controls.Add(lblCopyright);
            Controls.Add(lblVersion);
            Controls.Add(lblProduct);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutBox";
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }
    }
}

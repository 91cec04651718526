namespace Commission_Calculator.Setup
{
	partial class RateTablesFormNew
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			lblHelp = new DevExpress.XtraEditors.LabelControl();
			dxgRateTables = new DevExpress.XtraGrid.GridControl();
			gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
			colRateTableName = new DevExpress.XtraGrid.Columns.GridColumn();
			dxgRateTableDetails = new DevExpress.XtraGrid.GridControl();
			gridViewRateDetails = new DevExpress.XtraGrid.Views.Grid.GridView();
			colRangeFrom = new DevExpress.XtraGrid.Columns.GridColumn();
			colRangeTo = new DevExpress.XtraGrid.Columns.GridColumn();
			colPercentage = new DevExpress.XtraGrid.Columns.GridColumn();
			colAmount = new DevExpress.XtraGrid.Columns.GridColumn();
			cmdCancel = new DevExpress.XtraEditors.SimpleButton();
			cmdOK = new DevExpress.XtraEditors.SimpleButton();
			((System.ComponentModel.ISupportInitialize)dxgRateTables).BeginInit();
			((System.ComponentModel.ISupportInitialize)gridView1).BeginInit();
			((System.ComponentModel.ISupportInitialize)dxgRateTableDetails).BeginInit();
			((System.ComponentModel.ISupportInitialize)gridViewRateDetails).BeginInit();
			SuspendLayout();
			// 
			// lblHelp
			// 
			lblHelp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			lblHelp.Appearance.Options.UseTextOptions = true;
			lblHelp.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
			lblHelp.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			lblHelp.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			lblHelp.Location = new System.Drawing.Point(12, 12);
			lblHelp.Name = "lblHelp";
			lblHelp.Size = new System.Drawing.Size(1878, 237);
			lblHelp.TabIndex = 0;
			lblHelp.Text = "labelControl1";
			// 
			// dxgRateTables
			// 
			dxgRateTables.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			dxgRateTables.Location = new System.Drawing.Point(12, 255);
			dxgRateTables.MainView = gridView1;
			dxgRateTables.Name = "dxgRateTables";
			dxgRateTables.Size = new System.Drawing.Size(698, 673);
			dxgRateTables.TabIndex = 1;
			dxgRateTables.UseEmbeddedNavigator = true;
			dxgRateTables.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView1 });
			// 
			// gridView1
			// 
			gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { colRateTableName });
			gridView1.GridControl = dxgRateTables;
			gridView1.Name = "gridView1";
			gridView1.OptionsDetail.EnableMasterViewMode = false;
			gridView1.OptionsView.ShowGroupPanel = false;
			// 
			// colRateTableName
			// 
			colRateTableName.Caption = "Rate Table Name";
			colRateTableName.FieldName = "Description";
			colRateTableName.MinWidth = 40;
			colRateTableName.Name = "colRateTableName";
			colRateTableName.Visible = true;
			colRateTableName.VisibleIndex = 0;
			colRateTableName.Width = 150;
			// 
			// dxgRateTableDetails
			// 
			dxgRateTableDetails.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			dxgRateTableDetails.Location = new System.Drawing.Point(716, 255);
			dxgRateTableDetails.MainView = gridViewRateDetails;
			dxgRateTableDetails.Name = "dxgRateTableDetails";
			dxgRateTableDetails.Size = new System.Drawing.Size(1174, 673);
			dxgRateTableDetails.TabIndex = 2;
			dxgRateTableDetails.UseEmbeddedNavigator = true;
			dxgRateTableDetails.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridViewRateDetails });
			// 
			// gridViewRateDetails
			// 
			gridViewRateDetails.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { colRangeFrom, colRangeTo, colPercentage, colAmount });
			gridViewRateDetails.GridControl = dxgRateTableDetails;
			gridViewRateDetails.Name = "gridViewRateDetails";
			gridViewRateDetails.OptionsCustomization.AllowColumnMoving = false;
			gridViewRateDetails.OptionsCustomization.AllowFilter = false;
			gridViewRateDetails.OptionsCustomization.AllowGroup = false;
			gridViewRateDetails.OptionsCustomization.AllowQuickHideColumns = false;
			gridViewRateDetails.OptionsCustomization.AllowSort = false;
			gridViewRateDetails.OptionsFilter.AllowFilterEditor = false;
			gridViewRateDetails.OptionsView.ShowGroupPanel = false;
			gridViewRateDetails.InitNewRow += gridViewRateDetails_InitNewRow;
			gridViewRateDetails.ValidatingEditor += gridViewRateDetails_ValidatingEditor;
			// 
			// colRangeFrom
			// 
			colRangeFrom.AppearanceCell.Options.UseTextOptions = true;
			colRangeFrom.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			colRangeFrom.AppearanceHeader.Options.UseTextOptions = true;
			colRangeFrom.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			colRangeFrom.Caption = "Range From";
			colRangeFrom.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			colRangeFrom.FieldName = "From";
			colRangeFrom.MinWidth = 40;
			colRangeFrom.Name = "colRangeFrom";
			colRangeFrom.OptionsColumn.ReadOnly = true;
			colRangeFrom.Visible = true;
			colRangeFrom.VisibleIndex = 0;
			colRangeFrom.Width = 150;
			// 
			// colRangeTo
			// 
			colRangeTo.AppearanceCell.Options.UseTextOptions = true;
			colRangeTo.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			colRangeTo.AppearanceHeader.Options.UseTextOptions = true;
			colRangeTo.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			colRangeTo.Caption = "Range To";
			colRangeTo.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			colRangeTo.FieldName = "UpTo";
			colRangeTo.MinWidth = 40;
			colRangeTo.Name = "colRangeTo";
			colRangeTo.Visible = true;
			colRangeTo.VisibleIndex = 1;
			colRangeTo.Width = 150;
			// 
			// colPercentage
			// 
			colPercentage.AppearanceCell.Options.UseTextOptions = true;
			colPercentage.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			colPercentage.AppearanceHeader.Options.UseTextOptions = true;
			colPercentage.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			colPercentage.Caption = "Percentage";
			colPercentage.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			colPercentage.FieldName = "Rate";
			colPercentage.MinWidth = 40;
			colPercentage.Name = "colPercentage";
			colPercentage.Visible = true;
			colPercentage.VisibleIndex = 2;
			colPercentage.Width = 150;
			// 
			// colAmount
			// 
			colAmount.AppearanceCell.Options.UseTextOptions = true;
			colAmount.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			colAmount.AppearanceHeader.Options.UseTextOptions = true;
			colAmount.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			colAmount.Caption = "Amount";
			colAmount.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
			colAmount.FieldName = "Amount";
			colAmount.MinWidth = 40;
			colAmount.Name = "colAmount";
			colAmount.Visible = true;
			colAmount.VisibleIndex = 3;
			colAmount.Width = 150;
			// 
			// cmdCancel
			// 
			cmdCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			cmdCancel.Location = new System.Drawing.Point(1720, 934);
			cmdCancel.Name = "cmdCancel";
			cmdCancel.Size = new System.Drawing.Size(170, 45);
			cmdCancel.TabIndex = 4;
			cmdCancel.Text = "Cancel";
			cmdCancel.Click += cmdCancel_Click;
			// 
			// cmdOK
			// 
			cmdOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			cmdOK.Location = new System.Drawing.Point(1544, 934);
			cmdOK.Name = "cmdOK";
			cmdOK.Size = new System.Drawing.Size(170, 45);
			cmdOK.TabIndex = 3;
			cmdOK.Text = "OK";
			cmdOK.Click += cmdOK_Click;
			// 
			// RateTablesFormNew
			// 
			AcceptButton = cmdOK;
			AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = cmdCancel;
			ClientSize = new System.Drawing.Size(1902, 991);
			Controls.Add(cmdCancel);
			Controls.Add(cmdOK);
			Controls.Add(dxgRateTableDetails);
			Controls.Add(dxgRateTables);
			Controls.Add(lblHelp);
			Name = "RateTablesFormNew";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = "Rate Tables";
			FormClosed += RateTablesFormNew_FormClosed;
			Load += RateTablesFormNew_Load;
			((System.ComponentModel.ISupportInitialize)dxgRateTables).EndInit();
			((System.ComponentModel.ISupportInitialize)gridView1).EndInit();
			((System.ComponentModel.ISupportInitialize)dxgRateTableDetails).EndInit();
			((System.ComponentModel.ISupportInitialize)gridViewRateDetails).EndInit();
			ResumeLayout(false);
		}

		#endregion

		private DevExpress.XtraEditors.LabelControl lblHelp;
		private DevExpress.XtraGrid.GridControl dxgRateTables;
		private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
		private DevExpress.XtraGrid.GridControl dxgRateTableDetails;
		private DevExpress.XtraGrid.Views.Grid.GridView gridViewRateDetails;
		private DevExpress.XtraGrid.Columns.GridColumn colRateTableName;
		private DevExpress.XtraGrid.Columns.GridColumn colRangeFrom;
		private DevExpress.XtraGrid.Columns.GridColumn colRangeTo;
		private DevExpress.XtraGrid.Columns.GridColumn colPercentage;
		private DevExpress.XtraGrid.Columns.GridColumn colAmount;
		private DevExpress.XtraEditors.SimpleButton cmdCancel;
		private DevExpress.XtraEditors.SimpleButton cmdOK;
	}
}

/*
 * Edits rate tables and their range rows in two linked grids, and keeps every change in one
 * database context until OK saves it. Load reads the first Options record, which sets the help
 * text, whether the From column shows, and the number formats. It then binds the left grid to the
 * rate tables and the right grid to the Details of the selected table. Edits to UpTo are checked
 * against the rows before and after, and each row's From is set to the previous UpTo plus
 * RangeIncrement. Cancel and closing the form both roll back unsaved RateTable and RateTableDetail
 * changes.
 */
using DataAccess;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Helpers;
using Model;
using Model.Setup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Commission_Calculator.Setup
{
	public partial class RateTablesFormNew : XtraForm
	{
		#region Data Members

		private DataAccess.CCContext _context;
		/// <summary>
		/// Read by both detail handlers for RangeIncrement, so they rely on Load having found an
		/// Options record.
		/// </summary>
		private Options _options;
		private readonly string _formatAmount = "#,##0.00";
		private readonly string _formatPercentage = "0.000000";

		#endregion

		#region Constructor

		public RateTablesFormNew()
		{
			InitializeComponent();
		}

		#endregion

		#region Event Handling

		private void RateTablesFormNew_Load(object sender, EventArgs e)
		{
			try
			{
				_context = Factory.GetDbContext();
				_options = _context.Options.FirstOrDefault();

				if (_options == null)
				{
					Feedback.UIMessage("Options are not setup. Please configure the Options before accessing Rate Tables.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					Close();
					return;
				}

				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.AppendLine(General.GetCalculationDescription(_options));
				sb.AppendLine();
				sb.Append("Use the Options screen to modify these settings.");
				lblHelp.Text = sb.ToString();

				// From is read-only and derived, so progressive tables hide it entirely.
				if (_options.RateTableRangeType == RateTableRangeTypeEnum.Progressive) colRangeFrom.Visible = false;

				// Range bounds follow the range base: with ProfitPercentage they use six decimals,
				// otherwise the amount format.
				colRangeFrom.DisplayFormat.FormatString = _options.RateTableRangeBase == RateTableRangeBaseEnum.ProfitPercentage ? _formatPercentage : _formatAmount;
				colRangeTo.DisplayFormat.FormatString = _options.RateTableRangeBase == RateTableRangeBaseEnum.ProfitPercentage ? _formatPercentage : _formatAmount;
				colPercentage.DisplayFormat.FormatString = _formatPercentage;
				colAmount.DisplayFormat.FormatString = _formatAmount;

				BindingSource rateTables = new();
				rateTables.DataSource = _context.GetRateTablesBindingList();
				dxgRateTables.DataSource = rateTables;
				
				// Chaining this source to rateTables with DataMember "Details" makes the right
				// grid follow the current row of the left grid.
				BindingSource rateTableDetails = new();
				rateTableDetails.DataSource = rateTables;
				rateTableDetails.DataMember = "Details";
				dxgRateTableDetails.DataSource = rateTableDetails;
			}
			catch (Exception ex)
			{
				General.ReportErrors(ex);
				Close();
			}
		}

		private void RateTablesFormNew_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Runs on every close, including after OK and after Esc through CancelButton, so
			// anything not yet saved is discarded.
			_context.RollBack<RateTable, RateTableDetail>();
			Factory.DisposeForm(this);
		}

		#endregion

		#region Button Handling

		private void cmdOK_Click(object sender, EventArgs e)
		{
			try
			{
				_context.SaveChanges();
				Close();
			}
			catch (Exception ex)
			{
				General.ReportErrors(ex);
			}
		}

		private void cmdCancel_Click(object sender, EventArgs e)
		{
			try
			{
				_context.RollBack<RateTable, RateTableDetail>();
				Close();
			}
			catch (Exception ex)
			{
				General.ReportErrors(ex);
			}
		}

		#endregion

		#region Rate Detail Handling

		private void gridViewRateDetails_ValidatingEditor(object sender, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e)
		{
			try
			{
				// Only UpTo is validated, because From is read-only and Rate and Amount have no
				// ordering rule.
				if (gridViewRateDetails.FocusedColumn.FieldName != "UpTo") return;

				decimal upTo;

				if (!decimal.TryParse(e.Value?.ToString(), out upTo))
				{
					e.Valid = false;
					e.ErrorText = "Please enter a valid numeric value.";
					return;
				}

				int handle = gridViewRateDetails.FocusedRowHandle;

				int sourceIndex = gridViewRateDetails.GetDataSourceRowIndex(handle);
				// The neighbours come from the stored list order, which matches the grid because
				// sorting is disabled in the designer.
				List<RateTableDetail> sourceList = (List<RateTableDetail>)((BindingSource)dxgRateTableDetails.DataSource).List;

				RateTableDetail? prevDetail = null;
				RateTableDetail? nextDetail = null;

				if (sourceIndex > 0) prevDetail = sourceList[sourceIndex - 1];
				if (sourceIndex < sourceList.Count - 1) nextDetail = sourceList[sourceIndex + 1];

				// The bounds are strict: between neighbours of 1000 and 5000, the value 3000
				// passes, while 1000 or 5000 is rejected.
				if (prevDetail != null && upTo <= prevDetail.UpTo)
				{
					e.Valid = false;
					e.ErrorText = "Values in the ranges must be arranged in ascending order.";
					return;
				}

				if (nextDetail != null && upTo >= nextDetail.UpTo)
				{
					e.Valid = false;
					e.ErrorText = "Values in the ranges must be arranged in ascending order.";
					return;
				}

				if (nextDetail != null)
				{
					int nextIndex = sourceList.IndexOf(nextDetail);
					int nextHandle = gridViewRateDetails.GetRowHandle(nextIndex);
					// Keeps ranges contiguous: with an increment of 1, an UpTo of 3000 sets the
					// next row's From to 3001.
					gridViewRateDetails.SetRowCellValue(nextHandle, "From", upTo + _options.RangeIncrement);
				}
			}
			catch (Exception ex)
			{
				General.ReportErrors(ex);
			}
		}

		private void gridViewRateDetails_InitNewRow(object sender, InitNewRowEventArgs e)
		{
			try
			{
				List<RateTableDetail> rateDetails = (List<RateTableDetail>)((BindingSource)dxgRateTableDetails.DataSource).List;
				// With fewer than two rows in the list, From is left as the new row was created.
				if (rateDetails.Count > 1)
				{
					decimal max = rateDetails.Max(d => d.UpTo);
					gridViewRateDetails.SetRowCellValue(e.RowHandle, "From", max + _options.RangeIncrement);
				}

				// Focus moves to UpTo because From cannot be edited.
				gridViewRateDetails.FocusedColumn = colRangeTo;
			}
			catch (Exception ex)
			{
				General.ReportErrors(ex);
			}
		}

		#endregion
	}
}

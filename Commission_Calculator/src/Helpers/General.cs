using System;
using System.Diagnostics;
using System.Windows.Forms;
using Model.Setup;

namespace Helpers
{
    public static class General
    {
        /// <summary>
        /// Shows the error's message and writes the whole error to the trace.
        /// </summary>
        public static void ReportErrors(this Exception ex)
        {
            Trace.TraceError(ex.ToString());
            Feedback.UIMessage(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// The calculation options as a sentence.
        /// </summary>
        public static string GetCalculationDescription(Options options)
        {
            return $"Commissions are calculated on the {options.CommissionBase.GetDescription().ToLower()} of the documents by their " +
                   $"{options.CommissionPaidOn.GetDescription().ToLower()}. The rate table ranges are {options.RateTableRangeType.GetDescription().ToLower()} " +
                   $"and based on the {options.RateTableRangeBase.GetDescription().ToLower()}; the rates apply to {options.RateApplyTo.GetDescription().ToLower()}.";
        }
    }
}

/*
 * Carries a pair of dates, FromDate and ToDate, that bound a selection.
 */
using ZENVIVO.Accpac.AP.Invoice;
using System;

namespace Commission_Calculator.Helpers
{
    class AccpacSelectionInformation
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }
}

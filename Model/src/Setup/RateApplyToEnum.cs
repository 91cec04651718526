/*
 * Whether rates apply to each transaction or to period totals.
 */
using System.ComponentModel;

namespace Model.Setup;

public enum RateApplyToEnum
{
    [Description("Individual Transactions")]
    IndividualTransactions,

    [Description("Totals for Period")]
    TotalsForPeriod,
}

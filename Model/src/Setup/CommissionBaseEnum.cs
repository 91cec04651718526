/*
 * Which invoice amount commission is based on: sales or profit.
 */
using System.ComponentModel;

namespace Model.Setup;

public enum CommissionBaseEnum
{
    [Description("Sales Amount")]
    SalesAmount,

    [Description("Profit Amount")]
    ProfitAmount,
}

/*
 * The measure that selects a rate table range: sales, profit, or profit percentage.
 */
using System.ComponentModel;

namespace Model.Setup;

public enum RateTableRangeBaseEnum
{
    [Description("Sales Amount")]
    SalesAmount,

    [Description("Profit Amount")]
    ProfitAmount,

    [Description("Profit Percentage")]
    ProfitPercentage
}

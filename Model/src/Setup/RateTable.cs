/*
 * Rate table with its detail rows, plus an extension that sorts the rows by UpTo and fills each
 * row's unmapped From from the previous row's limit.
 */
using System.ComponentModel.DataAnnotations;

namespace Model.Setup;

public class RateTable
{
    public int Id { get; set; }
    [MaxLength(60)] public string Description { get; set; }
    public List<RateTableDetail> Details { get; set; } = new List<RateTableDetail>();
}

public static class RateTableExtensions
{
    /// <summary>
    /// Precision is a decimal count such as Options.RangePrecision. With precision 2 and UpTo
    /// values 100 and 500, the first row gets From 0 and the second gets 100.01.
    /// </summary>
    public static void OrderAndInitDetails(this RateTable table, int precision)
    {
        // order
        table.Details = table.Details.OrderBy(d => d.UpTo).ToList();

        // set from
        var upTo = decimal.MinusOne / (decimal)Math.Pow(10, precision);
        // from holds the step; starting upTo at minus the step makes the first row begin at zero.
        var from = -upTo;
        foreach (var detail in table.Details)
        {
            detail.From = upTo + from;
            upTo = detail.UpTo;
        }
    }
}

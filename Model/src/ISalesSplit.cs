/*
 * Common shape for a sales split: sales person, optional id, and percentage.
 */
using Model.Setup;

namespace Model;

public interface ISalesSplit
{
    public int Id { get; set; }
    public SalesPerson? SalesPerson { get; set; }
    public decimal SplitPercentage { get; set; }
    public int? SalesPersonId { get; set; }
}

/*
 * Row in SmartOverrideSplits giving a sales person's split percentage under a smart rule, shaped
 * like CustomerSalesSplit.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Model.Setup;

namespace Model.Smart;

[Table("SmartOverrideSplits")]
public class SmartOverrideSplit : ISalesSplit
{
    public int? SmartRuleId { get; set; }
    public int Id { get; set; }
    public SalesPerson SalesPerson { get; set; }
    public decimal SplitPercentage { get; set; }
    public int? SalesPersonId { get; set; }
}

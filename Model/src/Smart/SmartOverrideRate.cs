/*
 * Row in SmartOverrideRates tying a sales person to a rate table under a smart rule.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Model.Setup;

namespace Model.Smart;

[Table("SmartOverrideRates")]
public class SmartOverrideRate
{
    public int? SmartRuleId { get; set; }
    public int Id { get; set; }
    public SalesPerson SalesPerson { get; set; }
    public RateTable RateTable { get; set; }

}

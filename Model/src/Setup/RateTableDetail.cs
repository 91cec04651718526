/*
 * One band of a rate table with its upper limit, rate and amount. From is not stored and gets its
 * value from OrderAndInitDetails.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Model.Setup;

/// <summary>
/// details are in rate tables
/// </summary>
[Table("RateTableDetails")]
public class RateTableDetail
{
    public int Id { get; set; }

    [NotMapped] public decimal From { get; set; }

    public decimal UpTo { get; set; }
    public decimal Rate { get; set; }
    public decimal Amount { get; set; }

    public int RateTableId { get; set; }
}

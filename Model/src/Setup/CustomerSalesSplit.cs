/*
 * Row in CustomerSalesSplits giving one sales person's split percentage for a customer; CustomerId
 * maps to column Customer_Id.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Model.Setup;

[Table("CustomerSalesSplits")]
public class CustomerSalesSplit : ISalesSplit
{
    public int Id { get; set; }
    public SalesPerson SalesPerson { get; set; }
    public decimal SplitPercentage { get; set; }
    public int? SalesPersonId { get; set; }

    [Column("Customer_Id")]
    public int? CustomerId { get; set; }
}

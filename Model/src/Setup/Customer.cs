/*
 * Entity for a customer, identified by a unique external id, with two length-capped text fields
 * and the sales splits that belong to it.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;

namespace Model.Setup;

/// <summary>
/// Because this index is unique, saving a second customer with the same ExternalId fails in the
/// database.
/// </summary>
[Index(nameof(ExternalId), IsUnique = true, Name = "IX_Customer_ExternalID")]
public class Customer
{
    public int Id { get; set; }
    public string ExternalId { get; set; }

    [MaxLength(60)] public string GroupID { get; set; }

    [MaxLength(60)] public string Name { get; set; }

    public List<CustomerSalesSplit> SalesSplits { get; set; } = new List<CustomerSalesSplit>();
}

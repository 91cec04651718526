/*
 * Sales person entity with a unique external id, an optional rate table, a payment method, and
 * length-capped vendor, employee, liability account and earning code fields. RateTableId is null
 * when no rate table is assigned.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;

namespace Model.Setup;

[Index(nameof(ExternalId), Name = "IX_SalesPerson_ExternalID", IsUnique = true)]
public class SalesPerson
{
    public int Id { get; set; }
    [MaxLength(60)] public string ExternalId { get; set; }
    [MaxLength(60)] public string Name { get; set; }

    public RateTable RateTable { get; set; }
    public int? RateTableId { get; set; }

    public PaymentMethodEnum PaymentMethod { get; set; }

    [MaxLength(60)] public string VendorId { get; set; }

    [MaxLength(60)] public string EmployeeId { get; set; }

    [MaxLength(60)] public string LiabilityAccount { get; set; }

    [MaxLength(60)] public string EarningCode { get; set; }
}

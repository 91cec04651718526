/*
 * Models an ERP sales invoice and aggregates over a set of invoices. Each invoice keeps its sales
 * amounts with and without taxes and its cost. Profit and profit percentage are derived from these
 * on every read and are never stored. It also holds ten optional free-text smart field values, the
 * sales person splits and the payment schedule instalments. InvoiceExtensions sums these figures
 * across any sequence of invoices, and an empty sequence gives zero for every total.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Model.ERP
{
    public class Invoice
    {
        public int Id { get; set; }
        public Setup.Customer? Customer { get; set; }
        public string? InvoiceNo { get; set; }
        public DateTime InvoiceDate { get; set; }
        public decimal SalesAmountWithTaxes { get; set; }
        public decimal SalesAmountWithoutTaxes { get; set; }
        public decimal CostAmount { get; set; }
        public decimal ProfitAmount => SalesAmountWithoutTaxes - CostAmount;
        /// <summary>
        /// Percentage of profit over the sales amount without taxes, rounded to 6 decimals. A zero
        /// sales amount returns 0 instead of dividing, because decimal division by zero throws.
        /// Example: sales 200 and cost 150 give profit 50, and 50 / 200 * 100 = 25.
        /// </summary>
        public decimal ProfitPercentage => SalesAmountWithoutTaxes == 0 ? 0 : Math.Round(ProfitAmount / SalesAmountWithoutTaxes * 100m, 6);
        public string? Reference { get; set; } 
        public string? Description { get; set; }
        public string? OrderNo { get; set; }
        public string? PONo { get; set; }
        public string? Comments { get; set; }
        public string? SmartFieldValue01 { get; set; }
        public string? SmartFieldValue02 { get; set; }
        public string? SmartFieldValue03 { get; set; }
        public string? SmartFieldValue04 { get; set; }
        public string? SmartFieldValue05 { get; set; }
        public string? SmartFieldValue06 { get; set; }
        public string? SmartFieldValue07 { get; set; }
        public string? SmartFieldValue08 { get; set; }
        public string? SmartFieldValue09 { get; set; }
        public string? SmartFieldValue10 { get; set; }
        /// <summary>
        /// NotMapped keeps Entity Framework from treating this as a column. A new list is built on
        /// each read, so index 0 is SmartFieldValue01, and changing the list does not change the
        /// properties.
        /// </summary>
        [NotMapped]
        public List<string?> SmartFieldValues => [SmartFieldValue01, SmartFieldValue02, SmartFieldValue03, SmartFieldValue04, SmartFieldValue05, SmartFieldValue06, SmartFieldValue07, SmartFieldValue08, SmartFieldValue09, SmartFieldValue10];

        public List<InvoiceSalesSplit> SalesSplits { get; set; } = [];

        public List<PaymentSchedule> PaymentSchedules { get; set; } = [];
    }

    public static class InvoiceExtensions
    {
        public static decimal GetTotalSalesAmountWithTaxes(this IEnumerable<Invoice> invoices) => invoices.Sum(i => i.SalesAmountWithTaxes);
        public static decimal GetTotalSalesAmountWithoutTaxes(this IEnumerable<Invoice> invoices) => invoices.Sum(i => i.SalesAmountWithoutTaxes);
        public static decimal GetTotalCostAmount(this IEnumerable<Invoice> invoices) => invoices.Sum(i => i.CostAmount);
        public static decimal GetTotalProfitAmount(this IEnumerable<Invoice> invoices) => invoices.Sum(i => i.ProfitAmount);
        /// <summary>
        /// Weighted over the whole set, not an average of per-invoice percentages. Example: invoice
        /// A has sales 100 and profit 50, and invoice B has sales 300 and profit 30, so the result
        /// is 80 / 400 = 20%, not 30%. Each Get call enumerates the source again.
        /// </summary>
        public static decimal GetTotalProfitPercentage(this IEnumerable<Invoice> invoices) => invoices.GetTotalSalesAmountWithoutTaxes() == 0 ? 0 : Math.Round(invoices.GetTotalProfitAmount() / invoices.GetTotalSalesAmountWithoutTaxes() * 100m, 6);
        /// <summary>
        /// Adds every schedule's DueAmount across all invoices, and an invoice with no schedules
        /// adds 0.
        /// </summary>
        public static decimal GetTotalDueAmount(this IEnumerable<Invoice> invoices) => invoices.Sum(i => i.PaymentSchedules.Sum(ps => ps.DueAmount));
    }

    public class InvoiceSalesSplit : ISalesSplit
    {
        public int Id { get; set; }
        public Setup.SalesPerson? SalesPerson { get; set; }
        public decimal SplitPercentage { get; set; }
        public int? SalesPersonId { get; set; }
    }
}

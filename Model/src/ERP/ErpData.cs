/*
 * Container for lists of ERP invoices and payments, both starting empty.
 */
namespace Model.ERP
{
    public class ErpData
    {
        public List<Invoice> Invoices { get; set; } = new List<Invoice>();

        public List<Payment> Payments { get; set; } = new List<Payment>();
    }
}

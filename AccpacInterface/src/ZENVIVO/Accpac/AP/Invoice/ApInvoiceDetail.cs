/*
 * One distribution line of an AP invoice, written by CreateInvoiceAsync into the detail view:
 * DistCode to IDDIST, AccountNo to IDGLACCT, Amount to AMTDIST, Comments to COMMENT, and the five
 * tax class and amount pairs to TAXCLASS1 to TAXCLASS5 and AMTTAX1 to AMTTAX5.
 */
namespace ZENVIVO.Accpac.AP.Invoice
{
    class ApInvoiceDetail
    {
        public string DistCode { get; set; }
        public string AccountNo { get; set; }
        public decimal? Amount { get; set; }
        public string Description { get; set; }
        public string Comments { get; set; }
        public int? TaxClass1 { get; set; }
        public int? TaxClass2 { get; set; }
        public int? TaxClass3 { get; set; }
        public int? TaxClass4 { get; set; }
        public int? TaxClass5 { get; set; }
        public decimal? TaxAmount1 { get; set; }
        public decimal? TaxAmount2 { get; set; }
        public decimal? TaxAmount3 { get; set; }
        public decimal? TaxAmount4 { get; set; }
        public decimal? TaxAmount5 { get; set; }
    }
}

/*
 * Holds one AP document for ApInvoiceController.CreateInvoiceAsync, which copies each property
 * into the header field beside it, such as VendorNo to IDVEND or DueDate to DATEDUE, and then
 * writes each entry of Details as a detail line. Most values are nullable, so a caller can leave a
 * field unset and pass it as null to SetFieldIfValueNotNull.
 */
using System;
using System.Collections.Generic;

namespace ZENVIVO.Accpac.AP.Invoice
{
    class ApInvoice
    {
        public string VendorNo { get; set; }
        public string DocumentNo { get; set; }
        public DateTime? DocumentDate { get; set; }
        public DateTime? PostingDate { get; set; }
        public string RemitToLocation { get; set; }
        public bool? OnHold { get; set; }
        public string Description { get; set; }
        public string PONo { get; set; }
        public string SONo { get; set; }
        public string TermsCode { get; set; }
        public DateTime? DueDate { get; set; }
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
        /// <summary>
        /// Unlike the other amounts this is not nullable, so a value, zero included, is always
        /// passed for AMTGROSTOT.
        /// </summary>
        public decimal DocumentTotal { get; set; }
        /// <summary>
        /// Defaults to Invoice; callers set it for the other document types.
        /// </summary>
        public DocumentTypeEnum? DocumentType { get; set; } = DocumentTypeEnum.Invoice;

        /// <summary>
        /// Starts as an empty list, so an invoice with no lines skips the detail loop and inserts
        /// only its header.
        /// </summary>
        public List<ApInvoiceDetail> Details { get; set; } = new List<ApInvoiceDetail>();
    }


}

/*
 * Date options for commission payment: invoice, invoice due, payment, or payment application.
 */
using System.ComponentModel;

namespace Model.Setup;

public enum CommissionPaidOnEnum
{
    [Description("Invoice Date")]
    InvoiceDate, 

    [Description("Invoice Due Date")]
    InvoiceDueDate, 

    [Description("Payment Date")]
    PaymentDate, 

    [Description("Payment Apply Date")]
    PaymentApplyDate
}

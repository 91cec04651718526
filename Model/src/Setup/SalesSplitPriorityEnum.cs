/*
 * Sales split source: invoice then customer, invoice only, or customer only.
 */
using System.ComponentModel;

namespace Model.Setup;

public enum SalesSplitPriorityEnum
{
    [Description("Invoice, then Customer")]
    InvoiceThanCustomer,

    [Description("Invoice Only (Ignore Customer Sales Split")]
    OnlyInvoice,

    [Description("Customer Only (Ignore Invoice Sales Split")]
    OnlyCustomer
}

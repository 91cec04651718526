/*
 * Data shapes for payments received from customers. A PaymentApply refers to its invoice only by
 * the invoice number string, not by an object link. PaymentSchedule holds one numbered instalment
 * of an invoice, with its due date and amount.
 */
namespace Model.ERP;

public class Payment
{
    public Setup.Customer? Customer { get; set; }
    public string? DocumentNo { get; set; }
    public string? CheckReceiptNo { get; set; }
    public DateTime PaymentDate { get; set; }
    public decimal Amount { get; set; }

    public List<PaymentApply> PaymentApplies { get; set; } = [];
}

public class PaymentApply
{
    public string? AppliedToInvoiceNo { get; set; }
    public decimal AmountApplied { get; set; }
    public DateTime AppliedDate { get; set; }
}

public class PaymentSchedule
{
    public int PaymentScheduleNo { get; set; }
    public DateTime DueDate { get; set; }
    public decimal DueAmount { get; set; }
}

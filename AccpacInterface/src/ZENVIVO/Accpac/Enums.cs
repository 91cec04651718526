/*
 * Enums used by the Sage wrapper. SageYesNo takes implicit values, so No is 0 and Yes is 1.
 */
namespace ZENVIVO.Accpac
{
  internal enum DBActionEnum
  {
    Update,
    Insert,
    Upsert,
    Delete,
    Read,
    None,
  }
  public enum AccpacErrorPriority
  {
    Message = 0,
    Warning = 10,
    Error = 20,
  }

  internal enum SageYesNo
  {
    No,
    Yes,
  }
}

namespace ZENVIVO.Accpac.AP.Invoice
{
  public enum DocumentTypeEnum
  {
    Invoice = 1,
    DebitNote = 2,
    CreditNote = 3,
    Interest = 4,
  }
}

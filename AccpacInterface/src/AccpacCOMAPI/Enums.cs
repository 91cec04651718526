/*
 * Local copies of COM enums from the Accpac type library. Each TypeIdentifier pairs a type with
 * the library GUID and its original name, so the runtime treats it as equivalent to the library's
 * own enum.
 */
namespace AccpacCOMAPI
{
  #region IAccpacDBLink

  [System.Runtime.InteropServices.TypeIdentifier("4e5368a1-a652-11d2-9b94-00104b71eb3f", "AccpacCOMAPI.tagDBLinkFlagsEnum")]
  public enum tagDBLinkFlagsEnum
  {
    DBLINK_FLG_READWRITE = 0,
    DBLINK_FLG_READONLY = 1,
    DBLINK_FLG_READUNCOMMITTED = 2,
  }

  [System.Runtime.InteropServices.TypeIdentifier("4e5368a1-a652-11d2-9b94-00104b71eb3f", "AccpacCOMAPI.tagDBLinkTypeEnum")]
  public enum tagDBLinkTypeEnum
  {
    DBLINK_SYSTEM = 0,
    DBLINK_COMPANY = 1,
  }

  [System.Runtime.InteropServices.TypeIdentifier("4e5368a1-a652-11d2-9b94-00104b71eb3f", "AccpacCOMAPI.tagErrorPriority")]
  public enum tagErrorPriority
  {
    ERRPRI_SEVERROR = 0,
    ERRPRI_MESSAGE = 1,
    ERRPRI_WARNING = 2,
    ERRPRI_ERROR = 3,
    ERRPRI_SECURITY = 4,
  }
  #endregion

  #region AccpacView

  [System.Runtime.InteropServices.TypeIdentifier("4e5368a1-a652-11d2-9b94-00104b71eb3f", "AccpacCOMAPI.tagFieldAttributeEnum")]
  public enum tagFieldAttributeEnum
  {
    /// <summary>
    /// Each value is a distinct power of two, so attributes combine with bitwise OR. For example,
    /// FLD_ENABLED | FLD_EDITABLE is 6, and masking with &amp; picks one back out.
    /// </summary>
    FLD_CHANGED = 1,
    FLD_ENABLED = 2,
    FLD_EDITABLE = 4,
    FLD_KEY = 8,
    FLD_CALCULATE = 16,
    FLD_TYPE = 32,
    FLD_PRESENTATION = 64,
    FLD_REQUIRED = 128,
    FLD_CHECKEDITABLE = 256,
  }

  [System.Runtime.InteropServices.TypeIdentifier("4e5368a1-a652-11d2-9b94-00104b71eb3f", "AccpacCOMAPI.tagViewRecordCreateEnum")]
  public enum tagViewRecordCreateEnum
  {
    VIEW_RECORD_CREATE_NOINSERT = 0,
    VIEW_RECORD_CREATE_INSERT = 1,
    VIEW_RECORD_CREATE_DELAYKEY = 2,
  }
  #endregion
}

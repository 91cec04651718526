/*
 * Declares only the used parts of the Accpac database-link COM interface, as an embedded type
 * identified by its GUID.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AccpacCOMAPI
{
  //IAccpacDBLink

  [ComImport]
  [Guid("DFF32BD3-AA35-11D2-9B9C-00104B71EB3F")]
  [TypeIdentifier]
  public interface IAccpacDBLink
  {
    /// <summary>
    /// The _VtblGap placeholders fill skipped vtable slots, with the suffix giving the count.
    /// Member order must stay as written, or calls reach the wrong slot.
    /// </summary>
    [SpecialName]
    void _VtblGap1_5();

    [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
    int TransactionBegin(out int pTransLevel);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
    int TransactionCommit(out int pTransLevel);

    [SpecialName]
    void _VtblGap2_1();
    [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
    int TransactionRollback(out int pTransLevel);

    [SpecialName]
    void _VtblGap3_15();

    [MethodImpl(MethodImplOptions.InternalCall), DispId(32)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AccpacView OpenView2([In, MarshalAs(UnmanagedType.BStr)] string ViewID, [MarshalAs(UnmanagedType.Struct), Optional, DefaultParameterValue(0)] out object pExtErrInfo);
  }
}

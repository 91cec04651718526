/*
 * Gives AccpacView async wrappers around its blocking calls, plus two helpers: one builds a
 * DateTime from the audit stamp fields and one checks whether a field name exists. Each wrapper
 * runs the synchronous view call inside Task.Run and awaits it. Any exception from the view comes
 * back through the await.
 */
namespace ZENVIVO.Accpac;

internal static class AccpacViewExtensions
{
    /// <summary>
    /// Each wrapper awaits Task.Run around the view call, and none of them takes a cancellation
    /// token.
    /// </summary>
    public static async Task UpdateAsync(this AccpacCOMAPI.AccpacView view)
    {
        await Task.Run(() => view.Update());
    }

    public static async Task InsertAsync(this AccpacCOMAPI.AccpacView view)
    {
        await Task.Run(() => view.Insert());
    }

    public static async Task ProcessAsync(this AccpacCOMAPI.AccpacView view)
    {
        await Task.Run(() => view.Process());
    }

    public static async Task BrowseAsync(this AccpacCOMAPI.AccpacView view, string filter, bool ascending)
    {
        await Task.Run(() => view.Browse(filter, ascending));
    }

    public static async Task<bool> FetchAsync(this AccpacCOMAPI.AccpacView view)
    {
        return await Task.Run(() => view.Fetch());
    }
    public static async Task<bool> ReadAsync(this AccpacCOMAPI.AccpacView view)
    {
        return await Task.Run(() => view.Read());
    }

    public static async Task DeleteAsync(this AccpacCOMAPI.AccpacView view)
    {
        await Task.Run(() => view.Delete());
    }

    public static async Task PostAsync(this AccpacCOMAPI.AccpacView view)
    {
        await Task.Run(() => view.Post());
    }

    public static DateTime GetAuditTimestamp(this AccpacCOMAPI.AccpacView view)
    {
        decimal auditDateNum = view.GetFieldValue<decimal>("AUDTDATE");
        decimal auditTimeNum = view.GetFieldValue<decimal>("AUDTTIME");
        // The date number is shifted left eight decimal places so AUDTTIME fills the last eight
        // digits. For example, time 13302500 ends the combined number as ...13302500.
        decimal conjoinedNum = (auditDateNum * 100000000m) + auditTimeNum;
        return AccpacUtility.AccpacAuditStampToDate(conjoinedNum);
    }

    public static bool FieldExists(this AccpacCOMAPI.AccpacView view, string fieldName)
    {
        // Scans every field by position and compares names with ordinal, case-sensitive string
        // equality. It returns false for a view with no fields.
        for (int i = 0; i < view.Fields.Count; i++)
        {
            AccpacCOMAPI.AccpacViewField field = view.Fields[i];
            if (field.Name == fieldName)
                return true;
        }
        return false;
    }
}

using Helpers;
using Newtonsoft.Json;
using ZENVIVO.Accpac;
using System.Diagnostics;

namespace AccpacInterface
{
  internal class Factory
  {
    public static string ConnectionJson { get; set; }

    public static string SelectionJson { get; set; }

    private static AccpacConnection _accpac;

    private static string _accpacJson;

    /// <summary>
    /// Returns the connection opened with the current ConnectionJson; a changed ConnectionJson
    /// signs on again, and the old session is closed once the new one is open. Not guarded
    /// against two threads opening sessions at once.
    /// </summary>
    public static AccpacConnection GetAccpacConnection()
    {
      if (_accpac != null && _accpacJson == ConnectionJson)
      {
        return _accpac;
      }

      // Create a NEW session and login to the accpac database AND COMPANY
      General.ProvideFeedback("Connecting to Sage 300...", false, TraceEventType.Information);
      // A null ConnectionJson makes this throw; a JSON "null" gives a null object and the next
      // call fails.
      AccpacLoginInformation loginInformation = JsonConvert.DeserializeObject<AccpacLoginInformation>(ConnectionJson);
      // Kept only once the login has succeeded, so a refused login is tried again on the next call.
      AccpacConnection accpac = new AccpacConnection();
      accpac.OpenSessionWithLogin(loginInformation.User, loginInformation.Password, loginInformation.Company, loginInformation.SessionDate);
      _accpac?.Dispose();
      _accpac = accpac;
      _accpacJson = ConnectionJson;
      return _accpac;
    }
  }
}

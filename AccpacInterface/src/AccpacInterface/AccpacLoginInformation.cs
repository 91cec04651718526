/*
 * Holds the sign-on values that Factory deserializes from ConnectionJson to open a session.
 */
namespace AccpacInterface
{
  internal class AccpacLoginInformation
  {
    public string Company { get; set; }

    public string User { get; set; }

    public string Password { get; set;}

    public DateTime SessionDate { get; set; }

    public string Version { get; set; }
  }
}

/*
 * Pairs one session error's text with its priority, as AccpacConnection.GetAccpacErrors fills
 * them.
 */
namespace ZENVIVO.Accpac
{
	public class AccpacError
	{
		public AccpacErrorPriority Priority { get; set; }
		public string Message { get; set; }
	}
}

/*
 * Wraps a failure together with the Accpac session errors captured when it is built. The first
 * constructor copies the connection's errors and then, by default, clears them from the session,
 * so the read has to happen before the clear. The string constructor carries no session errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Helpers;

namespace ZENVIVO.Accpac

{
	/// <summary>
	/// An exception that carries the Accpac session errors with the original exception
	/// </summary>
	class AccpacException : Exception
	{
		public Exception OriginalException { get; set; }
		public List<AccpacError> AccpacErrors { get; set; }

		public AccpacException(Exception originalException, AccpacConnection accpac, bool clearAccpacErrors = true)
			: base(originalException.Message, originalException)
		{
			this.OriginalException = originalException;
			this.AccpacErrors = (accpac != null ? accpac.GetAccpacErrors() : new List<AccpacError>());

			// clear errors
			if (clearAccpacErrors)
				accpac?.ErrorsClear();
		}

		public AccpacException(string message) : base(message)
		{
			this.OriginalException = new Exception(message);
			this.AccpacErrors = new List<AccpacError>();
		}

		public override string Message
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				// Session error texts replace the wrapped message, which appears only when the
				// list is empty.
				if (!this.AccpacErrors.Any())
					sb.AppendLine(this.OriginalException.Message);

				foreach (var a in this.AccpacErrors)
				{
					sb.AppendLine(a.Message);
				}

				return sb.ToString();
			}
		}
	}
}

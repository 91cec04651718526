using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using System.Runtime.InteropServices;

using Helpers;

namespace ZENVIVO.Accpac
{
	/// <summary>
	/// Provides methods for working with the Accpac API and include structured error catching
	/// </summary>
	public class AccpacConnection : IDisposable
	{
		public static string AccpacVersion { get; set; } = "62A";

		protected List<AccpacCOMAPI.AccpacView> OpenViews;

		public AccpacConnection()
		{
			this.OpenViews = new List<AccpacCOMAPI.AccpacView>();
		}

		/// <summary>
		/// Closes every tracked view first, then rolls back any open transaction, then closes the
		/// session, so views never outlive the session they came from.
		/// </summary>
		public void Dispose()
		{
			// dispose of any view that is open
			while (this.OpenViews.Count > 0)
			{
				// CloseView removes the view from OpenViews, which is what lets this loop end; a
				// view that fails to close throws out of Dispose.
				var v = this.OpenViews.First();
				this.CloseView(v);
			}

			// rollback any transactionat this level
			this.TransactionRollback();

			// close the session
			this.AccpacSessionClose();
		}

		protected AccpacCOMAPI.AccpacSession _session = null;

		/// <summary>
		/// Gets the reference to Accpac connection
		/// </summary>
		/// <value>AccpacCOMAPI.AccpacSession</value>
		public AccpacCOMAPI.AccpacSession Session
		{
			get
			{
				return this._session;
			}
		}

		protected AccpacCOMAPI.AccpacDBLink _dblink = null;

		/// <summary>
		/// Gets the current company db session
		/// </summary>
		/// <value>AccpacCOMAPI.AccpacDBLink</value>
		public AccpacCOMAPI.AccpacDBLink DBLink
		{
			get
			{
				// Opened lazily once per session and cached; stays null while no session exists,
				// and AccpacSessionClose resets it so the next session gets a fresh link.
				if (_dblink == null)
				{
					this._dblink = this.Session?.GetDBLink(AccpacCOMAPI.tagDBLinkTypeEnum.DBLINK_COMPANY, AccpacCOMAPI.tagDBLinkFlagsEnum.DBLINK_FLG_READWRITE);
				}

				return this._dblink;
			}
		}

		/// <summary>
		/// Opens an Accpac session using an existing Accpac Object handle
		/// </summary>
		/// <param name="objectHandle">Valid Accpac Object Pointer</param>
		public void OpenSessionSpecific(string objectHandle)
		{
			// open the session
			this._session = new AccpacCOMAPI.AccpacSession();
			// Init binds the session to the caller's existing object handle instead of logging in.
			_session.Init(objectHandle, "ZZ", "ZZ1000", AccpacVersion);
		}

		/// <summary>
		/// Opens an Accpac session by logging in with user, password and company
		/// </summary>
		public void OpenSessionWithLogin(string user, string password, string companyId, DateTime sessionDate)
		{
			// initialize the object by calling Init
			this._session = new AccpacCOMAPI.AccpacSession();
			// An empty handle means this session is not tied to an existing object, so Open must
			// be called to log in.
			this._session.Init("", "ZZ", "ZZ1000", AccpacVersion);
			// User and company IDs are upper-cased before login; the password is passed unchanged.
			this._session.Open(user.ToUpper(), password, companyId.ToUpper(), sessionDate,
								0, "");
		}

		/// <summary>
		/// Close the accpac connection if open
		/// </summary>
		public void AccpacSessionClose()
		{
			// Only an opened session is closed and cleared; an initialized but unopened session
			// keeps its reference.
			if (this.Session != null && this.Session.IsOpened)
			{
				this._session.Close();
				this._session = null;
				this._dblink = null;
			}
		}

		/// <summary>
		/// Open an Accpac view
		/// </summary>
		/// <param name="ViewID">API View ID</param>
		/// <returns>The opened view</returns>
		public AccpacCOMAPI.AccpacView OpenView(string ViewID)
		{
			object accessResults;
			// Every view opened here is tracked so Dispose can close it; callers should release it
			// through CloseView to keep the list accurate.
			AccpacCOMAPI.AccpacView view = ((AccpacCOMAPI.IAccpacDBLink)this.DBLink).OpenView2(ViewID, out accessResults);
			this.OpenViews.Add(view);

			return view;
		}

		/// <summary>
		/// Base view for a direct SQL query
		/// </summary>
		/// <param name="sql">The SQL statement</param>
		/// <returns>A view that will return the browsed result set</returns>
		public AccpacCOMAPI.AccpacView OpenQueryView(string sql)
		{
			var queryView = this.OpenView("CS0120");  // keep SQL queries within this class

			queryView.Browse(sql, true);
			// Set after Browse on every query view, in both the sync and async forms.
			queryView.InternalSet(256);

			return queryView;
		}

		/// <summary>
		/// Base view for a direct SQL query (async)
		/// </summary>
		/// <param name="sql">The SQL statement</param>
		/// <returns>A view that will return the browsed result set</returns>
		public async Task<AccpacCOMAPI.AccpacView> OpenQueryViewAsync(string sql)
		{
			var queryView = this.OpenView("CS0120");  // keep SQL queries within this class

			await queryView.BrowseAsync(sql, true);
			queryView.InternalSet(256);

			return queryView;
		}

		/// <summary>
		/// Safely close an Accpac view
		/// </summary>
		/// <param name="view">View to close</param>
		public void CloseView(AccpacCOMAPI.AccpacView view)
		{
			// Null is ignored; the view is closed even if this connection did not open it.
			if (view != null)
			{
				view.Close();

				if (this.OpenViews.Contains(view))
					this.OpenViews.Remove(view);
			}
		}

		/// <summary>
		/// Set a view field only if the value is not null.
		/// </summary>
		/// <param name="view">The view</param>
		/// <param name="FieldName">Field to update</param>
		/// <param name="Value">Value to set</param>
		public void SetFieldIfValueNotNull(AccpacCOMAPI.AccpacView view, string FieldName, object Value)
		{
			view.SetFieldIfValueNotNull(FieldName, Value);
		}

		/// <summary>
		/// Start database transaction
		/// </summary>
		public void TransactionBegin()
		{
			int lev;
			// With no session DBLink is null and these transaction calls do nothing instead of
			// throwing.
			this.DBLink?.TransactionBegin(out lev);
		}

		/// <summary>
		/// Commit database transaction
		/// </summary>
		public void TransactionCommit()
		{
			int lev;
			this.DBLink?.TransactionCommit(out lev);
		}

		/// <summary>
		/// Rollback database transaction
		/// </summary>
		public void TransactionRollback()
		{
			int lev;
			this.DBLink?.TransactionRollback(out lev);
		}

		public void ErrorsClear()
		{
			if (this.Session != null)
				this.Session.Errors.Clear();
		}

		/// <summary>
		/// Gets the last accpac error message
		/// </summary>
		/// <param name="ex">Exception; often this could be an AccpacException</param>
		/// <returns>A concatenated string of all of the current exception and accpac messages</returns>
		public string GetErrorMessages(Exception ex, bool GetDebugDetails = true)
		{
			StringBuilder errors = new StringBuilder();

			errors.AppendLine(ex.Message);

			var accpacErrs = this.GetListOfAccpacMessages();
			if (accpacErrs.Count > 0)
				errors.AppendLine(String.Join(Environment.NewLine, accpacErrs.ToArray()));

			if (GetDebugDetails)
				errors.AppendLine(ex.ToString());

			return errors.ToString();

		}

		/// <summary>
		/// Gets a list of Accpac errors
		/// </summary>
		/// <returns>Array list of error messages</returns>
		public List<string> GetListOfAccpacMessages()
		{
			List<string> accpacErrors = new List<string>();

			// Returns an empty list when no session is open, so callers never get null.
			if (_session != null && _session.IsOpened)
			{
				for (var i = 0; i < _session.Errors.Count; i++)
				{
					accpacErrors.Add(_session.Errors.Item(i));
				}
			}

			return accpacErrors;
		}


		/// <summary>
		/// Get a list of Accpac errors
		/// </summary>
		/// <returns></returns>
		public List<AccpacError> GetAccpacErrors()
		{

			List<AccpacError> accpacErrors = new List<AccpacError>();

			if (_session != null && _session.IsOpened)
			{

				for (var i = 0; i < _session.Errors.Count; i++)
				{
					string errorText;
					AccpacCOMAPI.tagErrorPriority retPriority;
					string retLocation;
					string retReturnStatus;
					string retReturnSource;
					int retNumericError;

					_session.Errors.Get(i,
									   out errorText,
									   out retPriority,
									   out retLocation,
									   out retReturnStatus,
									   out retReturnSource,
									   out retNumericError);

					// Message priority maps to Message and warning to Warning; every other priority
					// is reported as Error.
					accpacErrors.Add(new AccpacError()
					{
						Message = errorText,
						Priority = (retPriority == AccpacCOMAPI.tagErrorPriority.ERRPRI_MESSAGE
									? AccpacErrorPriority.Message
									: retPriority == AccpacCOMAPI.tagErrorPriority.ERRPRI_WARNING
									? AccpacErrorPriority.Warning
									: AccpacErrorPriority.Error)
					});

				}
			}
			return accpacErrors;
		}

		/// <summary>
		/// Gets a value from a field in Optional Fields
		/// </summary>
		/// <param name="view">CS0010 (Optional Fields/Options)</param>
		/// <param name="FieldName">Optional field to retrieve</param>
		/// <returns>The value retrieved from optional fields</returns>
		public object GetOneOptionalFieldValue(AccpacCOMAPI.AccpacView view, string FieldName)
		{
			// Init clears any earlier state so Browse filters only on this optional field name.
			view.Init();
			view.Browse("OPTFIELD = \"" + FieldName + "\"", true);
			if (view.Fetch())
			{
				// the VALINDEX field holds the index of the field that contains the value
				object valindexField = "VALINDEX";

				// VALINDEX holds a field ID; its value selects which field of the same record
				// carries the actual value. Returns null when no record matches.
				return view.Fields.FieldByID[view.Fields.Item(ref valindexField).Value].get_Value();
			}
			else
				return null;
		}

	}
}

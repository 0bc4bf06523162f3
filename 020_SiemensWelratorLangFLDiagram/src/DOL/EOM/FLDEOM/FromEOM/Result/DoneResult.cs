/*
 * Carries the outcome of an EOM Done call: an error flag, the converted logged errors and an
 * optional change log. Success and Error read and write the same field with opposite meaning.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Result;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Result
{
	internal class DoneResult : IDoneResultEOM
	{
		private bool m_Error;
		private IList<IErrorInfoEOM> m_LoggedErrors;
		private Interfaces.ExchangeInterface.Logger.IChangeLogEOM m_ChangeLog;

		public DoneResult(bool error, IList<IErrorInfoEOM> loggedErrors, Interfaces.ExchangeInterface.Logger.IChangeLogEOM changeLog)
		{
			this.m_Error = error;
			// A null error list becomes an empty one, so results from this constructor never
			// return null from GetLoggedErrors.
			this.m_LoggedErrors = loggedErrors ?? new System.Collections.Generic.List<IErrorInfoEOM>();
			this.m_ChangeLog = changeLog;
		}

		/// <summary>
		/// This constructor leaves the error list null, so GetLoggedErrors returns null until a
		/// value is set.
		/// </summary>
		public DoneResult() { }

		public bool Success
		{
			get
			{
				// Setting Success to true stores false in Error, and the reverse, since both use
				// m_Error.
				return !this.Error;
			}

			set
			{
				this.Error = !value;
			}
		}

		public bool Error
		{
			get
			{
				return m_Error;
			}

			set
			{
				m_Error = value;
			}
		}

		public IEnumerable<IErrorInfoEOM> GetLoggedErrors()
		{
			return m_LoggedErrors;
		}

		public Interfaces.ExchangeInterface.Logger.IChangeLogEOM ChangeLog
		{
			get { return m_ChangeLog; }
		}
	}
}

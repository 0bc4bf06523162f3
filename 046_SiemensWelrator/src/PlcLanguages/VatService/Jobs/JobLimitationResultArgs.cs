/*
 * Event arguments that carry a job, typed only as object, together with an IVarLine; both start
 * null and are filled through their setters after construction.
 */
using System;


namespace Siemens.Welrator.PlcLanguages.VatService.Jobs
{
	/// <summary>
	/// EventsArgs for the specific LimitationResult.
	/// </summary>
	internal class JobLimitationResultArgs : EventArgs
	{
		private object m_VarJob;
		private IVarLine m_VarLine;

		internal object Job
		{
			get
			{
				return this.m_VarJob;
			}
			set
			{
				this.m_VarJob = value;
			}
		}

		internal IVarLine Line
		{
			get
			{
				return this.m_VarLine;
			}
			set
			{
				this.m_VarLine = value;
			}
		}

		internal JobLimitationResultArgs()
		{
		}
	}
}

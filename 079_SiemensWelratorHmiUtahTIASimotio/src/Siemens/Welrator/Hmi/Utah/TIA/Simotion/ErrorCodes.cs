using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>The result of a compile or consistency check, as the host is told when it finishes.</summary>
	public enum ErrorCodes : uint
	{
		E_CM_OK = 0,
		E_CM_CHECK_CONSISTENCY_ERROR = 1,
		E_CM_COMPILE_ERROR = 2,
		// The success code under the names the online manager gives it.
		OK = E_CM_OK,
		S_OK = E_CM_OK,
		ServerChecksNotExecuted = 3,
		ServerChecksPerhapsExecuted
	}
}

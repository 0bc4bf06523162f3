using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
	/// <summary>
	/// Represents an expected exception of the IF compiler
	/// </summary>
    [Serializable()]
	public class LocalPointerCheckExpectedException : ExpectedErrorException
	{
		/// <summary>
		/// Constructor
		/// </summary>
        /// <param name="messageId">Message ID</param>
        public LocalPointerCheckExpectedException(string messageId) : base(messageId)
		{
		}
	}
}

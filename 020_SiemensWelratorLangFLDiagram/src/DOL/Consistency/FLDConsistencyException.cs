/*
 * Serializable exception for consistency failures, derived from NetException, with message-only,
 * parameterless and message-plus-inner-exception constructors.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency
{
	[Serializable]
	internal class FLDConsistencyException : NetException
	{
		public FLDConsistencyException(string msg) : base(msg) {
		}

		internal FLDConsistencyException() {
		}

		/// <summary>
		/// Passes both the message and the causing exception to the NetException base.
		/// </summary>
		internal FLDConsistencyException(string message, Exception innerException) : base(message, innerException) {
		}
	}
}

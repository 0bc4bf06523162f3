namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using System;
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
	using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Automation.CommonServices;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

	/// <summary>
	/// There is no code documentation yet.
	/// </summary>
	[PublicUse]
	public interface IDebugDataAddress : IDisposable
	{
		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		object Location
		{
			// As in IDebugCodeAddress, Location is object, so what it holds is left to the
			// implementation.
			get;
			set;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		string AbsDispString
		{
			get;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		TypeClass DataType
		{
			get;
			set;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		ISplTypeInfo SplTypeInfo
		{
			get;
			set;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		RegisterMask Register
		{
			get;
		}
		
		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		IOperand Operand
		{
			get;
		}
			
		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		Format DefaultFormat
		{
			// Settable independently of PossibleFormatList. The contract does not tie the two, so
			// nothing here stops a format outside that list from being assigned.
			get;
			set;
		}

		/// <summary>
		/// The possible formats of the data address.
		/// </summary>
		System.Collections.Generic.IList<Format> PossibleFormatList
		{
			get;
		}

		/// <summary>
		/// Determines whether an address is suitable for a specific job or not.
		/// </summary>
		/// <param name="jobType"></param>
		IMessageCell IsFitForJob(JobType jobType);

		/// <summary>
		/// Checks for overlap and gaps with another address
		/// </summary>
		/// <param name="dataAddress"></param>
		AddressCollision Overlap(IDebugDataAddress dataAddress);
	}
}

/*
 * Extends IIdentWrapper with the instance a call uses. IsMultiInstance sits alongside properties
 * for both cases: the multi-instance access and block, and the instance data block. The called
 * F-function and code block are given as well.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Common.Idents.Implementation;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
	public interface ICalledInstanceInfo : IIdentWrapper
	{
		/// <summary>
		///	False means single instance
		/// </summary>
		bool IsMultiInstance { get; }
		
		ISimaticStorageExtended MultiInstanceAccess { get; }
		
		IFInstanceDataBlock InstanceDataBlock { get; }

		IFBlock MultiInstanceBlock { get; }

		IFFunction FFunction { get; } 

		IFBlock CalledCodeBlock { get; }
	}
}

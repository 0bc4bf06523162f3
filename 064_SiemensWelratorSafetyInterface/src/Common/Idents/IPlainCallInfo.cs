/*
 * Internal description of a plain call's instance: IsMultiInstance alongside the called
 * multi-instance member and the single instance data block.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
	internal interface IPlainCallInfo
	{
		bool IsMultiInstance { get; }

		IFDataMember CalledMultiInstance { get; }

		IFInstanceDataBlock CalledSingleInstance { get; }
	}
}

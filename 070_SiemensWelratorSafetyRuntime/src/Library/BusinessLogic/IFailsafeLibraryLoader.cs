/*
 * Loads library blocks as IIECPLObject in three ways: from coded block information, from plain
 * block information, or by GUID, F-CPU and compiler type. The last way takes optional source and
 * destination TypeClass filters that default to Any.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
	internal interface IFailsafeLibraryLoader
	{
		IIECPLObject GetCodedBlock(CodedLibBlockInformation libBlockInformation);
		IIECPLObject GetPlainBlock(PlainBlockInformation libBlockInfo);
		IIECPLObject GetBlockWithTypeOfCompiler(string guid, IFCpu fCpu, string typeOfCompiler, TypeClass requiredSourceType = TypeClass.Any, TypeClass requiredDestType = TypeClass.Any);
	}
}

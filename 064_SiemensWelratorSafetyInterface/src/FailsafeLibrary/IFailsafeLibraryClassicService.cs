/*
 * Declares typed failsafe library lookups keyed by version GUID, part or type name, and compiler
 * selector.
 */
using System;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal.LibDescr;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal.Platform;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
    internal interface IFailsafeLibraryClassicService
    {
        /// <summary>
        /// The compiler selector is optional and falls back to a default selector string when
        /// omitted.
        /// </summary>
        IOfflineBlockBase FindAndCopyLibraryPart(Guid versionGuid, string partName, IFCpu target, string privateCompiler = "Siemens.Welrator.FPlus.FEngine");
        IFailsafeLibraryInstruction FindPlcTypeByVersionGuid(Guid versionGuid, IFCpu cpu);
        /// <summary>
        /// Besides the returned object, the matching library element comes back through the out
        /// parameter.
        /// </summary>
        IIECPLObject GetCodedBlockLookupExactVersion(IBlock iecplStdBlock, out VelvoTroLibElement codedElement, string compilerSelector = "Siemens.Welrator.FPlus.FEngine");
        IIECPLObject GetCodedBlockLookupByTypeName(VelvoTroLibTargetAccess targetAccess, string typeName);
        /// <summary>
        /// Both type-class filters are optional and default to (TypeClass)255 when the caller
        /// passes none.
        /// </summary>
        IIECPLObject GetBlockWithTypeOfCompiler(string guid, IFCpu fCpu, string typeOfCompiler, TypeClass requiredSourceType = (TypeClass)255,
            TypeClass requiredDestType = (TypeClass)255);
    }
}

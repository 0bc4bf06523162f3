/*
 * Resolves fail-safe library elements by exact version GUID in a CPU's library target access,
 * copies them into the PLC and wraps the results as fail-safe objects. FindAndCopyLibraryPart
 * depends on GetLibElement, which retries the lookup with fewer and fewer criteria until an
 * element with a concrete part turns up. The two GetCodedBlock methods make one lookup each and
 * throw InvalidOperationException when no element comes back. FindPlcTypeByVersionGuid goes
 * through PlcLibUtilities instead, and GetBlockWithTypeOfCompiler hands its work to the injected
 * loader.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal.Builder;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
  /// <summary>
  /// Classic library access; the object factory wraps core objects into fail-safe interfaces and
  /// the loader serves compiler-specific block requests.
  /// </summary>
  internal class FailsafeLibraryClassicService : IFailsafeLibraryClassicService
  {
    private readonly IFailsafeObjectFactory m_ObjectFactory;
    private readonly IFailsafeLibraryLoader m_FailsafeLibraryLoader;

    public FailsafeLibraryClassicService(IFailsafeObjectFactory objectFactory, IFailsafeLibraryLoader failsafeLibraryLoader)
    {
      m_ObjectFactory = objectFactory;
      m_FailsafeLibraryLoader = failsafeLibraryLoader;
    }

    /// <summary>
    /// Throws ArgumentNullException for a null target, then resolves the element through the
    /// fallback chain, copies it to the PLC and wraps the copied block's core object as an offline
    /// block.
    /// </summary>
    public IOfflineBlockBase FindAndCopyLibraryPart(Guid versionGuid, string partName, IFCpu target, string privateCompiler = "Siemens.Welrator.FPlus.FEngine")
    {
      if (target == null)
      {
        throw new ArgumentNullException(nameof(target));
      }

      var libElement = GetLibElement(partName, target.LibTargetAccess, new PlcLibElementVersionId(versionGuid), privateCompiler);
      var plcBlock = libElement.CopyToPlc();
      return m_ObjectFactory.Create<IOfflineBlockBase>(plcBlock.CoreObject);
    }

    private static VelvoTroLibElement GetLibElement(string partName, VelvoTroLibTargetAccess libTargetAccess, PlcLibElementVersionId guid, string privateCompiler)
    {
      // The first attempt is the most specific, using the version GUID, the compiler type and the
      // concrete part name together.
      var libElement = libTargetAccess.CopyToPlc(new LookupExactVersion(guid).WithTypeOfCompiler(privateCompiler).WithConcretePartName(partName));
      // An element counts as found only when its ConcretePart is set, so both a null result and an
      // element without a concrete part move on to the next attempt.
      if (libElement?.ConcretePart == null)
      {
        // The second attempt drops the compiler type but keeps the part name.
        libElement = libTargetAccess.CopyToPlc(new LookupExactVersion(guid).WithConcretePartName(partName));
      }

      if (libElement?.ConcretePart == null)
      {
        // The third attempt drops the part name but keeps the compiler type.
        libElement = libTargetAccess.CopyToPlc(new LookupExactVersion(guid).WithTypeOfCompiler(privateCompiler));
      }

      if (libElement?.ConcretePart == null)
      {
        // The last attempt uses only the version GUID, and its result is returned even if it has
        // no concrete part.
        libElement = libTargetAccess.CopyToPlc(new LookupExactVersion(guid));
      }

      return libElement;
    }

    public IFailsafeLibraryInstruction FindPlcTypeByVersionGuid(Guid versionGuid, IFCpu cpu)
    {
      if (cpu == null)
      {
        throw new ArgumentNullException(nameof(cpu));
      }

      var plcLibInstruction = PlcLibUtilities.LookupInstruction(cpu.LibTargetAccess, new LookupExactVersion(new PlcLibElementVersionId(versionGuid)));
      // The instruction's proxy-data service is cast to ICoreObject for wrapping, and a failed
      // lookup passes null on to the factory through the null-conditional.
      return m_ObjectFactory.Create<IFailsafeLibraryInstruction>((ICoreObject)plcLibInstruction?.GetService(typeof(IECPLInstructionProxyData)));
    }

    public IIECPLObject GetCodedBlockLookupExactVersion(IBlock iecplStdBlock, out VelvoTroLibElement codedElement, string compilerSelector = "Siemens.Welrator.FPlus.FEngine")
    {
      if (iecplStdBlock == null)
      {
        throw new ArgumentNullException(nameof(iecplStdBlock));
      }

      // Uses the block's own PLC library and the version GUID stored in its library info, narrowed
      // to the given compiler selector.
      codedElement = iecplStdBlock.PLC.PlcLibrary.CopyToPlc(new LookupExactVersion(iecplStdBlock.PlcLibraryInfo.VersionGuid).WithTypeOfCompiler(compilerSelector));
      // Only a null element raises here, so a found element whose ConcretePart is null returns
      // null.
      if (codedElement == null)
      {
        throw new InvalidOperationException($"Failed to copy or search a lib element by {iecplStdBlock.PlcLibraryInfo.VersionGuid} ({compilerSelector})!");
      }

      return codedElement.ConcretePart;
    }

    public IIECPLObject GetCodedBlockLookupByTypeName(VelvoTroLibTargetAccess targetAccess, string typeName)
    {
      if (targetAccess == null)
      {
        throw new ArgumentNullException(nameof(targetAccess));
      }

      if (typeName == null)
      {
        throw new ArgumentNullException(nameof(typeName));
      }

      // The compiler selector is fixed here and the lookup runs in the safety lookup context.
      var codedElement = targetAccess.CopyToPlc(new LookupByTypeName(typeName).WithTypeOfCompiler("Siemens.Welrator.FPlus.FEngine"), new LookupContext(LookupOption.LookupInSafetyContext));
      if (codedElement == null)
      {
        throw new InvalidOperationException("Failed to copy or search a lib element by " + typeName + " (PrivateCompilerSelector.Safety / LookupInSafetyContext)!");
      }

      return codedElement.ConcretePart;
    }

    /// <summary>
    /// Passes every argument through to the library loader unchanged.
    /// </summary>
    public IIECPLObject GetBlockWithTypeOfCompiler(string guid, IFCpu fCpu, string typeOfCompiler, TypeClass requiredSourceType = TypeClass.All, TypeClass requiredDestType = TypeClass.All)
    {
      return m_FailsafeLibraryLoader.GetBlockWithTypeOfCompiler(guid, fCpu, typeOfCompiler, requiredSourceType, requiredDestType);
    }
  }
}

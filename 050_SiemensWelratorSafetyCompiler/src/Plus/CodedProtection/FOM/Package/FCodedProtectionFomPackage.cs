/*
 * Bundles the coded-protection supplement builders into one FOM package. The constructor stores
 * the shared factory delegates and then creates three builders. These are the block extension
 * builder, the persisted signature descriptor determiner builder and the regular signature
 * descriptor determiner builder. The two determiner builders receive the same dev setting, string,
 * signature, qualifier and persistence delegates and the system-library flag; only the regular one
 * also gets the library know-how. The package contributes supplement builders only, never object
 * builders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.FOM.Builder;
using Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.FOM.Package
{
  internal class FCodedProtectionFomPackage : IFomPackage
  {
    private readonly List<IFSupplementBuilder> m_SupplementBuilders;
    private readonly Func<IStringFactory> m_StringFactory;
    private readonly Func<IQualifierIdentifierFactory> m_QualifierIdentifierFactory;
    private readonly Func<IFailsafeBSignatureFactory> m_FailsafeBSignatureFactory;
    private readonly Func<ICorePersistence> m_CorePersistence;

    public FCodedProtectionFomPackage(
      Func<IStringFactory> stringFactory,
      Func<ICompileCommonFactory> compileCommonFactory,
      Func<ILibraryKnowHowPlus> libraryKnowHowPlus,
      Func<IFailsafeDevSetting> failsafeDevSetting,
      bool isInsideCreateSyslib,
      Func<IQualifierIdentifierFactory> qualifierIdentifierFactory,
      Func<IFailsafeBSignatureFactory> failsafeBSignatureFactory,
      Func<ICorePersistence> corePersistence)
    {
      // A null signature factory is rejected here, before any builder is created.
      this.m_FailsafeBSignatureFactory = failsafeBSignatureFactory ?? throw new ArgumentNullException("failsafeBSignatureFactory");
      this.m_StringFactory = stringFactory;
      this.m_QualifierIdentifierFactory = qualifierIdentifierFactory;
      this.m_SupplementBuilders = new List<IFSupplementBuilder>();
      this.m_CorePersistence = corePersistence;
      // This must run after the fields above are assigned, because CreateBuilders reads
      // m_StringFactory, m_FailsafeBSignatureFactory, m_QualifierIdentifierFactory and
      // m_CorePersistence from the fields. The remaining arguments are passed straight through.
      this.CreateBuilders(compileCommonFactory, libraryKnowHowPlus, failsafeDevSetting, isInsideCreateSyslib);
    }

    private void CreateBuilders(
      Func<ICompileCommonFactory> compileCommonFactory,
      Func<ILibraryKnowHowPlus> libraryKnowHowPlus,
      Func<IFailsafeDevSetting> failsafeDevSetting,
      bool isInsideCreateSyslib)
    {
      this.m_SupplementBuilders.Add(new CodedProtectionBlockExtensionBuilder(compileCommonFactory, libraryKnowHowPlus));
      this.m_SupplementBuilders.Add(new PersistedSignatureDescriptorDeterminerBuilder(failsafeDevSetting, this.m_StringFactory, this.m_FailsafeBSignatureFactory, this.m_QualifierIdentifierFactory, this.m_CorePersistence, isInsideCreateSyslib));
      this.m_SupplementBuilders.Add(new SignatureDescriptorDeterminerBuilder(failsafeDevSetting, this.m_StringFactory, this.m_FailsafeBSignatureFactory, this.m_QualifierIdentifierFactory, this.m_CorePersistence, isInsideCreateSyslib, libraryKnowHowPlus));
    }

    /// <summary>
    /// Returned through AsReadOnly, so callers cannot add or remove builders by casting back to a
    /// list.
    /// </summary>
    public IEnumerable<IFSupplementBuilder> SupplementBuilders => this.m_SupplementBuilders.AsReadOnly();

    /// <summary>
    /// The package defines no failsafe object builders of its own.
    /// </summary>
    public IEnumerable<IFObjectBuilder<object>> FObjectBuilders => Enumerable.Empty<IFObjectBuilder<object>>();
  }
}

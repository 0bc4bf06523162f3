/*
 * Attaches the coded-protection supplement to a failsafe block. The base object must be an
 * IFBlock, otherwise building fails with FomFailsafeObjectCreationException. The block is wrapped
 * in a CodedProtectionBlock, and both factory delegates are invoked only at build time, once per
 * block.
 */
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.FOM.Builder
{
  internal class CodedProtectionBlockExtensionBuilder : SupplementBuilderBase
  {
    private readonly Func<ICompileCommonFactory> m_CompileCommonFactory;
    private readonly Func<ILibraryKnowHowPlus> m_LibraryKnowHowPlus;

    public CodedProtectionBlockExtensionBuilder(Func<ICompileCommonFactory> compileCommonFactory, Func<ILibraryKnowHowPlus> libraryKnowHowPlus)
    {
      this.m_CompileCommonFactory = compileCommonFactory;
      this.m_LibraryKnowHowPlus = libraryKnowHowPlus;
    }

    /// <summary>
    /// Registers this builder for the ICodedProtectionBlockExtension supplement interface.
    /// </summary>
    public override IEnumerable<Type> InterfaceTypes => new Type[1]
    {
      typeof (ICodedProtectionBlockExtension)
    };

    protected override IFSupplementObject BuildSupplementObject(IFObject fobject)
    {
      if (!(fobject is IFBlock block))
        throw new FomFailsafeObjectCreationException("CodedProtectionBlockExtensionBuilder needs an FBlock as BaseObject!");
      // Data blocks get a null interface guideline. Every other block gets one from the common
      // factory, built with a null second argument and the library know-how.
      IFSupplementObject fsupplementObject = new CodedProtectionBlock(block, block is IFDataBlock ? null : this.m_CompileCommonFactory().CreateCodedInterfaceGuideline(block, null, this.m_LibraryKnowHowPlus()));
      return fsupplementObject;
    }
  }
}

/*
 * Central factory for common compiler helpers. It creates name and typed-constant converters, data
 * member resolvers with or without a cache, and instance wrappers. It also builds coded interface
 * guidelines for a block, coded tree and library know-how. Alongside these it exposes the value
 * package factory, the plain/coded variable conventions and the guideline factory extensions.
 */
using Siemens.Welrator.Safety.Compiler.Common.Conventions;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Common
{
    internal interface ICompileCommonFactory
    {
        IInterfaceCodeVariableNameConverter CreateInterfaceCodedVariableNameConverter();

        ICommonValuePackagesFactory CommonValuePackagesFactory { get; }

        IPlainCodedVariableConventions PlainCodedVariableConventions { get; }

        /// <summary>
        /// An instance can be built either from an instance data block here or from a
        /// multi-instance interface member in the next overload.
        /// </summary>
        IHasInstance CreateInstance(IFInstanceDataBlock instanceDataBlock);

        IHasInstance CreateInstance(ICompileInterfaceMember multiinstance);

        ICodedInterfaceGuideline CreateCodedInterfaceGuideline(IOfflineBlockBase fBlock, ICodedTree codedTree, ILibraryKnowHowPlus libraryKnowHowPlus);

        IDataMemberResolverInternal CreateDataMemberResolver();

        ITypedConstantConverter CreateTypedConstantConverter();

        IEnumerable<ICodedInterfaceGuidelineFactoryExtension> GetCodedInterfaceGuidelineFactoryExtension();

        IDataMemberResolverWithCache CreateDataMemberResolverWithCache();
    }
}

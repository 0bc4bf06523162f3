/*
 * Central factory for the B signature area, producing caches, random templates, ranges, the
 * accessing service, a generator, a fixed-signature determiner, identifier mapping name
 * conventions and the driver Xp repository. Several members work together:
 * CreateFailsafeRandomTemplate takes an IBSignatureGenerator, which CreateBSignatureGenerator
 * supplies. It also takes a range type, which GetFailsafeBSignatureRange and GetRandomTemplate
 * also key on.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Services;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping.Library;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory
{
    using Siemens.Welrator.Safety.Interface.KnowHow;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    internal interface IFailsafeBSignatureFactory
    {
        IFailsafeBSignatureCacheFactory GetFailsafeBSignatureCacheFactory();

        IFailsafeRandomTemplate CreateFailsafeRandomTemplate(IBSignatureGenerator bSignatureGenerator, FailsafeBSignatureRangeType failsafeBSignatureRangeType);

        IEnumerable<IFailsafeBSignatureRange> CreateOrGetFailsafeBSignatureRanges();

        IFailsafeBSignatureRange GetFailsafeBSignatureRange(FailsafeBSignatureRangeType failsafeBSignatureRangeType);

        /// <summary>
        /// Returns short values as a HashSet, whereas CreateFailsafeRandomTemplate returns an
        /// IFailsafeRandomTemplate for a range type.
        /// </summary>
        HashSet<short> GetRandomTemplate(FailsafeBSignatureRangeType failsafeBSignatureRangeType);

        IBSignatureAccessingService CreateFailsafeBSignatureAccessingService();

        IBSignatureGenerator CreateBSignatureGenerator();

        IFixedBSignatureDeterminer CreateBSignatureDeterminer(IOfflineBlockBase block, ICodedTree codedTree);

        IIdentifierMappingNameConventions CreateIdentifierMappingNameConventions();

        ILibraryIdentifierMappingNameConventions CreateLibraryIdentifierMappingNameConventions();

        /// <summary>
        /// Takes library know-how plus; the returned repository then resolves Xp array signatures
        /// per CPU.
        /// </summary>
        IDriverXpBlocksBSignatureRepository GetDriverXpBlocksBSignatureRepository(ILibraryKnowHowPlus libraryKnowHowPlus);
    }
}

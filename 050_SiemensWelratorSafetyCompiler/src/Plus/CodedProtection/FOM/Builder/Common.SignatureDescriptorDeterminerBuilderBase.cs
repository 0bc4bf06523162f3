/*
 * Builds the supplement object that answers ISignatureDescriptorDeterminer for an offline block.
 * It chooses between a determiner that reads persisted signature descriptors and one that computes
 * them for user blocks. The abstract base holds the service providers as delegates, the
 * syslib-creation flag and one shared name-conventions object, and it supplies the persisted
 * variant. The concrete builder accepts only IOfflineBlockBase objects, and
 * IsPreCompiledLibraryBlock then picks the variant: inside syslib creation or with the developer
 * setting on, every block gets the persisted one. Otherwise blocks that are not function blocks
 * also get it, and function blocks follow their origin and flag.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.FOM.Builder
{
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.FOM.SignatureDescriptorDeterminer;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
    using Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement;
    using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Common;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements;
    using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
    using Siemens.Welrator.Safety.Interface.Utilities;
    using Siemens.Automation.ObjectFrame;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Interface.KnowHow;

    /// <summary>
    /// Base for builders that need no per-object build information; derived builders decide which
    /// objects they accept and what they create.
    /// </summary>
    internal abstract class SignatureDescriptorDeterminerBuilderBase : ConcreteSupplementBuilderBase<object>
    {
        /// <summary>
        /// Created once in the constructor and handed to every persisted determiner this builder
        /// creates, so all of them share one instance.
        /// </summary>
        protected IIdentifierMappingNameConventions IdentifierMappingNameConventions
        {
            get;
            private set;
        }

        /// <summary>
        /// When true, IsPreCompiledLibraryBlock treats every block as precompiled without
        /// consulting the developer setting.
        /// </summary>
        protected bool IsInsideCreateSyslib
        {
            get;
            private set;
        }

        protected Func<IFailsafeDevSetting> FailsafeDevSetting
        {
            get;
            private set;
        }

        protected Func<IStringFactory> StringFactory
        {
            get;
            private set;
        }

        protected Func<IFailsafeBSignatureFactory> FailsafeBSignatureFactory
        {
            get;
            private set;
        }

        protected Func<IQualifierIdentifierFactory> QualifierIdentifierFactory
        {
            get;
            private set;
        }

        protected Func<ICorePersistence> CorePersistence
        {
            get;
            private set;
        }

        /// <summary>
        /// Stores the providers without invoking any of them, so no service is requested until a
        /// determiner is built or a precompiled check runs.
        /// </summary>
        protected SignatureDescriptorDeterminerBuilderBase(
            Func<IFailsafeDevSetting> failsafeFailsafeDevSetting,
            Func<IStringFactory> stringFactory,
            Func<IFailsafeBSignatureFactory> failsafeBSignatureFactory,
            Func<IQualifierIdentifierFactory> qualifierIdentifierFactory,
            Func<ICorePersistence> corePersistence,
            bool isInsideCreateSyslib)
        {
            this.IsInsideCreateSyslib = isInsideCreateSyslib;
            this.FailsafeDevSetting = failsafeFailsafeDevSetting;
            this.StringFactory = stringFactory;
            this.FailsafeBSignatureFactory = failsafeBSignatureFactory;
            this.QualifierIdentifierFactory = qualifierIdentifierFactory;
            this.CorePersistence = corePersistence;

            this.IdentifierMappingNameConventions = new IdentifierMappingNameConventions();
        }

        /// <summary>
        /// Always yields a placeholder object, so this step accepts every object and the real
        /// choice falls to CanBuildConcrete.
        /// </summary>
        protected override Option<object> TryCreateBuildInformation(IFObject fobject)
        {
            return Option.Some(new object());
        }

        /// <summary>
        /// Invokes each provider at call time and passes the results, together with the shared name
        /// conventions, to the library determiner.
        /// </summary>
        protected IPersistedSignatureDescriptorDeterminer CreatePersistedSignatureDescriptorDeterminer(IOfflineBlockBase baseBlock)
        {
            return new LibraryPersistedSignatureDescriptorDeterminer(baseBlock,
                this.FailsafeBSignatureFactory(),
                this.StringFactory(),
                this.IdentifierMappingNameConventions,
                this.QualifierIdentifierFactory(),
                this.CorePersistence());         
        }
    }

    internal class SignatureDescriptorDeterminerBuilder : SignatureDescriptorDeterminerBuilderBase
    {
        private readonly Func<ILibraryKnowHowPlus> m_LibraryKnowHowPlus;

        internal SignatureDescriptorDeterminerBuilder(
            Func<IFailsafeDevSetting> failsafeFailsafeDevSetting,
            Func<IStringFactory> stringFactory,
            Func<IFailsafeBSignatureFactory> failsafeBSignatureFactory,
            Func<IQualifierIdentifierFactory> qualifierIdentifierFactory,
            Func<ICorePersistence> corePersistence,
            bool isInsideCreateSyslib,
            Func<ILibraryKnowHowPlus> libraryKnowHowPlus) :
            base(failsafeFailsafeDevSetting, stringFactory, failsafeBSignatureFactory, qualifierIdentifierFactory, corePersistence, isInsideCreateSyslib)
        {
            this.m_LibraryKnowHowPlus = libraryKnowHowPlus;
        }

        /// <summary>
        /// The only interface this builder supplies.
        /// </summary>
        public override IEnumerable<Type> InterfaceTypes
        {
            get { return new[] { typeof(ISignatureDescriptorDeterminer) }; }
        }

        /// <summary>
        /// Accepts only offline blocks; the placeholder buildInfo is not looked at.
        /// </summary>
        protected override bool CanBuildConcrete(IFObject fobject, object buildInfo)
        {
            return fobject is IOfflineBlockBase;
        }

        protected override IFSupplementObject CreateInstance(IFObject fobject, object buildInfo)
        {
            return this.CreateSignatureDescriptorDeterminer(fobject);
        }

        protected IFSupplementObject CreateSignatureDescriptorDeterminer(IFObject fobject)
        {
            // A non-block raises FomFailsafeObjectCreationException here rather than reaching
            // either determiner.
            var baseBlock = fobject as IOfflineBlockBase;
            if (baseBlock == null)
            {
                throw new FomFailsafeObjectCreationException("fobject not a block.");
            }

            if (this.IsPreCompiledLibraryBlock(baseBlock))
            {
                return CreatePersistedSignatureDescriptorDeterminer(baseBlock);
            }

            // The computed determiner gets a new QualifiersConvert for each block and the driver
            // block signature repository looked up with the current library know-how.
            return new UserBlockSignatureDescriptorDeterminer(baseBlock,
                new QualifiersConvert(),
                this.QualifierIdentifierFactory(),
                this.StringFactory(),
                this.FailsafeBSignatureFactory().GetDriverXpBlocksBSignatureRepository(this.m_LibraryKnowHowPlus()));
        }

        /// <summary>
        /// Returns true when the block's descriptors should come from persisted data. Example
        /// outside syslib creation with the setting off: a user-origin function block returns
        /// false, a library function block with UsePersistedBSignatureDescriptor set returns true,
        /// and a block that is not a function block returns true.
        /// </summary>
        protected bool IsPreCompiledLibraryBlock(IOfflineBlockBase block)
        {
            // The && short-circuits, so during syslib creation the developer-setting provider is
            // never invoked.
            if (!this.IsInsideCreateSyslib && !this.FailsafeDevSetting().IsDeveloperSettingActive(DevelopmentSettings.Id_AllowPersistedBSignaturesInAllInstances))
            {
                var fblock = block as IFBlock;
                // Blocks that are not function blocks fall through to the final return true, so
                // in this mode only function blocks can reach the computed path.
                if (fblock != null)
                {
                    // A user-origin function block always uses computed descriptors. Any other
                    // function block picks persisted or computed descriptors through its own
                    // UsePersistedBSignatureDescriptor flag.
                    return fblock.FBlockExtension.Origin != BlockOrigin.UserBlock && fblock.UsePersistedBSignatureDescriptor;
                }
            }

            // Reached during syslib creation, when the developer setting allows persisted
            // signatures in all instances, or for blocks that are not function blocks.
            return true;
        }

        /// <summary>
        /// No base interfaces are declared alongside ISignatureDescriptorDeterminer.
        /// </summary>
        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get { return Enumerable.Empty<Type>(); }
        }
    }
}

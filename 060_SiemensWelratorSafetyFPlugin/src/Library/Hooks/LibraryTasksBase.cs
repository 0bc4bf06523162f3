/*
 * An abstract base that gives library tasks eight shared collaborators. The constructor rejects
 * any null argument and stores each one in a protected property with a private setter. It also
 * offers one helper that picks a block's interface constants whose names follow the
 * propagation-expectation naming convention.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping.Library;
using Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Available;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.SoftwareUnit;
using Siemens.Welrator.Safety.Interface.SoftwareUnit.LibAccess;
using Siemens.Welrator.Safety.Utilities.Common;

#endregion

namespace Siemens.Welrator.Safety.FPlugin.Library.Hooks
{
    /// <summary>
    /// Base class for library tasks executed at ILibraryElementClientHook.Prepare call.
    /// </summary>
    internal abstract class LibraryTasksBase
    {
        /// <summary>
        /// Each of these properties is set only in the constructor, so subclasses can rely on none
        /// of them being null.
        /// </summary>
        protected ILibraryIdentifierMappingFactory LibraryIdentifierMappingFactory { get; private set; }

        protected ILibraryCodedProtection LibraryCodedProtection { get; private set; }

        protected ILibraryKnowHowPlus LibraryKnowHowPlus { get; private set; }

        protected ISupplementCachingFailsafeObjectFactory SupplementCachingFactory { get; private set; }

        protected IFailsafeCoreObjectFactory FailsafeCoreObjectFactory { get; private set; }

        protected IIdentifierMappingFactory IdentifierMappingFactory { get; private set; }

        protected IDevelopmentSettingSwitchFactory DevelopmentSettingSwitchFactory { get; private set; }

        protected IFailsafeBSignatureFactory FailsafeBSignatureFactory { get; private set; }

        /// <summary>
        /// Every argument is checked before any is stored. A null throws ArgumentNullException
        /// naming the parameter, and the checks run in a different order from the parameter list.
        /// </summary>
        protected LibraryTasksBase(
            ILibraryCodedProtection libraryCodedProtection,
            ILibraryKnowHowPlus libraryKnowHowPlus,
            IFailsafeBSignatureFactory failsafeBSignatureFactory,
            IFailsafeCoreObjectFactory failsafeCoreObjectFactory,
            ISupplementCachingFailsafeObjectFactory supplementCachingFactory,
            IIdentifierMappingFactory identifierMappingFactory,
            ILibraryIdentifierMappingFactory libraryIdentifierMappingFactory,
            IDevelopmentSettingSwitchFactory developmentSettingSwitchFactory)
        {
            if (libraryCodedProtection == null)
                throw new ArgumentNullException("libraryCodedProtection");
            if (libraryKnowHowPlus == null)
                throw new ArgumentNullException("libraryKnowHowPlus");
            if (failsafeBSignatureFactory == null)
                throw new ArgumentNullException("failsafeBSignatureFactory");
            if (supplementCachingFactory == null)
                throw new ArgumentNullException("supplementCachingFactory");
            if (failsafeCoreObjectFactory == null)
                throw new ArgumentNullException("failsafeCoreObjectFactory");
            if (identifierMappingFactory == null)
                throw new ArgumentNullException("identifierMappingFactory");
            if (libraryIdentifierMappingFactory == null)
                throw new ArgumentNullException("libraryIdentifierMappingFactory");
            if (developmentSettingSwitchFactory == null)
                throw new ArgumentNullException("developmentSettingSwitchFactory");

            LibraryCodedProtection = libraryCodedProtection;
            LibraryKnowHowPlus = libraryKnowHowPlus;
            FailsafeBSignatureFactory = failsafeBSignatureFactory;
            SupplementCachingFactory = supplementCachingFactory;
            FailsafeCoreObjectFactory = failsafeCoreObjectFactory;
            IdentifierMappingFactory = identifierMappingFactory;
            LibraryIdentifierMappingFactory = libraryIdentifierMappingFactory;
            DevelopmentSettingSwitchFactory = developmentSettingSwitchFactory;
        }

        /// <summary>
        /// The block is dereferenced at once, so it must not be null. The name filter is deferred
        /// and runs only when the result is enumerated.
        /// </summary>
        protected IEnumerable<IFDataMember> GetPropagationExpectationUserConstants(IOfflineBlockBase block)
        {
            // A fresh naming-conventions object is created on each call.
            var libraryIdentifierMappingNameConventions = FailsafeBSignatureFactory.CreateLibraryIdentifierMappingNameConventions();
            return block.BlockInterface.Constants.AllMembers.Where(
                t => libraryIdentifierMappingNameConventions.IsPropagationExpectation(t.Name));
        }
    }
}

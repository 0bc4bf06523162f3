#region namespaces and assembly references
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Builder;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
#endregion

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Package
{
    /// <summary>
    /// Class that implements the <see cref="IFomPackage"/> interface. It manages a single package for FOM object FSignature.
    /// Purpose is to define the domain object FSignature.
    /// </summary>
    internal class FunctionalSignatureDomainObjectsPackage : IFomPackage
    {
        #region members
        private readonly IInterfaceCommonFactory m_InterfaceCommonFactory;
        private readonly IFunctionalSignatureFactory m_FunctionalSignatureFactory;
        private readonly IOnlineGroupSignatureStorage m_OnlineGroupSignatureStorage;
        private readonly IGroupSignatureFactory m_GroupSignatureFactory;
        private readonly List<IFSupplementBuilder> m_SupplementBuilders;
        #endregion

        #region construction and destruction
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionalSignatureDomainObjectsPackage"/> class.
        /// </summary>
        /// <param name="interfaceCommonFactory">Reference to the InterfaceCommonFactory.</param>
        /// <param name="functionalSignatureFactory">Factory to create IFunctionalSignature objects.</param>
        /// <param name="onlineGroupSignatureStorage">Online storage for the online group signature</param>
        /// <param name="groupSignatureFactory">Factory for creating the online group signaure</param>
        public FunctionalSignatureDomainObjectsPackage(IInterfaceCommonFactory interfaceCommonFactory,
            IFunctionalSignatureFactory functionalSignatureFactory,
            IOnlineGroupSignatureStorage onlineGroupSignatureStorage,
            IGroupSignatureFactory groupSignatureFactory)
        {
            // Each dependency is checked as it is assigned, so the first null argument in
            // parameter order is the one reported.
            m_InterfaceCommonFactory = interfaceCommonFactory ?? throw new ArgumentNullException("interfaceCommonFactory");
            m_FunctionalSignatureFactory = functionalSignatureFactory ?? throw new ArgumentNullException("functionalSignatureFactory");
            m_OnlineGroupSignatureStorage = onlineGroupSignatureStorage ?? throw new System.ArgumentNullException("onlineGroupSignatureStorage");
            m_GroupSignatureFactory = groupSignatureFactory ?? throw new System.ArgumentNullException("groupSignatureFactory");

            // The list must exist before CreateBuilders runs, which fills it.
            m_SupplementBuilders = new List<IFSupplementBuilder>();

            // Builders are created once per package, so every consumer of SupplementBuilders sees
            // the same instances.
            CreateBuilders();
        }

        private void CreateBuilders()
        {
            // Only the block signature and online repository builders get dependencies; the two
            // folder builders are built with no arguments.
            m_SupplementBuilders.Add(new BlockSignatureSupplementBuilder(m_InterfaceCommonFactory, m_FunctionalSignatureFactory));
            m_SupplementBuilders.Add(new FolderOnlineSignatureSupplementBuilder());
            m_SupplementBuilders.Add(new FolderSignatureSupplementBuilder());
            m_SupplementBuilders.Add(new OnlineSignatureRepositoryBuilder(m_OnlineGroupSignatureStorage, m_GroupSignatureFactory));
        }

        #endregion

        #region interface IFomPackage
        /// <summary>
        /// Gets all supplement builders of FOM objects like Folder, Device, ...
        /// </summary>
        /// <value>
        /// The supplement builders.
        /// </value>
        public IEnumerable<IFSupplementBuilder> SupplementBuilders
        {
            // Returns the list itself, so a caller that casts it back to a list can change the
            // registered builders.
            get { return m_SupplementBuilders; }
        }

        /// <summary>
        /// Gets all builders of FOM object like AbBlock, ...
        /// </summary>
        /// <value>
        /// The FOM object builders.
        /// </value>
        public IEnumerable<IFObjectBuilder<object>> FObjectBuilders
        {
            // This package adds supplements only, never FOM object builders.
            get { return Enumerable.Empty<IFObjectBuilder<object>>(); }
        }
        #endregion
    }
}

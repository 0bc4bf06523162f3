/*
 * Decides, for a given entity info and destination, whether to hand out a group-structure
 * provider, and returns null when it does not. Only entity id "Target" is served. An XElement
 * whose Id attribute is "Target" gets a provider built without arguments, for read or write
 * requests. A core object of the controller target type gets a provider bound to a software
 * target, which is looked up in the repository through an id built from its working context and
 * object id.
 */
using System;
using System.Xml.Linq;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainModel;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DACPrivate.GroupStructure;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;

namespace Siemens.Welrator.Lang.Load.DOL.GroupStructure
{
    /// <summary>
    ///     Factory to create meta factory containing group structure entity providers.
    /// </summary>
    internal class PlcEntityGroupStructureFactoryDlc : VelvoTroEntityProviderFactory
    {
        /// <summary>
        /// Name of the XML attribute read from an XElement destination.
        /// </summary>
        private const string s_EntityIdAttribute = "Id";
        /// <summary>
        /// Value matched both against the entity id and against the XElement's Id attribute.
        /// </summary>
        private const string s_EntityIdTarget = "Target";

        private readonly IDomainEntityIdFactory m_DomainEntityIdFactory;
        private readonly IDomainObjectRepository m_DomainObjectRepository;
        private readonly IGroupStructureFactory m_GroupStructureFactory;

        public PlcEntityGroupStructureFactoryDlc(
            IDomainEntityIdFactory domainEntityIdFactory,
            IDomainObjectRepository domainObjectRepository,
            IGroupStructureFactory groupStructureFactory)
        {
            m_DomainEntityIdFactory = domainEntityIdFactory;
            m_DomainObjectRepository = domainObjectRepository;
            m_GroupStructureFactory = groupStructureFactory;
        }

        public VelvoTroEntityProvider Create<T>(VelvoTroEntityInfo plcEntity, T destination)
        {
            if(plcEntity is null)
            {
                throw new ArgumentNullException(nameof(plcEntity));
            }
            if (destination is null)
            {
                throw new ArgumentNullException(nameof(destination));
            }

            // Any other entity id returns null rather than throwing, meaning no provider for this
            // entity.
            if (plcEntity.EntityId != s_EntityIdTarget)
            {
                return null;
            }

            // write or read request for group structure
            if (destination is XElement element && 
                element.Attribute(s_EntityIdAttribute)?.Value.Equals(s_EntityIdTarget) == true)
            {
                // Because of the null-conditional access and the `== true` test, an element
                // without an Id attribute falls through to the next check instead of throwing.
                return new PlcEntityGroupStructureProvider();
            }

            // compile group structure generation request
            if (destination is ICoreObject co &&
                co.IsTypeOf(ControllerTargetData.FullName))
            {
                var ws = co.GetCoreService(typeof(IWorkingContextProvider)) as IWorkingContextProvider;
                // The key combines the working context, a fixed provider type name and the core
                // object's id bytes, so the lookup is specific to this controller target.
                DomainEntityId workingContextSwTarget = m_DomainEntityIdFactory.Create(
                    ws?.WorkingContext,
                    "Siemens.Welrator.Lang.SwTarget.SplSwTargetProvider",
                    co.Id.ToByteArray());
                // TryGet can yield null. In that case no provider is made and the method returns
                // null.
                ISplSwTargetFeatures swTarget = m_DomainObjectRepository.TryGet<ISplSwTargetFeatures>(workingContextSwTarget);

                if (swTarget is not null)
                {
                    return new PlcEntityGroupStructureProvider(m_GroupStructureFactory, swTarget);
                }
            }

            // Reached when the destination is neither a matching XElement nor a controller target
            // with a software target.
            return null;
        }
    }
}

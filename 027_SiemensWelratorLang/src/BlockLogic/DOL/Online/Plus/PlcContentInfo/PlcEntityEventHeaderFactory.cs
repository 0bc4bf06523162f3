/*
 * Creates the event header provider by looking at the kind of destination it is given. A core
 * object must be organization block event data, and then CreateInstance fills it from that object.
 * An XML element must carry an Id attribute; the value "Event" yields an empty PlcEntityEvent with
 * default values, to be filled in when its XML is read. Any other destination or Id value returns
 * null, and XML without an Id throws NotSupportedException.
 */
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    using Automation.ObjectFrame;
    using Loader.PlcContent.DOLExternal;
    using PlcLanguages.Utilities.Toolbox.DLCs;
    using System;
    using System.Xml.Linq;

    internal class PlcEntityEventHeaderFactory : AbstractDlc, VelvoTroEntityProviderFactory
    {
        private const string EntityIdEvent = "Event";
        private const string EntityIdAttribute = "Id";

        public PlcEntityEventHeaderFactory()
        {
        }

        /// <summary>
        /// The factory holds no state, so each new instance is simply a fresh, empty factory.
        /// </summary>
        protected override Automation.Basics.IDlc OnRequestNewInstance()
        {
            return new PlcEntityEventHeaderFactory();
        }

        public VelvoTroEntityProvider Create<T>(VelvoTroEntityInfo plcEntity, T destination)
        {
            if (plcEntity == null)
            {
                throw new ArgumentNullException(nameof(plcEntity));
            }

            if (destination == null)
            {
                throw new ArgumentNullException(nameof(destination));
            }

            // The core-object check runs first, so a destination that is both an ICoreObject and
            // an XElement takes the core-object path.
            if (destination is ICoreObject)
            {
                return CreatePlcEntityProviderImpl(plcEntity, destination as ICoreObject);
            }

            if (destination is XElement)
            {
                return CreatePlcEntityProviderImpl(plcEntity, destination as XElement);
            }
            return null;
        }

        private VelvoTroEntityProvider CreatePlcEntityProviderImpl(VelvoTroEntityInfo plcEntity, ICoreObject coreObject)
        {
            if (coreObject.IsTypeOf(typeof(Lang.Model.Blocks.OrganizationBlockEventData)))
            {
                return PlcEntityEvent.CreateInstance(plcEntity, coreObject);
            }
            // A core object of any other type returns null, so the caller can try other factories.
            return null;
        }

        private VelvoTroEntityProvider CreatePlcEntityProviderImpl(VelvoTroEntityInfo plcEntity, XElement entityXml)
        {
            var idAttribute = entityXml.Attribute(EntityIdAttribute);
            if (idAttribute == null)
            {
                // An element without an Id is treated as an error rather than returning null like
                // an unknown Id.
                throw new NotSupportedException("Entity needs id attribute");
            }
            var id = idAttribute.Value.ToString();

            if (id == EntityIdEvent)
            {
                // The new provider only registers its default properties on the entity; it reads
                // nothing from the element at this point.
                return new PlcEntityEvent(plcEntity);
            }

            return null;
        }
    }
    
}

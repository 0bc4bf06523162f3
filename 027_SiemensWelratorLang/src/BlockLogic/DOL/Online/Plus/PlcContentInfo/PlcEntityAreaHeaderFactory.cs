/*
 * Creates area providers for two kinds of destination. A project object gives an entity filled
 * from the project, if the object is controller target data. An XML element whose Id is Target
 * gives a constructor-seeded entity. Any other destination type, a non-matching object or a
 * different Id gives null.
 */
using System;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
#pragma warning disable 1591

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    internal class PlcEntityAreaHeaderFactory : AbstractDlc, VelvoTroEntityProviderFactory
    {
        private const string EntityIdArea = "Target";
        private const string EntityIdAttribute = "Id";

        protected override Siemens.Automation.Basics.IDlc OnRequestNewInstance() => new PlcEntityAreaHeaderFactory();

        public VelvoTroEntityProvider Create<T>(VelvoTroEntityInfo plcEntity, T destination)
        {
            if (plcEntity == null)
                throw new ArgumentNullException("plcEntity");

            if (destination == null)
                throw new ArgumentNullException("destination");

            // Both checks test the runtime type, so T can be object or any base type.
            if (destination is ICoreObject)
                return CreatePlcEntityProviderImpl(plcEntity, (destination as ICoreObject));
            if (destination is XElement)
                return CreatePlcEntityProviderImpl(plcEntity, (destination as XElement));
            return null;
        }

        private VelvoTroEntityProvider CreatePlcEntityProviderImpl(VelvoTroEntityInfo plcEntity, ICoreObject coreObject)
        {
            if (!coreObject.IsTypeOf(typeof(Siemens.Automation.DomainModel.ControllerTargetData)))
                return null;

            return PlcEntityArea.CreateInstance(plcEntity, coreObject);
        }

        private VelvoTroEntityProvider CreatePlcEntityProviderImpl(VelvoTroEntityInfo plcEntity, XElement entityXml)
        {
            XAttribute id = entityXml.Attribute(EntityIdAttribute);
            // An element without an Id attribute throws NotSupportedException instead of returning
            // null.
            if (id == null)
                throw new NotSupportedException("Entity needs id attribute");

            string entityId = id.Value.ToString();

            if (entityId == EntityIdArea)
                return new PlcEntityArea(plcEntity);

            return null;
        }
    }
}

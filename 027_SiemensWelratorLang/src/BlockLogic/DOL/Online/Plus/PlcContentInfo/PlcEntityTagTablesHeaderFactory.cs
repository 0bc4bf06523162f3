/*
 * A DLC factory that picks a tag table entity provider from the destination type. A core object
 * yields a PlcEntityAllTagTables already filled from the target, but only for an S7 controller
 * that supports online tag tables. An XML element whose Id is "Target" yields an unfilled entity
 * over a fresh XML provider. Every other case returns null, except a missing Id attribute, which
 * throws.
 */
using System;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using DlcStorage = Siemens.Automation.Basics.IDlc;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo {
internal class PlcEntityTagTablesHeaderFactory : AbstractDlc, VelvoTroEntityProviderFactory {

    public PlcEntityTagTablesHeaderFactory() {
    }

    /// <summary>
    /// Every DLC instance request gets a new, stateless factory.
    /// </summary>
    protected override DlcStorage OnRequestNewInstance() {
        return new PlcEntityTagTablesHeaderFactory();
    }

    /// <summary>
    /// Both arguments must be non-null; destinations that are neither ICoreObject nor XElement give
    /// null.
    /// </summary>
    public VelvoTroEntityProvider Create<T>(VelvoTroEntityInfo plcEntity, T destination) {
        if (plcEntity == null) {
            throw new ArgumentNullException(nameof(plcEntity));
        }

        if (destination == null) {
            throw new ArgumentNullException(nameof(destination));
        }

        if (destination is ICoreObject) {
            return CreatePlcEntityProviderImpl(plcEntity, destination as ICoreObject);
        }

        if (destination is XElement) {
            return CreatePlcEntityProviderImpl(plcEntity, destination as XElement);
        }

        return null;
    }

    private VelvoTroEntityProvider CreatePlcEntityProviderImpl(
        VelvoTroEntityInfo plcEntity, ICoreObject coreObject) {

        if (coreObject == null) {
            throw new ArgumentNullException(nameof(coreObject));
        }
        // A null result means this factory does not handle the object: either it is not an S7
        // controller target, or it lacks online tag table support.
        if (!coreObject.IsTypeOf(S7ControllerTargetData.FullName)) {
            return null;
        }
        if (!((VELVOTROInfo)coreObject.GetTargetInfo()).GetFeatureSet<IExternalFeatureSet>().IsOnlineTagTableSupported) {
            return null;
        }

        return PlcEntityAllTagTables.CreateInstance(
            plcEntity, coreObject, CoreExtensionFacade.Instance);
    }

    private VelvoTroEntityProvider CreatePlcEntityProviderImpl(
        VelvoTroEntityInfo plcEntity, XElement entityXml) {

        // The Id attribute is required; any value other than "Target" gives null.
        var attribute = entityXml.Attribute(EntityIdAttribute);
        if (attribute == null) {
            throw new NotSupportedException("Entity needs id attribute");
        }

        string entityId = attribute.Value;
        if (entityId == EntityIdArea) {
            VelvoTroEntityProvider<XElement> provider =
                PlcTagTablesProviderFactory.Instance.Create<XElement>(null, null) as VelvoTroEntityProvider<XElement>;

            // This constructor sets no offline target, so no cache is registered and later XML
            // writes skip the feature check.
            return new PlcEntityAllTagTables(provider, plcEntity, CoreExtensionFacade.Instance);
        }

        return null;
    }


    private const string EntityIdArea      = "Target";
    private const string EntityIdAttribute = "Id";
}
}

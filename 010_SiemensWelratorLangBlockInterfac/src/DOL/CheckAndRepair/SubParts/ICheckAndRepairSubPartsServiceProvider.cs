/*
 * Exposes everything the sub-part checks need through read-only properties: an XML part factory,
 * three wrappers, and one instance of each of the seven sub-part check-and-repair passes. Each of
 * those seven passes takes its logger and repair flag per call, not from this provider.
 */
using Storage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using CheckAndRepairCommon = Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts
{
  internal interface ICheckAndRepairSubPartsServiceProvider
  {
    Storage.IXmlPartFactory XmlPartFactoryInstance { get; }
    ICoreObjectExtensionWrapper CoreObjectExtensionWrapper { get; }
    CheckAndRepairCommon.IInterfaceObjectWrapper InterfaceObjectWrapper { get; }
    CheckAndRepairCommon.IMemberExtensionWrapper MemberExtensionWrapperInstance { get; }
    ICheckAndRepairInternalIDs CheckAndRepairInternalIDs { get; }
    ICheckAndRepairXmlParts CheckAndRepairXmlParts { get; }
    ICheckAndRepairPartHierarchy CheckAndRepairPartHierarchy { get; }
    ICheckAndRepairMemberCounts CheckAndRepairMemberCounts { get; }
    ICheckAndRepairNoCopyFlag CheckAndRepairNoCopyFlag { get; }
    ICheckAndRepairForRedundantXmlParts CheckAndRepairForRedundantXmlParts { get; }
    ICheckAndRepairSectionIDs CheckAndRepairSectionIDs { get; }
  }
}

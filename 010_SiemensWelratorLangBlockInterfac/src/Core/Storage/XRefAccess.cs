/*
 * Writes and deletes cross-reference locations through XRefDataSourceServiceCoordinator, linking a
 * block member to an external block, a global constant or a local constant. Each operation derives
 * the source block's object type and the matching member-level type. It builds source descriptions
 * from the usage's member id and location via GetSourceDescription, then records the relation at
 * member level, at block level, or both. External blocks get an HW relation at member level and an
 * SW relation at block level, while constants use SW relations only. The remove methods rebuild
 * their descriptions from the same inputs as the create methods.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.PlcLanguages.CrossReference;
    using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    /// <summary>
    /// This class is loaded by name through the declaration's DlcManager, and its operations are
    /// reachable only through the IXRefAccess interface.
    /// </summary>
    internal sealed class XRefAccess : DlcBase, IXRefAccess
    {
        void IXRefAccess.CreateEntryForExternalType(XRefSourceParams source, ICoreObject externalBlock)
        {
            var extType = XrefObjectDescription.Create(externalBlock);
            // No description can be built for this block, so no entry is written.
            if (extType == null)
            {
                return;
            }

            // A block linked to an instruction type is recorded as the object it is derived from,
            // typed as InstructionType, instead of as the block itself.
            if (IecplXRefSupportUtil.HasLinkedInstructionType(extType.CoreObject))
            {
                ICoreObject linkedCommonType = extType.CoreObject.GetLinkedObject(CoreObject.IsDerivedFrom);
                extType = new XrefObjectDescription((Automation.XRef.Data.XRefObjectType)SPLXRefObjectType.InstructionType, linkedCommonType);
            }

            SPLXRefObjectType type = IecplXRefSupportUtil.GetSupportedXRefObjectType(source.Block);
            SPLXRefObjectType memberType = IecplXRefSupportUtil.GetMemberType(type);
            Automation.XRef.Data.UsageKind usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(source.Location.AccessKind);

            // The member-level entry is always written, with an HW relation.
            XrefSourceObjectDescription targetDescription = GetSourceDescription(memberType, source);
            XRefDataSourceServiceCoordinator.AddLocation(targetDescription, extType,
                Automation.XRef.Data.XRefRelationType.HW, usageKind);

            // A block-level SW entry is added for every source type except global or data-type DB
            // members and data blocks, which get only the member-level entry.
            switch (type)
            {
                case SPLXRefObjectType.GlobalOrDataTypeDbMember:
                case SPLXRefObjectType.DataBlock:
                    {
                        break;
                    }

                default:
                    {
                        XrefSourceObjectDescription blockTargetDescription = GetSourceDescription(type, source);
                        XRefDataSourceServiceCoordinator.AddLocation(blockTargetDescription, extType,
                            Automation.XRef.Data.XRefRelationType.SW, usageKind);
                        break;
                    }
            }
        }

        void IXRefAccess.CreateXRefEntryForArrayDB(ICoreObject block, ICoreObject externalBlock)
        {
            var extType = XrefObjectDescription.Create(externalBlock);
            if (extType == null)
            {
                return;
            }

            // Array DBs get a single block-level HW entry with the AccessToArrayDb usage kind, and
            // no member id is involved.
            var type = (Automation.XRef.Data.XRefObjectType)IecplXRefSupportUtil.GetSupportedXRefObjectType(block);
            var blockTargetDescription = new XrefSourceObjectDescription(type, block);

            XRefDataSourceServiceCoordinator.AddLocation(blockTargetDescription, extType,
                Automation.XRef.Data.XRefRelationType.HW, Automation.XRef.Data.UsageKind.AccessToArrayDb);
        }

        void IXRefAccess.RemoveEntryForExternalType(XRefSourceParams source, ICoreObject externalBlock)
        {
            var extObjDescription = XrefObjectDescription.Create(externalBlock);
            // This stays 0 when no description can be built for the external block. Otherwise it
            // is the block's supported type, or InstructionType for a block linked to an
            // instruction type, mirroring the substitution made on creation.
            SPLXRefObjectType extType = 0;
            if (extObjDescription != null)
            {
                extType = IecplXRefSupportUtil.GetSupportedXRefObjectType(extObjDescription.CoreObject);
                if (IecplXRefSupportUtil.HasLinkedInstructionType(extObjDescription.CoreObject))
                {
                    extType = SPLXRefObjectType.InstructionType;
                }
            }

            SPLXRefObjectType type = IecplXRefSupportUtil.GetSupportedXRefObjectType(source.Block);
            SPLXRefObjectType memberType = IecplXRefSupportUtil.GetMemberType(type);

            XrefSourceObjectDescription targetDescription = GetSourceDescription(memberType, source);
            XRefDataSourceServiceCoordinator.DeleteSourceEntryWithLocation(targetDescription, (Automation.XRef.Data.XRefObjectType)extType);

            // The block-level entry is deleted as well, whatever the source type, including the
            // types for which creation writes none.
            XrefSourceObjectDescription blockTargetDescription = GetSourceDescription(type, source);
            XRefDataSourceServiceCoordinator.DeleteSourceEntryWithLocation(blockTargetDescription, (Automation.XRef.Data.XRefObjectType)extType);
        }

        void IXRefAccess.CreateEntryForGlobalConstant(XRefSourceParams source, ICoreObject globConst)
        {
            XrefObjectDescription extType = new XrefObjectDescription((Automation.XRef.Data.XRefObjectType)SPLXRefObjectType.GlobalConstant, globConst);

            SPLXRefObjectType type = IecplXRefSupportUtil.GetSupportedXRefObjectType(source.Block);
            SPLXRefObjectType memberType = IecplXRefSupportUtil.GetMemberType(type);
            Automation.XRef.Data.UsageKind usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(source.Location.AccessKind);

            // Only for interface DB members is the global constant also recorded at block level.
            if (memberType == SPLXRefObjectType.InterfaceDbMember)
            {
                XrefSourceObjectDescription blockTargetDescription = GetSourceDescription(type, source);
                XRefDataSourceServiceCoordinator.AddLocation(blockTargetDescription, extType,
                    Automation.XRef.Data.XRefRelationType.SW, usageKind);
            }

            XrefSourceObjectDescription targetDescription = GetSourceDescription(memberType, source);
            XRefDataSourceServiceCoordinator.AddLocation(targetDescription, extType,
                Automation.XRef.Data.XRefRelationType.SW, usageKind);
        }

        void IXRefAccess.CreateEntryForLocalConstant(XRefSourceParams source, uint[] locConstIdPath)
        {
            SPLXRefObjectType type = IecplXRefSupportUtil.GetSupportedXRefObjectType(source.Block);
            SPLXRefObjectType memberType = IecplXRefSupportUtil.GetMemberType(type);
            Automation.XRef.Data.UsageKind usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(source.Location.AccessKind);

            // The local constant is described as a member of the same source block, addressed by
            // its id path and typed with the member-level type.
            XrefObjectDescription extType = new XrefObjectDescription((Automation.XRef.Data.XRefObjectType)memberType,
                source.Block, new ArrayOfUInt(locConstIdPath));

            XrefSourceObjectDescription targetDescription = GetSourceDescription(memberType, source);
            XRefDataSourceServiceCoordinator.AddLocation(targetDescription, extType,
                Automation.XRef.Data.XRefRelationType.SW, usageKind);
        }

        void IXRefAccess.RemoveEntryForConstant(XRefSourceParams source, bool isLocal)
        {
            SPLXRefObjectType blockType = IecplXRefSupportUtil.GetSupportedXRefObjectType(source.Block);
            SPLXRefObjectType memberType = IecplXRefSupportUtil.GetMemberType(blockType);
            SPLXRefObjectType extType;

            // Local constants are matched by the member-level type they were stored with. Global
            // constants are matched by GlobalConstant, and for interface DB members the
            // block-level entry is deleted too, mirroring CreateEntryForGlobalConstant.
            if (isLocal)
            {
                extType = memberType;
            }
            else
            {
                extType = SPLXRefObjectType.GlobalConstant;

                if (memberType == SPLXRefObjectType.InterfaceDbMember)
                {
                    XrefSourceObjectDescription blockTargetDescription = GetSourceDescription(blockType, source);
                    XRefDataSourceServiceCoordinator.DeleteSourceEntryWithLocation(blockTargetDescription, (Automation.XRef.Data.XRefObjectType)SPLXRefObjectType.GlobalConstant);
                }
            }

            XrefSourceObjectDescription targetDescription = GetSourceDescription(memberType, source);
            XRefDataSourceServiceCoordinator.DeleteSourceEntryWithLocation(targetDescription, (Automation.XRef.Data.XRefObjectType)extType);
        }

        private static XrefSourceObjectDescription GetSourceDescription(SPLXRefObjectType type, XRefSourceParams source)
        {
            var id = source.MemberId;

            // The id path identifies the member; index information is attached only when the
            // member id carries indices and is null otherwise.
            var idPath = new ArrayOfUInt(id.IdPathArray);

            XRefIndexInformation indexPath = id.HasIndices
                                                 ? new XRefIndexInformation(id.IndicesArray)
                                                 : null;

            XrefSourceObjectDescription targetDescription =
                new XrefSourceObjectDescription((Automation.XRef.Data.XRefObjectType)type,
                    source.Block, idPath, indexPath, source.Location);
            return targetDescription;
        }
    }
}

using System;
using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public sealed class CodeBlockData
    {
        private const string ObsoleteRelationMessage = "The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided";

        public static ICoreObject CreateInstance(ICoreContext context)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
        }

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count)
        {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
        }

        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }

        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232321);
        public static readonly RelationId BelongsTo = GeneratedCodeHelper.CreateRelationId(139334);
        public static readonly RelationId DataTypeRefInverse = GeneratedCodeHelper.CreateRelationId(139265);
        public static readonly RelationId IsGeneratedFrom = GeneratedCodeHelper.CreateRelationId(139340);
        public static readonly RelationId HandledEvent = GeneratedCodeHelper.CreateRelationId(139344);
        public static readonly RelationId AggregatingFolder = GeneratedCodeHelper.CreateRelationId(139280);
        public static readonly RelationId GeneratedByThis = GeneratedCodeHelper.CreateRelationId(139336);
        public static readonly RelationId Interface = GeneratedCodeHelper.CreateRelationId(139335);
        public static readonly RelationId DisplayName = GeneratedCodeHelper.CreateRelationId(139321);
        public static readonly RelationId IsUsing = GeneratedCodeHelper.CreateRelationId(139367);
        public static readonly RelationId Namespace = GeneratedCodeHelper.CreateRelationId(139365);
        public static readonly RelationId LoadableBinaries = GeneratedCodeHelper.CreateRelationId(139342);
        public static readonly RelationId Sources = GeneratedCodeHelper.CreateRelationId(139341);
        public static readonly RelationId BracketOwnerToBracketGroupForSWObjects = GeneratedCodeHelper.CreateRelationId(2236420);
        public static readonly RelationId ChildToParentBracketGroupForSwObjects = GeneratedCodeHelper.CreateRelationId(2236422);
        public static readonly RelationId SWObjectData2TypeOperandData = GeneratedCodeHelper.CreateRelationId(2236952);
        public static readonly RelationId SWObjectData2TypeOperandIdentContainerData = GeneratedCodeHelper.CreateRelationId(2236940);
        public static readonly RelationId SWObjectData_IUnitElementAttributes_BaseUnitData = GeneratedCodeHelper.CreateRelationId(159788);
        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
        [Obsolete(ObsoleteRelationMessage)]
        public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);
        public static readonly RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);
        public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
        public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);
        public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);
        public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);
        public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);
        public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);
        public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);
        public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);
        public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);
        public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
        public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
        public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
        public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
        public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);
        public static readonly RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);
        public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);
        public static readonly RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);
        public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
        public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);
        public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
        public static readonly RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);
        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);
        public static readonly RelationId LinkedAlarms = GeneratedCodeHelper.CreateRelationId(4202506);
        public static readonly RelationId AttachedAlarms = GeneratedCodeHelper.CreateRelationId(4202502);
        public static readonly RelationId SubstituteAlarmContainer = GeneratedCodeHelper.CreateRelationId(4202589);
        public static readonly RelationId SubstituteAlarmContainerInverse = GeneratedCodeHelper.CreateRelationId(4202590);
        public static readonly RelationId CPURedundancyErrorrEvents = GeneratedCodeHelper.CreateRelationId(2236518);
        public static readonly RelationId CodeBlockData2IpoEvents = GeneratedCodeHelper.CreateRelationId(2236488);
        public static readonly RelationId CodeBlockExtensionDataBags = GeneratedCodeHelper.CreateRelationId(2238470);
        public static readonly RelationId CommunicationEvents = GeneratedCodeHelper.CreateRelationId(2236476);
        public static readonly RelationId CyclicInterruptEvents = GeneratedCodeHelper.CreateRelationId(2236470);
        public static readonly RelationId FromCodeBlockDataToInfoData = GeneratedCodeHelper.CreateRelationId(2236424);
        public static readonly RelationId IOAccessErrorEvents = GeneratedCodeHelper.CreateRelationId(2236486);
        public static readonly RelationId IORedundancyErrorrEvents = GeneratedCodeHelper.CreateRelationId(2236516);
        public static readonly RelationId ImplementationToReferencingObjects = GeneratedCodeHelper.CreateRelationId(2236428);
        public static readonly RelationId LookAheadEvents = GeneratedCodeHelper.CreateRelationId(2236520);
        public static readonly RelationId OBConstant = GeneratedCodeHelper.CreateRelationId(2236429);
        public static readonly RelationId PeripheralAccessErrorEvents = GeneratedCodeHelper.CreateRelationId(2236482);
        public static readonly RelationId ProfileEvents = GeneratedCodeHelper.CreateRelationId(2236502);
        public static readonly RelationId ProgrammingErrorEvents = GeneratedCodeHelper.CreateRelationId(2236484);
        public static readonly RelationId PullPlugEvents = GeneratedCodeHelper.CreateRelationId(2236478);
        public static readonly RelationId RackStationFailureEvents = GeneratedCodeHelper.CreateRelationId(2236480);
        [Obsolete(ObsoleteRelationMessage)]
        public static readonly RelationId ReferencedImplementations = GeneratedCodeHelper.CreateRelationId(2236427);
        public static readonly RelationId StatusEvents = GeneratedCodeHelper.CreateRelationId(2236506);
        public static readonly RelationId SupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464656);
        public static readonly RelationId SynchronousCycleEvents = GeneratedCodeHelper.CreateRelationId(2236508);
        public static readonly RelationId SystemTextLists = GeneratedCodeHelper.CreateRelationId(2236431);
        public static readonly RelationId TimeDelayEvents = GeneratedCodeHelper.CreateRelationId(2236466);
        public static readonly RelationId TimeOfDayEvents = GeneratedCodeHelper.CreateRelationId(2236468);
        public static readonly RelationId TransformationEvents = GeneratedCodeHelper.CreateRelationId(2236514);
        public static readonly RelationId UpdateEvents = GeneratedCodeHelper.CreateRelationId(2236504);
        public static readonly RelationId BlockComment = GeneratedCodeHelper.CreateRelationId(2236425);
        [Obsolete(ObsoleteRelationMessage)]
        public static readonly RelationId FromCodedToCorrectionElementsAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236497);
        [Obsolete(ObsoleteRelationMessage)]
        public static readonly RelationId FromCodedToCorrectionElementsNeverCopy = GeneratedCodeHelper.CreateRelationId(2236499);
        [Obsolete(ObsoleteRelationMessage)]
        public static readonly RelationId FromCodedToPlainAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236494);
        [Obsolete(ObsoleteRelationMessage)]
        public static readonly RelationId FromCodedToPlainNeverCopy = GeneratedCodeHelper.CreateRelationId(2236496);
        [Obsolete(ObsoleteRelationMessage)]
        public static readonly RelationId FromCorrectionElementToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236498);
        [Obsolete(ObsoleteRelationMessage)]
        public static readonly RelationId FromCorrectionElementToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236500);
        [Obsolete(ObsoleteRelationMessage)]
        public static readonly RelationId FromPlainToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236493);
        [Obsolete(ObsoleteRelationMessage)]
        public static readonly RelationId FromPlainToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236495);
        public static readonly RelationId TOProxy = GeneratedCodeHelper.CreateRelationId(2236524);
        public static readonly RelationId BlockToVersionElements = GeneratedCodeHelper.CreateRelationId(2237966);
        public static readonly RelationId CurrentInterface = GeneratedCodeHelper.CreateRelationId(2237962);
        public static readonly RelationId CurrentLibraryInterface = GeneratedCodeHelper.CreateRelationId(2237964);
        public static readonly RelationId InterfaceComments = GeneratedCodeHelper.CreateRelationId(2237976);
        public static readonly RelationId TypeLibElementUsedByVersions = GeneratedCodeHelper.CreateRelationId(2237970);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Blocks.CodeBlockData";

        public static class InRelations
        {
            public static readonly RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);
            public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);
            public static readonly RelationId IsUsedBy = GeneratedCodeHelper.CreateRelationId(139368);
            public static readonly RelationId NamespaceElements = GeneratedCodeHelper.CreateRelationId(139366);
            public static readonly RelationId SWObjectsBelongingToMe = GeneratedCodeHelper.CreateRelationId(139355);
            public static readonly RelationId SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse = GeneratedCodeHelper.CreateRelationId(159789);
            public static readonly RelationId IsGeneratedFrom = GeneratedCodeHelper.CreateRelationId(139340);
            public static readonly RelationId ConstantOf2 = GeneratedCodeHelper.CreateRelationId(2236430);
            public static readonly RelationId Handler = GeneratedCodeHelper.CreateRelationId(139343);
            public static readonly RelationId AggregatedElements = GeneratedCodeHelper.CreateRelationId(139283);
            public static readonly RelationId GeneratedByThis = GeneratedCodeHelper.CreateRelationId(139336);
            public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);
            public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);
            public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);
            public static readonly RelationId ReferenceBy2 = GeneratedCodeHelper.CreateRelationId(2236432);
            public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);
            public static readonly RelationId DataTypeRef = GeneratedCodeHelper.CreateRelationId(139325);
            public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);
            public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);
            public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);
            public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
            public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
            public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
            public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
            public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
            public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
            public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
            public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);
            public static readonly RelationId BlockTitle2ParentBlock = GeneratedCodeHelper.CreateRelationId(2236426);
            public static readonly RelationId DisplayNameInverse = GeneratedCodeHelper.CreateRelationId(139322);
            public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);
            public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);
            public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);
            public static readonly RelationId LogicalAlarmParent = GeneratedCodeHelper.CreateRelationId(4202505);
            public static readonly RelationId PhysicalParent = GeneratedCodeHelper.CreateRelationId(4202501);
            public static readonly RelationId SubstituteAlarmContainer = GeneratedCodeHelper.CreateRelationId(4202589);
            public static readonly RelationId SubstituteAlarmContainerInverse = GeneratedCodeHelper.CreateRelationId(4202590);
            public static readonly RelationId BracketGroupForSWObjectsToBracketChildren = GeneratedCodeHelper.CreateRelationId(2236421);
            public static readonly RelationId CPURedundancyErrorEventParent = GeneratedCodeHelper.CreateRelationId(2236517);
            public static readonly RelationId ImplementationToReferencingObjects = GeneratedCodeHelper.CreateRelationId(2236428);
            [Obsolete(ObsoleteRelationMessage)]
            public static readonly RelationId ReferencedImplementations = GeneratedCodeHelper.CreateRelationId(2236427);
            public static readonly RelationId FromInfoDataToCodeBlockData = GeneratedCodeHelper.CreateRelationId(2236423);
            public static readonly RelationId CommunicationEventParent = GeneratedCodeHelper.CreateRelationId(2236475);
            public static readonly RelationId CyclicInterruptEventParent = GeneratedCodeHelper.CreateRelationId(2236469);
            [Obsolete(ObsoleteRelationMessage)]
            public static readonly RelationId FromCodedToCorrectionElementsAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236497);
            [Obsolete(ObsoleteRelationMessage)]
            public static readonly RelationId FromCodedToCorrectionElementsNeverCopy = GeneratedCodeHelper.CreateRelationId(2236499);
            [Obsolete(ObsoleteRelationMessage)]
            public static readonly RelationId FromCodedToPlainAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236494);
            [Obsolete(ObsoleteRelationMessage)]
            public static readonly RelationId FromCodedToPlainNeverCopy = GeneratedCodeHelper.CreateRelationId(2236496);
            [Obsolete(ObsoleteRelationMessage)]
            public static readonly RelationId FromCorrectionElementToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236498);
            [Obsolete(ObsoleteRelationMessage)]
            public static readonly RelationId FromCorrectionElementToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236500);
            [Obsolete(ObsoleteRelationMessage)]
            public static readonly RelationId FromPlainToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236493);
            [Obsolete(ObsoleteRelationMessage)]
            public static readonly RelationId FromPlainToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236495);
            public static readonly RelationId IOAccessErrorEventParent = GeneratedCodeHelper.CreateRelationId(2236485);
            public static readonly RelationId IORedundancyErrorEventParent = GeneratedCodeHelper.CreateRelationId(2236515);
            public static readonly RelationId IpoEventParent = GeneratedCodeHelper.CreateRelationId(2236487);
            public static readonly RelationId LookAheadEventParent = GeneratedCodeHelper.CreateRelationId(2236519);
            public static readonly RelationId PeripheralAccessErrorEventParent = GeneratedCodeHelper.CreateRelationId(2236481);
            public static readonly RelationId ProfileEventParent = GeneratedCodeHelper.CreateRelationId(2236501);
            public static readonly RelationId ProgrammingErrorEventParent = GeneratedCodeHelper.CreateRelationId(2236483);
            public static readonly RelationId PullPlugEventParent = GeneratedCodeHelper.CreateRelationId(2236477);
            public static readonly RelationId RackStationFailureEventParent = GeneratedCodeHelper.CreateRelationId(2236479);
            public static readonly RelationId StatusEventParent = GeneratedCodeHelper.CreateRelationId(2236505);
            public static readonly RelationId SynchronousCycleEventParent = GeneratedCodeHelper.CreateRelationId(2236507);
            public static readonly RelationId TOProxySource = GeneratedCodeHelper.CreateRelationId(2236523);
            public static readonly RelationId TimeDelayEventParent = GeneratedCodeHelper.CreateRelationId(2236465);
            public static readonly RelationId TimeOfDayEventParent = GeneratedCodeHelper.CreateRelationId(2236467);
            public static readonly RelationId TransformationEventParent = GeneratedCodeHelper.CreateRelationId(2236513);
            public static readonly RelationId UpdateEventParent = GeneratedCodeHelper.CreateRelationId(2236503);
            public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(2238469);
            public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
            public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);
            public static readonly RelationId TypeOperandToProgramObj = GeneratedCodeHelper.CreateRelationId(2236939);
            public static readonly RelationId TypeOperandToProgramObject = GeneratedCodeHelper.CreateRelationId(2236951);
            public static readonly RelationId ParentSupervisionFB = GeneratedCodeHelper.CreateRelationId(4464655);
            public static readonly RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
            public static readonly RelationId InverseInterfaceComments = GeneratedCodeHelper.CreateRelationId(2237975);
            public static readonly RelationId UsedByBlock = GeneratedCodeHelper.CreateRelationId(2237961);
            public static readonly RelationId UsedByLibraryBlocks = GeneratedCodeHelper.CreateRelationId(2237963);
            public static readonly RelationId UsedTypeLibElements = GeneratedCodeHelper.CreateRelationId(2237969);
            public static readonly RelationId VersionElementToBlock = GeneratedCodeHelper.CreateRelationId(2237965);
        }
    }
}

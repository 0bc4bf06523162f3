using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;
using System;
using System.CodeDom.Compiler;

namespace Siemens.Welrator.Lang.IPI.Target.Model
{
    [GeneratedCodeAttribute( "Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0" )]
    public static class IpiTargetInstance
    {
        /// <summary>Create an object of type 'IpiTargetInstance'</summary>
        public static ICoreObject CreateInstance( ICoreContext context )
        {
            return GeneratedCodeHelper.CreateInstance( context, TypeId, null, null );
        }

        /// <summary>Create an object of type 'IpiTargetInstance'</summary>
        public static ICoreObject CreateInstance( ICoreContext context, ICoreObject parent )
        {
            return GeneratedCodeHelper.CreateInstance( context, TypeId, parent, null );
        }

        /// <summary>Create an object of type 'IpiTargetInstance'</summary>
        public static ICoreObject CreateInstance( ICoreContext context, ICoreObject parent, ICreateParams createParams )
        {
            return GeneratedCodeHelper.CreateInstance( context, TypeId, parent, createParams );
        }

        /// <summary>Create an object of type 'IpiTargetInstance'</summary>
        public static ICoreObjectCollection CreateInstances( ICoreContext context, ICoreObject parent, Int32 count )
        {
            return GeneratedCodeHelper.CreateInstances( context, TypeId, parent, count, null );
        }

        /// <summary>Create an object of type 'IpiTargetInstance'</summary>
        public static ICoreObjectCollection CreateInstances( ICoreContext context, ICoreObject parent, Int32 count, ICreateParams createParams )
        {
            return GeneratedCodeHelper.CreateInstances( context, TypeId, parent, count, createParams );
        }

        /// <summary>Type id for 'IpiTargetInstance'</summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId( 2166787u );

        /// <summary>Relation id for 'BelongsTo'</summary>
        public static readonly RelationId BelongsTo = GeneratedCodeHelper.CreateRelationId( 139334u );

        /// <summary>Relation id for 'DataTypeRefInverse'</summary>
        public static readonly RelationId DataTypeRefInverse = GeneratedCodeHelper.CreateRelationId( 139265u );

        /// <summary>Relation id for 'IsGeneratedFrom'</summary>
        public static readonly RelationId IsGeneratedFrom = GeneratedCodeHelper.CreateRelationId( 139340u );

        /// <summary>Relation id for 'ReferencedByRefTagAsRoot'</summary>
        public static readonly RelationId ReferencedByRefTagAsRoot = GeneratedCodeHelper.CreateRelationId( 139349u );

        /// <summary>Relation id for 'ReferencedByRefTag'</summary>
        public static readonly RelationId ReferencedByRefTag = GeneratedCodeHelper.CreateRelationId( 139345u );

        /// <summary>Relation id for 'AggregatingTag'</summary>
        public static readonly RelationId AggregatingTag = GeneratedCodeHelper.CreateRelationId( 139348u );

        /// <summary>Relation id for 'AggregatingFolder'</summary>
        public static readonly RelationId AggregatingFolder = GeneratedCodeHelper.CreateRelationId( 139280u );

        /// <summary>Relation id for 'DisplayName'</summary>
        public static readonly RelationId DisplayName = GeneratedCodeHelper.CreateRelationId( 139321u );

        /// <summary>Relation id for 'IsUsing'</summary>
        public static readonly RelationId IsUsing = GeneratedCodeHelper.CreateRelationId( 139367u );

        /// <summary>Relation id for 'Namespace'</summary>
        public static readonly RelationId Namespace = GeneratedCodeHelper.CreateRelationId( 139365u );

        /// <summary>Relation id for 'LoadableBinaries'</summary>
        public static readonly RelationId LoadableBinaries = GeneratedCodeHelper.CreateRelationId( 139342u );

        /// <summary>Relation id for 'Sources'</summary>
        public static readonly RelationId Sources = GeneratedCodeHelper.CreateRelationId( 139341u );

        /// <summary>Relation id for 'SWObjectData_IUnitElementAttributes_BaseUnitData'</summary>
        public static readonly RelationId SWObjectData_IUnitElementAttributes_BaseUnitData = GeneratedCodeHelper.CreateRelationId( 159788u );

        /// <summary>Relation id for 'ArrayElements'</summary>
        public static readonly RelationId ArrayElements = GeneratedCodeHelper.CreateRelationId( 139326u );

        /// <summary>Relation id for 'DataTypeRef'</summary>
        public static readonly RelationId DataTypeRef = GeneratedCodeHelper.CreateRelationId( 139325u );

        /// <summary>Relation id for 'Members'</summary>
        public static readonly RelationId Members = GeneratedCodeHelper.CreateRelationId( 139324u );

        /// <summary>Relation id for 'Children'</summary>
        /// <remarks>Children of all objects are accessible via ICoreObject</remarks>
        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId( 73729u );

        /// <summary>Relation id for 'Comment' - use of this 'OBSOLETE' relation should be avoided</summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId( 73743u );

        /// <summary>Relation id for 'DerivesTo'</summary>
        /// <remarks>Derived objects are accessible via ICoreObject</remarks>
        public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId( 73739u );

        /// <summary>Relation id for 'Environment'</summary>
        public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId( 73740u );

        /// <summary>Relation id for 'InverseConsumer'</summary>
        public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId( 151589u );

        /// <summary>Relation id for 'InverseEntry'</summary>
        public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId( 172546u );

        /// <summary>Relation id for 'InverseInterfaceItems'</summary>
        public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId( 233998u );

        /// <summary>Relation id for 'InverseProvider'</summary>
        public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId( 151587u );

        /// <summary>Relation id for 'InverseReferences'</summary>
        public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId( 73771u );

        /// <summary>Relation id for 'InverseResourceAllocatorObjects'</summary>
        public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId( 73783u );

        /// <summary>Relation id for 'InvisiblePartInverse'</summary>
        public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId( 73779u );

        /// <summary>Relation id for 'IsDerivedFrom'</summary>
        /// <remarks>IsDerivedFrom of all objects is accessible via ICoreObject</remarks>
        public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId( 73738u );

        /// <summary>Relation id for 'IsInstanceOf'</summary>
        /// <remarks>IsInstanceOf of all objects is accessible via ICoreObject</remarks>
        public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId( 73736u );

        /// <summary>Relation id for 'IsTypeOf'</summary>
        /// <remarks>IsTypeOf of all objects is accessible via ICoreObject</remarks>
        public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId( 73737u );

        /// <summary>Relation id for 'Parent'</summary>
        /// <remarks>Parents of all objects are accessible via ICoreObject</remarks>
        public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId( 73730u );

        /// <summary>Relation id for 'PartInverse'</summary>
        public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId( 73775u );

        /// <summary>Relation id for 'ScopedLinkMaintainer'</summary>
        public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId( 151598u );

        /// <summary>Relation id for 'TRefParent'</summary>
        public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId( 73746u );

        /// <summary>Relation id for 'Target'</summary>
        /// <remarks>Targets to which link is pointing to are accessible via ICoreObject</remarks>
        public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId( 73731u );

        /// <summary>Relation id for 'TextualReferences'</summary>
        public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId( 73745u );

        /// <summary>Relation id for 'VisiblePartInverse'</summary>
        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId( 73777u );

        /// <summary>Relation id for 'IpiTargetInstanceParent'</summary>
        public static readonly RelationId IpiTargetInstanceParent = GeneratedCodeHelper.CreateRelationId( 2170885u );

        /// <summary>FullName for 'IpiTargetInstance'</summary>
        public static readonly string FullName = "Siemens.Welrator.Lang.IPI.Target.Model.IpiTargetInstance";

        public static class InRelations
        {
            /// <summary>InRelation id for 'InterfaceItems'</summary>
            public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId( 233997u );

            /// <summary>InRelation id for 'CoreTag'</summary>
            public static readonly RelationId CoreTag = GeneratedCodeHelper.CreateRelationId( 139351u );

            /// <summary>InRelation id for 'IsUsedBy'</summary>
            public static readonly RelationId IsUsedBy = GeneratedCodeHelper.CreateRelationId( 139368u );

            /// <summary>InRelation id for 'NamespaceElements'</summary>
            public static readonly RelationId NamespaceElements = GeneratedCodeHelper.CreateRelationId( 139366u );

            /// <summary>InRelation id for 'SWObjectsBelongingToMe'</summary>
            public static readonly RelationId SWObjectsBelongingToMe = GeneratedCodeHelper.CreateRelationId( 139355u );

            /// <summary>InRelation id for 'SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse'</summary>
            public static readonly RelationId SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse = GeneratedCodeHelper.CreateRelationId( 159789u );

            /// <summary>InRelation id for 'DataTypeRefInverse'</summary>
            public static readonly RelationId DataTypeRefInverse = GeneratedCodeHelper.CreateRelationId( 139265u );

            /// <summary>InRelation id for 'IpiTargetInstances'</summary>
            public static readonly RelationId IpiTargetInstances = GeneratedCodeHelper.CreateRelationId( 2170886u );

            /// <summary>InRelation id for 'AggregatedElements'</summary>
            public static readonly RelationId AggregatedElements = GeneratedCodeHelper.CreateRelationId( 139283u );

            /// <summary>InRelation id for 'GeneratedByThis'</summary>
            public static readonly RelationId GeneratedByThis = GeneratedCodeHelper.CreateRelationId( 139336u );

            /// <summary>InRelation id for 'Consumer'</summary>
            public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId( 151588u );

            /// <summary>InRelation id for 'InverseScopedLinkMaintainer'</summary>
            public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId( 151597u );

            /// <summary>InRelation id for 'Provider'</summary>
            public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId( 151586u );

            /// <summary>InRelation id for 'ReferencedControllerRoot'</summary>
            public static readonly RelationId ReferencedControllerRoot = GeneratedCodeHelper.CreateRelationId( 139347u );

            /// <summary>InRelation id for 'Entry'</summary>
            public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId( 172545u );

            /// <summary>InRelation id for 'DataTypeRef'</summary>
            public static readonly RelationId DataTypeRef = GeneratedCodeHelper.CreateRelationId( 139325u );

            /// <summary>InRelation id for 'ArrayElementsInverse'</summary>
            public static readonly RelationId ArrayElementsInverse = GeneratedCodeHelper.CreateRelationId( 139328u );

            /// <summary>InRelation id for 'MembersInverse'</summary>
            public static readonly RelationId MembersInverse = GeneratedCodeHelper.CreateRelationId( 139327u );

            /// <summary>InRelation id for 'Root'</summary>
            public static readonly RelationId Root = GeneratedCodeHelper.CreateRelationId( 139331u );

            /// <summary>InRelation id for 'InvisibleParts'</summary>
            public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId( 73778u );

            /// <summary>InRelation id for 'Parts'</summary>
            public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId( 73774u );

            /// <summary>InRelation id for 'VisibleParts'</summary>
            public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId( 73776u );

            /// <summary>InRelation id for 'Children'</summary>
            /// <remarks>Children of all objects are accessible via ICoreObject</remarks>
            public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId( 73729u );

            /// <summary>InRelation id for 'DerivesTo'</summary>
            /// <remarks>Derived objects are accessible via ICoreObject</remarks>
            public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId( 73739u );

            /// <summary>InRelation id for 'IsDerivedFrom'</summary>
            /// <remarks>IsDerivedFrom of all objects is accessible via ICoreObject</remarks>
            public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId( 73738u );

            /// <summary>InRelation id for 'IsInstanceOf'</summary>
            /// <remarks>IsInstanceOf of all objects is accessible via ICoreObject</remarks>
            public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId( 73736u );

            /// <summary>InRelation id for 'IsTypeOf'</summary>
            /// <remarks>IsTypeOf of all objects is accessible via ICoreObject</remarks>
            public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId( 73737u );

            /// <summary>InRelation id for 'TRefParent'</summary>
            public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId( 73746u );

            /// <summary>InRelation id for 'TextualReferences'</summary>
            public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId( 73745u );

            /// <summary>InRelation id for 'InverseTarget'</summary>
            public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId( 73756u );

            /// <summary>InRelation id for 'DisplayNameInverse'</summary>
            public static readonly RelationId DisplayNameInverse = GeneratedCodeHelper.CreateRelationId( 139322u );

            /// <summary>InRelation id for 'InverseComment'</summary>
            public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId( 73744u );

            /// <summary>InRelation id for 'References'</summary>
            public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId( 73770u );

            /// <summary>InRelation id for 'ResourceAllocatorObjects'</summary>
            public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId( 73782u );
        }
    }
}

using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.IPI.Target.Model
{
    /// <summary>Collects type and relation info of IpiStructureItem.</summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [System.Obsolete("The object type is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
    public static class IpiStructureItem
    {

        /// <summary>Creates an instance of the type with the specified parent.</summary>
        /// <param name="context">ICoreContext context to create object in</param>
        public static ICoreObject CreateInstance(ICoreContext context)
        {
            return GeneratedCodeHelper.CreateInstance(context, IpiStructureItem.TypeId, (ICoreObject) null, (ICreateParams) null);
        }

        /// <summary>Creates an instance of the type with the specified parent.</summary>
        /// <param name="context">ICoreContext context to create object in</param>
        /// <param name="parent">ICoreObject parent if the new object</param>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, IpiStructureItem.TypeId, parent, (ICreateParams) null);
        }

        /// <summary>Creates an instance of the type with the specified parent and CreateParams.</summary>
        /// <param name="context">ICoreContext context to create object in</param>
        /// <param name="parent">ICoreObject parent if the new object</param>
        /// <param name="createParams">ICreateParams CreateParams</param>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, IpiStructureItem.TypeId, parent, createParams);
        }

        /// <summary>Creates instances of the type with the specified parent.</summary>
        /// <param name="context">ICoreContext context to create object in</param>
        /// <param name="parent">ICoreObject parent if the new object</param>
        /// <param name="count">Integer count of how many instances are to be created.</param>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count)
        {
            return GeneratedCodeHelper.CreateInstances(context, IpiStructureItem.TypeId, parent, count, (ICreateParams) null);
        }

        /// <summary>Creates instances of the type with the specified parent.</summary>
        /// <param name="context">ICoreContext context to create object in</param>
        /// <param name="parent">ICoreObject parent if the new object</param>
        /// <param name="count">Integer count of how many instances are to be created.</param>
        /// <param name="createParams">ICreateParams CreateParams.</param>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstances(context, IpiStructureItem.TypeId, parent, count, createParams);
        }

        
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2166788U);
        public static readonly RelationId ReferencedByRefTag = GeneratedCodeHelper.CreateRelationId(139345U);
        public static readonly RelationId MemberTagBelongingTo = GeneratedCodeHelper.CreateRelationId(139350U);
        public static readonly RelationId AggregatingTag = GeneratedCodeHelper.CreateRelationId(139348U);
        public static readonly RelationId DisplayName = GeneratedCodeHelper.CreateRelationId(139321U);
        public static readonly RelationId ArrayElements = GeneratedCodeHelper.CreateRelationId(139326U);
        public static readonly RelationId DataTypeRef = GeneratedCodeHelper.CreateRelationId(139325U);
        public static readonly RelationId Members = GeneratedCodeHelper.CreateRelationId(139324U);
        public static readonly RelationId ArrayElementTemplate = GeneratedCodeHelper.CreateRelationId(139329U);
        public static readonly RelationId ArrayElementTemplateInverse = GeneratedCodeHelper.CreateRelationId(139330U);
        public static readonly RelationId ArrayElementsInverse = GeneratedCodeHelper.CreateRelationId(139328U);
        public static readonly RelationId MembersInverse = GeneratedCodeHelper.CreateRelationId(139327U);
        public static readonly RelationId Root = GeneratedCodeHelper.CreateRelationId(139331U);
        public static readonly RelationId TypeMember = GeneratedCodeHelper.CreateRelationId(139332U);
        public static readonly RelationId TypeMemberInverse = GeneratedCodeHelper.CreateRelationId(139333U);
        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729U);
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743U);
        public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739U);
        public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740U);
        public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589U);
        public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546U);
        public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998U);
        public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587U);
        public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771U);
        public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783U);
        public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779U);
        public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738U);
        public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736U);
        public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737U);
        public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730U);
        public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775U);
        public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598U);
        public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746U);
        public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(73731U);
        public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745U);
        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777U);
        public static readonly string FullName = "Siemens.Welrator.Lang.IPI.Target.Model.IpiStructureItem";

        /// <summary>Contains relation ids of in relations.</summary>
        public static class InRelations
        {
            public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997U);
            public static readonly RelationId CoreTag = GeneratedCodeHelper.CreateRelationId(139351U);
            public static readonly RelationId DataTypeRefInverse = GeneratedCodeHelper.CreateRelationId(139265U);
            public static readonly RelationId CoreMemberTag = GeneratedCodeHelper.CreateRelationId(139352U);
            public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588U);
            public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597U);
            public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586U);
            public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545U);
            public static readonly RelationId ArrayElements = GeneratedCodeHelper.CreateRelationId(139326U);
            public static readonly RelationId Members = GeneratedCodeHelper.CreateRelationId(139324U);
            public static readonly RelationId ArrayElementTemplate = GeneratedCodeHelper.CreateRelationId(139329U);
            public static readonly RelationId ArrayElementTemplateInverse = GeneratedCodeHelper.CreateRelationId(139330U);
            public static readonly RelationId ArrayElementsInverse = GeneratedCodeHelper.CreateRelationId(139328U);
            public static readonly RelationId MembersInverse = GeneratedCodeHelper.CreateRelationId(139327U);
            public static readonly RelationId TypeMember = GeneratedCodeHelper.CreateRelationId(139332U);
            public static readonly RelationId TypeMemberInverse = GeneratedCodeHelper.CreateRelationId(139333U);
            public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778U);
            public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774U);
            public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776U);
            public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729U);
            public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739U);
            public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738U);
            public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736U);
            public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737U);
            public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730U);
            public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746U);
            public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745U);
            public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756U);
            public static readonly RelationId DisplayNameInverse = GeneratedCodeHelper.CreateRelationId(139322U);
            public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744U);
            public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782U);
        }

    }
}

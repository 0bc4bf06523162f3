using System;
using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.IPI.Target.Model
{
    /// <summary>
    /// This class provides the 'factory methods' for objects of type 'ipi model.target.IpiTargetType'.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class IpiTargetType
    {
        #region Methods

        /// <summary>
        /// Creates a new instance of the type 'ipi model.target.IpiTargetType'.
        /// </summary>
        /// <param name="context">The context to store the instance.</param>
        /// <returns>The new instance.</returns>
        public static ICoreObject CreateInstance(ICoreContext context)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
        }

        /// <summary>
        /// Creates a new instance of the type 'ipi model.target.IpiTargetType'.
        /// </summary>
        /// <param name="context">The context to store the instance.</param>
        /// <param name="parent">The parent that the new instance should be assigned to.</param>
        /// <returns>The new instance.</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }

        /// <summary>
        /// Creates a new instance of the type 'ipi model.target.IpiTargetType'.
        /// </summary>
        /// <param name="context">The context to store the instance.</param>
        /// <param name="parent">The parent that the new instance should be assigned to.</param>
        /// <param name="createParams">The creation parameters.</param>
        /// <returns>The new instance.</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        /// <summary>
        /// Creates multiple new instances of the type 'ipi model.target.IpiTargetType'.
        /// </summary>
        /// <param name="context">The context to store the instances.</param>
        /// <param name="parent">The parent that the new instances should be assigned to.</param>
        /// <param name="count">The number of instances to create.</param>
        /// <returns>The newly created instances.</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count)
        {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
        }

        /// <summary>
        /// Creates multiple new instances of the type 'ipi model.target.IpiTargetType'.
        /// </summary>
        /// <param name="context">The context to store the instances.</param>
        /// <param name="parent">The parent that the new instances should be assigned to.</param>
        /// <param name="count">The number of instances to create.</param>
        /// <param name="createParams">The creation parameters.</param>
        /// <returns>The newly created instances.</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }

        #endregion

        #region Meta Info

        /// <summary>
        /// Provides the 'type id' of the type 'ipi model.target.IpiTargetType'.
        /// </summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2166789);

        #region Relations

        #region Forward Relations

        /// <summary>
        /// Provides the id of the relation 'belongs to'.
        /// </summary>
        public static readonly RelationId BelongsTo = GeneratedCodeHelper.CreateRelationId(139334);

        /// <summary>
        /// Provides the id of the relation 'data type ref inverse'.
        /// </summary>
        public static readonly RelationId DataTypeRefInverse = GeneratedCodeHelper.CreateRelationId(139265);

        /// <summary>
        /// Provides the id of the relation 'is generated from'.
        /// </summary>
        public static readonly RelationId IsGeneratedFrom = GeneratedCodeHelper.CreateRelationId(139340);

        /// <summary>
        /// Provides the id of the relation 'referenced by ref tag as root'.
        /// </summary>
        public static readonly RelationId ReferencedByRefTagAsRoot = GeneratedCodeHelper.CreateRelationId(139349);

        /// <summary>
        /// Provides the id of the relation 'referenced by ref tag'.
        /// </summary>
        public static readonly RelationId ReferencedByRefTag = GeneratedCodeHelper.CreateRelationId(139345);

        /// <summary>
        /// Provides the id of the relation 'aggregating tag'.
        /// </summary>
        public static readonly RelationId AggregatingTag = GeneratedCodeHelper.CreateRelationId(139348);

        /// <summary>
        /// Provides the id of the relation 'aggregating folder'.
        /// </summary>
        public static readonly RelationId AggregatingFolder = GeneratedCodeHelper.CreateRelationId(139280);

        /// <summary>
        /// Provides the id of the relation 'display name'.
        /// </summary>
        public static readonly RelationId DisplayName = GeneratedCodeHelper.CreateRelationId(139321);

        /// <summary>
        /// Provides the id of the relation 'is using'.
        /// </summary>
        public static readonly RelationId IsUsing = GeneratedCodeHelper.CreateRelationId(139367);

        /// <summary>
        /// Provides the id of the relation 'namespace'.
        /// </summary>
        public static readonly RelationId Namespace = GeneratedCodeHelper.CreateRelationId(139365);

        /// <summary>
        /// Provides the id of the relation 'loadable binaries'.
        /// </summary>
        public static readonly RelationId LoadableBinaries = GeneratedCodeHelper.CreateRelationId(139342);

        /// <summary>
        /// Provides the id of the relation 'sources'.
        /// </summary>
        public static readonly RelationId Sources = GeneratedCodeHelper.CreateRelationId(139341);

        /// <summary>
        /// Provides the id of the relation 'SWObjectData_IUnitElementAttributes_BaseUnitData'.
        /// </summary>
        public static readonly RelationId SWObjectData_IUnitElementAttributes_BaseUnitData = GeneratedCodeHelper.CreateRelationId(159788);

        /// <summary>
        /// Provides the id of the relation 'array elements'.
        /// </summary>
        public static readonly RelationId ArrayElements = GeneratedCodeHelper.CreateRelationId(139326);

        /// <summary>
        /// Provides the id of the relation 'data type ref'.
        /// </summary>
        public static readonly RelationId DataTypeRef = GeneratedCodeHelper.CreateRelationId(139325);

        /// <summary>
        /// Provides the id of the relation 'members'.
        /// </summary>
        public static readonly RelationId Members = GeneratedCodeHelper.CreateRelationId(139324);

        /// <summary>
        /// Provides the id of the relation 'children'.
        /// </summary>
        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);

        /// <summary>
        /// Provides the id of the relation 'comment'.
        /// </summary>
        [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);

        /// <summary>
        /// Provides the id of the relation 'derives to'.
        /// </summary>
        public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);

        /// <summary>
        /// Provides the id of the relation 'environment'.
        /// </summary>
        public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);

        /// <summary>
        /// Provides the id of the relation 'inverse consumer'.
        /// </summary>
        public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);

        /// <summary>
        /// Provides the id of the relation 'inverse entry'.
        /// </summary>
        public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);

        /// <summary>
        /// Provides the id of the relation 'inverse interface items'.
        /// </summary>
        public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);

        /// <summary>
        /// Provides the id of the relation 'inverse provider'.
        /// </summary>
        public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);

        /// <summary>
        /// Provides the id of the relation 'inverse references'.
        /// </summary>
        public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);

        /// <summary>
        /// Provides the id of the relation 'inverse resource allocator objects'.
        /// </summary>
        public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);

        /// <summary>
        /// Provides the id of the relation 'invisible part inverse'.
        /// </summary>
        public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);

        /// <summary>
        /// Provides the id of the relation 'is derived from'.
        /// </summary>
        public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);

        /// <summary>
        /// Provides the id of the relation 'is instance of'.
        /// </summary>
        public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);

        /// <summary>
        /// Provides the id of the relation 'is type of'.
        /// </summary>
        public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);

        /// <summary>
        /// Provides the id of the relation 'parent'.
        /// </summary>
        public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);

        /// <summary>
        /// Provides the id of the relation 'part inverse'.
        /// </summary>
        public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);

        /// <summary>
        /// Provides the id of the relation 'scoped link maintainer'.
        /// </summary>
        public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);

        /// <summary>
        /// Provides the id of the relation 't ref parent'.
        /// </summary>
        public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);

        /// <summary>
        /// Provides the id of the relation 'target'.
        /// </summary>
        public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);

        /// <summary>
        /// Provides the id of the relation 'textual references'.
        /// </summary>
        public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);

        /// <summary>
        /// Provides the id of the relation 'visible part inverse'.
        /// </summary>
        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);

        /// <summary>
        /// Provides the id of the relation 'IpiTargetTypeParent'.
        /// </summary>
        public static readonly RelationId IpiTargetTypeParent = GeneratedCodeHelper.CreateRelationId(2170887);

        #endregion

        #region Inverse Relations

        /// <summary>
        /// Provides inverse relations of 'ipi model.target.IpiTargetType'.
        /// </summary>
        public static class InRelations
        {
            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'interface items'.
            /// </summary>
            public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'core tag'.
            /// </summary>
            public static readonly RelationId CoreTag = GeneratedCodeHelper.CreateRelationId(139351);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'is used by'.
            /// </summary>
            public static readonly RelationId IsUsedBy = GeneratedCodeHelper.CreateRelationId(139368);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'namespace elements'.
            /// </summary>
            public static readonly RelationId NamespaceElements = GeneratedCodeHelper.CreateRelationId(139366);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'sw objects belonging to me'.
            /// </summary>
            public static readonly RelationId SWObjectsBelongingToMe = GeneratedCodeHelper.CreateRelationId(139355);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse'.
            /// </summary>
            public static readonly RelationId SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse = GeneratedCodeHelper.CreateRelationId(159789);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'data type ref inverse'.
            /// </summary>
            public static readonly RelationId DataTypeRefInverse = GeneratedCodeHelper.CreateRelationId(139265);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'IpiTargetTypes'.
            /// </summary>
            public static readonly RelationId IpiTargetTypes = GeneratedCodeHelper.CreateRelationId(2170888);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'aggregated elements'.
            /// </summary>
            public static readonly RelationId AggregatedElements = GeneratedCodeHelper.CreateRelationId(139283);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'generated by this'.
            /// </summary>
            public static readonly RelationId GeneratedByThis = GeneratedCodeHelper.CreateRelationId(139336);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'consumer'.
            /// </summary>
            public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'inverse scoped link maintainer'.
            /// </summary>
            public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'provider'.
            /// </summary>
            public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'referenced controller root'.
            /// </summary>
            public static readonly RelationId ReferencedControllerRoot = GeneratedCodeHelper.CreateRelationId(139347);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'entry'.
            /// </summary>
            public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'data type ref'.
            /// </summary>
            public static readonly RelationId DataTypeRef = GeneratedCodeHelper.CreateRelationId(139325);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'array elements inverse'.
            /// </summary>
            public static readonly RelationId ArrayElementsInverse = GeneratedCodeHelper.CreateRelationId(139328);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'members inverse'.
            /// </summary>
            public static readonly RelationId MembersInverse = GeneratedCodeHelper.CreateRelationId(139327);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'root'.
            /// </summary>
            public static readonly RelationId Root = GeneratedCodeHelper.CreateRelationId(139331);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'invisible parts'.
            /// </summary>
            public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'parts'.
            /// </summary>
            public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'visible parts'.
            /// </summary>
            public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'children'.
            /// </summary>
            public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'derives to'.
            /// </summary>
            public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'is derived from'.
            /// </summary>
            public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'is instance of'.
            /// </summary>
            public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'is type of'.
            /// </summary>
            public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 't ref parent'.
            /// </summary>
            public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'textual references'.
            /// </summary>
            public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'inverse target'.
            /// </summary>
            public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'display name inverse'.
            /// </summary>
            public static readonly RelationId DisplayNameInverse = GeneratedCodeHelper.CreateRelationId(139322);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'inverse comment'.
            /// </summary>
            public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'references'.
            /// </summary>
            public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);

            /// <summary>
            /// Provides the inverse relation of the corresponding relation 'resource allocator objects'.
            /// </summary>
            public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);
        }
        #endregion
        #endregion
        #endregion

        #region Properties (Att and Left Merges)

        /// <summary>
        /// Provides the full name of this type.
        /// </summary>
        public static readonly string FullName = "Siemens.Simatic.Lang.IPI.Target.Model.IpiTargetType";

        #endregion
    }
}

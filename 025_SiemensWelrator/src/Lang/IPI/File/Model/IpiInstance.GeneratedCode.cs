using System;                                         // For generated code (serverinvokable, constructor throws exception) - TypeInitializationException 
using System.Collections;                             // For generated code (ICoreObjectCollection) - IEnumerable 
using System.Collections.Generic;                     // For generated code (KeyValuePair, csprojectgen initializers) - Dictionary 
using System.Reflection;                              // For generated code (Invoke method) - BindingFlags 
using Siemens.Automation.ObjectFrame;                 // For generated code (csprojectgen typedmethods, id constants, initializers) - ICoreObject, StorageFlags 
using Siemens.Automation.ObjectFrame.Functions;       // For generated code (csprojectgen id constants) - FunctionSet 
using Siemens.Automation.ObjectFrame.Meta;            // For generated code (csprojectgen typedmethods, id constants, initializers) - TypeId, RelationId, SLProgramId, SLTaskId 
using Siemens.Automation.ObjectFrame.Private;         // For generated code (csprojectgen typemethods, typestatics exception texts, checkcompatibility) - PrivateObjectHelper, MetaInfo 

namespace Siemens.Welrator.Lang.IPI.File.Model
{
    /// <summary>
    /// TypeId for IpiInstance.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class IpiInstance
    {
        #region Data members

        /// <summary>
        /// TypeId of type IpiInstance.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(2166786);

        /// <summary>
        /// ForwardRelation IpiInstance.Interface to IpiXmlBlob.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Interface = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233994);

        /// <summary>
        /// ForwardRelation IpiInstance.ReferencingTags to IpiTagReference.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ReferencingTags = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139364);

        /// <summary>
        /// TreeRelation IpiInstance.Children to ICoreObject.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);

        /// <summary>
        /// ForwardRelation IpiInstance.Comment to IpiComment.
        /// </summary>
        [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Comment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73743);

        /// <summary>
        /// BaseRelation IpiInstance.DerivesTo to IpiType.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);

        /// <summary>
        /// BaseRelation IpiInstance.Environment to ICoreObject.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Environment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73740);

        /// <summary>
        /// InverseVTreeRelation IpiInstance.InverseConsumer to CFTaskInstance.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseConsumer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151589);

        /// <summary>
        /// ForwardRelation IpiInstance.InverseEntry to IpiCheckInfoEntry.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseEntry = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172546);

        /// <summary>
        /// ForwardRelation IpiInstance.InverseInterfaceItems to IpiCheckInfoPair.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceItems = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233998);

        /// <summary>
        /// VTreeRelation IpiInstance.InverseProvider to CFTaskInstance.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseProvider = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151587);

        /// <summary>
        /// ForwardRelation IpiInstance.InverseReferences to IpiSymBase.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73771);

        /// <summary>
        /// InverseVTreeRelation IpiInstance.InverseResourceAllocatorObjects to IpiSymBase.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseResourceAllocatorObjects = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73783);

        /// <summary>
        /// InverseForwardRelation IpiInstance.InvisiblePartInverse to ICoreObject.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisiblePartInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73779);

        /// <summary>
        /// ForwardRelation IpiInstance.IsDerivedFrom to IpiType.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);

        /// <summary>
        /// ForwardRelation IpiInstance.IsInstanceOf to IpiProject.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);

        /// <summary>
        /// ForwardRelation IpiInstance.IsTypeOf to IpiType.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);

        /// <summary>
        /// ForwardRelation IpiInstance.Parent to ICoreObject.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);

        /// <summary>
        /// ForwardRelation IpiInstance.PartInverse to ICoreObject.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId PartInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73775);

        /// <summary>
        /// InverseVTreeRelation IpiInstance.ScopedLinkMaintainer to DotNetSymbol.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151598);

        /// <summary>
        /// ReferenceRelationParent IpiInstance.TRefParent to ICoreObject.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);

        /// <summary>
        /// ReferenceRelation IpiInstance.TextualReferences to IpiSymbol.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);

        /// <summary>
        /// InverseForwardRelation IpiInstance.VisiblePartInverse to ICoreObject.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73777);

        /// <summary>
        /// InverseForwardRelation IpiInstance.InstancesReverse to IpiProject.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InstancesReverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2170882);

        /// <summary>
        /// Full name of the type.
        /// </summary>
        public static readonly string FullName = "Siemens.Welrator.Lang.IPI.File.Model.IpiInstance";

        #endregion Data members

        /// <summary>
        /// InRelations of type IpiInstance. Either the source object is an instance of, or derives from IpiInstance.
        /// </summary>
        public static class InRelations
        {
            /// <summary>
            /// ForwardRelation IpiDataValueBase.TargetItems relates IpiDataValueBase.TargetItems of type IpiDataValueBase to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TargetItems = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233989);

            /// <summary>
            /// VTreeRelation CFTaskInstance.Consumer relates CFTaskInstance.Consumer of type CFTaskInstance to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151588);

            /// <summary>
            /// InverseVTreeRelation CFTaskInstance.InverseScopedLinkMaintainer relates CFTaskInstance.InverseScopedLinkMaintainer of type CFTaskInstance to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151597);

            /// <summary>
            /// VTreeRelation CFTaskInstance.Provider relates CFTaskInstance.Provider of type CFTaskInstance to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Provider = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151586);

            /// <summary>
            /// BaseRelation IpiCheckInfo.Entry relates IpiCheckInfo.Entry of type IpiCheckInfo to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Entry = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172545);

            /// <summary>
            /// ForwardRelation IpiWellKnownDataTypeBase.DataType relates IpiWellKnownDataTypeBase.DataType of type IpiWellKnownDataTypeBase to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DataType = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139363);

            /// <summary>
            /// InverseTreeRelation IpiSymBase.InvisibleParts relates IpiSymBase.InvisibleParts of type IpiSymBase to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73778);

            /// <summary>
            /// InverseTreeRelation IpiSymBase.Parts relates IpiSymBase.Parts of type IpiSymBase to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73774);

            /// <summary>
            /// InverseTreeRelation IpiSymBase.VisibleParts relates IpiSymBase.VisibleParts of type IpiSymBase to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73776);

            /// <summary>
            /// TreeRelation ICoreObject.Children relates ICoreObject.Children of type ICoreObject to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);

            /// <summary>
            /// BaseRelation ICoreObject.DerivesTo relates ICoreObject.DerivesTo of type ICoreObject to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);

            /// <summary>
            /// ForwardRelation ICoreObject.IsDerivedFrom relates ICoreObject.IsDerivedFrom of type ICoreObject to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);

            /// <summary>
            /// ForwardRelation ICoreObject.IsInstanceOf relates ICoreObject.IsInstanceOf of type ICoreObject to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);

            /// <summary>
            /// ForwardRelation ICoreObject.IsTypeOf relates ICoreObject.IsTypeOf of type ICoreObject to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);

            /// <summary>
            /// ForwardRelation ICoreObject.Parent relates ICoreObject.Parent of type ICoreObject to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);

            /// <summary>
            /// ReferenceRelationParent ICoreObject.TRefParent relates ICoreObject.TRefParent of type ICoreObject to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);

            /// <summary>
            /// ReferenceRelation ICoreObject.TextualReferences relates ICoreObject.TextualReferences of type ICoreObject to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);

            /// <summary>
            /// Relation InverseTarget to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73756);

            /// <summary>
            /// Relation InverseComment to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73744);

            /// <summary>
            /// BaseRelation IpiExternalInterfaceBase.References relates IpiExternalInterfaceBase.References of type IpiExternalInterfaceBase to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId References = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73770);

            /// <summary>
            /// InverseVTreeRelation IpiSymBase.ResourceAllocatorObjects relates IpiSymBase.ResourceAllocatorObjects of type IpiSymBase to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73782);

            /// <summary>
            /// ForwardRelation IpiProject.Instances relates IpiProject.Instances of type IpiProject to IpiInstance.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Instances = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2170881);

        }

        #region Methods

        /// <summary>
        /// Creates an instance of type IpiInstance.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context)
        {
            // No parent and no create params are passed, so the object starts without a parent and
            // with default attributes.
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
        }

        /// <summary>
        /// Creates an instance of type IpiInstance.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent)
        {
            // The parent is passed with null create params, so no initializer or hook runs.
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }

        /// <summary>
        /// Creates an instance of type IpiInstance.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, global::Siemens.Automation.ObjectFrame.ICreateParams createParams)
        {
            // Passing params from IpiTypeBuilder.GetCreateParams is the route by which a custom
            // initializer reaches creation.
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        /// <summary>
        /// Creates multiple instances of type IpiInstance.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count)
        {
            // Count gives how many objects to create under the same parent with no create params.
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
        }

        /// <summary>
        /// Creates multiple instances of type IpiInstance.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count, global::Siemens.Automation.ObjectFrame.ICreateParams createParams)
        {
            // The same create params apply to every object in the batch.
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }

        #endregion Methods
    }
}

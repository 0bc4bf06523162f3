using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Welrator.Lang.Model;
using Siemens.Automation.DomainServices.Interfaces;
namespace Siemens.Welrator.Lang.Model.Blocks
{
    ///<summary>
    ///Auto-generated class.
    ///THIS IS AUTO-GENERATED CODE - DO NOT EDIT
    ///</summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class ProgramCycleEventData
    {
    
        ///<summary>Interface: Siemens.Simatic.Lang.Model.Blocks.IProgramCycleEventData</summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232353);
        
        ///<summary>Interface: Siemens.Automation.ObjectFrame.IBaseObject</summary>
        public static readonly RelationId Handler = GeneratedCodeHelper.CreateRelationId(139343);
        
        ///<summary>Interface: IBaseObject, ITreeObject ('Tree objects can contain other tree objects as children.')</summary>
        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
        
        ///<summary>Interface: ITreeObject</summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);
        
        ///<summary>Interface: Siemens.Simatic.Lang.Model.Blocks.IProgramCycleEventData</summary>
        public static readonly RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);
        
        ///<summary>Interface: IBaseObject, IEvent ('Core object Event plus interfaces')</summary>
        public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
        
        ///<summary>Interface: Siemens.Automation.ObjectFrame.IBaseObject</summary>
        public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);
        
        ///<summary>Interface: ITreeObject</summary>
        public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);
        
        ///<summary>Interface: ITreeObject</summary>
        public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);
        
        ///<summary>Interface: ITreeObject</summary>
        public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);
        
        ///<summary>Interface: ITreeObject</summary>
        public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);
        
        ///<summary>Interface: IBaseObject</summary>
        public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);
        
        ///<summary>Interface: IBaseObject</summary>
        public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);
        
        ///<summary>Interface: ITreeObject</summary>
        public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);
        
        ///<summary>Interface: IBaseObject</summary>
        public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
        
        ///<summary>Interface: IBaseObject</summary>
        public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
        
        ///<summary>Interface: IBaseObject</summary>
        public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
        
        ///<summary>Interface: ITreeObject</summary>
        public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
        
        ///<summary>Interface: ITreeObject</summary>
        public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);
        
        ///<summary>Interface: Siemens.Simatic.Lang.Model.IBlock</summary>
        public static readonly RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);
        
        ///<summary>Interface: IBaseObject</summary>
        public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);
        
        ///<summary>Interface: IBaseObject</summary>
        public static readonly RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);
        
        ///<summary>Interface: ITreeObject</summary>
        public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
        
        ///<summary>Interface: ITreeObject</summary>
        public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);
        
        ///<summary>Interface: IBaseObject</summary>
        public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
        
        ///<summary>Interface: Siemens.Simatic.Lang.Model.Blocks.IProgramCycleEventData</summary>
        public static readonly RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);
        
        ///<summary>Interface: ITreeObject</summary>
        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);


        ///<summary>Relation to parent class Siemens.Simatic.Lang.Model.Blocks.ProgramCycleEventParentData (opposite: Siemens.Simatic.Lang.Model.Blocks.ProgramCycleEventParentData.ProgramCycleEventData)</summary>
        public static readonly RelationId ProgramCycleEventParent = GeneratedCodeHelper.CreateRelationId(2236461);
        /// <summary>
        /// The full name of this class.
        /// </summary>
        public static readonly string FullName = "Siemens.Simatic.Lang.Model.Blocks.ProgramCycleEventData";
      
        /// <summary>
        /// Creates an instance of the complex data type '$(MetaTypeName)'.
        /// </summary>
        /// <param name="context">Core context of the current transformation.</param>
        /// <remarks>Can only be used with leaf data types in the Meta model (should not be used for complex types).</remarks>
        /// <returns>The created instance.</returns>
        public static ICoreObject CreateInstance(ICoreContext context)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
        }


        /// <summary>
        /// Creates an instance of the complex data type '$(MetaTypeName)'.
        /// </summary>
        /// <param name="context">Core context of the current transformation.</param>
        /// <param name="parent">The parent object of the created instance.</param>
        /// <returns>The created instance.</returns>
        /// <remarks>Can only be used with leaf data types in the Meta model (should not be used for complex types).</remarks>
        /// <returns>The created instance.</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }


        /// <summary>
        /// Creates an instance of the complex data type '$(MetaTypeName)'.
        /// </summary>
        /// <param name="context">Core context of the current transformation.</param>
        /// <param name="parent">The parent object of the created instance.</param>
        /// <param name="createParams">Relations to create to other objects for this instance.</param>
        /// <returns>The created instance.</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        /// <summary>
        /// Creates multiple instances of the complex data type '$(MetaTypeName)'.
        /// </summary>
        /// <param name="context">Core context of the current transformation.</param>
        /// <param name="parent">The parent object of the created instances.</param>
        /// <param name="count">Number of instances to create.</param>
        /// <remarks>Can only be used with leaf data types in the Meta model (should not be used for complex types).</remarks>
        /// <returns>Collection of created instances.</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count)
        {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
        }

        /// <summary>
        /// Creates multiple instances of the complex data type '$(MetaTypeName)'.
        /// </summary>
        /// <param name="context">Core context of the current transformation.</param>
        /// <param name="parent">The parent object of the created instances.</param>
        /// <param name="count">Number of instances to create.</param>
        /// <param name="createParams">Relations to create to other objects for each instance.</param>
        /// <returns>Collection of created instances.</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }


        /// <summary>
        /// Inverse end of single containment(container) and multi-container(containment) relations that can point to an instance of the class '<see cref="ProgramCycleEventData"/>'.
        /// </summary>
        public static class InRelations
        {
            /// <summary>Interface: '<see cref="IBaseObject" />'</summary>
            public static readonly RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);


            /// <summary>Interface: '<see cref="ITreeObject" />'</summary>
            public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);


            /// <summary>Interface: '<see cref="IEvent" />'</summary>
            public static readonly RelationId HandledEvent = GeneratedCodeHelper.CreateRelationId(139344);
            /// Reverse starting point(s) of relation: '<see cref="ProgramCycleEventParentData.ProgramCycleEventData" />'
            public static readonly RelationId ControllerTargetData2ProgramCycleEventData = GeneratedCodeHelper.CreateRelationId(2236462);


            /// <summary>Interface: '<see cref="ITreeObject" />'</summary>
            public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);


            /// <summary>Interface: '<see cref="IBaseObject" />'</summary>
            public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);


            /// <summary>Interface: '<see cref="ITreeObject" />'</summary>
            public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);


            /// <summary>Interface: '<see cref="ITreeObject" />'</summary>
            public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);


            /// <summary>Interface: '<see cref="ITreeObject" />'</summary>
            public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);


            /// <summary>Interface: '<see cref="ITreeObject" />'</summary>
            public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);


            /// <summary>Interface: '<see cref="ITreeObject" />'</summary>
            public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);


            /// <summary>Interface: '<see cref="ITreeObject" />'</summary>
            public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);


            /// <summary>Interface: '<see cref="IBaseObject" />'</summary>
            public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);


            /// <summary>Interface: '<see cref="IBaseObject" />'</summary>
            public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);


            /// <summary>Interface: '<see cref="IBaseObject" />'</summary>
            public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);


            /// <summary>Interface: '<see cref="IBaseObject" />'</summary>
            public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);


            /// <summary>Interface: '<see cref="ITreeObject" />'</summary>
            public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);


            /// <summary>Interface: '<see cref="ITreeObject" />'</summary>
            public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);


            /// <summary>Interface: '<see cref="IBaseObject" />'</summary>
            public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);


            /// <summary>Interface: '<see cref="ITreeObject" />'</summary>
            public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);


            /// <summary>Interface: '<see cref="ITreeObject" />'</summary>
            public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);


            /// <summary>Interface: '<see cref="IBaseObject" />'</summary>
            public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);


            /// <summary>Interface: '<see cref="IBaseObject" />'</summary>
            public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);
            /// Reverse starting point(s) of relation: '<see cref="Siemens.Simatic.Cax.Model.Document.Blocks.DocumentHandleData.CoreObject" />'
            public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
            /// Reverse starting point(s) of relation: '<see cref="Siemens.Simatic.Lang.Model.Blocks.IdentContainer" />'
            public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);
            /// Reverse starting point(s) of relation: '<see cref="Siemens.Simatic.Lang.Model.Blocks.UDTInstSupervisionContainer.ProgramCycleEventData" />'
            public static readonly RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
        }
        }
}

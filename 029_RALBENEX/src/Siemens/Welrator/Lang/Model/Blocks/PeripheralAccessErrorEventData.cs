using System;
using System.CodeDom.Compiler;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.ContentDefinition;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.InterfaceV2;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.ContentDefinition;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class PeripheralAccessErrorEventData
    {
        /// <summary>
        ///   Create a new instance of the 'PeripheralAccessErrorEventData' object in the given context.
        /// </summary>
        public static ICoreObject CreateInstance(ICoreContext context)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
        }

        /// <summary>
        ///   Create a new instance of the 'PeripheralAccessErrorEventData' object in the given context and assign the given object as parent.
        /// </summary>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }

        /// <summary>
        ///   Create a new instance of the 'PeripheralAccessErrorEventData' object in the given context and assign the given object as parent.
        ///   The given 'createParams' are used as parameters for the object to be created.
        /// </summary>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        /// <summary>
        ///   Create a new collection with the given amount of new instances of the 'PeripheralAccessErrorEventData' object in the given context.
        /// </summary>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count)
        {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
        }

        /// <summary>
        ///   Create a new collection with the given amount of new instances of the 'PeripheralAccessErrorEventData' object in the given context.
        ///   The given 'createParams' are used as parameters for the objects to be created. All elements will have the same given 'parent'.
        /// </summary>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }
        
        /// <summary>
        ///   Represents the type id of this type.
        /// </summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232364);
        
        /// <summary>
        ///   Represents the relation id of the relation 'Handler'.
        /// </summary>
        public static readonly RelationId Handler = GeneratedCodeHelper.CreateRelationId(139343);
        
        /// <summary>
        ///   Represents the relation id of the relation 'Children'.
        /// </summary>
        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);

        /// <summary>
        ///   Represents the relation id of the relation 'Comment'.
        /// </summary>
        [System.ObsoleteAttribute("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);
        
        /// <summary>
        ///   Represents the relation id of the relation 'CoreObject2IdentContainer'.
        /// </summary>
        public static readonly RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);
        
        /// <summary>
        ///   Represents the relation id of the relation 'DerivesTo'.
        /// </summary>
        public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
        
        /// <summary>
        ///   Represents the relation id of the relation 'Environment'.
        /// </summary>
        public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);
        
        /// <summary>
        ///   Represents the relation id of the relation 'InverseConsumer'.
        /// </summary>
        public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);
        
        /// <summary>
        ///   Represents the relation id of the relation 'InverseEntry'.
        /// </summary>
        public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);
        
        /// <summary>
        ///   Represents the relation id of the relation 'InverseInterfaceItems'.
        /// </summary>
        public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);
        
        /// <summary>
        ///   Represents the relation id of the relation 'InverseProvider'.
        /// </summary>
        public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);
        
        /// <summary>
        ///   Represents the relation id of the relation 'InverseReferences'.
        /// </summary>
        public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);
        
        /// <summary>
        ///   Represents the relation id of the relation 'InverseResourceAllocatorObjects'.
        /// </summary>
        public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);
        
        /// <summary>
        ///   Represents the relation id of the relation 'InvisiblePartInverse'.
        /// </summary>
        public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);
        
        /// <summary>
        ///   Represents the relation id of the relation 'IsDerivedFrom'.
        /// </summary>
        public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
        
        /// <summary>
        ///   Represents the relation id of the relation 'IsInstanceOf'.
        /// </summary>
        public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
        
        /// <summary>
        ///   Represents the relation id of the relation 'IsTypeOf'.
        /// </summary>
        public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
        
        /// <summary>
        ///   Represents the relation id of the relation 'Parent'.
        /// </summary>
        public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
        
        /// <summary>
        ///   Represents the relation id of the relation 'PartInverse'.
        /// </summary>
        public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);
        
        /// <summary>
        ///   Represents the relation id of the relation 'RelatedPackage'.
        /// </summary>
        public static readonly RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);
        
        /// <summary>
        ///   Represents the relation id of the relation 'ScopedLinkMaintainer'.
        /// </summary>
        public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);
        
        /// <summary>
        ///   Represents the relation id of the relation 'SourceDocument'.
        /// </summary>
        public static readonly RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);

        /// <summary>
        ///   Represents the relation id of the relation 'TRefParent'.
        /// </summary>
        public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
        
        /// <summary>
        ///   Represents the relation id of the relation 'Target'.
        /// </summary>
        public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);
        
        /// <summary>
        ///   Represents the relation id of the relation 'TextualReferences'.
        /// </summary>
        public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
        
        /// <summary>
        ///   Represents the relation id of the relation 'UDTInstSupervisionContainer'.
        /// </summary>
        public static readonly RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);
        
        /// <summary>
        ///   Represents the relation id of the relation 'VisiblePartInverse'.
        /// </summary>
        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);
        
        /// <summary>
        ///   Represents the relation id of the relation 'PeripheralAccessErrorEventParent'.
        /// </summary>
        public static readonly RelationId PeripheralAccessErrorEventParent = GeneratedCodeHelper.CreateRelationId(2236481);
        
        /// <summary>
        ///   Represents the fullname of this type.
        /// </summary>
        public static readonly string FullName = "Siemens.Simatic.Lang.Model.Blocks.PeripheralAccessErrorEventData";
        
        public static class InRelations
        {

            /// <summary>
            ///   Represents the relation id of the relation 'RelatedObject'.
            /// </summary>
            public static readonly RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);
            
            /// <summary>
            ///   Represents the relation id of the relation 'InterfaceItems'.
            /// </summary>
            public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);
            
            /// <summary>
            ///   Represents the relation id of the relation 'HandledEvent'.
            /// </summary>
            public static readonly RelationId HandledEvent = GeneratedCodeHelper.CreateRelationId(139344);
            
            /// <summary>
            ///   Represents the relation id of the relation 'Consumer'.
            /// </summary>
            public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);
            
            /// <summary>
            ///   Represents the relation id of the relation 'InverseScopedLinkMaintainer'.
            /// </summary>
            public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);
            
            /// <summary>
            ///   Represents the relation id of the relation 'Provider'.
            /// </summary>
            public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);
            
            /// <summary>
            ///   Represents the relation id of the relation 'Entry'.
            /// </summary>
            public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);
            
            /// <summary>
            ///   Represents the relation id of the relation 'InvisibleParts'.
            /// </summary>
            public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);
            
            /// <summary>
            ///   Represents the relation id of the relation 'Parts'.
            /// </summary>
            public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);
            
            /// <summary>
            ///   Represents the relation id of the relation 'VisibleParts'.
            /// </summary>
            public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);
            
            /// <summary>
            ///   Represents the relation id of the relation 'Children'.
            /// </summary>
            public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
            
            /// <summary>
            ///   Represents the relation id of the relation 'DerivesTo'.
            /// </summary>
            public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
            
            /// <summary>
            ///   Represents the relation id of the relation 'IsDerivedFrom'.
            /// </summary>
            public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
            
            /// <summary>
            ///   Represents the relation id of the relation 'IsInstanceOf'.
            /// </summary>
            public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
            
            /// <summary>
            ///   Represents the relation id of the relation 'IsTypeOf'.
            /// </summary>
            public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
            
            /// <summary>
            ///   Represents the relation id of the relation 'Parent'.
            /// </summary>
            public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);

            /// <summary>
            ///   Represents the relation id of the relation 'TRefParent'.
            /// </summary>
            public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
            
            /// <summary>
            ///   Represents the relation id of the relation 'TextualReferences'.
            /// </summary>
            public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
            
            /// <summary>
            ///   Represents the relation id of the relation 'InverseTarget'.
            /// </summary>
            public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);
            
            /// <summary>
            ///   Represents the relation id of the relation 'InverseComment'.
            /// </summary>
            public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);

            /// <summary>
            ///   Represents the relation id of the relation 'References'.
            /// </summary>
            public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);
            
            /// <summary>
            ///   Represents the relation id of the relation 'ResourceAllocatorObjects'.
            /// </summary>
            public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);
            
            /// <summary>
            ///   Represents the relation id of the relation 'PeripheralAccessErrorEvents'.
            /// </summary>
            public static readonly RelationId PeripheralAccessErrorEvents = GeneratedCodeHelper.CreateRelationId(2236482);
            
            /// <summary>
            ///   Represents the relation id of the relation 'DocumentHandleDataToCoreObject'.
            /// </summary>
            public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
            
            /// <summary>
            ///   Represents the relation id of the relation 'IdentContainerInverse'.
            /// </summary>
            public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);
            
            /// <summary>
            ///   Represents the relation id of the relation 'ParentObject'.
            /// </summary>
            public static readonly RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
        }
    }
}

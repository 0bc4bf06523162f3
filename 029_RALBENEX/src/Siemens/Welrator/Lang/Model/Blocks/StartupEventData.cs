namespace Siemens.Welrator.Lang.Model.Blocks
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class StartupEventData
    {
        public static readonly TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(2232354);
        
        public static readonly RelationId Handler = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139343);
        
        public static readonly RelationId Children = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);
        
        [System.ObsoleteAttribute("The relation is marked as \'obsolete\' in the meta model and is about to be removed" +
            " later on, its use should be avoided")]
        public static readonly RelationId Comment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73743);
        
        public static readonly RelationId CoreObject2IdentContainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236930);
        
        public static readonly RelationId DerivesTo = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);
        
        public static readonly RelationId Environment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73740);
        
        public static readonly RelationId InverseConsumer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151589);
        
        public static readonly RelationId InverseEntry = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172546);
        
        public static readonly RelationId InverseInterfaceItems = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233998);
        
        public static readonly RelationId InverseProvider = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151587);
        
        public static readonly RelationId InverseReferences = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73771);
        
        public static readonly RelationId InverseResourceAllocatorObjects = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73783);
        
        public static readonly RelationId InvisiblePartInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73779);
        
        public static readonly RelationId IsDerivedFrom = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);
        
        public static readonly RelationId IsInstanceOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);
        
        public static readonly RelationId IsTypeOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);
        
        public static readonly RelationId Parent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);
        
        public static readonly RelationId PartInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73775);
        
        public static readonly RelationId RelatedPackage = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270340);
        
        public static readonly RelationId ScopedLinkMaintainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151598);
        
        public static readonly RelationId SourceDocument = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240004);
        
        public static readonly RelationId TRefParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);
        
        public static readonly RelationId Target = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73731);
        
        public static readonly RelationId TextualReferences = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);
        
        public static readonly RelationId UDTInstSupervisionContainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464667);
        
        public static readonly RelationId VisiblePartInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73777);
        
        public static readonly RelationId StartupEventParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236463);
        
        public static readonly string FullName = "Siemens.Simatic.Lang.Model.Blocks.StartupEventData";
        
        public static class InRelations
        {
            public static readonly RelationId RelatedObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270339);
            
            public static readonly RelationId InterfaceItems = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233997);
            
            public static readonly RelationId HandledEvent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139344);
            
            public static readonly RelationId ControllerTargetData2StartupEventData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236464);
            
            public static readonly RelationId Consumer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151588);
            
            public static readonly RelationId InverseScopedLinkMaintainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151597);
            
            public static readonly RelationId Provider = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151586);
            
            public static readonly RelationId Entry = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172545);
            
            public static readonly RelationId InvisibleParts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73778);
            
            public static readonly RelationId Parts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73774);
            
            public static readonly RelationId VisibleParts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73776);
            
            public static readonly RelationId Children = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);
            
            public static readonly RelationId DerivesTo = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);
            
            public static readonly RelationId IsDerivedFrom = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);
            
            public static readonly RelationId IsInstanceOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);
            
            public static readonly RelationId IsTypeOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);
            
            public static readonly RelationId Parent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);
            
            public static readonly RelationId TRefParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);
            
            public static readonly RelationId TextualReferences = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);
            
            public static readonly RelationId InverseTarget = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73756);
            
            public static readonly RelationId InverseComment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73744);
            
            public static readonly RelationId References = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73770);
            
            public static readonly RelationId ResourceAllocatorObjects = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73782);
            
            public static readonly RelationId DocumentHandleDataToCoreObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240003);
            
            public static readonly RelationId IdentContainerInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236929);
            
            public static readonly RelationId ParentObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464666);
        }
        
        public static ICoreObject CreateInstance(ICoreContext context)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
        }
        
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }
        
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }
        
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
        }
        
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }
    }
}

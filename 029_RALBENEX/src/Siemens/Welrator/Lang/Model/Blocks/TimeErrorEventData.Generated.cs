namespace Siemens.Welrator.Lang.Model.Blocks
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
	/// (Community) Data for system generated TimeErrorEvent block.
	/// </summary>
    [System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class TimeErrorEventData
    {
        /// <summary>
        /// Creates an instance of TimeErrorEventData.<seealso cref="Siemens.Simatic.Lang.Model.Blocks.TimeErrorEventData"/>
        /// </summary>
        /// <param name="context">The context the instance is to be created in</param>
        /// <returns>The new instance</returns>
        public static ICoreObject CreateInstance(ICoreContext context)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
        }

        /// <summary>
        /// Creates an instance of TimeErrorEventData.<seealso cref="Siemens.Simatic.Lang.Model.Blocks.TimeErrorEventData"/>
        /// </summary>
        /// <param name="context">The context the instance is to be created in</param>
        /// <param name="parent">The parent of the instance to be created</param>
        /// <returns>The new instance</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }

        /// <summary>
        /// Creates an instance of TimeErrorEventData.<seealso cref="Siemens.Simatic.Lang.Model.Blocks.TimeErrorEventData"/>
        /// </summary>
        /// <param name="context">The context the instance is to be created in</param>
        /// <param name="parent">The parent of the instance to be created</param>
        /// <param name="createParams">The create parameters for creating an instance of TimeErrorEventData.<seealso cref="Siemens.Simatic.Lang.Model.Blocks.TimeErrorEventData"/></param>
        /// <returns>The new instance</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        /// <summary>
        /// Creates instances of TimeErrorEventData.<seealso cref="Siemens.Simatic.Lang.Model.Blocks.TimeErrorEventData"/>
        /// </summary>
        /// <param name="context">The context the instances are to be created in</param>
        /// <param name="parent">The parent the instances are contained in</param>
        /// <param name="count">The number of instances to be created</param>
        /// <returns>The instances created</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count)
        {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
        }

        /// <summary>
        /// Creates instances of TimeErrorEventData.<seealso cref="Siemens.Simatic.Lang.Model.Blocks.TimeErrorEventData"/>
        /// </summary>
        /// <param name="context">The context the instances are to be created in</param>
        /// <param name="parent">The parent the instances are contained in</param>
        /// <param name="count">The number of instances to be created</param>
        /// <param name="createParams">The create parameters for creating an instance of TimeErrorEventData.<seealso cref="Siemens.Simatic.Lang.Model.Blocks.TimeErrorEventData"/></param>
        /// <returns>The instances created</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }

        /// <summary>
		/// The type id of TimeErrorEventData
		/// </summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232358);

        /// <summary>
		/// Handled events
		/// </summary>
        public static readonly RelationId Handler = GeneratedCodeHelper.CreateRelationId(139343);

        /// <summary>
		/// Children of element
		/// </summary>
        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
        
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);
        public static readonly RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);

        /// <summary>
		/// Derived entities
		/// </summary>
        public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);

        /// <summary>
		/// Environment in which the object lives.
		/// </summary>
        public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);
        public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);
        public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);
        public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);
        public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);
        public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);
        public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);
        public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);

        /// <summary>
		/// Inverse relation of DerivesTo.
		/// </summary>
        public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);

        /// <summary>
		/// Inverse of CommunityType.
		/// </summary>
        public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);

        /// <summary>
		/// Inverse of CommunityInstance.
		/// </summary>
        public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);

        /// <summary>
		/// Parent element of current element
		/// </summary>
        public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
        public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);
        public static readonly RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);
        public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);
        public static readonly RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);

        /// <summary>
		/// Parent element for textual referencing.
		/// </summary>
        public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);

        /// <summary>
		/// Link to a target object.
		/// </summary>
        public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);
        public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
        public static readonly RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);
        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);

        /// <summary>
		/// Link to TimeErrorEvent's event data.
		/// </summary>
        public static readonly RelationId TimeErrorEventParent = GeneratedCodeHelper.CreateRelationId(2236471);

        /// <summary>
		/// Full class name of TimeErrorEventData
		/// </summary>
        public static readonly string FullName = "Siemens.Simatic.Lang.Model.Blocks.TimeErrorEventData";

        public static class InRelations
        {
            /// <summary>
		    /// Object related to a proxy object.
		    /// </summary>
            public static readonly RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);

            /// <summary>
		    /// Interface items
		    /// </summary>
            public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);

            /// <summary>
		    /// Handling events
		    /// </summary>
            public static readonly RelationId HandledEvent = GeneratedCodeHelper.CreateRelationId(139344);
            public static readonly RelationId ControllerTargetData2TimeErrorEventData = GeneratedCodeHelper.CreateRelationId(2236472);
            public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);
            public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);
            public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);
            public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);
            public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);
            public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);
            public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);

            /// <summary>
		    /// Children of element
		    /// </summary>
            public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);

            /// <summary>
		    /// Derived entities
		    /// </summary>
            public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);

            /// <summary>
		    /// Inverse relation of DerivesTo.
		    /// </summary>
            public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);

            /// <summary>
		    /// Inverse of CommunityType.
		    /// </summary>
            public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);

            /// <summary>
		    /// Inverse of CommunityInstance.
		    /// </summary>
            public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);

            /// <summary>
		    /// Parent element of current element
		    /// </summary>
            public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);

            /// <summary>
		    /// Parent element for textual referencing.
		    /// </summary>
            public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
            public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
            public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);
            public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);
            public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);
            public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);
            public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
            public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);
            public static readonly RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
        }
    }
}

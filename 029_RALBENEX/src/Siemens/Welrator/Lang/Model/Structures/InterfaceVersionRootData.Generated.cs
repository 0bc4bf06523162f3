namespace Siemens.Welrator.Lang.Model.Structures 
{
	/// <summary>
	/// Container class, containing the required UUID constants.
	/// <summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public static class InterfaceVersionRootData
	{
		#region TypeId

		/// <summary>
		/// The type id of the class type 'Siemens.Welrator.Lang.Model.Structures.InterfaceVersionRootData'.
		/// <summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(2233868);

		#endregion
		#region RelationId

		/// <summary> Id of ToMany relation 'Children'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);

		/// <summary> Id of ToMany relation 'Comment'. </summary>
		[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Comment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73743);

		/// <summary> Id of ToMany relation 'CoreObject2IdentContainer'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CoreObject2IdentContainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236930);

		/// <summary> Id of ToMany relation 'DerivesTo'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);

		/// <summary> Id of ToMany relation 'Environment'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Environment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73740);

		/// <summary> Id of ToMany relation 'InverseConsumer'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseConsumer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151589);

		/// <summary> Id of ToMany relation 'InverseEntry'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseEntry = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172546);

		/// <summary> Id of ToMany relation 'InverseInterfaceItems'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceItems = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233998);

		/// <summary> Id of ToMany relation 'InverseProvider'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseProvider = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151587);

		/// <summary> Id of ToMany relation 'InverseReferences'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73771);

		/// <summary> Id of ToMany relation 'InverseResourceAllocatorObjects'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseResourceAllocatorObjects = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73783);

		/// <summary> Id of ToMany relation 'InvisiblePartInverse'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisiblePartInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73779);

		/// <summary> Id of ToMany relation 'IsDerivedFrom'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);

		/// <summary> Id of ToMany relation 'IsInstanceOf'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);

		/// <summary> Id of ToMany relation 'IsTypeOf'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);

		/// <summary> Id of ToMany relation 'PartInverse'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId PartInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73775);

		/// <summary> Id of ToMany relation 'RelatedPackage'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedPackage = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270340);

		/// <summary> Id of ToMany relation 'ScopedLinkMaintainer'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151598);

		/// <summary> Id of ToMany relation 'SourceDocument'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SourceDocument = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240004);

		/// <summary> Id of ToMany relation 'TRefParent'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);

		/// <summary> Id of ToMany relation 'Target'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Target = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73731);

		/// <summary> Id of ToMany relation 'TextualReferences'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);

		/// <summary> Id of ToMany relation 'UDTInstSupervisionContainer'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UDTInstSupervisionContainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464667);

		/// <summary> Id of ToMany relation 'VisiblePartInverse'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73777);

		/// <summary> Id of ToOne relation 'Parent'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237959);

		/// <summary> Id of ToMany relation 'UsedByVersions'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedByVersions = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237968);

		/// <summary> Id of ToOne relation 'UsedByBlock'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedByBlock = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237961);

		/// <summary> Id of ToOne relation 'UsedByIdentManager'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedByIdentManager = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237973);

		/// <summary> Id of ToOne relation 'UsedByLibraryBlocks'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedByLibraryBlocks = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237963);

		/// <summary> Id of ToOne relation 'UsedBySnapshotData'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedBySnapshotData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237971);

		/// <summary> Id of ToMany relation 'UsedParts'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedParts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237967);

		/// <summary> Id of ToMany relation 'UsedTypeLibElements'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedTypeLibElements = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237969);

		/// <summary> Id of ToMany relation 'VersionElementToBlock'. </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VersionElementToBlock = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237965);

		#endregion

		#region FullNames

		/// <summary>
		/// The full name of the type: 'Siemens.Welrator.Lang.Model.Structures.InterfaceVersionRootData'.
		/// </summary>
		public static readonly string FullName = "Siemens.Welrator.Lang.Model.Structures.InterfaceVersionRootData";

		#endregion
		#region Factory Methods

		/// <summary>
		/// Creates an instance of the class type 'Siemens.Welrator.Lang.Model.Structures.InterfaceVersionRootData'.
		/// Using this method instead of <see cref="global::Siemens.Automation.ObjectFrame.ICoreContext.CreateObject(global::Siemens.Automation.ObjectFrame.Meta.TypeId, global::Siemens.Automation.ObjectFrame.ICoreObject, global::Siemens.Automation.ObjectFrame.ICreateParams)" /> is recommended, because an instance
		/// creator interface (e.g. <see cref="IInterfaceVersionRootData" />) is returned instead of <see cref="global::Siemens.Automation.ObjectFrame.ICoreObject" />.
		/// </summary>
		/// <param name="context">a context</param>
		public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context)
		{
			// The overloads here match those in InterfacePartData except for TypeId, which is
			// 2233868 here rather than 2233867. Mixing up the two classes still compiles, because
			// both return ICoreObject; only the type of the stored object shows the difference.
			return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId , parent: null, createParams: null);
		}

		/// <summary>
		/// Creates an instance of the class type 'Siemens.Welrator.Lang.Model.Structures.InterfaceVersionRootData'.
		/// Using this method instead of <see cref="global::Siemens.Automation.ObjectFrame.ICoreContext.CreateObject(global::Siemens.Automation.ObjectFrame.Meta.TypeId, global::Siemens.Automation.ObjectFrame.ICoreObject, global::Siemens.Automation.ObjectFrame.ICreateParams)" /> is recommended, because an instance
		/// creator interface (e.g. <see cref="IInterfaceVersionRootData" />) is returned instead of <see cref="global::Siemens.Automation.ObjectFrame.ICoreObject" />.
		/// </summary>
		/// <param name="context">a context</param>
		/// <param name="parent">a parent object that the new instance will be part of. If <see langword="null" /> an independent object is created.</param>
		public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent)
		{
			// Passing null as parent follows the independent-object path in the parameter note.
			// Passing an object puts the new root inside it. Either way, the call is this class's
			// TypeId with no create params.
			return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams: null);
		}

		/// <summary>
		/// Creates an instance of the class type 'Siemens.Welrator.Lang.Model.Structures.InterfaceVersionRootData'.
		/// Using this method instead of <see cref="global::Siemens.Automation.ObjectFrame.ICoreContext.CreateObject(global::Siemens.Automation.ObjectFrame.Meta.TypeId, global::Siemens.Automation.ObjectFrame.ICoreObject, global::Siemens.Automation.ObjectFrame.ICreateParams)" /> is recommended, because an instance
		/// creator interface (e.g. <see cref="IInterfaceVersionRootData" />) is returned instead of <see cref="global::Siemens.Automation.ObjectFrame.ICoreObject" />.
		/// </summary>
		/// <param name="context">a context</param>
		/// <param name="parent">a parent object that the new instance will be part of. If <see langword="null" /> an independent object is created.</param>
		/// <param name="createParams">a create params object which allows to additionally set UUID or id</param>
		public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, global::Siemens.Automation.ObjectFrame.ICreateParams createParams)
		{
			// This is the general single-instance form; the two shorter overloads fill in null for
			// the missing arguments. Keep their behaviour in step if this call changes.
			return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
		}

		/// <summary>
		/// Creates instances of the class type 'Siemens.Welrator.Lang.Model.Structures.InterfaceVersionRootData'.
		/// Using this method instead of <see cref="global::Siemens.Automation.ObjectFrame.ICoreContext.CreateObject(global::Siemens.Automation.ObjectFrame.Meta.TypeId, global::Siemens.Automation.ObjectFrame.ICoreObject, global::Siemens.Automation.ObjectFrame.ICreateParams)" /> is recommended, because instance
		/// creator interfaces (e.g. <see cref="IInterfaceVersionRootData" />) are returned instead of <see cref="global::Siemens.Automation.ObjectFrame.ICoreObject" />.
		/// </summary>
		/// <param name="context">a context</param>
		/// <param name="parent">a parent object that the new instances will be part of. If <see langword="null" /> independent objects are created.</param>
		/// <param name="count">the amount of objects that are created</param>
		public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count)
		{
			// Count is forwarded as given, so any check for zero or negative values rests with
			// GeneratedCodeHelper. Several relation ids in this class, such as UsedByVersions
			// 2237968 and UsedParts 2237967, appear both outgoing and in InRelations, so links
			// between new roots can be traced in either direction with the same id.
			return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams: null);
		}

		/// <summary>
		/// Creates instances of the class type 'Siemens.Welrator.Lang.Model.Structures.InterfaceVersionRootData'.
		/// Using this method instead of <see cref="global::Siemens.Automation.ObjectFrame.ICoreContext.CreateObject(global::Siemens.Automation.ObjectFrame.Meta.TypeId, global::Siemens.Automation.ObjectFrame.ICoreObject, global::Siemens.Automation.ObjectFrame.ICreateParams)CreateObject" /> is recommended, because instance
		/// creator interfaces (e.g. <see cref="IInterfaceVersionRootData" />) are returned instead of <see cref="global::Siemens.Automation.ObjectFrame.ICoreObject" />.
		/// </summary>
		/// <param name="context">a context</param>
		/// <param name="parent">a parent object that the new instances will be part of. If <see langword="null" /> independent objects are created.</param>
		/// <param name="count">the amount of objects that are created</param>
		/// <param name="createParams">a create params object which allows to additionally set UUID or id</param>
		public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count, global::Siemens.Automation.ObjectFrame.ICreateParams createParams)
		{
			// The full batch form hands one createParams object to every instance in the batch.
			// The outgoing Parent here is 2237959, while InRelations.Parent is 73730. Choose the
			// field from the right nested class when linking the created objects, because the
			// shared name does not mean a shared id.
			return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
		}
		#endregion
		#region InRelations

		/// <summary>
		/// Ids of the relations pointing to the class type 'Siemens.Welrator.Lang.Model.Structures.InterfaceVersionRootData'.
		/// </summary>
		public static class InRelations
		{
			/// <summary> Id of incoming relation 'RelatedObject'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270339);

			/// <summary> Id of incoming relation 'InterfaceItems'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233997);

			/// <summary> Id of incoming relation 'Consumer'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151588);

			/// <summary> Id of incoming relation 'InverseScopedLinkMaintainer'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151597);

			/// <summary> Id of incoming relation 'Provider'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Provider = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151586);

			/// <summary> Id of incoming relation 'Entry'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Entry = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172545);

			/// <summary> Id of incoming relation 'InvisibleParts'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73778);

			/// <summary> Id of incoming relation 'Parts'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73774);

			/// <summary> Id of incoming relation 'VisibleParts'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73776);

			/// <summary> Id of incoming relation 'Children'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);

			/// <summary> Id of incoming relation 'DerivesTo'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);

			/// <summary> Id of incoming relation 'IsDerivedFrom'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);

			/// <summary> Id of incoming relation 'IsInstanceOf'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);

			/// <summary> Id of incoming relation 'IsTypeOf'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);

			/// <summary> Id of incoming relation 'Parent'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);

			/// <summary> Id of incoming relation 'TRefParent'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);

			/// <summary> Id of incoming relation 'TextualReferences'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);

			/// <summary> Id of incoming relation 'InverseTarget'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73756);

			/// <summary> Id of incoming relation 'InverseComment'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73744);

			/// <summary> Id of incoming relation 'References'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId References = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73770);

			/// <summary> Id of incoming relation 'ResourceAllocatorObjects'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73782);

			/// <summary> Id of incoming relation 'DocumentHandleDataToCoreObject'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DocumentHandleDataToCoreObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240003);

			/// <summary> Id of incoming relation 'IdentContainerInverse'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IdentContainerInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236929);

			/// <summary> Id of incoming relation 'ProvidingData'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ProvidingData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237974);

			/// <summary> Id of incoming relation 'ParentObject'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464666);

			/// <summary> Id of incoming relation 'BlockToVersionElements'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BlockToVersionElements = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237966);

			/// <summary> Id of incoming relation 'CurrentInterface'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CurrentInterface = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237962);

			/// <summary> Id of incoming relation 'CurrentLibraryInterface'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CurrentLibraryInterface = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237964);

			/// <summary> Id of incoming relation 'TypeLibElementUsedByVersions'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TypeLibElementUsedByVersions = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237970);

			/// <summary> Id of incoming relation 'InterfaceParts'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceParts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237960);

			/// <summary> Id of incoming relation 'UsedByVersions'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedByVersions = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237968);

			/// <summary> Id of incoming relation 'UsedParts'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedParts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237967);

			/// <summary> Id of incoming relation 'ProvidingOffsets'. </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ProvidingOffsets = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237972);
		}
		#endregion
	}
}

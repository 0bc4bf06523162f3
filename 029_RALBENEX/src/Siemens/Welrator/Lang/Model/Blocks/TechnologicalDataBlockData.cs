namespace Siemens.Welrator.Lang.Model.Blocks
{
	/// <summary>
	/// Meta model type <b>TechnologicalDataBlockData</b> which is defined at <c>Siemens.Welrator.Lang.Model</c>.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public static class TechnologicalDataBlockData
	{
		#region Factory
		/// <summary>
		/// Creates a new instance of type <see cref="Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData"/>.
		/// </summary>
		/// <param name="context">An <see cref="global::Siemens.Automation.ObjectFrame.ICoreContext"/> implementation used to access the model.</param>
		/// <returns>An <see cref="global::Siemens.Automation.ObjectFrame.ICoreObject"/> as the created instance.</returns>
		public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context)
		{
			// This overload passes null for both the parent and the creation parameters, so no
			// Parent relation is set up here. Every factory in this class passes the same TypeId,
			// so changing that field changes the type of every instance these methods create.
			return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TechnologicalDataBlockData.TypeId, null, null);
		}

		/// <summary>
		/// Creates a new instance of type <see cref="Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData"/>.
		/// </summary>
		/// <param name="context">An <see cref="global::Siemens.Automation.ObjectFrame.ICoreContext"/> implementation used to access the model.</param>
		/// <param name="parent">The <see cref="global::Siemens.Automation.ObjectFrame.ICoreObject"/> to set up a relation Parent (meta model).</param>
		/// <returns>An <see cref="global::Siemens.Automation.ObjectFrame.ICoreObject"/> as the created instance.</returns>
		public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent)
		{
			// This is the same call as the three-argument overload with createParams fixed to
			// null. Keep the two in step if the helper's argument order ever changes.
			return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TechnologicalDataBlockData.TypeId, parent, null);
		}

		/// <summary>
		/// Creates a new instance of type <see cref="Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData"/>.
		/// </summary>
		/// <param name="context">An <see cref="global::Siemens.Automation.ObjectFrame.ICoreContext"/> implementation used to access the model.</param>
		/// <param name="parent">The <see cref="global::Siemens.Automation.ObjectFrame.ICoreObject"/> to set up a relation Parent (meta model).</param>
		/// <param name="createParams">Additional creation parameters. May be null.</param>
		/// <returns>An <see cref="global::Siemens.Automation.ObjectFrame.ICoreObject"/> as the created instance.</returns>
		public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, global::Siemens.Automation.ObjectFrame.ICreateParams createParams)
		{
			// This is the only single-instance overload that forwards a caller-supplied
			// createParams. Whatever the caller passes, including null, goes to the helper
			// unchanged.
			return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TechnologicalDataBlockData.TypeId, parent, createParams);
		}

		/// <summary>
		/// Creates a new list of instances of type <see cref="Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData"/>.
		/// </summary>
		/// <param name="context">An <see cref="global::Siemens.Automation.ObjectFrame.ICoreContext"/> implementation used to access the model.</param>
		/// <param name="parent">The <see cref="global::Siemens.Automation.ObjectFrame.ICoreObject"/> to set up a relation Parent (meta model).</param>
		/// <param name="count">Defines how many instances shall be created within the list.</param>
		/// <returns>An <see cref="global::Siemens.Automation.ObjectFrame.ICoreObjectCollection"/> with the list of created instances.</returns>
		public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count)
		{
			// The count is forwarded without any check here. Zero, negative or very large values
			// are handled only by the helper. createParams is fixed to null, as in the
			// single-instance overload that takes only a parent.
			return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TechnologicalDataBlockData.TypeId, parent, count, null);
		}

		/// <summary>
		/// Creates a new list of instances of type <see cref="Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData"/>.
		/// </summary>
		/// <param name="context">An <see cref="global::Siemens.Automation.ObjectFrame.ICoreContext"/> implementation used to access the model.</param>
		/// <param name="parent">The <see cref="global::Siemens.Automation.ObjectFrame.ICoreObject"/> to set up a relation Parent (meta model).</param>
		/// <param name="count">Defines how many instances shall be created within the list.</param>
		/// <param name="createParams">Additional creation parameters. May be null.</param>
		/// <returns>An <see cref="global::Siemens.Automation.ObjectFrame.ICoreObjectCollection"/> with the list of created instances.</returns>
		public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count, global::Siemens.Automation.ObjectFrame.ICreateParams createParams)
		{
			// Parent, count and createParams are all passed through as given. The same
			// createParams object is handed over once for the whole list, not once for each
			// instance.
			return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TechnologicalDataBlockData.TypeId, parent, count, createParams);
		}
		#endregion

		#region Meta Data
		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.TypeId "/>for type <b>TechnologicalDataBlockData</b> which is defined at <c>Siemens.Welrator.Lang.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(2232340U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'BelongsTo' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BelongsTo = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139334U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'DataTypeRefInverse' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRefInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139265U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'IsGeneratedFrom' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsGeneratedFrom = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139340U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'ReferencedByRefTagAsRoot' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ReferencedByRefTagAsRoot = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139349U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'AccessingDeviceItem' which is defined at <c>Welrator.Automation.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AccessingDeviceItem = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(1056960U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'AccessingModule' which is defined at <c>Welrator.Automation.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AccessingModule = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(1056830U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'ReferencedByRefTag' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ReferencedByRefTag = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139345U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'AggregatingTag' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AggregatingTag = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139348U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'AggregatingFolder' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AggregatingFolder = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139280U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'DisplayName' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DisplayName = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139321U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'IsUsing' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsUsing = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139367U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'Namespace' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Namespace = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139365U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'LoadableBinaries' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId LoadableBinaries = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139342U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'Sources' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Sources = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139341U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'BracketOwnerToBracketGroupForSWObjects' which is defined at <c>Model.SwObjects</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BracketOwnerToBracketGroupForSWObjects = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236420U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'ChildToParentBracketGroupForSwObjects' which is defined at <c>Model.SwObjects</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ChildToParentBracketGroupForSwObjects = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236422U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'SWObjectData2TypeOperandData' which is defined at <c>Model.SwObjects</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData2TypeOperandData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236952U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'SWObjectData2TypeOperandIdentContainerData' which is defined at <c>Model.SwObjects</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData2TypeOperandIdentContainerData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236940U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'SWObjectData_IUnitElementAttributes_BaseUnitData' which is defined at <c>Model.SwObjects</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData_IUnitElementAttributes_BaseUnitData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(159788U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'TagData2GlobalConstIdentContainerData' which is defined at <c>Model.SwObjects</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TagData2GlobalConstIdentContainerData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236934U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'TagData2SimpleAccessIdentContainerData' which is defined at <c>Model.SwObjects</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TagData2SimpleAccessIdentContainerData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236938U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'TagDataToConstData2' which is defined at <c>Model.SwObjects</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TagDataToConstData2 = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236942U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'TagDataToSimpleAccData2' which is defined at <c>Model.SwObjects</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TagDataToSimpleAccData2 = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236950U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'ArrayElements' which is defined at <c>Siemens.Welrator.Lang.Model.Structured</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ArrayElements = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139326U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'DataTypeRef' which is defined at <c>Siemens.Welrator.Lang.Model.Structured</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRef = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139325U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'Members' which is defined at <c>Siemens.Welrator.Lang.Model.Structured</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Members = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139324U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'Children' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'Comment' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Comment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73743U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'CoreObject2IdentContainer' which is defined at <c>Model.SwObjects</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CoreObject2IdentContainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236930U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'DerivesTo' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'Environment' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Environment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73740U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'InverseConsumer' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseConsumer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151589U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'InverseEntry' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseEntry = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172546U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'InverseInterfaceItems' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceItems = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233998U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'InverseProvider' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseProvider = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151587U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'InverseReferences' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73771U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'InverseResourceAllocatorObjects' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseResourceAllocatorObjects = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73783U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'InvisiblePartInverse' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisiblePartInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73779U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'IsDerivedFrom' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'IsInstanceOf' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'IsTypeOf' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'Parent' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'PartInverse' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId PartInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73775U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'RelatedPackage' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedPackage = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270340U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'ScopedLinkMaintainer' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151598U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'SourceDocument' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SourceDocument = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240004U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'TRefParent' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'Target' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Target = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73731U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'TextualReferences' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'UDTInstSupervisionContainer' which is defined at <c>SiemensPLCLibrary.SiemensPLC</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UDTInstSupervisionContainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464667U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'VisiblePartInverse' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73777U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'LinkedAlarms' which is defined at <c>CEMA.AlarmConfiguration</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId LinkedAlarms = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202506U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'AttachedAlarms' which is defined at <c>CEMA.AlarmConfiguration</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AttachedAlarms = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202502U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'SubstituteAlarmContainer' which is defined at <c>CEMA.AlarmConfiguration</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202589U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'SubstituteAlarmContainerInverse' which is defined at <c>CEMA.AlarmConfiguration</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainerInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202590U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'BlockInstSupervisionContainer' which is defined at <c>SiemensPLCLibrary.SiemensPLC</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BlockInstSupervisionContainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464660U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'DataBlockExtensionDataBags' which is defined at <c>Model.SwObjects.CcPublicInterfaceData</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DataBlockExtensionDataBags = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238472U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'GeneratedFromMaster' which is defined at <c>Model.SwObjects.CcPublicInterfaceData</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId GeneratedFromMaster = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236440U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'Interface' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Interface = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236437U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'ReferencedByUnit' which is defined at <c>Model.TypeLibs</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ReferencedByUnit = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2239748U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'SnapshotData' which is defined at <c>Model.Blocks.DiagnosticSnapshotData</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SnapshotData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237954U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'BlockComment' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BlockComment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236425U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'FromCodedToCorrectionElementsAlwaysCopy' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsAlwaysCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236497U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'FromCodedToCorrectionElementsNeverCopy' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsNeverCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236499U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'FromCodedToPlainAlwaysCopy' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainAlwaysCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236494U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'FromCodedToPlainNeverCopy' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainNeverCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236496U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'FromCorrectionElementToCodedAlwaysCopy' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedAlwaysCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236498U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'FromCorrectionElementToCodedNeverCopy' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedNeverCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236500U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'FromPlainToCodedAlwaysCopy' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedAlwaysCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236493U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'FromPlainToCodedNeverCopy' which is defined at <c>Siemens.Automation.CoreBase</c>.
		/// </summary>
		[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedNeverCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236495U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'TOProxy' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TOProxy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236524U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'BlockToVersionElements' which is defined at <c>Model.SwObjects.Common.Version_Management</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BlockToVersionElements = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237966U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'CurrentInterface' which is defined at <c>Model.SwObjects.Common.Version_Management</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CurrentInterface = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237962U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'CurrentLibraryInterface' which is defined at <c>Model.SwObjects.Common.Version_Management</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CurrentLibraryInterface = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237964U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'InterfaceComments' which is defined at <c>Model.SwObjects.Common.Version_Management</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceComments = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237976U);

		/// <summary>
		/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for relation 'TypeLibElementUsedByVersions' which is defined at <c>Model.SwObjects.Common.Version_Management</c>.
		/// </summary>
		public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TypeLibElementUsedByVersions = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237970U);

		/// <summary>
		/// The Full Name of this meta type.
		/// </summary>
		public static readonly string FullName = "Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData";

		#region InRelations
		/// <summary>
		/// Definition of Inverse Relations
		/// </summary>
		public static class InRelations
		{
			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'RelatedObject' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedObject = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270339U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'InterfaceItems' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233997U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'CoreTag' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CoreTag = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139351U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'IsUsedBy' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsUsedBy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139368U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'NamespaceElements' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId NamespaceElements = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139366U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'SWObjectsBelongingToMe' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectsBelongingToMe = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139355U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse' which is defined at <c>Model.SwObjects</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(159789U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'DataTypeRefInverse' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRefInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139265U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'AggregatedElements' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AggregatedElements = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139283U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'Interface2ParentDataBlock' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Interface2ParentDataBlock = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236438U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'Consumer' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151588U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'InverseScopedLinkMaintainer' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151597U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'Provider' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Provider = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151586U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'ReferencedControllerRoot' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ReferencedControllerRoot = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139347U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'Entry' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Entry = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172545U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'DataTypeRef' which is defined at <c>Siemens.Welrator.Lang.Model.Structured</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRef = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139325U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'ArrayElementsInverse' which is defined at <c>Siemens.Welrator.Lang.Model.Structured</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ArrayElementsInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139328U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'MembersInverse' which is defined at <c>Siemens.Welrator.Lang.Model.Structured</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId MembersInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139327U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'Root' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Root = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139331U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'InvisibleParts' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73778U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'Parts' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73774U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'VisibleParts' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73776U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'Children' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'DerivesTo' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'IsDerivedFrom' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'IsInstanceOf' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'IsTypeOf' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'TRefParent' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'TextualReferences' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'InverseTarget' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73756U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'BlockTitle2ParentBlock' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BlockTitle2ParentBlock = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236426U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'DisplayNameInverse' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DisplayNameInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139322U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'InverseComment' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73744U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'References' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId References = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73770U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'ResourceAllocatorObjects' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73782U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'LogicalAlarmParent' which is defined at <c>CEMA.AlarmConfiguration</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId LogicalAlarmParent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202505U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'PhysicalParent' which is defined at <c>CEMA.AlarmConfiguration</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId PhysicalParent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202501U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'SubstituteAlarmContainer' which is defined at <c>CEMA.AlarmConfiguration</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202589U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'SubstituteAlarmContainerInverse' which is defined at <c>CEMA.AlarmConfiguration</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainerInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202590U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'AccessedTags' which is defined at <c>Welrator.Automation.Model</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AccessedTags = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(1056829U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'BracketGroupForSWObjectsToBracketChildren' which is defined at <c>Model.SwObjects</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BracketGroupForSWObjectsToBracketChildren = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236421U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'GeneratedByThis' which is defined at <c>Model.SwObjects.CcPublicInterfaceData</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId GeneratedByThis = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236439U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'FromCodedToCorrectionElementsAlwaysCopy' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsAlwaysCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236497U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'FromCodedToCorrectionElementsNeverCopy' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsNeverCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236499U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'FromCodedToPlainAlwaysCopy' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainAlwaysCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236494U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'FromCodedToPlainNeverCopy' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainNeverCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236496U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'FromCorrectionElementToCodedAlwaysCopy' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedAlwaysCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236498U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'FromCorrectionElementToCodedNeverCopy' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedNeverCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236500U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'FromPlainToCodedAlwaysCopy' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedAlwaysCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236493U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'FromPlainToCodedNeverCopy' which is defined at <c>Siemens.Automation.CoreBase</c>.
			/// </summary>
			[global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedNeverCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236495U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'TOProxySource' which is defined at <c>Siemens.Welrator.Lang.Model</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TOProxySource = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236523U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'Parent'.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238471U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'DocumentHandleDataToCoreObject' which is defined at <c>Siemens.Welrator.Documents.Model</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DocumentHandleDataToCoreObject = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240003U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'ConstDataToTagData' which is defined at <c>Model.SwObjects</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ConstDataToTagData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236941U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'GlobalConstDataToTagData' which is defined at <c>Model.SwObjects</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId GlobalConstDataToTagData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236933U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'IdentContainerInverse' which is defined at <c>Model.SwObjects</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IdentContainerInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236929U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'SimpleAccessDataToTagData' which is defined at <c>Model.SwObjects</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SimpleAccessDataToTagData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236937U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'TypeOperandToProgramObj' which is defined at <c>Model.SwObjects</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TypeOperandToProgramObj = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236939U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'SimpleAccDataToTagData' which is defined at <c>Model.SwObjects</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SimpleAccDataToTagData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236949U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'TypeOperandToProgramObject' which is defined at <c>Model.SwObjects</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TypeOperandToProgramObject = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236951U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'ParentIDB' which is defined at <c>SiemensPLCLibrary.SiemensPLC</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ParentIDB = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464659U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'ParentObject' which is defined at <c>SiemensPLCLibrary.SiemensPLC</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464666U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'ReferencesDataBlock' which is defined at <c>Model.TypeLibs</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ReferencesDataBlock = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2239747U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'InverseInterfaceComments' which is defined at <c>Model.SwObjects.Common.Version_Management</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceComments = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237975U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'UsedByBlock' which is defined at <c>Model.SwObjects.Common.Version_Management</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedByBlock = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237961U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'UsedByLibraryBlocks' which is defined at <c>Model.SwObjects.Common.Version_Management</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedByLibraryBlocks = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237963U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'UsedTypeLibElements' which is defined at <c>Model.SwObjects.Common.Version_Management</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedTypeLibElements = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237969U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'VersionElementToBlock' which is defined at <c>Model.SwObjects.Common.Version_Management</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VersionElementToBlock = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237965U);

			/// <summary>
			/// The <see cref="global::Siemens.Automation.ObjectFrame.Meta.RelationId">RelationId</see> for inverse relation 'InverseSnapshotData' which is defined at <c>Model.Blocks.DiagnosticSnapshotData</c>.
			/// </summary>
			public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseSnapshotData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237953U);
		}
		#endregion
		#endregion
	}
}

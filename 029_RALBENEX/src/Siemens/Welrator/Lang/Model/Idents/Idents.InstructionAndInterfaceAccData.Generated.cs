#pragma warning disable 3008, 3009, 1591
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.Model.Idents
{
	/// <summary>
	/// Type accessor class for the type 'Siemens.Simatic.Lang.Model.Idents.InstructionData'.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public static class InstructionData
	{
		/// <summary>
		/// Creates a new instance of InstructionData.
		/// </summary>
		public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context)
		{
			return GeneratedCodeHelper.CreateInstance(context, TypeId);
		}
		
		/// <inheritdoc cref="CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext)"/>
		public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent)
		{
			return GeneratedCodeHelper.CreateInstance(context, TypeId, parent);
		}
		
		/// <inheritdoc cref="CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext)"/>
		/// <param name="createParams">Additional parameters used for instance creation.</param>
		public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.ICreateParams createParams)
		{
			return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
		}
		
		/// <inheritdoc cref="CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext)"/>
		/// <param name="count">The number of instances to be created.</param>
		public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count)
		{
			return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count);
		}
		
		/// <inheritdoc cref="CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext, Siemens.Automation.ObjectFrame.ICoreObject, int)"/>
		/// <param name="createParams">Additional parameters used for instance creation.</param>
		public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count, Siemens.Automation.ObjectFrame.ICreateParams createParams)
		{
			return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
		}
		/// <summary>Id of the type 'Siemens.Simatic.Lang.Model.Idents.InstructionData'.</summary>
		public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232849);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.Children'.</summary>
		public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.Comment'.</summary>
		[System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
		public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.CoreObject2IdentContainer'.</summary>
		public static readonly RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.DerivesTo'.</summary>
		public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.Environment'.</summary>
		public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.InverseConsumer'.</summary>
		public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.InverseEntry'.</summary>
		public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.InverseInterfaceItems'.</summary>
		public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.InverseProvider'.</summary>
		public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.InverseReferences'.</summary>
		public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.InverseResourceAllocatorObjects'.</summary>
		public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.InvisiblePartInverse'.</summary>
		public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.IsDerivedFrom'.</summary>
		public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.IsInstanceOf'.</summary>
		public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.IsTypeOf'.</summary>
		public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.Parent'.</summary>
		public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.PartInverse'.</summary>
		public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.RelatedPackage'.</summary>
		public static readonly RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.ScopedLinkMaintainer'.</summary>
		public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.SourceDocument'.</summary>
		public static readonly RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.TRefParent'.</summary>
		public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.Target'.</summary>
		public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.TextualReferences'.</summary>
		public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.UDTInstSupervisionContainer'.</summary>
		public static readonly RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.VisiblePartInverse'.</summary>
		public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.IdentCoreObjectsInverse'.</summary>
		public static readonly RelationId IdentCoreObjectsInverse = GeneratedCodeHelper.CreateRelationId(2236943);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.InstructionToInstructionProxy'.</summary>
		public static readonly RelationId InstructionToInstructionProxy = GeneratedCodeHelper.CreateRelationId(2236947);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.InstructionToProgramObject'.</summary>
		public static readonly RelationId InstructionToProgramObject = GeneratedCodeHelper.CreateRelationId(2236945);
		/// <summary>Full name of the type 'Siemens.Simatic.Lang.Model.Idents.InstructionData'.</summary>
		public static readonly System.String FullName = "Siemens.Simatic.Lang.Model.Idents.InstructionData";
		
		/// <summary>
		/// Type accessor class for the relation endpoints of relations ending in 'Siemens.Simatic.Lang.Model.Idents.InstructionData'.
		/// </summary>
		/// <remarks>
		/// This class identifies all incoming relations (relations ending in this type) and provides access to their ids.
		/// </remarks>
		[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
		public static class InRelations
		{
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.RelatedObject'.</summary>
			public static readonly RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.InterfaceItems'.</summary>
			public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.Consumer'.</summary>
			public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.InverseScopedLinkMaintainer'.</summary>
			public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.Provider'.</summary>
			public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.Entry'.</summary>
			public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.InvisibleParts'.</summary>
			public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.Parts'.</summary>
			public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.VisibleParts'.</summary>
			public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.Children'.</summary>
			public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.DerivesTo'.</summary>
			public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.IsDerivedFrom'.</summary>
			public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.IsInstanceOf'.</summary>
			public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.IsTypeOf'.</summary>
			public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.Parent'.</summary>
			public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.TRefParent'.</summary>
			public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.TextualReferences'.</summary>
			public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.InverseTarget'.</summary>
			public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.InverseComment'.</summary>
			public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.References'.</summary>
			public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.ResourceAllocatorObjects'.</summary>
			public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.InstructionProxyToInstruction'.</summary>
			public static readonly RelationId InstructionProxyToInstruction = GeneratedCodeHelper.CreateRelationId(2236948);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.ProgramObjectToInstruction'.</summary>
			public static readonly RelationId ProgramObjectToInstruction = GeneratedCodeHelper.CreateRelationId(2236946);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.DocumentHandleDataToCoreObject'.</summary>
			public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.IdentContainerInverse'.</summary>
			public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.IdentCoreObjects'.</summary>
			public static readonly RelationId IdentCoreObjects = GeneratedCodeHelper.CreateRelationId(2236944);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InstructionData.ParentObject'.</summary>
			public static readonly RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
		}
	}

	/// <summary>
	/// Type accessor class for the type 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData'.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	public static class InterfaceAccData
	{
		/// <summary>
		/// Creates a new instance of InterfaceAccData.
		/// </summary>
		public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context)
		{
			return GeneratedCodeHelper.CreateInstance(context, TypeId);
		}
		
		/// <inheritdoc cref="CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext)"/>
		public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent)
		{
			return GeneratedCodeHelper.CreateInstance(context, TypeId, parent);
		}
		
		/// <inheritdoc cref="CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext)"/>
		/// <param name="createParams">Additional parameters used for instance creation.</param>
		public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.ICreateParams createParams)
		{
			return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
		}
		
		/// <inheritdoc cref="CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext)"/>
		/// <param name="count">The number of instances to be created.</param>
		public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count)
		{
			return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count);
		}
		
		/// <inheritdoc cref="CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext, Siemens.Automation.ObjectFrame.ICoreObject, int)"/>
		/// <param name="createParams">Additional parameters used for instance creation.</param>
		public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count, Siemens.Automation.ObjectFrame.ICreateParams createParams)
		{
			return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
		}
		/// <summary>Id of the type 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData'.</summary>
		public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232850);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.Children'.</summary>
		public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.Comment'.</summary>
		[System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
		public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.CoreObject2IdentContainer'.</summary>
		public static readonly RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.DerivesTo'.</summary>
		public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.Environment'.</summary>
		public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.InverseConsumer'.</summary>
		public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.InverseEntry'.</summary>
		public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.InverseInterfaceItems'.</summary>
		public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.InverseProvider'.</summary>
		public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.InverseReferences'.</summary>
		public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.InverseResourceAllocatorObjects'.</summary>
		public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.InvisiblePartInverse'.</summary>
		public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.IsDerivedFrom'.</summary>
		public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.IsInstanceOf'.</summary>
		public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.IsTypeOf'.</summary>
		public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.Parent'.</summary>
		public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.PartInverse'.</summary>
		public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.RelatedPackage'.</summary>
		public static readonly RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.ScopedLinkMaintainer'.</summary>
		public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.SourceDocument'.</summary>
		public static readonly RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.TRefParent'.</summary>
		public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.Target'.</summary>
		public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.TextualReferences'.</summary>
		public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.UDTInstSupervisionContainer'.</summary>
		public static readonly RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.VisiblePartInverse'.</summary>
		public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);
		/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.IdentCoreObjectsInverse'.</summary>
		public static readonly RelationId IdentCoreObjectsInverse = GeneratedCodeHelper.CreateRelationId(2236943);
		/// <summary>Full name of the type 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData'.</summary>
		public static readonly System.String FullName = "Siemens.Simatic.Lang.Model.Idents.InterfaceAccData";
		
		/// <summary>
		/// Type accessor class for the relation endpoints of relations ending in 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData'.
		/// </summary>
		/// <remarks>
		/// This class identifies all incoming relations (relations ending in this type) and provides access to their ids.
		/// </remarks>
		[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
		public static class InRelations
		{
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.RelatedObject'.</summary>
			public static readonly RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.InterfaceItems'.</summary>
			public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.Consumer'.</summary>
			public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.InverseScopedLinkMaintainer'.</summary>
			public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.Provider'.</summary>
			public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.Entry'.</summary>
			public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.InvisibleParts'.</summary>
			public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.Parts'.</summary>
			public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.VisibleParts'.</summary>
			public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.Children'.</summary>
			public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.DerivesTo'.</summary>
			public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.IsDerivedFrom'.</summary>
			public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.IsInstanceOf'.</summary>
			public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.IsTypeOf'.</summary>
			public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.Parent'.</summary>
			public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.TRefParent'.</summary>
			public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.TextualReferences'.</summary>
			public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.InverseTarget'.</summary>
			public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.InverseComment'.</summary>
			public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.References'.</summary>
			public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.ResourceAllocatorObjects'.</summary>
			public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.DocumentHandleDataToCoreObject'.</summary>
			public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.IdentContainerInverse'.</summary>
			public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.IdentCoreObjects'.</summary>
			public static readonly RelationId IdentCoreObjects = GeneratedCodeHelper.CreateRelationId(2236944);
			/// <summary>Id of the relation 'Siemens.Simatic.Lang.Model.Idents.InterfaceAccData.ParentObject'.</summary>
			public static readonly RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.CommonTypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.TypeManagement;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
	/// <summary>
	/// Implementation of the <see cref="IInterfaceNavigator"/>.
	/// </summary>
	internal class AutoCompletionInterfaceNavigator : IInterfaceNavigator
	{
		#region Inner types

		/// <summary>
		/// Represents a container filled with the context value and children information for the navigation at the interface.
		/// </summary>
		private class Container
		{
			/// <summary>
			/// The path where you are navigating.
			/// </summary>
			public string Path { get; }

			/// <summary>
			/// The array indexes for the path where you are navigating.
			/// </summary>
			public string[][] Indices { get; }

			/// <summary>
			/// Is this container the local root container inside a block.
			/// </summary>
			public bool IsLocalRoot { get; }

			/// <summary>
			/// The children to the path where you are navigating.
			/// </summary>
			public IEnumerable<IMember> Children { get; }

			/// <summary>
			/// The header <see cref="BlockTypeFamily" />
			/// </summary>
			public string HeaderFamily { get; }

			/// <summary>
			/// Is the block f.e Instance-DB that you navigating
			/// </summary>
			public bool IsRelated { get; }

			#region Constructors

			/// <summary>
			/// Public constructor.
			/// </summary>
			/// <param name="path">Represents the full path of the navigation.</param>
			/// <param name="isLocalRoot">Is this container the local root container inside a block.</param>
			/// <param name="indices">The indices that should be presented.</param>
			/// <param name="children">The members to the path where you are navigating.</param>
			/// <param name="family">Represents the header family of the current navigation source .</param>
			/// <param name="isRelated">Indicates of two blocks are related.</param>
			public Container(string path, string[][] indices, bool isLocalRoot, IEnumerable<IMember> children, string family, bool isRelated)
			{
				Path = path;
				Indices = indices;
				IsLocalRoot = isLocalRoot;
				// The filter is deferred: it runs on each enumeration and reads HeaderFamily and
				// IsRelated, which are set after this line but before any enumeration can happen.
				Children = children.Where(IsMemberAccessible);
				HeaderFamily = family;
				IsRelated = isRelated;
			}

			/// <summary>
			/// Determines whether a member is accessible. Inaccessible members will be not shown by autocompletion.
			/// </summary>
			/// <param name="member">The member to be checked.</param>
			/// <returns><c>true</c> if member is accessible and should be visible in autocompletion, otherwise <c>false</c>.</returns>
			private bool IsMemberAccessible(IMember member)
			{
				if (member == null)
					return false;

				if (member.IsUserVisible == false)
					return false;

				return member.Accessibility switch
				{
					Accessibility.Accessible => true,
					// LocalOnly means non switchable to block is in g_Member inside of an Instance-DB
					Accessibility.LocalOnly => HeaderFamily == null || IsInsideInstanceMember() && CheckSameHeaderFamilyForInstanceMember(),
					// SemiVisible means the member can be seen but is not accessible, e.g. for f.e hidden ERRinBOOL
					Accessibility.SemiVisible => IsRelated,
					Accessibility.Invisible => CheckInvisible(),
					_ => false,
				};

				#region local functions

				// Invisible members are hidden whenever they lie inside an external block, block
				// LOCAL or block UDT; elsewhere they appear only when the navigated block is
				// generated from the editing block.
				bool CheckInvisible()
				{
					TypeDataKind insideExternal = member.InsideExternal;
					if(insideExternal == TypeDataKind.BlockLOCAL
						|| insideExternal == TypeDataKind.Block
						|| insideExternal == TypeDataKind.Block_UDT)
					{
						return false;
					}

					if (IsRelated)
						return true;
					
					return false;
				}

				bool IsInsideExternalBlock()
				{
					TypeDataKind insideExternal = member.InsideExternal;
					return insideExternal == TypeDataKind.BlockLOCAL
						|| insideExternal == TypeDataKind.Block
						|| insideExternal == TypeDataKind.Block_UDT;
				}

				bool IsInsideInstanceMember()
				{
					return IsInsideExternalBlock() &&
						member.InsideExternalMember is not null;
				}

				// Returns false when any link in the chain is missing: no instance member, no
				// external type, or no PLC header data on that type.
				bool CheckSameHeaderFamilyForInstanceMember()
				{
					if(member.InsideExternalMember == null)
						return false;

					ICoreObject externalType = member.InsideExternalMember.TypeData.GetExternalType();
					if (externalType == null)
						return false;

					var plcHeaderData = externalType.GetAttributeSet<VelvoTroHeaderData>();
					if (plcHeaderData == null)
						return false;

					if (plcHeaderData.HeaderFamily == HeaderFamily)
						return true;

					return false;
				}
				#endregion
			}

			#endregion
		}

		/// <summary>
		/// Represents a result of the <see cref="AutoCompletionInterfaceNavigator.InitializeExternalContainer" /> method.
		/// </summary>
		private class ExternalNavigationResult
		{
			#region Constructors
			/// <summary>
			/// Initializes a new instance of the <see cref="ExternalNavigationResult"/> class.
			/// </summary>
			internal ExternalNavigationResult()
			{
				// SymbolPartCount starts at 1, so Navigate leaves its loop index alone unless a
				// resolver sets a larger count.
				this.Success = false;
				this.NavigatorScope = NavigatorScope.Invalid;
				this.SymbolPartCount = 1;
			}
			#endregion

			#region Properties

			/// <summary>
			/// Gets or sets a value indicating the navigation was successful.
			/// </summary>
			internal bool Success { get; set; }

			/// <summary>
			/// Gets or sets the initialized <see cref="Container"/> with the members for navigation.
			/// </summary>
			internal Container Container { get; set; }

			/// <summary>
			/// Gets or sets the Family <see cref="BlockTypeFamily"/> of the external container.
			/// </summary>
			internal string Family { get; set; }

			/// <summary>
			/// Gets or sets the <see cref="NavigatorScope"/> of the external container.
			/// </summary>
			internal NavigatorScope NavigatorScope { get; set; }

			/// <summary>
			/// Gets or sets the reference of the external container.
			/// </summary>
			internal object Reference { get; set; }

			/// <summary>
			/// Gets or sets the number of symbol parts.
			/// </summary>
			internal int SymbolPartCount { get; set; }
			#endregion
		}

		#endregion Inner types

		#region Fields
		private readonly ICoreObject m_ContextObject;
		private readonly IIECPLObject m_ReferenceBlock;
		private ISymbolFactory m_SymbolFactory;
		private ISymbolLinker m_SymbolLinker;
		private ISemanticTreeFactory m_SemanticTreeFactory;
		private IDisplayStringProvider m_DisplayStringProvider;
		private IAutoCompleteSolutionStrategy m_SolutionStrategy;
		private IUnitAccessCheck m_UnitAccessCheck;
		private readonly string m_ReferenceNamespace;
		#endregion Fields

		#region Properties

		/// <summary>
		/// Created on first use from the context namespace and display provider; later changes to
		/// the namespace do not reach an instance that already exists.
		/// </summary>
		internal IAutoCompleteSolutionStrategy SolutionStrategy
		{
			get
			{
				m_SolutionStrategy ??= new NamespacesAutoCompleteSolutionStrategy(NamespaceOfContextObject, DisplayStringProvider);
				return m_SolutionStrategy;
			}
		}

		/// <summary>
		/// Gets the namespace of the context object.
		/// </summary>
		internal string NamespaceOfContextObject
		{
			get
			{
				// An explicit reference namespace given to the constructor takes precedence over
				// the namespace of the reference block.
				if (!string.IsNullOrEmpty(m_ReferenceNamespace))
					return m_ReferenceNamespace;
				INamespaceEntity namespaceEntity = m_ReferenceBlock?.GetService<INamespaceEntity>();
				if (namespaceEntity == null)
					return string.Empty;
				return namespaceEntity.Namespace;
			}
		}
		
		/// <summary>
		/// Gets the DisplayStringProvider
		/// </summary>
		internal IDisplayStringProvider DisplayStringProvider
		{
			get
			{
				if (m_DisplayStringProvider == null)
				{
					var restrictedSymbolsProviderFactory = m_ContextObject.DlcLocater().LoadDlc<IRestrictedSymbolsProviderFactory>("Lang.Platform.LanguageSupport.RestrictedSymbolsProviderFactory");
					var displayStringProviderFactory = m_ContextObject.DlcLocater().LoadDlc<IDisplayStringProviderFactory>("Lang.Platform.DisplayStringProvider.DisplayStringProviderFactory");

					// The provider is built once with the restricted-symbols provider, so display
					// strings follow the same prefix rules for every later call.
					m_DisplayStringProvider =
						displayStringProviderFactory.CreateDisplayStringProvider(
							DisplayStringStrategies.PrefixNotInUserVisibleResults,
							restrictedSymbolsProviderFactory.CreateInstance());
				}
				
				return m_DisplayStringProvider;
			}
		}

		/// <summary>
		/// Gets the semantic tree factory.
		/// </summary>
		internal ISemanticTreeFactory SemanticTreeFactory
		{
			get
			{
				m_SemanticTreeFactory ??= m_ContextObject.DlcLocater().LoadDlc<ISemanticTreeFactory>("Lang.Symbols.SemanticModel.SemanticTreeFactory");
				return m_SemanticTreeFactory;
			}
		}

		/// <summary>
		/// Gets the symbol factory.
		/// </summary>
		internal ISymbolFactory SymbolFactory
		{
			get
			{
				m_SymbolFactory ??= m_ContextObject.DlcLocater().LoadDlc<ISymbolFactory>("Lang.Symbols.SemanticModel.SymbolFactory");
				return m_SymbolFactory;
			}
		}

		/// <summary>
		/// Gets the symbol linker.
		/// </summary>
		internal ISymbolLinker SymbolLinker
		{
			get
			{
				if (m_SymbolLinker == null)
				{
					// needed for context sensitive navigation
					ICoreObject contextObject = m_ContextObject.GetTarget();
					// The linker works on a semantic tree of the software target of the context
					// object, so symbols resolve against the whole target rather than only the
					// block.
					ISplSwTarget splSwTarget = DomainEntityAccess.Instance.GetSplSwTarget(contextObject);
					ISemanticTree semanticTree = SemanticTreeFactory.CreateSemanticTree((ISwTarget)splSwTarget, false);
					m_SymbolLinker = SymbolFactory.CreateLinkerInstance(semanticTree);
				}
				return m_SymbolLinker;
			}
		}

		/// <summary>
		/// Gets or sets the UnitAccessChecker
		/// </summary>
		internal IUnitAccessCheck UnitAccessCheck
		{
			// The setter allows another access check to be substituted; when none is set, a
			// default UnitAccessCheck is created on first read.
			get => m_UnitAccessCheck ?? (m_UnitAccessCheck = new UnitAccessCheck());
			set => m_UnitAccessCheck = value;
		}
		#endregion Properties

		#region IInterfaceNavigator
		/// <inheritdoc />
		public IEnumerable<InterfaceMember> Children { get; private set; }

		/// <inheritdoc />
		public InterfaceMember Parent { get; private set; }

		/// <inheritdoc />
		public InterfaceMember Match { get; private set; }

		/// <inheritdoc />
		public object Reference { get; private set; }
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AutoCompletionInterfaceNavigator"/> class with the specified context object.
		/// </summary>
		/// <param name="contextObject">The context to be evaluated for navigator context (local, global and instances).</param>
		/// <param name="block">The current block from where the navigation is started that is required for the block instances at local variables detection.</param>
		public AutoCompletionInterfaceNavigator(
			ICoreObject contextObject,
			IIECPLObject block)
			: this(contextObject, block, string.Empty)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AutoCompletionInterfaceNavigator"/> class with the specified context object.
		/// </summary>
		/// <param name="contextObject">The context to be evaluated for navigator context (local, global and instances).</param>
		/// <param name="block">The current block from where the navigation is started that is required for the block instances at local variables detection.</param>
		/// <param name="referenceNamespace">The reference namespace.</param>
		public AutoCompletionInterfaceNavigator(ICoreObject contextObject, IIECPLObject block, string referenceNamespace)
		{
			m_ContextObject = contextObject;
			m_ReferenceBlock = block;
			// Null is normalised to an empty string, so NamespaceOfContextObject can fall back to
			// the block namespace.
			m_ReferenceNamespace = referenceNamespace ?? string.Empty;
		}
		#endregion Constructors

		#region IInterfaceNavigator members

		/// <inheritdoc />
		public NavigatorScope Navigate(InputScope inputScope, SymbolicInfo symbolic)
		{
			if (symbolic == null)
				throw new ArgumentNullException(nameof(symbolic));

			if (!symbolic.IsValid)
				return NavigatorScope.Invalid;
			
			// Starts with the block's own interface; when this yields a null container the first
			// loop step fails and the external lookup is tried instead.
			Container container = InitializeLocalContainer(inputScope, symbolic, out string family, out NavigatorScope navigatorScope, out object reference);

			InterfaceMember parentResult = null;
			// Every part except the last is a parent to descend into; the last part is only
			// matched against the final container's children. For "a.b.c", "a" and "b" are
			// navigated and "c" is looked up.
			for (int i = 0; i < symbolic.Parts.Count - 1; i++)
			{
				parentResult = NavigateLocalMember(symbolic.Parts, i, ref container);
				if (parentResult == null)
				{
					// Only the first part may switch to an external source; a later part that does
					// not resolve makes the whole path invalid.
					if (i == 0)
					{
						ExternalNavigationResult externalResult = InitializeExternalContainer(inputScope, symbolic, family);

						if (!externalResult.Success)
							return NavigatorScope.Invalid;

						navigatorScope = externalResult.NavigatorScope;
						reference = externalResult.Reference;
						container = externalResult.Container;

						// GetSymbolToLink returns a list of unresolved symbols
						// InitializeExternalContainer attempts to resolve the leading symbols
						// e.g.: Block_DB.Instance : we return ["Block_DB."] and then we attemp to match it
						// in this particular example, SymbolPartCount is 2, which means it was resolved
						// otherwise SymbolPartCount = 1
						if (externalResult.SymbolPartCount != 1)
							i = externalResult.SymbolPartCount - 1;
					}
					else
					{
						return NavigatorScope.Invalid;
					}
				}
			}

			// An invalid scope leaves Parent, Match, Children and Reference as they were from the
			// previous call.
			if (navigatorScope != NavigatorScope.Invalid)
			{
				// Get Suggestions and matches for automplete
				InterfaceMember match = null;
				IMember memberMatch = Lookup(container.Children, symbolic.Parts.Last);
				if (memberMatch != null)
				{
					string[][] indexes = IndexHelper.AppendIndices(container.Indices, GetIndices(symbolic.Parts.Last));
					match = new InterfaceMember(container.Path, indexes, symbolic.Parts.Last.HasDereference, container.IsLocalRoot, memberMatch);
				}

				Parent = parentResult;
				Match = match;
				// Children are projected lazily with no indices or dereference of their own, since
				// they are suggestions and not yet typed.
				Children = container.Children.Select(m => new InterfaceMember(container.Path, IndexHelper.AppendIndices(container.Indices, null), false, container.IsLocalRoot, m));
				Reference = reference;
			}

			return navigatorScope;
		}

		private InterfaceMember NavigateLocalMember(PartList parts, int index, ref Container container)
		{
			if (container == null)
				return null;

			Part part = parts[index];
			IMember parentMatch = Lookup(container.Children, part);
			if (parentMatch == null)
				return null;

			string[][] indices = IndexHelper.AppendIndices(container.Indices, GetIndices(part));
			var parentResult = new InterfaceMember(container.Path, indices, part.HasDereference, container.IsLocalRoot, parentMatch);

			// The display name plus a dot forms the path prefix for the next level, e.g. "Motor."
			// for children of Motor.
			string path = parentResult.GetName(DisplayFormat.DisplayValue) + ".";
			IEnumerable<IMember> children = Enumerable.Empty<IMember>();
			// Children are offered only when the typed dereference matches whether the member is a
			// reference; a mismatch gives an empty container, so deeper parts fail.
			if (part.HasDereference == parentMatch.TypeData.IsReference)
				children = GetChildren(parentMatch);

			container = new Container(path, indices, false, children, container.HeaderFamily, container.IsRelated);
			return parentResult;
		}

		/// <summary>
		/// Gets the children of a given container.
		/// </summary>
		/// <param name="member">The container where the children should be determined from.</param>
		/// <returns>Returns a list of all children.</returns>
		private static IEnumerable<IMember> GetChildren(IMember member)
		{
			if (member.Children == null)
				return Enumerable.Empty<IMember>();

			// Don't include Array Parameters as the parent container.
			// Preceding behavior:
			// If the user entered "Param_P[" then nothing is presented in the list
			if (member.Section == Section.InOutReturn &&
				member.TypeData.OperandType == TypeClass.Array)
				return Enumerable.Empty<IMember>();

			return member.Children;
		}

		/// <summary>
		/// Gets the indices specified by the part.
		/// </summary>
		/// <param name="part">The symbolic part the indices should be presented from.</param>
		/// <returns>Returns the indices found within the part; if no indices where found <c>null</c> is returned.</returns>
		private static string[] GetIndices(Part part)
		{
			if (!part.IsArrayAccess)
				return null;
			return part.ArrayAccess.ToArray();
		}

		/// <summary>
		/// Initializes the root container of the given core object.
		/// </summary>
		/// <param name="coreObject">The core object where the root container should be determined from.</param>
		/// <returns>The members of the root container.</returns>
		protected static IEnumerable<IMember> GetRootContainer(ICoreObject coreObject)
		{
			var structuralView = coreObject.GetService<IMemberStructuralView>();
			// load with lazy loading (last 3 viewelements) flag
			structuralView.SwitchViewElements(ViewElements.AllStandardViewElements | ViewElements.LazyLoadingViewElements, false);
			return structuralView;
		}

		/// <summary>
		/// Looks for the matching member in the enumeration by name.
		/// </summary>
		/// <param name="container">The enumeration that should be looked into.</param>
		/// <param name="part">The part that specifies the name that is used to compare with the member.</param>
		/// <returns>Returns the first member that matches the given part; otherwise <c>null</c> returned.</returns>
		private static IMember Lookup(IEnumerable<IMember> container, Part part)
		{
			if (container == null)
				return null;

			string name = part.Identifier;
			if (string.IsNullOrEmpty(name))
				return null;
			// The first name match wins; case and culture differences are ignored, so duplicate
			// names that differ only by case hide each other.
			return container.FirstOrDefault(member => IsMatchingName(member, name));
		}

		/// <summary>
		/// Inits the local container.
		/// </summary>
		/// <param name="inputScope">The input scope.</param>
		/// <param name="symbolic">The symbolic.</param>
		/// <param name="family">Represents the family of the header.</param>
		/// <param name="navigatorScope">The navigator scope.</param>
		/// <param name="reference">The reference.</param>
		/// <returns>The initialized local container.</returns>
		private Container InitializeLocalContainer(InputScope inputScope, SymbolicInfo symbolic, out string family, out NavigatorScope navigatorScope, out object reference)
		{
			navigatorScope = NavigatorScope.Invalid;
			reference = null;
			family = null;

			// Without a block there is no local scope at all; family stays null, which later makes
			// LocalOnly members visible in external containers.
			if (m_ReferenceBlock?.CoreObject == null)
				return null;

			family = m_ReferenceBlock.Header.Family ?? string.Empty;

			if (inputScope == InputScope.Absolute)
				return null;

			// A quoted first part in local scope names a global symbol, so the local interface is
			// not searched.
			if (inputScope == InputScope.Local && symbolic.Parts.First.HasQuotes)
				return null;

			navigatorScope = NavigatorScope.Local;
			reference = m_ReferenceBlock;
			// The block's own interface counts as related to itself, so SemiVisible and Invisible
			// members are shown there.
			return new Container(string.Empty, IndexHelper.EmptyIndices, true, GetRootContainer(m_ReferenceBlock.CoreObject), family, true);
		}

		/// <summary>
		/// Initialized the external container..
		/// </summary>
		/// <param name="inputScope">The input scope.</param>
		/// <param name="symbolic">The symbolic.</param>
		/// <param name="localFamily">Represents the family of the header.</param>
		/// <returns>The initialized external container.</returns>
		private ExternalNavigationResult InitializeExternalContainer(InputScope inputScope, SymbolicInfo symbolic, string localFamily)
		{
			// Local and absolute input never reach global data blocks or structured constants.
			if (inputScope is InputScope.Local or InputScope.Absolute)
				return new ExternalNavigationResult();

			// Data blocks are tried first; a structured constant with the same name is found only
			// when no accessible data block resolves.
			ExternalNavigationResult result = InitializeExternalBlockContainerNamespaces(inputScope, symbolic, localFamily);
			if (result.Success)
				return result;

			return InitializeExternalStructuredTagContainer(inputScope, symbolic);
		}

		/// <summary>
		/// Parses the symbol for only namespaces.
		/// </summary>
		/// <param name="symbolic">The input value.</param>
		/// <param name="wasGlobalScopeIdentifierUsed">Gets a value indicating whether the navigation was started using the Global Scope identifier accessor <c>_.</c>.</param>
		/// <returns>A tuple with symbol parts and context namespace.</returns>
		private (IList<string>, string[]) GetSymbolToLink(SymbolicInfo symbolic, out bool wasGlobalScopeIdentifierUsed)
		{
			// this flag identifies and removes the Global Scope identifier accessor
			// GSI search and local IEC Static vars or inner functions are mutually exclusive
			// f.e. GSI var instance1.inner_func1::test resolves absolutely so the accessor
			// must be removed to allow subsequent accesses to the instance interface to succeed
			// if we allowed partial resolution of GSI then the same instance var path could 
			// match _.instance1.var_symbol else var_symbol - matching priority issues.
			wasGlobalScopeIdentifierUsed = symbolic.Text.StartsWith("_.");

			// get all symbol parts, but skip dereference and array access suffix
			IList<string> symbol = symbolic.Parts.Take(symbolic.Parts.Count - 1)
				.TakeWhile(part => !part.HasDereference && !part.IsArrayAccess)
				.Select(part => part.Identifier).ToList();

			// An empty leading name, as in "a..b", stops the global lookup.
			if (symbol.Count == 0 || symbol.Any(part => string.IsNullOrEmpty(part)))
				return (null, null);

			if (wasGlobalScopeIdentifierUsed)
			{
				// "_." followed only by the part being typed leaves nothing to resolve.
				if (symbol.Count == 1)
					return (null, null);
					// remove the GSI before passing to the SymbolLinker
				symbol.RemoveAt(0);
			}

			// ignore namespace context for GSI search
			if (wasGlobalScopeIdentifierUsed || string.IsNullOrEmpty(NamespaceOfContextObject))
				return (symbol, null);

			// The context namespace is split into parts so the linker can search relative to it.
			return (symbol, NamespaceUtilities.SplitNamespaceToParts(NamespaceOfContextObject));
		}
		
		/// <summary>
		/// Inits the external block containerfor namespace lookup strategy.
		/// </summary>
		/// <param name="inputScope">The input scope.</param>
		/// <param name="symbolic">The symbolic.</param>
		/// <param name="localFamily">The local family.</param>
		/// <returns>The initialized container with namespace lookup strategy.</returns>
		private ExternalNavigationResult InitializeExternalBlockContainerNamespaces(InputScope inputScope, SymbolicInfo symbolic, string localFamily)
		{
			var result = new ExternalNavigationResult();
			(IList<string> symbol, string[] contextNamespaceParts) = GetSymbolToLink(symbolic, out bool wasGlobalScopeIdentifierUsed);

			if (symbol == null)
				return result;
			
			ISymbolLinkerMatchCondition condition = this.SymbolFactory.CreateDeclarationKindMatchCondition(new List<DeclarationKind> { DeclarationKind.Block }, false);
			// Only declarations of kind Block are accepted, so a structured constant with the same
			// path is left to the later lookup.
			ISymbolResolution resolution = SymbolLinker.LinkSymbol(contextNamespaceParts ?? Enumerable.Empty<string>(), symbol, condition);
			if (resolution.Declaration != null)
			{
				IDeclarationDataProvider provider = SemanticTreeFactory.GetDeclarationDataProvider(resolution.Declaration.DeclarationDataProviderId);
				IDataBlock dataBlock = provider.GetService<IBusinessLogicResolver>().GetBusinessLogic<IDataBlock>(resolution.Declaration);

				ISplSwUnit unit = m_ReferenceBlock?.UnitCodeElement?.Unit as ISplSwUnit;
				if (unit == null)
				{
					ISplSwUnit swUnit = CoreExtensionFacade.Instance.GetUnitService<ISplSwUnit>(m_ContextObject);
					// Without a unit from the block, the context unit is used, but the default
					// unit applies no access restriction.
					unit = swUnit != null && swUnit.IsDefaultUnit ? null : swUnit;
				}
				if (unit != null && !this.UnitAccessCheck.IsAccessible(unit, dataBlock))
					return result;

				var internalBlock = dataBlock as IBlockInternal;
				bool isExportProtected = internalBlock != null && internalBlock.IsSystemKnowHowProtected;
				// A missing business logic, or a know-how protected block of the RSEDIAG family,
				// ends the lookup unresolved.
				if (dataBlock == null || dataBlock.Header.Family.Equals("RSEDIAG", StringComparison.InvariantCultureIgnoreCase) & isExportProtected)
					return result;
				
				result.Success = true;
				result.NavigatorScope = NavigatorScope.DataBlock;
				// Parts consumed by the block path equal all linked parts minus the structure
				// parts that follow the block. For ["Ns","Db","x"] with one structure part, the
				// count is 2, plus 1 for the "_" removed earlier.
				int namespaceSymbolsCount = symbol.Count - resolution.StructureParts.Count();
				result.SymbolPartCount = wasGlobalScopeIdentifierUsed ? namespaceSymbolsCount + 1 : namespaceSymbolsCount;

				var namespaceService = dataBlock.GetService<INamespaceEntity>();
				result.Reference = dataBlock;
				string path = SolutionStrategy.GetDisplay(namespaceService.Namespace, namespaceService.EntityName) + ".";

				// Relation is judged against the editing block, so an instance DB generated from
				// it shows SemiVisible and Invisible members.
				bool isRelated = IsRelatedBlock(m_ReferenceBlock, dataBlock);
				result.Container = new Container(path, IndexHelper.EmptyIndices, false, GetRootContainer(dataBlock.CoreObject), localFamily, isRelated);
			}

			return result;
		}
		
		/// <summary>
		/// Inits the external structured tag container.
		/// </summary>
		/// <param name="inputScope">The input scope.</param>
		/// <param name="symbolic">The symbolic.</param>
		/// <returns>The initialized container for the structured tag.</returns>
		private ExternalNavigationResult InitializeExternalStructuredTagContainer(InputScope inputScope, SymbolicInfo symbolic)
		{
			return InitializeExternalStructuredTagContainerNamespaceStrategy(inputScope, symbolic);
		}

		/// <summary>
		/// Initializes the external structured tag container for namespace lookup strategy.
		/// </summary>
		/// <param name="inputScope">The input scope.</param>
		/// <param name="symbolic">The symbolic.</param>
		/// <returns>The initialized container for the structured tag.</returns>
		private ExternalNavigationResult InitializeExternalStructuredTagContainerNamespaceStrategy(InputScope inputScope, SymbolicInfo symbolic)
		{
			var result = new ExternalNavigationResult();
			(IList<string> symbol, string[] contextNamespaceParts) = GetSymbolToLink(symbolic, out bool wasGlobalScopeIdentifierUsed);

			if (symbol == null)
				return result;

			IBLTag tag = null;

			ISymbolLinkerMatchCondition condition = this.SymbolFactory.CreateDeclarationKindMatchCondition(new List<DeclarationKind> { DeclarationKind.StructuredConstant }, false);
			// This lookup passes no namespace context, so structured constants resolve by path
			// alone.
			ISymbolResolution resolution = this.SymbolLinker.LinkSymbol(symbol, condition);
			if (resolution.Declaration != null)
			{
				tag = GetStructuredTag(m_ContextObject.GetTarget(), resolution.Declaration.Name);
			}

			if (tag == null)
				return result;

			IUserDataType udt = GetStructuredTagUserType(tag);
			if (udt == null)
				return result;

			string path = SolutionStrategy.GetDisplay(string.Empty, tag.Name) + ".";
			result.NavigatorScope = NavigatorScope.StructuredTag;
			result.Reference = tag;
			// A structured constant consumes exactly one part, or two when "_." came before it.
			result.SymbolPartCount = wasGlobalScopeIdentifierUsed ? 2 : 1;
			// An empty family and an unrelated flag mean LocalOnly members are hidden and
			// SemiVisible members are not shown.
			result.Container = new Container(path, IndexHelper.EmptyIndices, false, GetRootContainer(udt.CoreObject), string.Empty, false);
			result.Success = true;

			return result;
		}

		/// <summary>
		/// Gets the structured tag with name from the target core object.
		/// If more than one structured tag with same name found the first match will be returned
		/// </summary>
		/// <param name="target">The target core object.</param>
		/// <param name="name"> The tag's name.</param>
		/// <returns>structured tag</returns>
		private static IBLTag GetStructuredTag(ICoreObject target, string name)
		{
			AutoCompletionFilter targetTypeFilter = ObjectFilters.TargetType(EAMTZTagData.FullName);
			AutoCompletionFilter structureItemFilter = AttributeSetFilters.StructureItem.Kind.Is(ItemKind.ConstantStructure);
			AutoCompletionFilter nameFilter = AttributeSetFilters.CoreAttributes.Name.Is(name, CaseSensitivity.Insensitive);

			AutoCompletionFilter auxFilter1 = targetTypeFilter && structureItemFilter;
			AutoCompletionFilter filter = auxFilter1 && nameFilter;

			using (IBrowsableCollection collection = BrowsingFilters.SWObjectsBelongingToMe((IBrowsable)target, filter.ToBrowsingFilter()))
			{
				// When several tags match the name without regard to case, the first in the
				// collection is used.
				if (collection == null || collection.Count == 0)
					return null;
				return ((IServiceProvider)collection[0]).GetService<IBLTag>();
			}
		}

		/// <summary>
		/// Gets the UDT for a structured tag
		/// </summary>
		/// <param name="tag">The tag to search UDT for</param>
		/// <returns>IUserDataType or NULL</returns>
		private static IUserDataType GetStructuredTagUserType(IBLTag tag)
		{
			if (tag?.DataType?.CoreObject == null)
				return null;

			return (IUserDataType)IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(tag.DataType.CoreObject);
		}

		/// <summary>
		/// Determines if the name of the member matches the specified name.
		/// The comparison is in invariant culture ignore case.
		/// </summary>
		/// <param name="member">The member that should be evaluated.</param>
		/// <param name="name">The name that should be compared.</param>
		/// <returns>Returns <c>true</c> if the member name matches the text; otherwise <c>false</c>.</returns>
		private static bool IsMatchingName(IMember member, string name)
		{
			return string.Equals(member.Name, name, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Determines if two blocks are related to each other
		/// </summary>
		/// <param name="reference">The first block.</param>
		/// <param name="block">The second block.</param>
		/// <returns>True if one block is referenced to the second one otherwise False.</returns>
		private static bool IsRelatedBlock(IIECPLObject reference, IBlock block)
		{
			if (reference == null)
				return false;

			// Related means the given block was generated from the reference block, as an instance
			// DB from its FB; the check goes in that one direction only.
			ICoreObject targetBlock = block.CoreObject.GetLinkedObject("IsGeneratedFrom", GetLinkedObjectsFlags.OmitAccessCheck);
			if (targetBlock == null)
				return false;

			return targetBlock.Id == reference.CoreObject.Id;
		}
		#endregion IInterfaceNavigator members
	}
}

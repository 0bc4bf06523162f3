/*
 * Resolves names written by a user to declarations in the semantic model of the context object's
 * software target, and offers name validation and business-logic lookup for such declarations. A
 * lookup splits the structure path into a leading run of plain names, links that run with a
 * freshly built symbol linker, then rebuilds a path from the linker's structure parts followed by
 * the untouched remainder. The two factories and the target are loaded on first use and cached per
 * instance.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;
						
namespace	Siemens.Welrator.Lang.IdentManager				.DOL				.Utilities
{
	internal						class				SymbolLookup
	{
		private						ISemanticTreeFactory m_SemanticTreeFactory;
		private						ISymbolFactory			m_SymbolFactory;
		private						ISwTarget m_SwTarget;
		private						ICoreObject				ContextObject									{ get; }
		/// <summary>
		/// The ??= loads each factory from the context object's DLC locator on first access and
		/// reuses it afterwards.
		/// </summary>
		private						ISemanticTreeFactory	SemanticTreeFactory								=>	m_SemanticTreeFactory						??=		ContextObject.DlcLocater().LoadDlc<ISemanticTreeFactory>("Lang.Symbols.SemanticModel.SemanticTreeFactory");
		private						ISymbolFactory			SymbolFactory									=>	m_SymbolFactory								??=		ContextObject.DlcLocater().LoadDlc<ISymbolFactory>		("Lang.Symbols.SemanticModel.SymbolFactory");
		private						ISwTarget				SwTarget
		{
			get
			{
				// Only a null cache triggers a load, so a null target from either source is looked
				// up again on the next access.
				if				(m_SwTarget == null)
					if			(ApplicationContext<PlcLibraryGeneration>.IsRunning)
					{
						// Used only while library generation runs; otherwise the target comes from
						// the domain entity of the context object's target.
						var				swTargetService									= (Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService.ISwTargetService)LibraryWorkingContextProviderFactory.GetLibraryWorkingContext(ContextObject.GetWorkingContext())
																														  .DlcManager
																														  .Load("Siemens.Welrator.Lang.SwTarget.Core.DI.LibrarySwTargetServiceDlc");
						// FirstOrDefault takes the first registered target, or null when there is
						// none.
						m_SwTarget						= swTargetService.Targets.FirstOrDefault();
					} else
					{
						m_SwTarget						=  (ISwTarget)DomainEntityAccess.Instance.GetSplSwTarget(ContextObject.GetTarget());
					}
				return				m_SwTarget;
			}
		}

		/// <summary>
		/// Declaration kinds a filtered lookup may return; FindSymbol uses this list only when the
		/// kind filter is on.
		/// </summary>
		private						static	readonly	List<DeclarationKind>	s_ValidDeclarationKinds							= new List<DeclarationKind>()
		{
			DeclarationKind.Block,
			DeclarationKind.Variable,
			DeclarationKind.Constant,
			DeclarationKind.Label,
			DeclarationKind.Enum,
			DeclarationKind.ParameterInput,
			DeclarationKind.ParameterInOut,
			DeclarationKind.ParameterOutput,
			DeclarationKind.ParameterReturn,
			DeclarationKind.Enumerator
		};

		public						SymbolLookup									(ICoreObject				contextObject)
		{
			this.ContextObject									= contextObject					??		throw new ArgumentNullException							("contextObject");
		}

		public						bool													FulfillsEntityNameAndNamespaceConstraints		(string name)
		{
			// Any dot rejects the name at once; otherwise a new validator is loaded and created on
			// every call.
			if					(name.Contains('.'))
				return						false;

			INameConstraintsValidator				validator								= ((INameConstraintFactory)ContextObject
																														 .GetWorkingContext()
																														 .DlcManager
																														 .Load("Lang.Platform.Namespaces.NameConstraintFactory"))
																														 .CreateValidatorInstance();
			var									nameValidationResult					= validator.ValidateEntityName(name);
			// Only a result of NoFailure counts as fulfilling the constraints.
			return								(nameValidationResult.Failure == NameConstraintFailure.NoFailure);	
		}

		public						T														GetBusinessLogic<T>								(IDeclaration declaration)
			where						T : class
		{
			// The ?. chain makes a missing data provider and a missing resolver both end in a null
			// result.
			Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.IBusinessLogicResolver businessLogicResolver = SemanticTreeFactory
																															  .GetDeclarationDataProvider(declaration
																															  .DeclarationDataProviderId)?
																															  .GetService<IBusinessLogicResolver>();
			if					(businessLogicResolver == null)
				return					null;
			return					businessLogicResolver.GetBusinessLogic<T>(declaration);
		}

		/// <summary>
		/// Filtered lookup in the caller's scope; Global uses the namespace parts, Local ignores
		/// them.
		/// </summary>
		public						SymbolLookupResult										FindSymbol										(string[]				namespacePartsOfUser,
																																			 DOLExternal.Factory.PathElement[] structurePath,
																																			 OperandScope			 scope)
		{
			return					FindSymbol										(namespacePartsOfUser,
																															 structurePath,
																															 scope,
																															 true);
		}
		
		/// <summary>
		/// Local scope with no namespace parts and no kind filter, so any declaration the linker
		/// finds is accepted.
		/// </summary>
		public						SymbolLookupResult										FindUnfilteredSymbol							(DOLExternal.Factory.PathElement[]	structurePath)
		{
			return					FindSymbol										(Array.Empty<string>(),
																															 structurePath,
																															 OperandScope.Local,
																															 false);
		}

		/// <summary>
		/// Worked example: a path a, b[1], c gives structure parts [a] and leftovers [b[1], c]; if
		/// a links, the result path is the linker's structure parts turned back into path elements,
		/// followed by b[1] and c.
		/// </summary>
		private						SymbolLookupResult										FindSymbol										(string[]				namespacePartsOfUser,
																														DOLExternal.Factory.PathElement[] structurePath,
																														OperandScope			 scope,
																														bool					withDeclarationKindFilter)
		{
			var									validStructParts								= PathElementsToStructureParts					(structurePath, out var leftOverPathElements);
        
			// A path whose first element has indices or dereference flags yields no plain names
			// and fails without calling the linker.
			if					(validStructParts.Count														<= 0)
				return					new SymbolLookupResult					(null, null);
            
			var									symbolResolution								= FindSymbol									(namespacePartsOfUser,
																																			 validStructParts,
																																			 scope,
																																			 withDeclarationKindFilter);
			var									declaration										= symbolResolution.Declaration;     

			if					(declaration														== null)
				return					new SymbolLookupResult					(null, null);

			var									completeStruct									=			IdentManagerInternalHelper.StructurePartsToPathElements	(symbolResolution.StructureParts)
																														 .Concat													(leftOverPathElements)
																														 .ToArray();
                
			// An empty path becomes null, so a result never holds an empty array and IsStructured
			// is false.
			if					(completeStruct															.Length == 0)
				completeStruct												= null;

			return					new SymbolLookupResult					(declaration, completeStruct);
		}

		private						ISymbolResolution										FindSymbol										(IEnumerable<string>	namespacePartsOfUser,
																															 IEnumerable<string>	symbolToLink,
																															 OperandScope			scope,
																															 bool					withDeclarationKindFilter)
		{
			// Each lookup builds a new semantic tree and linker.
			var									(linker, matchCondition)						= CreateSymbolLinkerInstance					(withDeclarationKindFilter);

			switch			(scope)
			{
				case					OperandScope.Global:
					return					linker.LinkSymbol						(namespacePartsOfUser, symbolToLink, matchCondition);
				case					OperandScope.Local:
					return					linker.LinkSymbol						(symbolToLink, matchCondition);
				default:
					// Any scope other than Global or Local throws.
					throw new			ArgumentException						("Operand scope not supported: ",  "scope");
			}
		}

		/// <summary>
		/// Plain names are taken only up to the first element with indices or non-zero dereference
		/// flags; that element and every later one go to leftoverPathElements, even plain ones.
		/// </summary>
		private						IList<string>											PathElementsToStructureParts					(IEnumerable<PathElement>	pathElements,
																															 out IList<PathElement>	leftOverPathElements)
		{
			var									structureParts									= new				List<string>();
			leftOverPathElements											= new				List<PathElement>();

			var									continueProcesss								=				false;
			foreach				(var							pathElement in					pathElements)
			{
				if					(continueProcesss == false)
				{
					// The nested conditions treat null and empty indices alike.
					if				(pathElement.Indices == null
						||	pathElement.Indices.Length == 0)
						if			(pathElement.DerefFlagsValue
							==			0)
						{
							structureParts.Add						(pathElement.Element);
							continue;
						}
				}

				// Once set, the flag stays true for the rest of the loop.
				continueProcesss										= true;
				leftOverPathElements.Add								(pathElement);
			}
			return						structureParts;
		}

		/// <summary>
		/// Creates new ISymbolLinker and Symbol MatchCondition instances.
		/// </summary>
		/// <param name="withDeclarationKindFilter">if true, the match condition
		///        created will filter out package declarations from the match result.
		///  if false, the match condition will simply accept all declaration as match result.</param>
		private						(ISymbolLinker, ISymbolLinkerMatchCondition)				CreateSymbolLinkerInstance						(bool				withDeclarationKindFilter)
		{
			// Built against the lazily resolved software target on every call.
			var									semanticTree													= SemanticTreeFactory.CreateSemanticTree						(SwTarget, false);
			var									linker															= SymbolFactory.CreateLinkerInstance							(semanticTree);
			var									matchCondition													= withDeclarationKindFilter
					? SymbolFactory.CreateDeclarationKindMatchCondition				(s_ValidDeclarationKinds, false)
					: SymbolFactory.CreateDefaultMatchCondition						();
			return					(linker, matchCondition);
		}
	}

	/// <summary>
	/// Result of a lookup: Success depends only on a declaration, IsStructured only on a non-empty
	/// structure path.
	/// </summary>
	internal						class				SymbolLookupResult
	{
		internal					SymbolLookupResult						(IDeclaration			declaration,
																								 DOLExternal.Factory.PathElement[]	 structurePath)
		{
			Declaration											= declaration;
			StructurePath										= structurePath;
		}

		public						bool					Success							=> Declaration														!= null;
		public						bool					IsStructured					=> StructurePath													!= null
																																	&& StructurePath.Length												!= 0;
		public						IDeclaration			Declaration						{ get; }
		public						DOLExternal.Factory.PathElement[]				StructurePath					{ get; }
	}
}

/*
 * Builds the search-and-open suggestion list of blocks and user data types across all controller
 * targets from the text the user typed. Filter parses the text and combines type and identifier
 * filters, always excluding derived objects. For each target it either filters the software unit's
 * code elements or asks the browsing service for objects belonging to the target. In MatchingOnly
 * mode with text it hands over to MatchingFilter, which keeps starts-with and contains matches in
 * two separate collections per target. SetContext must run first, since every filter reads
 * ListMode and ControllerTargets from Context.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;
using PLCE_BL = Siemens.Welrator.Lang.Model.Blocks;
using PLCE_ID = Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchAndOpen
{
   internal class SearchAndOpenContributor : SolutionContributorBase
   {
      /// <summary>
      /// Stays null until SetContext runs; Filter, MatchingFilter and the identifier filters all
      /// dereference it.
      /// </summary>
      protected SearchAndOpenContext Context { get; private set; }

      protected override void SetContext(NameObjectCollection context)
      {
		 Context = new SearchAndOpenContext(context);
      }

      protected ISolution CreateSolution(IBrowsable browsable)
      {
         // The context's icon and PLC-path lookups are passed as method groups so each solution
         // can resolve them for its own object; FromBrowsableCollection uses this method to wrap
         // every item.
         var access = new SearchAndOpenAccess(browsable, Context.GetIcon, Context.GetPathFromPlc);
         return new SearchAndOpenSolution(access);
      }

      /// <summary>
      /// Always claims responsibility, so this contributor takes part whatever the input is.
      /// </summary>
      protected override bool IsResponsible => true;

      protected override bool Filter(string text)
      {
		 // Text is only narrowed to starts-with and contains groups in MatchingOnly mode; empty
		 // text or other modes fall through to one combined filter, where empty text makes the
		 // name filters match everything.
		 if ((Context.ListMode == AutoCompletionListMode.MatchingOnly) && text.IsNotNullOrEmpty())
		 {
			var matchingResult = MatchingFilter(text);
			return matchingResult;
		 }		
		 var input = SearchAndOpenInput.Parse(text);
         // Matches objects that have an IsDerivedFrom link; it is negated below so derived objects
         // never appear as suggestions.
         var derivedFilter = RelationFilters.HasLinks(Relations.CoreObject.IsDerivedFrom);
		 var blockFilter = GetBlockFilter(input);
   	     var userTypeFilter = GetUserTypeFilter(input);
		 // An object qualifies as a block or as a user type; the derived exclusion is then applied
		 // to both alternatives.
		 var combinedFilter = (blockFilter || userTypeFilter);
		 var filter = (combinedFilter && (!derivedFilter));
		 var sorter = BrowsingFilters.Sorter(SortOrders.Name.Ascending);
		 var solutionCollections = new PEList<ISolutionCollection>();
         foreach (ICoreObject controllerTarget in Context.ControllerTargets)
         {
            var browsable = (IBrowsable)controllerTarget;
            var collection = (IBrowsableCollection)null;
		    // When the target provides a software unit service, its code elements are filtered
		    // directly instead of browsing the target's software objects.
		    var swUnit = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnit>(controllerTarget.GetBaseUnitData());
			if (swUnit != null)
			{
		      var codeElements = swUnit.GetCodeElements();
			  var coreObjectList = new List<ICoreObject>();
              codeElements.ForEach((ISplSwUnitCodeElement codeElement) =>
			  {
			     coreObjectList.Add(codeElement.CoreObject);
			  });
              // Sorter and filter are applied before the objects are added, so the added core
              // objects are sorted by name and reduced to the matches.
              collection = new BrowsableCollection();
			  collection.ApplySorter(sorter);
			  collection.ApplyFilter(filter.ToBrowsingFilter());
			  ((BrowsableCollection)collection).Add(coreObjectList, false);
		    }
            else
			{
			  // Without a unit service, the browsing service collects the target's own software
			  // objects with the same filter and sort order.
			  collection = BrowsingFilters.SWObjectsBelongingToMe(browsable, filter.ToBrowsingFilter(), sorter);
			}
			if (collection != null)
            {
               // An empty collection is disposed here because it is not handed to a solution
               // collection; nonempty ones are wrapped and kept.
               if (collection.Count == 0)
               {
                  collection.Dispose();
               }
               else
               {
                  solutionCollections.Add(SolutionCollection.FromBrowsableCollection(collection, CreateSolution));
               }
            }		    
		 }
		 // Returns false when no target produced any match, which leaves Solutions untouched.
		 var result = ConcatCollections(solutionCollections);
		 return result;
      }

      private bool MatchingFilter(string text)
      {
		 var input = SearchAndOpenInput.Parse(text);
		 var derivedFilter = RelationFilters.HasLinks(Relations.CoreObject.IsDerivedFrom);
         // The contains variants subtract the name and namespace starts-with matches, so an object
         // in the starts-with collection is not listed again as a contains match.
         var containsBlockFilter = GetBlockFilter(input, EnumFilterType.Contains);               
		 var containsUserTypeFilter = GetUserTypeFilter(input, EnumFilterType.Contains);
         var containsCombinedFilter = (containsBlockFilter || containsUserTypeFilter);
   	     var containsFilter = (containsCombinedFilter && (!derivedFilter));
		 var startsWithBlockFilter = GetBlockFilter(input, EnumFilterType.StartsWith);
		 var startsWithUserTypeFilter = GetUserTypeFilter(input, EnumFilterType.StartsWith);
		 var startsWithCombinedFilter = (startsWithBlockFilter || startsWithUserTypeFilter);
		 var startsWithFilter = (startsWithCombinedFilter && (!derivedFilter));
		 var sorter = BrowsingFilters.Sorter(SortOrders.Name.Ascending);
         var solutionCollections = new PEList<ISolutionCollection>();         	     		         
         foreach (ICoreObject controllerTarget in Context.ControllerTargets)
         {
            var browsable = (IBrowsable)controllerTarget;
		    var swUnit = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnit>(controllerTarget.GetBaseUnitData());
			var containsCollection = (IBrowsableCollection)null;
			var startsWithCollection = (IBrowsableCollection)null;
			BrowsableCollectionSimpleContainer container;			
			if (swUnit != null)
			{
		      var codeElements = swUnit.GetCodeElements();
			  var coreObjectList = new List<ICoreObject>();
              codeElements.ForEach((ISplSwUnitCodeElement codeElement) =>
			  {
			     coreObjectList.Add(codeElement.CoreObject);
			  });
			  // Each target gets one container holding both collections, so its matches form a
			  // single solution collection.
			  container = new BrowsableCollectionSimpleContainer();
			  
			  containsCollection = new BrowsableCollection();
			  containsCollection.ApplySorter(sorter);
			  containsCollection.ApplyFilter(containsFilter.ToBrowsingFilter());
			  ((BrowsableCollection)containsCollection).Add(coreObjectList, false);
			  
              startsWithCollection = new BrowsableCollection();
			  startsWithCollection.ApplySorter(sorter);
			  startsWithCollection.ApplyFilter(startsWithFilter.ToBrowsingFilter());
			  ((BrowsableCollection)startsWithCollection).Add(coreObjectList, false);
		    }
            else
			{
			  container = new BrowsableCollectionSimpleContainer();
			  
			  // The starts-with collection is created and, below, added to the container before
			  // the contains collection, keeping prefix matches ahead of the rest.
			  startsWithCollection = BrowsingFilters.SWObjectsBelongingToMe(browsable, startsWithFilter.ToBrowsingFilter(), sorter);
			  containsCollection = BrowsingFilters.SWObjectsBelongingToMe(browsable, containsFilter.ToBrowsingFilter(), sorter);
			}
			((BrowsableCollectionContainerBase)container).AddCollection(startsWithCollection, false);
			((BrowsableCollectionContainerBase)container).AddCollection(containsCollection, false);		    			
			
			if (container != null)
            {
               // When neither collection holds anything, the container and both collections are
               // disposed, since none of them is passed on.
               if (((BrowsableCollectionContainerBase)container).Count == 0)
               {
                  ((BrowsableCollectionContainerBase)container).Dispose();
                  containsCollection.Dispose();
                  startsWithCollection.Dispose(); 
               }
               else
               {
                  // The whole container becomes a single solution collection for this target.
                  solutionCollections.Add(SolutionCollection.FromBrowsableCollection(container, CreateSolution));                                    
               }
            }		    
		 }
		 var result = ConcatCollections(solutionCollections);
		 return result;
      }
      
      /// <summary>
      /// Solutions is assigned only when at least one collection exists; the return value tells the
      /// caller whether anything was found.
      /// </summary>
      private bool ConcatCollections(IList<ISolutionCollection> collections)      
      {    
	     if (collections.Count > 0)
		 {		  
			Solutions = SolutionCollection.Concat(collections);      
		 	return true;
		 }
		 return false;
	  }
	  
	  /// <summary>
	  /// Name search is switched off for an address-prefixed input. Empty text matches every
	  /// object. Otherwise the name must contain the text ignoring case, so "mot" matches
	  /// "Motor_FB".
	  /// </summary>
	  internal static AutoCompletionFilter CreateContainsNameFilter(SearchAndOpenInput input)
      {
		 if (input.Prefix == SearchAndOpenPrefix.Address)
         {
			 return (AutoCompletionFilter)false;
         }
		
         var inputText = input.Text;
         if (string.IsNullOrEmpty(inputText))
         {
			 return (AutoCompletionFilter)true;
         }
		 
		 return AttributeSetFilters.CoreAttributes.Name.Contains(input.Text, CaseSensitivity.Insensitive);
      }
	  	  
	  /// <summary>
	  /// Same rules as the name filter, but applied to the block namespace attribute.
	  /// </summary>
	  internal static AutoCompletionFilter CreateContainsBlockNamespaceFilter(SearchAndOpenInput input)
      {
		 if (input.Prefix == SearchAndOpenPrefix.Address)
         {
			 return (AutoCompletionFilter)false;
         }
		
         var inputText = input.Text;
         if (string.IsNullOrEmpty(inputText))
         {
			 return (AutoCompletionFilter)true;
         }
		 
		 return AttributeSetFilters.BlockAttributes.SplNamespace.Contains(input.Text, CaseSensitivity.Insensitive);
      }
	  
	  /// <summary>
	  /// Same rules as the name filter, but applied to the user data type namespace attribute.
	  /// </summary>
	  internal static AutoCompletionFilter CreateContainsUserDataTypeNamespaceFilter(SearchAndOpenInput input)
      {
		 if (input.Prefix == SearchAndOpenPrefix.Address)
         {
			 return (AutoCompletionFilter)false;
         }
		
         var inputText = input.Text;
         if (string.IsNullOrEmpty(inputText))
         {
			 return (AutoCompletionFilter)true;
         }		 
		
		 return AttributeSetFilters.UserDataTypeAttributes.SplNamespace.Contains(input.Text, CaseSensitivity.Insensitive);
      }
	  
	  /// <summary>
	  /// Prefix counterpart of the contains name filter with the same address and empty-text rules:
	  /// "mot" matches "Motor_FB" but not "PumpMotor".
	  /// </summary>
	  internal static AutoCompletionFilter CreateStartWithNameFilter(SearchAndOpenInput input)
      {
		 if (input.Prefix == SearchAndOpenPrefix.Address)
         {
			 return (AutoCompletionFilter)false;
         }
		
         var inputText = input.Text;
         if (string.IsNullOrEmpty(inputText))
         {
			 return (AutoCompletionFilter)true;
         }
		 
		 return AttributeSetFilters.CoreAttributes.Name.StartsWith(input.Text, CaseSensitivity.Insensitive);
      }
	  	  
	  /// <summary>
	  /// Prefix match on the block namespace, following the same address and empty-text rules.
	  /// </summary>
	  internal static AutoCompletionFilter CreateStartWithBlockNamespaceFilter(SearchAndOpenInput input)
      {
		 if (input.Prefix == SearchAndOpenPrefix.Address)
         {
			 return (AutoCompletionFilter)false;
         }
		
         var inputText = input.Text;
         if (string.IsNullOrEmpty(inputText))
         {
			 return (AutoCompletionFilter)true;
         }
		 
		 return AttributeSetFilters.BlockAttributes.SplNamespace.StartsWith(input.Text, CaseSensitivity.Insensitive);
      }
	  
	  /// <summary>
	  /// Prefix match on the user data type namespace, following the same address and empty-text
	  /// rules.
	  /// </summary>
	  internal static AutoCompletionFilter CreateStartWithUserDataTypeNamespaceFilter(SearchAndOpenInput input)
      {
		 if (input.Prefix == SearchAndOpenPrefix.Address)
         {
			 return (AutoCompletionFilter)false;
         }
		
         var inputText = input.Text;
         if (string.IsNullOrEmpty(inputText))
         {
			 return (AutoCompletionFilter)true;
         }		 
		
		 return AttributeSetFilters.UserDataTypeAttributes.SplNamespace.StartsWith(input.Text, CaseSensitivity.Insensitive);
      }
      
      /// <summary>
      /// Matches blocks by type and number; a name-prefixed input or one with no parsed block
      /// matches nothing.
      /// </summary>
      internal static AutoCompletionFilter CreateAddressFilter(SearchAndOpenInput input)
      {    
		 if (input.Prefix == SearchAndOpenPrefix.Name)
         {
	        return (AutoCompletionFilter)false;
         }
		 			
	     if (input.Block.Result == SearchAndOpenBlockResult.None)
         {
            return (AutoCompletionFilter)false;
         }
		 var blockTypeFilter = default(AutoCompletionFilter);
         // With no explicit type, the parsed section chooses the types, and the Function section
         // accepts both FC and FB. Any other section rejects everything.
         if (input.Block.Type == PLCE_ID.BlockType.Unspecific)
         {
            switch (input.Block.Section)
            {
               case BlockSection.Organization:
                  blockTypeFilter = AttributeSetFilters.GeneralBlockData.DosType.Is(PLCE_ID.BlockType.OB);
                  break;
               case BlockSection.Function:
				  var functionFilter = AttributeSetFilters.GeneralBlockData.DosType.Is(PLCE_ID.BlockType.FC);
				  blockTypeFilter = (functionFilter || AttributeSetFilters.GeneralBlockData.DosType.Is(PLCE_ID.BlockType.FB));
                  break;
               case BlockSection.Data:
                  blockTypeFilter = AttributeSetFilters.GeneralBlockData.DosType.Is(PLCE_ID.BlockType.DB);
                  break;
               case BlockSection.Class:
                  blockTypeFilter = AttributeSetFilters.GeneralBlockData.DosType.Is(PLCE_ID.BlockType.Class);
                  break;
               default:
                  return (AutoCompletionFilter)false;
            }
         }
         else
         {
            blockTypeFilter = AttributeSetFilters.GeneralBlockData.DosType.Is(input.Block.Type);
         }
		 
         // A missing number leaves only the type check. Otherwise numberEmptyFilter is false, so
         // the result is the parse check AND the number prefix. Number "12" with type FB matches
         // FB blocks whose number starts with 12, while a non-numeric number matches nothing.
         var numberEmptyFilter = (AutoCompletionFilter)string.IsNullOrEmpty(input.Block.Number);         
	     var numberFilter = default(AutoCompletionFilter);
		 if (numberEmptyFilter)
		 {
		    numberFilter = numberEmptyFilter;
		 }
		 else
		 {
			int number;
            var parsedFilter = (AutoCompletionFilter)int.TryParse(input.Block.Number, out number);
		    numberFilter = (numberEmptyFilter | (parsedFilter && AttributeSetFilters.GeneralBlockData.Number.StartsWith(number, CaseSensitivity.Sensitive)));         
		 }		 
		 return (blockTypeFilter && numberFilter);
      }
                       
      /// <summary>
      /// Accepts code blocks, data blocks and classes that pass the identifier filter. It rejects
      /// methods, blocks with the CFCBLOCK+ header family, and blocks whose language is the value
      /// 23.
      /// </summary>
      private AutoCompletionFilter GetBlockFilter(SearchAndOpenInput input, EnumFilterType filtertype = EnumFilterType.None)
      {
         var codeBlockFilter = ObjectFilters.TargetType(PLCE_BL.CodeBlockData.FullName);
         var dataBlockFilter = ObjectFilters.TargetType(PLCE_BL.DataBlockData.FullName);
         var classFilter = ObjectFilters.TargetType(Lang.Model.OOP.ClassData.FullName);
         var methodFilter = ObjectFilters.TargetType(Lang.Model.OOP.MethodData.FullName);
		 var cfcFilter = AttributeSetFilters.PlcHeaderData.HeaderFamily.Is("CFCBLOCK+", CaseSensitivity.Sensitive);
		 var languageFilter = AttributeSetFilters.GeneralBlockData.BlockLanguage.Is((PLCE_BL.ProgrammingLanguage)23);
         var identifierFilter = GetIdentifierFilter(input, filtertype);
		 var typeFilter = (codeBlockFilter || dataBlockFilter);
		 typeFilter = (typeFilter || classFilter);
		 var identifiedTypeFilter = (typeFilter && identifierFilter);
		 var withoutMethodFilter = (identifiedTypeFilter && (!methodFilter));
		 var withoutCfcFilter = (withoutMethodFilter && (!cfcFilter));
		 return (withoutCfcFilter && (!languageFilter));
      }
      
      /// <summary>
      /// Outside MatchingOnly mode every object passes. In MatchingOnly mode, None means name or
      /// namespace prefix or address. Contains means contains or address, minus prefix matches,
      /// which places address hits in the contains collection. StartsWith means only name or
      /// namespace prefix.
      /// </summary>
      private AutoCompletionFilter GetIdentifierFilter(SearchAndOpenInput input,EnumFilterType filtertype)
      {
		 // Default for any list mode other than MatchingOnly and for unrecognised filter types.
		 var identifierFilter = (AutoCompletionFilter)true;
		 if (Context.ListMode == AutoCompletionListMode.MatchingOnly && filtertype == EnumFilterType.None)
		 {
			var nameFilter = CreateStartWithNameFilter(input);
			var nameOrNamespaceFilter = (nameFilter || CreateStartWithBlockNamespaceFilter(input));
			identifierFilter = (nameOrNamespaceFilter || CreateAddressFilter(input));		
		 }
		 else if (Context.ListMode == AutoCompletionListMode.MatchingOnly && filtertype == EnumFilterType.Contains)
		 {
		    var nameFilter = CreateContainsNameFilter(input);
			var nameOrNamespaceFilter = (nameFilter || CreateContainsBlockNamespaceFilter(input));
			var containsFilter = (nameOrNamespaceFilter || CreateAddressFilter(input));
			var notStartingWithNameFilter = (containsFilter && (!CreateStartWithNameFilter(input)));
			identifierFilter = (notStartingWithNameFilter && (!CreateStartWithBlockNamespaceFilter(input)));
		 }
		 else if (Context.ListMode == AutoCompletionListMode.MatchingOnly && filtertype == EnumFilterType.StartsWith)
		 {
		    var nameFilter = CreateStartWithNameFilter(input);
		    identifierFilter = (nameFilter || CreateStartWithBlockNamespaceFilter(input));
		 }
	     
		 return identifierFilter;
	  }
	  
	  /// <summary>
	  /// User data types are matched on name and user-type namespace only, never by address. The
	  /// identifier part is restricted only for Contains or StartsWith in MatchingOnly mode.
	  /// Otherwise every user type passes.
	  /// </summary>
	  private AutoCompletionFilter GetUserTypeFilter(SearchAndOpenInput input, EnumFilterType filterType = EnumFilterType.None)
      {
		 var userTypeFilter = ObjectFilters.TargetType(PLCE_BL.UserTypeData.FullName);
		 var identifierFilter = (AutoCompletionFilter)true;
		 if (Context.ListMode == AutoCompletionListMode.MatchingOnly)
		 {
            if (filterType == EnumFilterType.Contains)
		    {   	    	 
			   var nameFilter = CreateContainsNameFilter(input);
			   var nameOrNamespaceFilter = (nameFilter || CreateContainsUserDataTypeNamespaceFilter(input));
			   var notStartingWithNameFilter = (nameOrNamespaceFilter && (!CreateStartWithNameFilter(input)));
			   identifierFilter = (notStartingWithNameFilter && (!CreateStartWithUserDataTypeNamespaceFilter(input)));
		    }
		    if (filterType == EnumFilterType.StartsWith)
		    {
		       var nameFilter = CreateStartWithNameFilter(input);
		       identifierFilter = (nameFilter || CreateStartWithUserDataTypeNamespaceFilter(input));
		    }			
		 }
		 return (userTypeFilter && identifierFilter);
      }
   }
}

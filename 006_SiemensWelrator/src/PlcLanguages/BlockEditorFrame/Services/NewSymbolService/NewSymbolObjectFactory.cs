/*
 * Builds the object behind a new-symbol dialog for an identifier, filling in the sections, data
 * types, tag tables and addresses it may take. CreateNewSymbolObject creates the object through a
 * replaceable delegate and sets its tag tables and de-duplicated possible types first. It then
 * picks one of four paths: an existing global simple access, an existing local storage access, an
 * existing local constant, or a new symbol. Sections are filtered against the possible types, so
 * the types must already be set whenever a section list is built. Default global addresses given
 * to new symbols are added to the address reservation, which Dispose commits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
   public sealed class NewSymbolObjectFactory : IDisposable
   {
      private readonly INewSymbolService m_NewSymbolService;
      private readonly IEnumerable<ICoreObject> m_PossibleTagTables;
      private readonly IAddressReservation m_AddressReservation;

      /// <summary>
      /// When true, the global sections shrink to input and output, and types other than timer or
      /// counter default to an input address instead of a memory address.
      /// </summary>
      private readonly bool m_IsBlockUnderUnit;

      /// <summary>
      /// Overwritten by every CreateNewSymbolObject call and read by GetLocalSections; null means
      /// every local section of the block type is offered.
      /// </summary>
      private IEnumerable<Section> m_ChangableSections;

      private IDefaultAddressProvider m_AddressProvider;
      private Func<INewSymbolService, IIdent, INewSymbolObject> m_CreateNewSymbolObjectFunc;
      private Func<ICoreObject, IBLTag> m_GetBLTag;

      /// <summary>
      /// Flags, so Global | Local asks for both lists; ReadPossibleSections tests each bit on its
      /// own.
      /// </summary>
      [Flags]
      private enum AllowedSections
                                            {
                                               Global = 1,
                                               Local = 1 << 1
                                            }

      internal IDefaultAddressProvider AddressProvider
      {
         // Built on first read from the mnemonic current at that moment and then kept, so a later
         // mnemonic change has no effect unless the setter replaces the provider.
         get { return m_AddressProvider ?? (m_AddressProvider = new DefaultAddressProvider(m_NewSymbolService.AddressService.CurrentMnemonic)); }
         set { m_AddressProvider = value; }
      }

      internal Func<INewSymbolService, IIdent, INewSymbolObject> CreateNewSymbolObjectFunc
      {
         // Without an assigned delegate a fresh lambda is returned on every get; it constructs a
         // plain NewSymbolObject.
         get { return m_CreateNewSymbolObjectFunc ?? ((newSymbolService, ident) => new NewSymbolObject(newSymbolService, ident)); }
         set { m_CreateNewSymbolObjectFunc = value; }
      }

      internal Func<ICoreObject, IBLTag> GetBLTag
      {
         // Falls back to the static helper when no delegate was assigned.
         get { return m_GetBLTag ?? IdentManagerStaticHelper.GetBLTag; }
         set { m_GetBLTag = value; }
      }

      /// <summary>
      /// Both dependencies are mandatory; the tag-table sequence is fetched once here and handed to
      /// every object this factory creates.
      /// </summary>
      public NewSymbolObjectFactory(INewSymbolService newSymbolService, IAddressReservation addressReservation, bool isBlockUnderUnit)
      {
         if (newSymbolService == null)
            throw new ArgumentNullException(nameof(newSymbolService));

         if (addressReservation == null)
            throw new ArgumentNullException(nameof(addressReservation));

         m_NewSymbolService = newSymbolService;
         m_AddressReservation = addressReservation;
         m_IsBlockUnderUnit = isBlockUnderUnit;

         m_PossibleTagTables = newSymbolService.TagService.GetTagTables();
      }

      public INewSymbolObject CreateNewSymbolObject(
         IIdent ident,
         IEnumerable<Priorized<ISplSwType>> priorizedPossibleTypes,
         IEnumerable<Section> changableSections = null,
         bool initMissingAddress = false)
      {
         // Kept in a field because GetLocalSections reads it later while sections are built; it
         // stays in place until the next call.
         m_ChangableSections = changableSections;
         // The three casts give null for other ident kinds, and IsExistingIdent treats null as not
         // existing, so each branch below only runs for its own kind.
         var existingAccess = ident as ISimpleAccess;
         var existingComplexAccess = ident as ISimaticStorage;
         var existingLocalConst = ident as ILocalConstant;
         INewSymbolObject newSymbolObject = CreateNewSymbolObjectFunc(m_NewSymbolService, ident);
         // Types must be read before any ReadPossibleSections call, because sections without
         // matching types are removed there.
         ReadPossibleTagTables(newSymbolObject);
         ReadPossibleTypes(newSymbolObject, priorizedPossibleTypes);

         // A simple access takes the global path only for the ranges listed in
         // IsRelevantGlobalIdent; other simple accesses fall through to the later checks and may
         // end up as new symbols.
         if (IsExistingIdent(existingAccess) && IsRelevantGlobalIdent(existingAccess))
         {
            ReadDataForExistingGlobalSymbol(newSymbolObject, existingAccess);

            // Only when the caller asks for it and the ident has no address or an address outside
            // IO, the object initializes its address after the global data has been read.
            if (existingAccess != null && initMissingAddress && existingAccess.IdentState.HasAny(IdentStates.WithoutAddress | IdentStates.AddressOutsideIO))
               newSymbolObject.InitializeAddress();
         }
         else if (IsExistingIdent(existingComplexAccess))
         {
            ReadDataForExistingLocalSymbol(newSymbolObject, existingComplexAccess);
         }

         else if (IsExistingIdent(existingLocalConst))
         {
            ReadDataForExistingLocalConstantSymbol(newSymbolObject, existingLocalConst);
         }
         else
         {
            ReadDataForNewSymbol(newSymbolObject, ident);
         }

         // Returns null when no section survived the type filter, so callers get no object to
         // show.
         return !newSymbolObject.PossibleSections.Any() ? null : newSymbolObject;
      }

      private static bool IsExistingIdent(IIdent ident)
      {
         // Inconsistent and Blank idents count as not existing, so they are handled as new
         // symbols.
         return ident != null && ident.IdentState != IdentStates.Inconsistent && ident.IdentState != IdentStates.Blank;
      }

      private static bool IsRelevantGlobalIdent(ISimpleAccess simpleAccess)
      {
         return simpleAccess.Range == OperandRange.PI ||
                simpleAccess.Range == OperandRange.PQ ||
                simpleAccess.Range == OperandRange.CDef ||
                simpleAccess.Range == OperandRange.TDef ||
                simpleAccess.Range == OperandRange.DDef ||
                simpleAccess.Range == OperandRange.Msecs_Scan ||
                simpleAccess.Range == OperandRange.Seconds;
      }

      private void ReadDataForExistingLocalSymbol(INewSymbolObject newSymbolObject, ISimaticStorage complexAccess)
      {
         // Only storage accesses with base access objects are local; without them the call throws.
         if (complexAccess.BaseAccessObjects == null)
            throw new InvalidOperationException("AccessObjects is null, we are at a global access. The dialog should not be enabled!");

         ReadPossibleSections(newSymbolObject, AllowedSections.Local);
         // The name comes from the last base access object; an empty array makes this index throw.
         newSymbolObject.Name = complexAccess.BaseAccessObjects[complexAccess.BaseAccessObjects.Length - 1].Name;
         // Uses the SplType of the resolved member, or the access's own type when GetMember
         // returns null.
         newSymbolObject.DataType = ((IMemberBase) complexAccess.GetMember())?.SplType ?? complexAccess.Type;
         newSymbolObject.Comment = complexAccess.DefinitionComment;
         // Mapped against the sections just computed, so ReadPossibleSections must run before this
         // line.
         newSymbolObject.Section = complexAccess.Section.ToNewSymbolSection(newSymbolObject.PossibleSections);
      }

      private void ReadDataForExistingLocalConstantSymbol(INewSymbolObject newSymbolObject, ILocalConstant localConstant)
      {
         ReadPossibleSections(newSymbolObject, AllowedSections.Local);
         // The local constant is read through IConstant for name, type and comment.
         IConstant constant = localConstant;

         newSymbolObject.Name = constant.Name;
         newSymbolObject.DataType = constant.Type;
         newSymbolObject.Comment = constant.GetComment();
         // Always LocalConst, whatever the filtered section list contains.
         newSymbolObject.Section = Section.LocalConst;
      }

      private void ReadDataForExistingGlobalSymbol(INewSymbolObject newSymbolObject, ISimpleAccess simpleAccess)
      {
         // The tag must resolve; a missing tag throws instead of giving a partial object.
         IBLTag blTag = GetBLTag(simpleAccess.TagRef);
         if (blTag == null)
            throw new InvalidOperationException("blTag is null!");
         bool isIOAddress = simpleAccess.IdentState.Has(IdentStates.AddressOutsideIO);

         // Example: an empty logical address gives the default memory address; an ident flagged
         // AddressOutsideIO gets the default input address even if the tag has an address;
         // otherwise the tag's own logical address is kept.
         if (string.IsNullOrEmpty(blTag.LogicalAddress) || isIOAddress)
            newSymbolObject.Address = isIOAddress ? AddressProvider.DefaultInputAddress : AddressProvider.DefaultMemoryAddress;
         else
            newSymbolObject.Address = blTag.LogicalAddress;

         ReadPossibleSections(newSymbolObject, AllowedSections.Global);

         newSymbolObject.Name = simpleAccess.Name;
         newSymbolObject.DataType = simpleAccess.Type;

         // Keeps the tag's table when it is one of the possible tables, else the first possible
         // table, or null when there are none.
         newSymbolObject.TagTable = newSymbolObject.PossibleTagTables.Contains(blTag.TagTable) ? blTag.TagTable : newSymbolObject.PossibleTagTables.FirstOrDefault();

         // The section is derived from the address text, independent of PossibleSections; an
         // address whose first letter is not recognised throws.
         newSymbolObject.Section = GetSectionForAddress(newSymbolObject.Address);
         newSymbolObject.Comment = simpleAccess.DefinitionComment;
      }

      private void ReadDataForNewSymbol(INewSymbolObject newSymbolObject, IIdent ident)
      {
         ReadNameForNewSymbol(newSymbolObject, ident);
         // Both global and local sections are offered, and true drops LocalConst because a new
         // symbol cannot be a local constant.
         ReadPossibleSections(newSymbolObject, AllowedSections.Global | AllowedSections.Local, true);

         // Sets Section and DataType, which the address choice below depends on.
         ReadSectionAndDataType(newSymbolObject, ident);

         // Local sections carry neither an address nor a tag table.
         if (newSymbolObject.Section.IsLocal())
         {
            newSymbolObject.Address = string.Empty;
            newSymbolObject.TagTable = null;
         }
         else
         {
            // The ident's own address wins when the service finds it fits the chosen section and
            // type; otherwise a default address is assigned and reserved.
            if (!TryAssignTheIdentAddress(newSymbolObject, ident))
               AssignDefaultGlobalAddress(newSymbolObject);

            // First() throws when no tag tables exist.
            newSymbolObject.TagTable = newSymbolObject.PossibleTagTables.First();
         }
      }

      private bool TryAssignTheIdentAddress(INewSymbolObject newSymbolObject, IIdent ident)
      {
         // A null result means the ident has no address that fits the section and data type.
         string identAddress = m_NewSymbolService.IdentAddressAccess.TryGetAddressIfFitting(ident, newSymbolObject.Section, newSymbolObject.DataType);

         if (identAddress == null)
            return false;

         newSymbolObject.Address = identAddress;

         return true;
      }

      private void AssignDefaultGlobalAddress(INewSymbolObject newSymbolObject)
      {
         // Depends on the DataType chosen by ReadSectionAndDataType.
         var(defaultGlobalAddress, addressType) = GetDefaultGlobalAddressAndType(newSymbolObject.DataType.TypeClass);
         newSymbolObject.Address = defaultGlobalAddress;

         // The built-in type is looked up by the type class name and added to the reservation for
         // that address type; reservations pile up until Dispose commits them.
         IBLBuildInDataType globalBasicElementaryType = m_NewSymbolService.DataTypeService.GetDataType(newSymbolObject.DataType.TypeClass.AsString());
         m_AddressReservation.Add(addressType, globalBasicElementaryType);
      }

      private (string address, AddressType addressType) GetDefaultGlobalAddressAndType(TypeClass typeClass)
      {
         // Example: a Timer type gets the default timer address; an Int-like type gets the default
         // input address under a unit and the default memory address otherwise.
         switch (typeClass)
         {
            case TypeClass.Counter:
               return (AddressProvider.DefaultCounterAddress, AddressType.CounterAddress);
            case TypeClass.Timer:
               return (AddressProvider.DefaultTimerAddress, AddressType.TimerAddress);
            default:
               // code for output is missing as no default output address for unit variables is planned...
               return m_IsBlockUnderUnit
                  ? (AddressProvider.DefaultInputAddress, AddressType.InputAddress)
                  : (AddressProvider.DefaultMemoryAddress, AddressType.MemoryAddress);
         }
      }

      private static void ReadNameForNewSymbol(INewSymbolObject newSymbolObject, IIdent ident)
      {
         var complexAccess = ident as ISimaticStorage;
         // Storage accesses with base objects take the last element's name; every other ident uses
         // its own Name.
         string name = complexAccess?.BaseAccessObjects != null ? complexAccess.BaseAccessObjects.Last().Name : ident.Name;
         newSymbolObject.Name = name;
      }

      private void ReadPossibleTagTables(INewSymbolObject newSymbolObject)
      {
         // The same sequence instance is given to every created object.
         newSymbolObject.PossibleTagTables = m_PossibleTagTables;
      }

      private void ReadPossibleSections(INewSymbolObject newSymbolObject, AllowedSections allowedSections, bool newSymbol = false)
      {
         var possibleSections = new List<Section>();

         // Local sections depend on the code block's block type; the code block is cast to
         // IIECPLObject to read it.
         if (allowedSections.HasAnyFlag(AllowedSections.Local))
            possibleSections.AddRange(GetLocalSections(((IIECPLObject) m_NewSymbolService.CodeBlock).Blocktype));

         if (allowedSections.HasAnyFlag(AllowedSections.Global))
         {
            IEnumerable<Section> globalSections = GetGlobalSections();

            // Under a unit the global list is replaced rather than merged, leaving only input and
            // output.
            if (m_IsBlockUnderUnit)
               globalSections = GetUnitGlobalSections();

            possibleSections.AddRange(globalSections);
         }

         // List.Remove drops only the first match; GetLocalSections adds LocalConst at most once.
         if (newSymbol)
            possibleSections.Remove(Section.LocalConst);

         // A section stays only if the possible types hold something for it, so with no types at
         // all the list ends up empty.
         possibleSections.RemoveAll(section => !newSymbolObject.PossibleTypes.ForSection(section).ContainsAnything());

         newSymbolObject.PossibleSections = possibleSections;
      }

      private void ReadPossibleTypes(INewSymbolObject newSymbolObject, IEnumerable<Priorized<ISplSwType>> proposedPriorizedPossibleTypes)
      {
         // Duplicates are judged by type class only; Distinct keeps the first occurrence of each
         // in input order.
         Priorized<ISplSwType>[] priorizedPossibleTypes = proposedPriorizedPossibleTypes
            .Distinct(new OperandSoftwareTypeEqualityComparer(OperandSoftwareTypeEqualityAspects.TypeClass).WithPriority())
            .ToArray();

         newSymbolObject.PossibleTypes = new PossibleTypes(m_NewSymbolService, priorizedPossibleTypes);
      }

      private static void ReadSectionAndDataType(INewSymbolObject newSymbolObject, IIdent ident)
      {
         // Priorities: LocalTemp 30, GlobalMemory 25, other globals 20, statics 15, parameters and
         // constants 0; OrderByDescending is stable, so ties keep the list order.
         IOrderedEnumerable<Section> sectionsByPriority = newSymbolObject.PossibleSections.OrderByDescending(GetPriorityOfSection);

         bool dataTypeFound = false;

         foreach (Section section in sectionsByPriority)
         {
            ISplSwType[] possibleTypesForSection = newSymbolObject.PossibleTypes.ForSection(section).OrderedByPriority().ToArray();

            if (possibleTypesForSection.Any())
            {
               // Restrict to the (inverse) section if only local or global section should be valid!
               if (section.IsLocal() && ident.Scope == OperandScope.Global
                   || section.IsGlobal() && ident.Scope == OperandScope.Local)
               {
                  // Sections whose locality contradicts the ident's scope are skipped, e.g. a
                  // Global-scoped ident passes over LocalTemp despite its top priority.
                  continue;
               }

               // The first type in priority order becomes the proposed data type.
               ISplSwType typeForSection = possibleTypesForSection.First();

               dataTypeFound = true;
               newSymbolObject.Section = section;
               newSymbolObject.DataType = typeForSection;
               break;
            }
         }

         if (dataTypeFound)
            return;

         // Fallback when no section matched: the top-priority section, ignoring scope; an empty
         // list gives default(Section), and DataType is left unset when that section has no types.
         Section defaultSection = sectionsByPriority.FirstOrDefault();
         newSymbolObject.Section = defaultSection;

         PossibleTypesForSection possibleTypes = newSymbolObject.PossibleTypes.ForSection(defaultSection);
         if (possibleTypes.ContainsAnything())
         {
            newSymbolObject.DataType = possibleTypes
               .OrderedByPriority()
               .FirstOrDefault();
         }
      }

      private static IEnumerable<Section> GetGlobalSections()
      {
         // The array order only breaks ties among equal priorities in ReadSectionAndDataType.
         return new[]
                {
                   Section.GlobalMemory,
                   Section.GlobalInput,
                   Section.GlobalOutput,
                   Section.GlobalTimer,
                   Section.GlobalCounter
                };
      }

      private static IEnumerable<Section> GetUnitGlobalSections()
      {
         return new[]
                {
                   Section.GlobalInput,
                   Section.GlobalOutput
                };
      }

      /// <summary>
      /// An iterator, so this body runs only when the caller enumerates it, and m_ChangableSections
      /// is read at that moment; unknown block types yield Section.None without the
      /// changable-section filter.
      /// </summary>
      private IEnumerable<Section> GetLocalSections(BlockClass blockType)                                                                                     {
         var sections = new List<Section>();
         switch (blockType)
         {
            case BlockClass.OB:
                  sections.Add(Section.LocalTemp);
                  sections.Add(Section.LocalConst);
               break;
            case BlockClass.FC:
                 sections.Add(Section.LocalTemp);
                 sections.Add(Section.LocalInOut);
                 sections.Add(Section.LocalOutput);
                 sections.Add(Section.LocalInput);
                 sections.Add(Section.LocalConst);
                  break;
            case BlockClass.FB:
                  sections.Add(Section.LocalInput);
                  sections.Add(Section.LocalOutput);
                  sections.Add(Section.LocalInOut);
                  sections.Add(Section.LocalStatic);
                  sections.Add(Section.LocalTemp);
                  sections.Add(Section.LocalConst);
               break;
            case BlockClass.UDT:
                  sections.Add(Section.LocalStatic);
                  sections.Add(Section.LocalConst);
                  break;
            case BlockClass.VB:
                  sections.Add(Section.LocalInput);
                  sections.Add(Section.LocalOutput);
                  sections.Add(Section.LocalInOut);
                  sections.Add(Section.LocalTemp);
                  // VB blocks get ClassStatic and no LocalConst.
                  sections.Add(Section.ClassStatic);
               break;
            default:
               yield return Section.None;
               break;
         }

         foreach (var section in sections)
         {
            // A null restriction lets every section of the block type through.
            if (m_ChangableSections == null || m_ChangableSections.Contains(section))
            {
               yield return section;
            }
         }
      }

      /// <summary>
      /// A higher value wins; a section not listed, such as Section.None, throws.
      /// </summary>
      private static int GetPriorityOfSection(Section section)
      {
         switch (section)
         {
            case Section.GlobalMemory:
               return 25;
            case Section.GlobalInput:
            case Section.GlobalOutput:
            case Section.GlobalTimer:
            case Section.GlobalCounter:
               return 20;
            case Section.LocalStatic:
            case Section.ClassStatic:
            case Section.ClassConst:
               return 15;
            case Section.LocalTemp:
               return 30;
            case Section.LocalInput:
            case Section.LocalOutput:
            case Section.LocalInOut:
            case Section.LocalReturn:
            case Section.LocalConst:
               return 00;
            default:
               throw new ArgumentOutOfRangeException(nameof(section));
         }
      }

      private static Section GetSectionForAddress(string address)
      {
         // Mnemonic can be 'default'. So we consider this and do not use the culture information for conversion
         if (!string.IsNullOrEmpty(address))
         {
            // TrimStart removes every leading '%'; the first remaining letter is upper-cased with
            // the invariant culture so both mnemonic letter sets match.
            var cleanedAddress = address.TrimStart('%');
            char firstCharUpper = ' ';
            if (cleanedAddress.Length > 0)
               firstCharUpper = char.ToUpper(cleanedAddress[0], System.Globalization.CultureInfo.InvariantCulture);

            // Example: "%Q0.0" gives 'Q' and GlobalOutput, "mw10" gives 'M' and GlobalMemory,
            // "E1.0" gives GlobalInput.
            switch (firstCharUpper)
            {
               case 'M':
                  return Section.GlobalMemory;
               case 'E':
               case 'I':
                  return Section.GlobalInput;
               case 'A':
               case 'Q':
                  return Section.GlobalOutput;
               case 'T':
                  return Section.GlobalTimer;
               case 'C':
               case 'Z':
                  return Section.GlobalCounter;
            }
         }

         // Null, empty, only '%' or an unknown first letter all end here.
         throw new ArgumentException("Could not determine a valid section from the specified address '" + address + "'.", nameof(address));
      }

      public void Dispose()
      {
         // Commits the reservations added by AssignDefaultGlobalAddress, so dispose only after
         // every object has been created.
         m_AddressReservation.Commit();
      }
   }
}

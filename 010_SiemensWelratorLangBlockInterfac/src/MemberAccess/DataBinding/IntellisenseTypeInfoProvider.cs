/*
 * Builds the type suggestions for block interface intellisense. From the context section and the
 * array and nesting flags it assembles a cached list of built-in and extension-supplied types. It
 * then asks the semantic tree for function blocks, user data types and named value types that
 * match a name fragment, and filters everything through the type restriction extensions and the
 * typed text. GetAllSupportedTypes is the entry point: it strips a leading REF_TO or Array prefix
 * from the input, rebuilds m_AllSupportedTypes on first use or on request, and then runs the tree
 * query followed by ApplyFilter. State persists between calls in m_AllSupportedTypes,
 * m_BasicTypesStore and the additional-type lists. The intermediate filters rename entries of that
 * cached list in place, so prefix checks guard against prefixing a name twice.
 */
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.BlockInterface.Common.TypeByContextValidation;
using Siemens.Welrator.Lang.BlockInterface.Core.Support;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Block;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Type;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;
using SemanticDeclaration = Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.IDeclaration;
using Thread = System.Threading.Thread;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using TypeByContextValidation = Siemens.Welrator.Lang.BlockInterface.Common.TypeByContextValidation;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
    /// <summary>
    /// Helper class for providing types for block interface intellisense (e.g. for IntrinsicMarkupProvider) using information
    /// of the new semantic tree.
    /// </summary>
    internal class IntellisenseTypeInfoProvider : IIntellisenseTypeInfoProvider
    {
        /// <summary>
        /// Declaration whose interface is being edited. It supplies the block logic object, the
        /// namespace service, the extension manager and the extension locator used throughout.
        /// </summary>
        private readonly IDeclaration m_Declaration;
        private readonly ITypeProvider m_TypeProvider;
        private readonly IDomainEntityAccess m_DomainEntityAccess;
        /// <summary>
        /// Set on every GetAllSupportedTypes call before anything else runs. Section, IsArrayType,
        /// IsNested and IsTypeNamePrefixRequired are read from it by all the list builders and
        /// filters.
        /// </summary>
        private IIntellisenseContextInfo m_IntellisenseContextInfo;
        /// <summary>
        /// Built-in plus additional types after the restriction filters, as built by
        /// FillAllSupportedTypesList. UpdateAllSupportedTypes uses it as the base when library UDTs
        /// are merged back into m_AllSupportedTypes.
        /// </summary>
        private List<PlcLanguages.Public.BlockInterface.ISupportedType> m_BasicTypesStore;
        /// <summary>
        /// Cached candidate list that ApplyFilter matches the input against. It stays null until
        /// the first GetAllSupportedTypes call, and also when no type at all was valid; while it is
        /// null, IsOperandTypeSupported reports false for every type class.
        /// </summary>
        private List<PlcLanguages.Public.BlockInterface.ISupportedType> m_AllSupportedTypes;
        /// <summary>
        /// Extension-supplied types that passed the normal, non-array restriction filter.
        /// InvalidArrayTypes skips these entries so that their operand type is never used to reject
        /// other entries.
        /// </summary>
        private List<PlcLanguages.Public.BlockInterface.ISupportedType> m_AllAdditionalTypes;
        /// <summary>
        /// Subset of m_AllAdditionalTypes that the array-restricted query and filter did not also
        /// yield. ApplyArrayIntermediateFilter drops these from array suggestions.
        /// </summary>
        private List<PlcLanguages.Public.BlockInterface.ISupportedType> m_AllAdditionalTypesNotSupportedInArrays;

        private readonly ISemanticTreeFactory m_SemanticTreeFactory;
        private readonly ISplSwUnitAccessibilityCheck m_UnitAccessibilityCheck;
        private readonly IIntellisenseServiceProvider m_IntellisenseServiceProvider;
        /// <summary>
        /// Keyword that is recognised at the start of the input and added in front of type names.
        /// Where a separator is needed, the code appends a single space to it.
        /// </summary>
        private const string s_RefToString = "REF_TO";

        /// <summary>
        /// Result of comparing a type name's existing Array dimensions with the dimensions
        /// currently being typed. ApplyArrayIntermediateFilter uses it to decide between adding a
        /// prefix, leaving the name alone, or rewriting the dimensions.
        /// </summary>
        private enum ArrayPrefixState
        {
            NotAdded,
            Added,
            AddedDifferentDims
        }

        /// <summary>
        /// Services required by the provider.
        /// </summary>
        internal interface IServices
        {
            IDeclaration Declaration { get; }

            ITypeProvider TypeProvider { get; }

            IDomainEntityAccess DomainEntityAccess { get; }

            ISemanticTreeFactory SemanticTreeFactory { get; }

            /// <summary>
            /// This is the only service that the constructor lets be null. When it is null,
            /// GetIntellisenseFilter adds neither of the unit accessibility filters.
            /// </summary>
            ISplSwUnitAccessibilityCheck SplSwUnitAccessibilityCheck { get; }

            IIntellisenseServiceProvider IntellisenseServiceProvider { get; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public IntellisenseTypeInfoProvider(IServices services)
        {
            // Every service except SplSwUnitAccessibilityCheck is required, and a missing one
            // fails construction at once rather than later during a query.
            m_Declaration = services.Declaration ?? throw new ArgumentNullException(nameof(services.Declaration));
            m_TypeProvider = services.TypeProvider ?? throw new ArgumentNullException(nameof(services.TypeProvider));
            m_DomainEntityAccess = services.DomainEntityAccess ?? throw new ArgumentNullException(nameof(services.DomainEntityAccess));
            m_SemanticTreeFactory = services.SemanticTreeFactory ?? throw new ArgumentNullException(nameof(services.SemanticTreeFactory));
            m_IntellisenseServiceProvider = services.IntellisenseServiceProvider ?? throw new ArgumentNullException(nameof(services.IntellisenseServiceProvider));
            m_UnitAccessibilityCheck = services.SplSwUnitAccessibilityCheck;
            // The additional-type lists and m_BasicTypesStore start empty rather than null, so the
            // Contains checks and UpdateAllSupportedTypes work even before they are rebuilt.
            // m_AllSupportedTypes deliberately stays null.
            m_AllAdditionalTypes = new List<PlcLanguages.Public.BlockInterface.ISupportedType>();
            m_BasicTypesStore = new List<PlcLanguages.Public.BlockInterface.ISupportedType>();
            m_AllAdditionalTypesNotSupportedInArrays = new List<PlcLanguages.Public.BlockInterface.ISupportedType>();
        }

        /// <summary>
        /// Returns all supported types matching the input, the block logic object and the intellisense section.
        /// </summary>
        /// <param name="input">context input</param>
        /// <param name="intellisenseContextInfo">intellisense context, e.g. block and section</param>
        /// <param name="memberContainer">the member container containing the given member</param>
        /// <param name="isAtConstructNeeded">true if "at construct" is needed to be added to the supported types</param>
        /// <param name="isRestoreOfSupportedTypesNeeded">true if the supported types need to be restored (i.e. if m_AllSupportedTypes needs to be reinitialized before applying the filter based on the new input</param>
        /// <returns>list containing the result</returns>
        FilteredTypes IIntellisenseTypeInfoProvider.GetAllSupportedTypes(string input, IIntellisenseContextInfo intellisenseContextInfo, PlcLanguages.Public.BlockInterface.IMemberContainer memberContainer, bool isAtConstructNeeded, bool isRestoreOfSupportedTypesNeeded)
        {
            // Both arguments are validated before any cached state is touched.
            if (memberContainer is null)
            {
                throw new ArgumentNullException(nameof(memberContainer));
            }

            // The context is stored in a field rather than passed along, because nearly every
            // helper called below reads it.
            this.m_IntellisenseContextInfo = intellisenseContextInfo ?? throw new ArgumentNullException(nameof(intellisenseContextInfo));

            bool isRefTo = false;
            bool isArray = false;
            string subType = null;
            string dimensionsString = null;

            // The cached list is rebuilt on the first call, after an earlier build produced null,
            // or when the caller asks for a restore. Otherwise the previous list, including any
            // names renamed in place by earlier filtering, is reused. IsRefTo reads the raw,
            // untrimmed input.
            if (m_AllSupportedTypes == null || isRestoreOfSupportedTypesNeeded)
            {
                m_AllSupportedTypes = FillAllSupportedTypesList(memberContainer, isAtConstructNeeded, IsRefTo(input));
            }

            string filter = input;

            // An empty or null input skips all prefix parsing, so the flags stay false and the
            // filter remains the input unchanged.
            if (!string.IsNullOrEmpty(input))
            {
                // String that just have been added by the MarkupProvider shouldn't contain any leading spaces.
                // The input can contain leading space during typing while using the intellisense, after applying filter or using TypInfoProvider after call IntrinsicMarkupProvider.
                filter = filter.TrimStart(' ');

                // The prefix is honoured only when REF_TO is itself among the cached candidates,
                // which is why m_AllSupportedTypes must be filled above before this check. For
                // example, "  REF_TO Int" is trimmed to "REF_TO Int", and the filter becomes "Int"
                // with isRefTo set to true.
                if (filter.StartsWith(s_RefToString + " ", StringComparison.OrdinalIgnoreCase) && IsOperandTypeSupported(TypeClass.REF_TO))
                {
                    isRefTo = true;
                    filter = filter.Remove(0, (s_RefToString + " ").Length).TrimStart(' ');
                }

                // ARRAY is likewise honoured only when it is a cached candidate. On a match, the
                // parser's first out value replaces the filter, so the semantic tree search below
                // uses that part instead of the whole Array text.
                if (TypeParser.ParseArray(filter, out dimensionsString, out subType) && IsOperandTypeSupported(TypeClass.ARRAY))
                {
                    isArray = true;
                    filter = dimensionsString;

                    // remove brackets returned by parser
                    subType = subType.Substring(1, subType.Length - 2);
                }

                // The input is rebuilt in normalised form, without leading spaces and with a
                // single space after each keyword. The prefixes are put back only when the context
                // wants prefixed type names; otherwise only the bare filter remains.
                if (isRefTo || isArray)
                {
                    // update only typenames in observable
                    input = (isRefTo && m_IntellisenseContextInfo.IsTypeNamePrefixRequired ? s_RefToString + " " : string.Empty) +
                     (isArray && m_IntellisenseContextInfo.IsTypeNamePrefixRequired ? "Array[" + subType + "] of " : string.Empty) +
                     filter;
                }
            }

            // Filter 1: block class determines which semantic tree to use (e.g. user data type or user defined function block)
            HashSet<BlockClass> allowedBlockClasses = GetAllowedBlockClasses(isArray, isRefTo);

            (List<PlcLanguages.Public.BlockInterface.ISupportedType> validExplicitEntities,
            List<PlcLanguages.Public.BlockInterface.ISupportedType> validLibEntities,
            List<PlcLanguages.Public.BlockInterface.ISupportedType> invalidEntities) = GetSupportedTypesFromSemanticTree(allowedBlockClasses, filter, memberContainer);

            // Filter 2: Apply type restriction extensions
            validExplicitEntities = ApplyTypeRestrictionExtensionFilters(validExplicitEntities, memberContainer, isArray).ToList();
            // Prefixing happens after the restriction filter, so the extensions see the bare type
            // names. Sorting happens after prefixing, so the order reflects the displayed text.
            AddTypeNamePrefix(validExplicitEntities, isRefTo, isArray, subType);
            validExplicitEntities.Sort(ByName);

            validLibEntities = ApplyTypeRestrictionExtensionFilters(validLibEntities, memberContainer, isArray).ToList();
            AddTypeNamePrefix(validLibEntities, isRefTo, isArray, subType);
            validLibEntities.Sort(ByName);

            // Named value type hits skip the restriction extension filter and only receive the
            // prefix and the ordinal sort.
            AddTypeNamePrefix(invalidEntities, isRefTo, isArray, subType);
            invalidEntities.Sort(ByName);

            // Filter 3: Apply filter based on the user input and the operand types
            List<PlcLanguages.Public.BlockInterface.ISupportedType> result = ApplyFilter(input, memberContainer, isRefTo, isArray, dimensionsString, subType)
                ?? new List<PlcLanguages.Public.BlockInterface.ISupportedType>();

            // Four lists are returned: function blocks, non-library UDTs, the input-filtered
            // cached candidates, and named value types. The names of the first, second and fourth
            // lists are already prefixed and sorted.
            return new FilteredTypes(validExplicitEntities, validLibEntities, result, invalidEntities);
        }

        /// <summary>
        /// Returns all supported types returned by <> syntaxtree objects matching the block classes and a part of the typename.
        /// </summary>
        /// <param name="allowedBlockClasses">block classes to check</param>
        /// <param name="typeName">typename or part of typename to search</param>
        /// <param name="memberContainer">the member container containing the given member</param>
        /// <returns>list containing the result</returns>
        private (List<PlcLanguages.Public.BlockInterface.ISupportedType>, List<PlcLanguages.Public.BlockInterface.ISupportedType>, List<PlcLanguages.Public.BlockInterface.ISupportedType>) GetSupportedTypesFromSemanticTree(HashSet<BlockClass> allowedBlockClasses, string typeName, PlcLanguages.Public.BlockInterface.IMemberContainer memberContainer)
        {
            // The semantic tree belongs to the software target that owns the declaration's core
            // object, so only declarations visible in that target can be hit.
            ISemanticTree tree = CreateSemanticTree();

            // An empty namespace means the block is outside any namespace. This selects the
            // quoting and "_." display rules in GetDeclarationDisplay via insideNamespace.
            var (nameSpace, fqName) = GetNamespaceInfo();
            List<IIntellisenseFilter> filters = GetIntellisenseFilter(fqName, allowedBlockClasses);

            IIntellisenseProvider intellisenseProvider = m_IntellisenseServiceProvider.GetIntellisenseProvider();

            // The provider matches typeName against declarations in the tree and applies every
            // filter in the list, restricting hits by fully qualified name, declaration kind,
            // block class and, when configured, unit access.
            IEnumerable<SemanticDeclaration> hits = intellisenseProvider.GetHits(nameSpace, typeName, tree, filters);

            List<PlcLanguages.Public.BlockInterface.ISupportedType> validExplicitEntities = new List<PlcLanguages.Public.BlockInterface.ISupportedType>();
            List<PlcLanguages.Public.BlockInterface.ISupportedType> invalidEntities = new List<PlcLanguages.Public.BlockInterface.ISupportedType>();
            List<PlcLanguages.Public.BlockInterface.ISupportedType> invalidLibEntities = new List<PlcLanguages.Public.BlockInterface.ISupportedType>();
            List<PlcLanguages.Public.BlockInterface.ISupportedType> invalidForArrays = new List<PlcLanguages.Public.BlockInterface.ISupportedType>();
            bool insideNamespace = !string.IsNullOrEmpty(nameSpace);
            foreach (SemanticDeclaration declaration in hits)
            {
                // Each hit can come from a different data provider, so the business logic resolver
                // is looked up per declaration through its provider id.
                IDeclarationDataProvider dataProvider = m_SemanticTreeFactory.GetDeclarationDataProvider(declaration.DeclarationDataProviderId);
                IBusinessLogicResolver resolver = dataProvider.GetService<IBusinessLogicResolver>();
                // Block and data type declarations resolve to their IEC object, named value types
                // resolve to INamedValueType, and anything else resolves to null, which none of
                // the branches below accepts.
                object value = GetBusinessLogic(resolver, declaration);

                if (value is ICodeBlock codeBlock)
                {
                    var instanceCapability = codeBlock.GetService<Siemens.Welrator.Lang.Blocks.DOLExternal.BlockLogic.IInstanceCapability>();
                    // Function blocks that cannot serve as a global instance are skipped entirely
                    // and do not appear in any list.
                    if (!instanceCapability.IsGlobalInstanceCapable())
                    {
                        continue;
                    }
                    // Library membership controls how the name is displayed. Function blocks,
                    // whether from a library or not, all go into the first returned list.
                    var isLibElement = codeBlock.CoreObject.IsLibElement();
                    string declarationDisplay = GetDeclarationDisplay(declaration, isLibElement, insideNamespace);
                    validExplicitEntities.Add(new SupportedType(TypeClass.FB, declarationDisplay, codeBlock.CoreObject));
                }
                else if (value is IUserDataType udt)
                {
                    var isLibElement = udt.CoreObject.IsLibElement();
                    string declarationDisplay = GetDeclarationDisplay(declaration, isLibElement, insideNamespace);
                    var supportedType = new SupportedType(TypeClass.UDT, declarationDisplay, udt.CoreObject);
                    // UDTs are split by library membership. Library UDTs are not returned; they
                    // are merged into m_AllSupportedTypes below. Non-library UDTs form the second
                    // returned list.
                    if (isLibElement)
                    {
                        invalidForArrays.Add(supportedType);
                    }
                    else
                    {
                        invalidLibEntities.Add(supportedType);
                    }
                }
                else if (value is INamedValueType namedValueType)
                {
                    // Named value types are displayed as non-library entries, so inside a
                    // namespace they get the "_." prefix. They are never quoted, because
                    // IsQuotedDisplayRequired returns false for them. Their operand type is the
                    // type class of the underlying value type, and no core object is attached.
                    string declarationDisplay = GetDeclarationDisplay(declaration, isLibElement: false, insideNamespace);
                    invalidEntities.Add(new SupportedType(namedValueType.Type.Value.TypeClass, declarationDisplay, null));
                }
            }

            // The rebuild happens only when at least one library UDT was hit. It starts from
            // m_BasicTypesStore, so library UDTs merged by an earlier call are replaced rather
            // than accumulated.
            if (invalidForArrays.Count > 0)
            {
                UpdateAllSupportedTypes(invalidForArrays, memberContainer);
            }

            return (validExplicitEntities, invalidLibEntities, invalidEntities);
        }

        /// <summary>
        /// Returns a set of allowed block classes depending on the variable context, i.e. if is array/ref to.
        /// </summary>
        /// <param name="isArray">true if this is a array</param>
        /// <param name="isRefTo">true if this is ref_to</param>
        /// <returns>allowed block classes</returns>
        private HashSet<BlockClass> GetAllowedBlockClasses(bool isArray, bool isRefTo)
        {
            // Only UDT and FB are considered, each checked as non-nested in the current section
            // with the array and REF_TO flags. A class the type provider rejects is left out,
            // which empties the block class filter for it.
            var blockClassSet = new HashSet<BlockClass>();

            if (m_TypeProvider.CheckIsValid(TypeClass.UDT, m_IntellisenseContextInfo.Section, false, isArray, isRefTo))
            {
                blockClassSet.Add(BlockClass.UDT);
            }

            if (m_TypeProvider.CheckIsValid(TypeClass.FB, m_IntellisenseContextInfo.Section, false, isArray, isRefTo))
            {
                blockClassSet.Add(BlockClass.FB);
            }

            return blockClassSet;
        }

        /// <summary>
        /// Must run after m_IntellisenseContextInfo is set, since GetAdditionalSupportedTypes reads
        /// its section and flags.
        /// </summary>
        private void SetAdditionalTypesLists(PlcLanguages.Public.BlockInterface.IMemberContainer memberContainer)
        {
            // Every server registered for IAdditionalTypesExtension is asked, and their results
            // are concatenated.
            IReadOnlyList<IAdditionalTypesExtension> typeProviderList = m_Declaration.DlcLocater.GetAllServer<IAdditionalTypesExtension>();
            m_AllAdditionalTypes = ApplyTypeRestrictionExtensionFilters(GetAdditionalSupportedTypes(typeProviderList), memberContainer, restrictForArrayType: false).ToList();
            // Array-unsupported types are those in the normal list that the array-restricted query
            // and filter did not yield. For example, if extensions offer A and B normally but only
            // A inside arrays, this list holds B, judged by Except's default equality for the
            // element type.
            m_AllAdditionalTypesNotSupportedInArrays = m_AllAdditionalTypes.Except(ApplyTypeRestrictionExtensionFilters(GetAdditionalSupportedTypes(typeProviderList, inArray: true), memberContainer, restrictForArrayType: true)).ToList();
        }

        /// <summary>
        /// Collecting supported (additional) types and converting them to a usable list of ISupportedType.
        /// </summary>
        /// <returns>ISupportedTypes which aren't contained in the basic ISupportedType list</returns>
        private List<PlcLanguages.Public.BlockInterface.ISupportedType> GetAdditionalSupportedTypes(IEnumerable<IAdditionalTypesExtension> typeProviderList, bool inArray = false)
        {
            List<PlcLanguages.Public.BlockInterface.ISupportedType> additionalTypes =
                new List<PlcLanguages.Public.BlockInterface.ISupportedType>();

            foreach (IAdditionalTypesExtension extension in typeProviderList)
            {
                // The array flag passed on is true when either the context is an array or the
                // caller asks for the array variant. Each returned name becomes a SOURCE_ENTITY
                // entry without a core object.
                var supportedTypes = extension
                    .GetAdditionalLibraryTypesForIntellisense(
                        m_Declaration.BlockLogicObject,
                        m_IntellisenseContextInfo.Section,
                        m_IntellisenseContextInfo.IsArrayType || inArray,
                        m_IntellisenseContextInfo.IsNested)
                    .Select(name => new SupportedType(TypeClass.SOURCE_ENTITY, name));

                // additionalTypes is a List. For continuous checks it is a bad idea to use the contains method.
                additionalTypes.AddRange(supportedTypes);
            }

            return additionalTypes;
        }

        /// <summary>
        /// Creates a list of all supported types.
        /// </summary>
        /// <returns>the entire supported types list</returns>
        private List<PlcLanguages.Public.BlockInterface.ISupportedType> FillAllSupportedTypesList(PlcLanguages.Public.BlockInterface.IMemberContainer memberContainer, bool isAtConstructNeeded, bool isRefTo)
        {
            // The result combines the built-in type classes valid for the section, the nesting,
            // the array context and the REF_TO flag, together with the extension-supplied
            // additional types.
            List<PlcLanguages.Public.BlockInterface.ISupportedType> supportedTypes = new List<PlcLanguages.Public.BlockInterface.ISupportedType>();

            IEnumerable<TypeClass> validTypeList =
                m_TypeProvider.GetValidTypeList(m_IntellisenseContextInfo.Section,
                    m_IntellisenseContextInfo.IsNested,
                    addUDT: true,
                    isArray: m_IntellisenseContextInfo.IsArrayType,
                    isRefTo: isRefTo);

            foreach (TypeClass typeClass in validTypeList)
            {
                // Type classes without a UI representation are skipped, because they cannot be
                // shown as text.
                string uiRepresentation = ValidTypeProvider.GetUIRepresentation(typeClass);
                if (uiRepresentation != null)
                {
                    supportedTypes.Add(new SupportedType(typeClass, uiRepresentation));
                }
            }

            // This call also refreshes both additional-type fields, so every rebuild of the cached
            // list refreshes them as well.
            SetAdditionalTypesLists(memberContainer);
            supportedTypes.AddRange(m_AllAdditionalTypes);

            // An empty list returns null instead, leaving m_AllSupportedTypes null.
            // m_BasicTypesStore keeps its previous contents, and no at construct entry is added in
            // this case.
            if (supportedTypes.Count <= 0)
            {
                return null;
            }

            if (isAtConstructNeeded)
            {
                // The localised at construct text is inserted first, but the ordinal sort below
                // moves it to its sorted position.
                supportedTypes.Insert(0, new SupportedType(TypeClass.SOURCE_ENTITY, TypeProperty.AtConstructText.ToString(Thread.CurrentThread.CurrentUICulture)));
            }

            // CompareDataTypes puts entries with a null name first and orders the rest ordinally.
            supportedTypes.Sort(CompareDataTypes);
            // The restriction extensions see the array context from the intellisense info. Their
            // output becomes m_BasicTypesStore, which UpdateAllSupportedTypes later reuses as its
            // base.
            m_BasicTypesStore = ApplyTypeRestrictionExtensionFilters(supportedTypes, memberContainer, m_IntellisenseContextInfo.IsArrayType).ToList();

            // A new list is returned, but it holds the same item instances as m_BasicTypesStore,
            // so renaming an item through one list renames it in the other as well.
            return new List<PlcLanguages.Public.BlockInterface.ISupportedType>(m_BasicTypesStore);
        }

        /// <summary>
        /// Returns the list of supported type that match the restrictions implied by the input and other parameters.
        /// Ideal usuage, when and explicit interface declaration of the form: `VAR_INPUT mVarName : Array[1..3] of ...`
        /// isArray is set to true, as the check, isArray checks for the variable context.
        /// The input shall then contain the declared Array syntax so that the Filter does not remove it in the next step.
        /// </summary>
        /// <param name="input">A string which shall match the restriction of the candidates to be returned.</param>
        /// <param name="memberContainer">The member container</param>
        /// <param name="isRefTo">If true then the intellisense filter provides REF_TO prefixed types only </param>
        /// <param name="isArray">If true then the ARRAY prefix is provided along with the ARRAY unsupported types are removed</param>
        /// <param name="dimensionsString">Representing the dimensions of the ARRAY type of variable in context with comma and brackets removed</param>
        /// <param name="subType">The sub type of the array </param>
        /// <returns> The supported type that is a result of the filters </returns>
        private List<PlcLanguages.Public.BlockInterface.ISupportedType> ApplyFilter(string input, PlcLanguages.Public.BlockInterface.IMemberContainer memberContainer, bool isRefTo, bool isArray, string subType, string dimensionsString)
        {
            // With no cached candidates there is nothing to match, and the caller substitutes an
            // empty list.
            if (m_AllSupportedTypes == null)
            {
                return null;
            }
            // An empty input without REF_TO returns the cached list itself rather than a copy, so
            // the caller receives the shared instance.
            if (input.IsEmpty() && !isRefTo)
            {
                return m_AllSupportedTypes;
            }

            // The initial capacity of half the cached count only sizes the buffer and does not
            // limit the number of matches.
            List<PlcLanguages.Public.BlockInterface.ISupportedType> result =
                new List<PlcLanguages.Public.BlockInterface.ISupportedType>(m_AllSupportedTypes.Count / 2);

            // The Array filter takes precedence. When it applies, its result is final even if
            // REF_TO is also set, because the Array filter handles REF_TO exclusions itself.
            if (ApplyArrayIntermediateFilter(input, m_AllSupportedTypes, result, memberContainer, isArray, isRefTo, subType, dimensionsString))
            {
                return result;
            }
            if (ApplyReferenceIntermediateFilter(input, m_AllSupportedTypes, result, isRefTo))
            {
                return result;
            }

            #region IntellisFilter for String partial type matching?
            // Quoted type names start with a double quote which is not part of the input, so it is added
            // to the current input if missing
            bool quotesFound = input[0] == '"';

            foreach (PlcLanguages.Public.BlockInterface.ISupportedType st in m_AllSupportedTypes)
            {
                string curInput = input;

                // A quote is prepended only for quoted candidates when the user has not typed one.
                // For example, input Mo is matched against "Motor" (in quotes) as "Mo (with a
                // leading quote), while unquoted names are compared with the input as typed.
                if (!quotesFound && st.TypeName[0] == '"')
                {
                    curInput = $"\"{curInput}";
                }

                // Matching is a case-insensitive prefix test, so Int also matches Int and any
                // longer names starting with it.
                if (st.TypeName.StartsWith(curInput, StringComparison.InvariantCultureIgnoreCase))
                {
                    result.Add(st);
                }
            }
            #endregion
            return result;
        }

        /// <summary>
        /// This is a plain prefix check without a trailing space, so an input such as REF_TOX also
        /// counts. It throws if input is null.
        /// </summary>
        private bool IsRefTo(string input)
            => input.StartsWith(s_RefToString, StringComparison.OrdinalIgnoreCase);

        private List<TypeClass> InvalidRefTypes(IEnumerable<PlcLanguages.Public.BlockInterface.ISupportedType> fullList)
        {
            // Operand types are collected rather than entries, so one disallowed entry excludes
            // every entry that shares its type class.
            IEnumerable<TypeClass> invalidRefList =
                fullList.Where(supportedType =>
                                !TypeByContextValidation.OperandTypeFilter.IsTypeAllowedForReference(m_Declaration, supportedType.OperandType))
                        .Select(supportedType => supportedType.OperandType);

            return invalidRefList.ToList();
        }

        /// <summary>
        /// Apply filter for reference restrictions. Adds the REF_TO only intermediate directly in the ordered full list result if necessary.
        /// </summary>
        /// <param name="input">A string which shall match the restriction of the candidates to be returned.</param>
        /// <param name="fullList">Contains all supported types</param>
        /// <param name="resultList">Temporary list of supported types as result with intermediates directly included at their position. </param>
        /// <param name="isRefTo">If true, then the result is restricted to REF_TO only</param>
        private bool ApplyReferenceIntermediateFilter(string input, List<PlcLanguages.Public.BlockInterface.ISupportedType> fullList, List<PlcLanguages.Public.BlockInterface.ISupportedType> resultList, bool isRefTo)
        {
            // The filter applies only to REF_TO input when the cached list is non-empty and
            // contains REF_TO itself. Returning false lets ApplyFilter fall back to plain prefix
            // matching.
            if (!isRefTo || fullList.Count == 0 || !IsOperandTypeSupported(TypeClass.REF_TO))
            {
                return false;
            }

            // The trailing space separates the keyword from the type name, both in the comparisons
            // and in the prefix added below.
            string refTo = s_RefToString + " ";

            List<TypeClass> invalidRefs = InvalidRefTypes(fullList);

            foreach (PlcLanguages.Public.BlockInterface.ISupportedType supportedType in fullList)
            {
                if (invalidRefs != null && invalidRefs.Contains(supportedType.OperandType))
                {
                    continue;
                }

                // addRefTo is true only for names that already carry the prefix followed by
                // something more. This keeps repeated calls on the shared cached items from
                // prefixing them twice: Int becomes REF_TO Int on the first call and is left
                // unchanged on later ones.
                bool addRefTo = !supportedType.TypeName.Equals(refTo, StringComparison.InvariantCultureIgnoreCase)
                    && supportedType.TypeName.StartsWith(refTo, StringComparison.InvariantCultureIgnoreCase);

                // Renaming changes the cached item itself, so the new name stays in
                // m_AllSupportedTypes and in m_BasicTypesStore after this call.
                if (!addRefTo && m_IntellisenseContextInfo.IsTypeNamePrefixRequired)
                {
                    supportedType.TypeName = refTo + supportedType.TypeName;
                }

                // This adds the entry if it matches with a quote inserted after the keyword. The
                // plain prefix test below adds it again, except for REF_TO entries, when both
                // forms match.
                AddTypeContainingQuotes(input, TypeClass.REF_TO, supportedType, resultList);

                // The REF_TO entry itself is never offered through the plain match, so only
                // referenceable targets are listed.
                if (supportedType.OperandType != TypeClass.REF_TO
                    && supportedType.TypeName.StartsWith(input, StringComparison.InvariantCultureIgnoreCase))
                {
                    resultList.Add(supportedType);
                }
            }

            // Returning true makes the result final, even if it is empty.
            return true;
        }

        private void AddTypeContainingQuotes(string input, TypeClass type, PlcLanguages.Public.BlockInterface.ISupportedType supportedType, List<PlcLanguages.Public.BlockInterface.ISupportedType> resultList)
        {
            // The ARRAY case inserts a quote right before the trailing dimensions-sized part of
            // the input, so that quoted subtype names still match when the user has not typed the
            // quote.
            if (type == TypeClass.ARRAY)
            {
                if (TypeParser.ParseArray(input, out string dimensionsString, out string subType)
                    && dimensionsString.Length > 0 && supportedType.TypeName.StartsWith(input.Insert(input.Length - dimensionsString.Length, "\""), StringComparison.InvariantCultureIgnoreCase))
                {
                    resultList.Add(supportedType);
                }
            }
            else if (type == TypeClass.REF_TO)
            {
                string refTo = s_RefToString;
                // The REF_TO case needs input longer than the keyword plus its space, and inserts
                // the quote just after them. For example, REF_TO Mo becomes REF_TO "Mo, which
                // matches the name REF_TO "Motor" (name in quotes).
                if (supportedType.TypeName.StartsWith(refTo, StringComparison.OrdinalIgnoreCase) && input.Length > refTo.Length + 1
                    && supportedType.TypeName.StartsWith(input.Insert(refTo.Length + 1, "\""), StringComparison.InvariantCultureIgnoreCase))
                {
                    resultList.Add(supportedType);
                }
            }
        }

        /// <summary>
        /// The result lists operand types that may not appear as array elements in this context,
        /// taking both the type provider and the array-restricted extension filter into account.
        /// </summary>
        private List<TypeClass> InvalidArrayTypes(string input, IList<PlcLanguages.Public.BlockInterface.ISupportedType> fullList, PlcLanguages.Public.BlockInterface.IMemberContainer memberContainer)
        {
            List<TypeClass> invalidArrayTypes = new List<TypeClass>();

            // A fresh ValidTypeProvider built from the declaration is used here instead of
            // m_TypeProvider.
            ValidTypeProvider validTypeProvider = new ValidTypeProvider(m_Declaration);
            // Entries missing from the array-restricted filter output are counted as invalid. The
            // Contains check below compares them with the items of fullList.
            var filteredTypes = ApplyTypeRestrictionExtensionFilters(fullList, memberContainer, restrictForArrayType: true).ToList();

            foreach (PlcLanguages.Public.BlockInterface.ISupportedType st in fullList)
            {
                // Additional types are judged separately through
                // m_AllAdditionalTypesNotSupportedInArrays, so they never add their operand type
                // here.
                if (m_AllAdditionalTypes.Contains(st))
                {
                    continue;
                }

                // The REF_TO flag is recomputed from the input rather than taken from the caller.
                // The nesting flag comes from the context, not a fixed false.
                if (!validTypeProvider.CheckIsValid(st.OperandType, m_IntellisenseContextInfo.Section, m_IntellisenseContextInfo.IsNested,
                     isArray: true, isRefTo: IsRefTo(input)) || !filteredTypes.Contains(st))
                {
                    invalidArrayTypes.Add(st.OperandType);
                }
            }

            return invalidArrayTypes;
        }

        /// <summary>
        /// Apply filter for Array restrictions. Adds the ARRAY prefixed only intermediate directly in the ordered full list result if necessary.
        /// </summary>
        /// <param name="input">A string which shall match the restriction of the candidates to be returned.</param>
        /// <param name="fullList">Contains all supported types</param>
        /// <param name="resultList">Temporary list of supported types as result with intermediates directly included at their position. </param>
        /// <param name="memberContainer">The member container</param>
        /// <param name="isArray">If true then the ARRAY prefix is provided along with the ARRAY unsupported types are removed</param>
        /// <param name="isRefTo">If true, then the result is restricted to REF_TO only</param>
        /// <param name="dimensionsString">Representing the dimensions of the ARRAY type of variable in context with comma and brackets removed</param>
        /// <param name="subType">The sub type of the array</param>
        private bool ApplyArrayIntermediateFilter(string input, List<PlcLanguages.Public.BlockInterface.ISupportedType> fullList, List<PlcLanguages.Public.BlockInterface.ISupportedType> resultList, PlcLanguages.Public.BlockInterface.IMemberContainer memberContainer, bool isArray, bool isRefTo, string subType, string dimensionsString)
        {
            // Like the reference filter, this filter needs a non-empty list that contains ARRAY
            // itself. Returning false passes control on to the reference filter.
            if (fullList.Count <= 0 || !IsOperandTypeSupported(TypeClass.ARRAY))
            {
                return false;
            }
            if (!isArray)
            {
                return false;
            }
            // With REF_TO set, the types that cannot be referenced are added to the Array
            // exclusions as well, without duplicates.
            IList<TypeClass> invalidArrayTypes = InvalidArrayTypes(input, fullList, memberContainer);
            if (isRefTo)
            {
                //no array of ref_to
                List<TypeClass> invalidRefs = InvalidRefTypes(fullList);

                foreach (TypeClass invalid in invalidRefs)
                {
                    if (!invalidArrayTypes.Contains(invalid))
                    {
                        invalidArrayTypes.Add(invalid);
                    }
                }
            }

            foreach (PlcLanguages.Public.BlockInterface.ISupportedType supportedType in fullList)
            {
                // Entries whose operand type is excluded are skipped, so excluding one type class
                // removes all of its entries.
                if (invalidArrayTypes != null && invalidArrayTypes.Contains(supportedType.OperandType))
                {
                    continue;
                }

                // This Contains check works on the entries themselves, so only the specific
                // extension entries are dropped, not their whole type class.
                if (m_AllAdditionalTypesNotSupportedInArrays.Contains(supportedType))
                {
                    continue;
                }

                if (m_IntellisenseContextInfo.IsTypeNamePrefixRequired)
                {
                    // Cached items may already carry an Array prefix from an earlier call. The
                    // state decides whether to add one, keep it, or rewrite only its dimensions.
                    ArrayPrefixState state = IntellisenseTypeInfoProvider.GetPrefixState(supportedType.TypeName, dimensionsString);
                    if (state == ArrayPrefixState.NotAdded)
                    {
                        // The input with the subType parameter's length cut from its end becomes
                        // the prefix, with one space guaranteed before the type name. This assumes
                        // the input ends with that text, and Remove throws if the input is
                        // shorter.
                        string tmpStr = input.Remove(input.Length - subType.Length, subType.Length); // remove old subtype
                        if (!tmpStr.EndsWith(" "))
                        {
                            tmpStr = string.Concat(tmpStr, " ");
                        }
                        supportedType.TypeName = tmpStr + supportedType.TypeName;
                    }
                    else if (state == ArrayPrefixState.AddedDifferentDims)
                    {
                        // Items prefixed for other dimensions get their prefix rebuilt from the
                        // current input. Their name is changed in place in the cached list.
                        ReplaceArrayTemplate(input, supportedType);
                    }
                }

                // The match is tested against the possibly rewritten name, so it uses the current
                // prefix. An entry can be added twice when the quote variant below also matches.
                if (supportedType.TypeName.StartsWith(input, StringComparison.InvariantCultureIgnoreCase))
                {
                    resultList.Add(supportedType);
                }

                AddTypeContainingQuotes(input, TypeClass.ARRAY, supportedType, resultList);
            }

            // Returning true makes this result final, and the reference and plain matching are
            // skipped.
            return true;
        }

        /// <summary>
        /// Rewrites a prefixed name so that its prefix comes from the current input. It leaves the
        /// name unchanged when either the input or the name does not parse as an Array.
        /// </summary>
        private void ReplaceArrayTemplate(string input, PlcLanguages.Public.BlockInterface.ISupportedType supportedType)
        {
            if (!TypeParser.ParseArray(input, out string dimensions, out string _))
            {
                return;
            }
            // The prefix is the input with the first parsed part cut from its end. It is then
            // joined with the first parsed part of the item's name, with one space guaranteed
            // between them.
            string prefix = input.Remove(input.Length - dimensions.Length, dimensions.Length); // remove old array dimensions

            if (!TypeParser.ParseArray(supportedType.TypeName, out string tmpDimensions, out string _))
            {
                return;
            }

            if (!prefix.EndsWith(" "))
            {
                prefix = string.Concat(prefix, " ");
            }

            supportedType.TypeName = prefix + tmpDimensions;
        }

        private static ArrayPrefixState GetPrefixState(string str, string previousDims)
        {
            // Names that do not parse as an Array have no prefix yet. For the others, the second
            // parsed part is compared case-insensitively with previousDims.
            if (!TypeParser.ParseArray(str, out string _, out string tmpDims))
            {
                return ArrayPrefixState.NotAdded;
            }

            return previousDims.Equals(tmpDims, StringComparison.InvariantCultureIgnoreCase)
                ? ArrayPrefixState.Added
                : ArrayPrefixState.AddedDifferentDims;
        }

        /// <summary>
        /// This ordinal comparison assumes non-null names, unlike CompareDataTypes, which tolerates
        /// null names.
        /// </summary>
        private static int ByName(PlcLanguages.Public.BlockInterface.ISupportedType supportedType, PlcLanguages.Public.BlockInterface.ISupportedType type)
            => string.Compare(supportedType.TypeName, type.TypeName, StringComparison.Ordinal);

        /// <summary>
        /// Adds the REF_TO/ARRAY prefix this list.
        /// </summary>
        private void AddTypeNamePrefix(List<PlcLanguages.Public.BlockInterface.ISupportedType> types, bool isRefTo, bool isArray, string dimensionsString)
        {
            // Nothing is prefixed when the context does not want prefixed names or when neither
            // REF_TO nor Array was typed.
            if (!m_IntellisenseContextInfo.IsTypeNamePrefixRequired)
                return;

            if (!isRefTo && !isArray)
                return;

            string parsedTypeNamePrefix = string.Empty;

            // When both are present, REF_TO comes first, which gives names of the form REF_TO
            // Array[x] of T, the same order GetAllSupportedTypes uses when it rebuilds the input.
            if (isRefTo)
            {
                parsedTypeNamePrefix += "REF_TO ";
            }

            if (isArray)
            {
                parsedTypeNamePrefix += "Array[" + dimensionsString + "] of ";
            }

            // Items are renamed in place, so the lists the caller already holds see the prefixed
            // names.
            foreach (PlcLanguages.Public.BlockInterface.ISupportedType st in types)
            {
                st.TypeName = parsedTypeNamePrefix + st.TypeName;
            }
        }

        private IEnumerable<PlcLanguages.Public.BlockInterface.ISupportedType> ApplyTypeRestrictionExtensionFilters(IEnumerable<PlcLanguages.Public.BlockInterface.ISupportedType> supportedTypes, PlcLanguages.Public.BlockInterface.IMemberContainer memberContainer, bool restrictForArrayType = false)
        {
            // All restriction logic lives in the extensions. The array flag lets them apply
            // element-type rules instead of plain variable rules.
            IExtensionManager extensionManager = m_Declaration.GetExtensionManager();
            return extensionManager.ExecuteTypeRestrictionExtensions(supportedTypes, memberContainer, restrictForArrayType);
        }

        /// <summary>
        /// Rebuilds the cached candidates as the basic types plus the given library UDTs, sorted
        /// and then run through the restriction filters for the context's array flag.
        /// </summary>
        private void UpdateAllSupportedTypes(List<PlcLanguages.Public.BlockInterface.ISupportedType> systemUdts, PlcLanguages.Public.BlockInterface.IMemberContainer memberContainer)
        {
            // This guards the AddRange below. m_BasicTypesStore is set in the constructor and in
            // FillAllSupportedTypesList.
            if (m_BasicTypesStore == null)
            {
                m_BasicTypesStore = new List<PlcLanguages.Public.BlockInterface.ISupportedType>();
            }

            m_AllSupportedTypes = new List<PlcLanguages.Public.BlockInterface.ISupportedType>();
            m_AllSupportedTypes.AddRange(m_BasicTypesStore);
            m_AllSupportedTypes.AddRange(systemUdts);
            m_AllSupportedTypes.Sort(CompareDataTypes);
            // Filtering after the sort keeps the order from CompareDataTypes, provided the
            // extensions preserve order.
            m_AllSupportedTypes = ApplyTypeRestrictionExtensionFilters(m_AllSupportedTypes, memberContainer, m_IntellisenseContextInfo.IsArrayType).ToList();
        }

        private static int CompareDataTypes(PlcLanguages.Public.BlockInterface.ISupportedType x, PlcLanguages.Public.BlockInterface.ISupportedType y)
        {
            // Null names sort before every named entry and are equal to each other. Named entries
            // compare ordinally.
            if (x.TypeName == null && y.TypeName == null)
            {
                return 0;
            }

            if (x.TypeName == null)
            {
                return -1;
            }

            return y.TypeName != null ? string.CompareOrdinal(x.TypeName, y.TypeName) : 1;
        }

        private static string GetDeclarationDisplay(SemanticDeclaration declaration, bool isLibElement, bool insideNamespace)
        {
            // Quoting is chosen only for plain, non-library, non-named-value declarations whose
            // fully qualified name equals their simple name.
            bool IsQuotedDisplayRequired()
            {
                if (declaration is INamedValueTypeDeclaration)
                {
                    return false;
                }
                // A qualified name that differs from the simple name is shown unquoted as the
                // fully qualified name.
                if (!declaration.FullyQualifiedName.Equals(declaration.Name))
                {
                    return false;
                }
                if (isLibElement)
                {
                    return false;
                }

                // Inside a namespace, quoting is needed only for names with special characters.
                // Outside any namespace, every eligible name is quoted.
                return !insideNamespace || declaration.Name.HasSpecialCharacter();
            }

            string name = IsQuotedDisplayRequired()
                ? declaration.Name.QuoteBlockName()
                : declaration.FullyQualifiedName;

            // Non-library entries inside a namespace get the "_." prefix. For example, a local
            // block Motor in a namespace is shown as _.Motor, while a library element is shown
            // with its fully qualified name and no prefix.
            string prefix = insideNamespace && !isLibElement ? "_." : string.Empty;

            return prefix + name;
        }

        private List<IIntellisenseFilter> GetIntellisenseFilter(string fullyQualifiedName, HashSet<BlockClass> allowedBlockClasses)
        {
            IIntellisenseFilterFactoryExtended intellisenseFilterFactoryExtended = m_IntellisenseServiceProvider.GetIntellisenseFilterFactory();

            // Function blocks and user data types are always searched. DB source entities are
            // added for every section except InOut.
            var declarationKindList = new HashSet<DeclarationKind>()
            {
                DeclarationKind.FUNCTION_BLOCK,
                DeclarationKind.USER_DATA_TYPE
            };

            // avoid recursion
            if (m_IntellisenseContextInfo.Section != Section.InOut)
            {
                declarationKindList.Add(DeclarationKind.DB_SOURCE_ENTITY);
            }

            var filters = new List<IIntellisenseFilter>
            {
                intellisenseFilterFactoryExtended.CreateFullyQualifiedNameFilter(new HashSet<string>{ fullyQualifiedName }),
                intellisenseFilterFactoryExtended.CreateDeclarationKindFilter(declarationKindList),
                intellisenseFilterFactoryExtended.CreateBlockClassFilter(allowedBlockClasses, m_SemanticTreeFactory),
            };

            // Without an accessibility check, hits are not restricted by unit access, for blocks
            // or for named value types.
            if (m_UnitAccessibilityCheck != null)
            {
                filters.Add(intellisenseFilterFactoryExtended.CreateUnitBlockAccessFilter(
                    m_Declaration.BlockLogicObject, m_UnitAccessibilityCheck, m_SemanticTreeFactory));

                filters.Add(new UnitNamedValueTypeAccessFilter(
                    m_Declaration.BlockLogicObject, m_UnitAccessibilityCheck, m_SemanticTreeFactory, m_IntellisenseContextInfo.Section));
            }

            return filters;
        }

        private (string nameSpace, string fqName) GetNamespaceInfo()
        {
            // Blocks without a namespace service are treated as being outside any namespace, with
            // an empty namespace and their plain name.
            var namespaceEntity = m_Declaration.BlockLogicObject.GetService<INamespaceEntity>();
            if (namespaceEntity != null)
            {
                return (namespaceEntity.Namespace, namespaceEntity.FullyQualifiedName);
            }

            return (string.Empty, m_Declaration.Name);
        }

        private ISemanticTree CreateSemanticTree()
        {
            // The target is resolved from the declaration's core object on every query, so a fresh
            // tree is created for each call.
            var target = m_DomainEntityAccess.GetSplSwTarget(m_Declaration.CoreObject.GetTarget());
            return m_SemanticTreeFactory.CreateSemanticTree(target);
        }

        /// <summary>
        /// This returns false when m_AllSupportedTypes is not filled.
        /// </summary>
        private bool IsOperandTypeSupported(TypeClass operandType)
            => m_AllSupportedTypes != null && m_AllSupportedTypes.Any(a => a.OperandType == operandType);

        /// <summary>
        /// Maps a declaration to its business object by kind. It returns null when there is no
        /// resolver or when the declaration kind is not handled here.
        /// </summary>
        internal static object GetBusinessLogic(IBusinessLogicResolver blResolver, SemanticDeclaration declaration)
        {
            if (blResolver == null)
            {
                return null;
            }

            // Blocks and data types are resolved as IIECPLObject, which the caller then tests for
            // ICodeBlock or IUserDataType.
            if (declaration is IBlockDeclaration || declaration is IDataTypeDeclaration)
            {
                return blResolver.GetBusinessLogic<IIECPLObject>(declaration);
            }

            // Named value type declarations are resolved directly as INamedValueType.
            if (declaration is INamedValueTypeDeclaration)
            {
                return blResolver.GetBusinessLogic<INamedValueType>(declaration);
            }

            return null;
        }
    }
}

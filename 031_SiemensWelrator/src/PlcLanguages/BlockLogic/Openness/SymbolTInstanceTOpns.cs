/*
 * Converts one symbol operand between its XML-style object form and the identifier data model used
 * by block logic, in both directions. Create validates the object's element list, creates any
 * tokens, then builds global, local, indirect or simple-access identifier data through the
 * dependency factory and adds each component to the resulting symbol path. Fill reads identifier
 * data back into a new object, deriving a scope, an address, components and an absolute offset
 * element, and advances a token counter passed by reference. The element list is ordered:
 * components come first and at most one absolute offset follows them, and Fill produces that order
 * while Create enforces it. A mutable CreateParameters object is shared by each call and changed
 * by Create (SecondUid, ActPosition).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Class SymbolTInstanceTOpns.
    /// </summary>
    public class SymbolTInstanceTOpns
    {
        /// <summary>
        /// Gets or sets the attributes.
        /// </summary>
        /// <value>The attributes.</value>
        public SymbolTAttributesOpns Attributes { get; set; }
        /// <summary>
        /// The is instance
        /// </summary>
        /// <value><c>true</c> if this instance is instance; otherwise, <c>false</c>.</value>
        public bool IsInstance { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is absolute offset defined.
        /// </summary>
        /// <value><c>true</c> if this instance is absolute offset defined; otherwise, <c>false</c>.</value>
        public bool IsAbsoluteOffsetDefined { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is address defined.
        /// </summary>
        /// <value><c>true</c> if this instance is address defined; otherwise, <c>false</c>.</value>
        public bool IsAddressDefined { get; set; }
        /// <summary>
        /// Gets or sets the component and comment list.
        /// </summary>
        /// <value>The component and comment list.</value>
        public IList<SymbolTInstanceTElementOpns> ComponentAndCommentList { get; set; }

        /// <summary>
        /// Last element that carries a component, or null when the list is null or has none; Fill
        /// uses it to hang slice and simple access modifiers on the final path component.
        /// </summary>
        private SymbolTInstanceTElementOpns LastComponentDefined =>
            ComponentAndCommentList?.LastOrDefault(c => c.IsComponentDefined);

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        /// <value>The address.</value>
        public AddressOpns Address { get; set; }

        /// <summary>
        /// Gets or sets the absolut offset.
        /// </summary>
        /// <value>The absolut offset.</value>
        public AbsoluteOffsetOpns AbsoluteOffset { get; set; }

        //------------------ create ------------------
        #region Create

        internal static IIdentDataEOM Create(
            SymbolTInstanceTOpns symbolTInstanceT,
            CreateParameters createParams,
            ProgrammingLanguage language = ProgrammingLanguage.STL)
        {
            // Every argument and dependency member checked here is used further down without null
            // checks, so the failures surface here as argument exceptions instead of later as null
            // references.
            if (symbolTInstanceT == null) throw new ArgumentNullException("symbolTInstanceT");
            if (createParams == null) throw new ArgumentNullException("createParams");
            if (createParams.Dependency == null) throw new ArgumentException("createParams.Dependency == null", "createParams");
            if (createParams.Dependency.CompileUnit == null) throw new ArgumentException("createParams.Dependency.CompileUnit == null", "createParams");
            if (createParams.Dependency.IdentManager == null) throw new ArgumentException("createParams.Dependency.IdentManager == null", "createParams");

            // Scope, Uid and OperationID must already be marked as set by the caller; Create
            // itself only reads Scope as a fallback when the symbol's own attributes have none.
            if (createParams.IsSetScope == false) throw new ArgumentException("Scope should be set.", "createParams");
            if (createParams.IsSetUid == false) throw new ArgumentException("Uid should be set.", "createParams");
            if (createParams.IsSetOperationID == false) throw new ArgumentException("OperationID should be set.", "createParams");
            // Only LAD needs a position, and Create advances ActPosition at the end for every
            // language, so callers creating a run of operands can reuse one parameter object.
            if (language == ProgrammingLanguage.LAD && createParams.IsSetActPosition == false) throw new ArgumentException("ActPosition should be set.", "createParams");

            SymbolTAttributesOpns attributes = symbolTInstanceT.Attributes;
            if (attributes.IsUIdDefined)
            {
                // An explicit UId attribute is rejected for LAD with a user-facing feedback
                // message instead of being passed on.
                if (language == ProgrammingLanguage.LAD)
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedTagOrAttribute", "UId", createParams.ParentUid);

                // The symbol's own UId is handed on as SecondUid; the else branch resets it to 0
                // so a value from an earlier call on the same parameter object is not carried into
                // this one.
                createParams.SecondUid = attributes.UId;
            }
            else
                createParams.SecondUid = 0;

            // Validation runs before token creation so a malformed list fails before any token is
            // created.
            CheckComponentAndCommentListValidation(symbolTInstanceT, language, createParams.ParentUid);
            CreateToken(symbolTInstanceT, language, createParams.ParentUid);

            IIdentDataEOM result = null;
            // True only when exactly one component exists and it carries a simple access modifier;
            // that case bypasses scope, absolute offset and symbol path handling and lets the
            // component build the whole result.
            if (IsSimpleAccessModifierDefined(symbolTInstanceT))
            {
                result = CreateSimpleAccessWithSimpleAccessModifier(symbolTInstanceT, createParams);
            }
            else
            {
                // Both modifiers are read even when the absolute offset branch ignores them, so
                // their placement rules are still enforced there: a modifier on any component
                // other than the last throws.
                AccessModifier sliceAccessModifier = GetSliceAccessModifier(symbolTInstanceT, createParams.ParentUid);
                SimpleAccessModifier simpleAccessModifier = GetSimpleAccessModifierModifier(symbolTInstanceT, createParams.ParentUid);
                ISymbolPathDataEOM symbolPathDataEOM = null;
                uint absoluteOffset;
                // An absolute offset element turns the operand into an indirect access, taking
                // priority over the scope switch.
                if (TryGetAbsoluteOffset(symbolTInstanceT, out absoluteOffset))
                {
                    result = CreateIndirectDBAccess(createParams, absoluteOffset, out symbolPathDataEOM);
                }
                else
                {
                    // The symbol's own Scope attribute wins over the scope in the parameters, e.g.
                    // a symbol marked LocalVariable inside a global-scoped operation still becomes
                    // local access.
                    OpnsOperandScope scope = attributes.IsScopeDefined ? attributes.Scope : createParams.Scope;

                    // Only global and local scopes build data; any other scope value leaves result
                    // and the path null, so Create returns null and adds no path elements.
                    switch (scope)
                    {
                        case OpnsOperandScope.GlobalVariable:
                            result = CreateGlobalAccess(createParams, simpleAccessModifier,
                                sliceAccessModifier, out symbolPathDataEOM);
                            break;
                        case OpnsOperandScope.LocalVariable:
                            result = CreateLocalAccess(createParams, simpleAccessModifier,
                                sliceAccessModifier, out symbolPathDataEOM);
                            break;
                    }
                }

                // The path is the global or local variable inside the created data (for indirect
                // access, the accessed global variable), and every component is appended to it in
                // list order.
                if (symbolPathDataEOM != null)
                    AddSymbolPathElements(symbolTInstanceT, symbolPathDataEOM, createParams, language);
            }

            // Incremented on every successful return, including the simple access path and a null
            // result.
            createParams.ActPosition++;
            return result;
        }

        /// <summary>
        /// Builds global identifier data carrying both modifiers and returns its GlobalVariable as
        /// the path that components are added to; a factory failure becomes a NothingIsImported
        /// user error.
        /// </summary>
        private static IIdentDataEOM CreateGlobalAccess(
            CreateParameters createParams,
            SimpleAccessModifier simpleAccessModifier,
            AccessModifier sliceAccessModifier,
            out ISymbolPathDataEOM symbolPathDataEOM)
        {
            IIdentDataEOM result;
            if (createParams.Dependency.FactoryForIdentData.TryCreateGlobalDataForImport(
                simpleAccessModifier, sliceAccessModifier, out result) == false)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NothingIsImported", String.Empty, createParams.ParentUid);
            }

            symbolPathDataEOM = result?.GlobalVariable;
            return result;
        }

        /// <summary>
        /// Local counterpart of CreateGlobalAccess; the factory call takes only the slice modifier.
        /// </summary>
        internal static IIdentDataEOM CreateLocalAccess(
            CreateParameters createParams,
            SimpleAccessModifier simpleAccessModifier,
            AccessModifier sliceAccessModifier,
            out ISymbolPathDataEOM symbolPathDataEOM)
        {
            // Local variables cannot take a simple access modifier, so any value other than NotSet
            // is rejected with an InvalidTagOrAttribute message.
            if (simpleAccessModifier != SimpleAccessModifier.NotSet)
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidTagOrAttribute", "SimpleAccessModifier", "Attibute", createParams.ParentUid);

            IIdentDataEOM result;
            if (createParams.Dependency.FactoryForIdentData.TryCreateLocalDataForImport(
                sliceAccessModifier, out result) == false)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NothingIsImported", String.Empty, createParams.ParentUid);
            }

            symbolPathDataEOM = result?.LocalVariable;
            return result;
        }

        /// <summary>
        /// Two factory steps: first a plain global data object without modifiers, whose
        /// GlobalVariable becomes the path for the components, then an indirect access that wraps
        /// it with the offset and the operand type from the parameters.
        /// </summary>
        private static IIdentDataEOM CreateIndirectDBAccess(
            CreateParameters createParams,
            uint absoluteOffset,
            out ISymbolPathDataEOM symbolPathDataEOM)
        {
            IIdentDataEOM globalDataEOM;
            if (createParams.Dependency.FactoryForIdentData.TryCreateGlobalDataForImport(
                SimpleAccessModifier.NotSet, AccessModifier.NotSet, out globalDataEOM) == false)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NothingIsImported", String.Empty, createParams.ParentUid);
            }

            symbolPathDataEOM = globalDataEOM?.GlobalVariable;
            IIdentDataEOM result;
            // The returned result is the indirect access object, not the global data, while
            // symbolPathDataEOM still points into the wrapped global variable.
            if (createParams.Dependency.FactoryForIdentData.TryCreateIndirectAccessData(
                absoluteOffset, globalDataEOM, createParams.OperandType, out result) == false)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NothingIsImported", String.Empty, createParams.ParentUid);
            }

            return result;
        }
        #endregion

        //  ------------- fill ------------------
        #region Fill

        internal static SymbolTInstanceTOpns Fill(
            CreateDependency dependency,
            IIdentDataEOM symbolData,
            ref int currentTokenNumber,
            int dataBlockUid = 0,
            ProgrammingLanguage language = ProgrammingLanguage.STL)
        {
            // With null input the result has default attributes, a null element list and the token
            // counter stays unchanged.
            SymbolTInstanceTOpns result = new SymbolTInstanceTOpns();
            if (symbolData != null)
            {
                // Scope is decided by the first non-null member in this order: instruction, local
                // variable, constant, global variable, call, indirect access; if none is set it
                // stays Undef.
                OpnsOperandScope scope = OpnsOperandScope.Undef;
                if (symbolData.Instruction != null)
                {
                    scope = OpnsOperandScope.Instruction;
                }
                else if (symbolData.LocalVariable != null)
                {
                    scope = OpnsOperandScope.LocalVariable;
                }
                else if (symbolData.Constant != null)
                {
                    ConstantKindEOM? kindEOM = symbolData.Constant.Kind;
                    // Only a LocalConstant maps to local scope; any other kind, including a null
                    // kind, counts as global.
                    if (kindEOM == ConstantKindEOM.LocalConstant)
                        scope = OpnsOperandScope.LocalVariable;
                    else
                        scope = OpnsOperandScope.GlobalVariable;
                }
                else if (symbolData.GlobalVariable != null)
                {
                    scope = OpnsOperandScope.GlobalVariable;
                }
                else if (symbolData.Call != null)
                {
                    scope = OpnsOperandScope.GlobalVariable;
                }
                else if (symbolData.IndirectAccess != null)
                {
                    scope = OpnsOperandScope.GlobalVariable;
                }

                // The attributes are derived only from the scope and the data block uid; nothing
                // else from the identifier data feeds them here.
                result.Attributes = SymbolTAttributesOpns.Fill(scope, dataBlockUid);

                result.ComponentAndCommentList = new List<SymbolTInstanceTElementOpns>();

                AbsoluteOffsetOpns absoluteOffsetOpns = null;
                // For indirect access the offset is captured first, then symbolData is replaced by
                // the accessed symbol, so all later checks and the components describe that
                // symbol, not the wrapper.
                if (symbolData.IndirectAccess != null)
                {
                    absoluteOffsetOpns = AbsoluteOffsetOpns.Fill(symbolData);
                    symbolData = symbolData.IndirectAccess.AccessedSymbol;
                }

                // An address is only produced for non-local symbols without an absolute offset;
                // local variables and indirect accesses get none.
                if (symbolData.LocalVariable == null && absoluteOffsetOpns == null)
                {
                    AddressOpns address = AddressOpns.Fill(symbolData);
                    FillAddress(result, address, ref currentTokenNumber, language);
                }

                // Instructions get no component elements at all; only scope, address and token
                // counter are filled for them.
                if (symbolData.Instruction == null)
                {
                    // A named global constant with a non-blank name becomes a single component
                    // built from the whole identifier data instead of from a symbol path.
                    if (symbolData.GlobalVariable != null &&
                        symbolData.GlobalVariable.Kind != null &&
                        symbolData.GlobalVariable.Kind.Value == GlobalDataKindEOM.NamedConstant &&
                        string.IsNullOrWhiteSpace(symbolData.GlobalVariable.Name) == false)
                    {
                        FillSimpleAccess(symbolData, result);
                    }
                    else if(symbolData.LocalVariable != null)
                    {
                        FillWelratorStorage(dependency, symbolData, result);
                    }
                    else if (symbolData.GlobalVariable != null)
                    {
                        GlobalDataKindEOM? globalDataKindEOM =symbolData.GlobalVariable.Kind;
                        // Flag test on the nullable kind: a null kind makes the AND null, the
                        // comparison false, and the symbol is treated as non-DB and read through
                        // its symbol path.
                        var isDB = (globalDataKindEOM & GlobalDataKindEOM.DataBlock) == GlobalDataKindEOM.DataBlock;
                        if (isDB)
                        {
                            FillComponentAndCommentList(symbolData, result);
                        }
                        else
                        {
                            FillWelratorStorage(dependency, symbolData, result);
                        }
                    }
                    else
                    {
                        // Reached for calls and for anything else without a global or local
                        // variable; one component is built from the whole identifier data.
                        FillComponentAndCommentList(symbolData, result);
                    }
                }

                // The offset element is appended after all components, which is the order
                // CheckComponentAndCommentListValidation demands when the object is later passed
                // to Create.
                FillAbsoluteOffset(absoluteOffsetOpns, result);
                // One token number is consumed per filled symbol, regardless of how many
                // components it produced.
                currentTokenNumber++;
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Gets the component count.
        /// </summary>
        /// <param name="symbolTInstanceT">The symbol t instance t.</param>
        /// <returns>System.Int32.</returns>
        private static int GetComponentCount(SymbolTInstanceTOpns symbolTInstanceT)
        {
            // Null instance or list yields 0, so callers comparing against 1 treat them as having
            // no single component.
            return symbolTInstanceT?.ComponentAndCommentList?.Count(c => c.IsComponentDefined) ?? default(int);
        }

        /// <summary>
        /// Checks the component and comment list validation.
        /// </summary>
        /// <param name="symbolTInstanceT">The symbol t instance t.</param>
        /// <param name="language">The language.</param>
        /// <param name="parentUId">The parent u identifier.</param>
        private static void CheckComponentAndCommentListValidation(
            SymbolTInstanceTOpns symbolTInstanceT,
            ProgrammingLanguage language = ProgrammingLanguage.STL,
            string parentUId = "")
        {
            // A null or empty list fails with the same MissingChild message as a list that has no
            // component element.
            if (symbolTInstanceT.ComponentAndCommentList == null || symbolTInstanceT.ComponentAndCommentList.Count == 0)
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingChild", "Component", parentUId);

            // The loop enforces per-element rules and tracks two flags so order can be checked:
            // components may appear only before the single absolute offset element.
            bool isComponentDefined = false;
            bool absOffsetDefined = false;
            foreach (SymbolTInstanceTElementOpns symbolTInstanceTElementOpns in symbolTInstanceT.ComponentAndCommentList)
            {
                // Tokens are rejected outright for the languages where OpnsStaticHelper2.IsKopFup
                // returns true.
                if (OpnsStaticHelper2.IsKopFup(language) && symbolTInstanceTElementOpns.IsTokenDefined)
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedToken", parentUId);

                // A token element must always come with a comment list; a bare token is reported
                // as a missing Comment node.
                if (symbolTInstanceTElementOpns.IsTokenDefined && symbolTInstanceTElementOpns.IsCommentGListDefined == false)
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode", "Comment", parentUId);
                if (language == ProgrammingLanguage.LAD && symbolTInstanceTElementOpns.IsCommentGListDefined)
                {
                    // The reported node name depends only on the first comment entry: LineComment
                    // if it is a line comment, otherwise Comment.
                    string nodeName = symbolTInstanceTElementOpns.CommentGList.First().IsLineCommentDefined
                        ? "LineComment"
                        : "Comment";
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedNode", nodeName, parentUId);
                }
                // Each element must carry a component or an absolute offset; an element with only
                // a token and comments fails here.
                if (symbolTInstanceTElementOpns.IsComponentDefined == false && symbolTInstanceTElementOpns.IsAbsoluteOffsetDefined == false)
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode", "Component", parentUId);

                if (symbolTInstanceTElementOpns.IsAbsoluteOffsetDefined)
                {
                    if (absOffsetDefined == true)
                        throw new UserException("FeedbackOpenness", "Opns_TooMuchNode", "AbsoluteOffset", 1.ToString(), "Symbol", parentUId);
                    absOffsetDefined = true;
                }
                else if (symbolTInstanceTElementOpns.IsComponentDefined)
                {
                    isComponentDefined = true;

                    // Example: [Component, AbsoluteOffset] passes, [AbsoluteOffset, Component]
                    // throws NodeInWrongPlace at the component.
                    if (absOffsetDefined)
                        throw new UserException("FeedbackOpenness", "Opns_NodeInWrongPlace", "Component", "AbsoluteOffset", "Symbol", parentUId);
                }
            }

            // A list holding only an absolute offset element passes the loop but fails here.
            if (isComponentDefined == false)
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingChild", "Component", parentUId);

            // An address is accepted only as informative data, which requires both
            // IsInformativeDefined and IsInformative; Fill sets both, so its output passes this
            // check.
            if (symbolTInstanceT.IsAddressDefined)
            {
                // The cast assumes Address and its attributes are present whenever
                // IsAddressDefined is true.
                AddressAttributesOpns addressAttributes = (AddressAttributesOpns)symbolTInstanceT.Address.Attributes;
                if (addressAttributes.IsInformativeDefined == false || addressAttributes.IsInformative == false)
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedNode", "Address", parentUId);
            }
        }

        /// <summary>
        /// Creates the simple access with simple access modifier.
        /// </summary>
        /// <param name="symbolTInstanceT">The symbol t instance t.</param>
        /// <param name="createParams">The create parameters.</param>
        /// <returns>IIdentDataEOM.</returns>
        private static IIdentDataEOM CreateSimpleAccessWithSimpleAccessModifier(SymbolTInstanceTOpns symbolTInstanceT, CreateParameters createParams)
        {
            // Called only after IsSimpleAccessModifierDefined returned true, so exactly one
            // component exists and the loop returns it; the null return is reached only if that
            // precondition does not hold.
            if (GetComponentCount(symbolTInstanceT) == 1)
            {
                foreach (SymbolTInstanceTElementOpns elementOpns in symbolTInstanceT.ComponentAndCommentList)
                {
                    if (elementOpns.IsComponentDefined && elementOpns.Component.Attributes.IsSimpleAccessModifierDefined)
                        return ComponentOpns.Create(elementOpns.Component, createParams);
                }
            }
            return null;
        }

        /// <summary>
        /// Determines whether [is simple access modifier defined] [the specified symbol t instance t].
        /// </summary>
        /// <param name="symbolTInstanceT">The symbol t instance t.</param>
        /// <returns><c>true</c> if [is simple access modifier defined] [the specified symbol t instance t]; otherwise, <c>false</c>.</returns>
        private static bool IsSimpleAccessModifierDefined(SymbolTInstanceTOpns symbolTInstanceT)
        {
            // The single-component condition means a simple access modifier on one of several
            // components does not take this path but goes to GetSimpleAccessModifierModifier
            // instead.
            if (GetComponentCount(symbolTInstanceT) == 1)
            {
                return symbolTInstanceT.ComponentAndCommentList.Any(c => c.IsComponentDefined && c.Component.Attributes.IsSimpleAccessModifierDefined);
            }
            return false;
        }

        /// <summary>
        /// Determines whether [is access modifier defined] [the specified symbol t instance t].
        /// </summary>
        /// <param name="symbolTInstanceT">The symbol t instance t.</param>
        /// <returns><c>true</c> if [is access modifier defined] [the specified symbol t instance t]; otherwise, <c>false</c>.</returns>
        private static bool IsAccessModifierDefined(SymbolTInstanceTOpns symbolTInstanceT)
        {
            // Same single-component test as IsSimpleAccessModifierDefined, but for the general
            // access modifier flag.
            if (GetComponentCount(symbolTInstanceT) == 1)
            {
                return symbolTInstanceT.ComponentAndCommentList.Any(c => c.IsComponentDefined && c.Component.Attributes.IsAccessModifierDefined);
            }
            return false;
        }

        /// <summary>
        /// Creates the token.
        /// </summary>
        /// <param name="symbolTInstanceT">The symbol t instance t.</param>
        /// <param name="language">The language.</param>
        /// <param name="parentUId">The parent u identifier.</param>
        /// <exception cref="UserException">Openness_FeedBack_NotSupportedNode,Token,parentUId</exception>
        private static void CreateToken(
            SymbolTInstanceTOpns symbolTInstanceT,
            ProgrammingLanguage language,
            string parentUId)
        {
            // Tokens are created in list order; elements without a token are skipped.
            foreach (SymbolTInstanceTElementOpns symbolTInstanceTElementOpns in symbolTInstanceT.ComponentAndCommentList)
            {
                if (symbolTInstanceTElementOpns.IsTokenDefined)
                {
                    // Within Create this check follows validation, which already rejects tokens
                    // for these languages under the NotSupportedToken message key.
                    if (OpnsStaticHelper2.IsKopFup(language))
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedNode", "Token", parentUId);

                    TokenOpns.Create(symbolTInstanceTElementOpns.Token, language, parentUId);
                }
            }
        }

        /// <summary>
        /// Fills the address.
        /// </summary>
        /// <param name="symbol">The symbol.</param>
        /// <param name="address">The address.</param>
        /// <param name="currentTokenNumber">The current token number.</param>
        /// <param name="language">The language.</param>
        private static void FillAddress(SymbolTInstanceTOpns symbol, AddressOpns address, ref int currentTokenNumber, ProgrammingLanguage language = ProgrammingLanguage.STL)
        {
            // A null address or address without attributes leaves the symbol without an address
            // and IsAddressDefined untouched.
            if (address != null && address.Attributes != null)
            {
                symbol.Address = address;
                // Marking the address informative is what lets it pass the informative-only
                // address rule when the object is fed back into Create.
                symbol.IsAddressDefined = true;
                ((AddressAttributesOpns)symbol.Address.Attributes).IsInformative = true;
                ((AddressAttributesOpns)symbol.Address.Attributes).IsInformativeDefined = true;

                // Except for PG, an address without its own type inherits the symbol's non-empty
                // type, e.g. symbol type Int and empty address type gives an Int address.
                if (language != ProgrammingLanguage.PG && String.IsNullOrEmpty(((AddressAttributesOpns)symbol.Address.Attributes).Type) && string.IsNullOrEmpty(symbol.Attributes.Type) == false)
                {
                    //The address takes over the type of the symbol when it has none of its own
                    ((AddressAttributesOpns)symbol.Address.Attributes).Type = symbol.Attributes.Type;
                }
            }
        }

        /// <summary>
        /// Fills the absolute offset.
        /// </summary>
        /// <param name="absolutOffset">The absolut offset.</param>
        /// <param name="symbol">The symbol.</param>
        private static void FillAbsoluteOffset(AbsoluteOffsetOpns absolutOffset, SymbolTInstanceTOpns symbol)
        {
            // Null means the data had no indirect access, and nothing is appended.
            if (absolutOffset != null)
            {
                var symbolTInstanceTElementOpns = new SymbolTInstanceTElementOpns
                {
                    AbsoluteOffset = absolutOffset,
                    IsAbsoluteOffsetDefined = true
                };

                symbol.ComponentAndCommentList.Add(symbolTInstanceTElementOpns);
            }
        }

        /// <summary>
        /// The element is added only when ComponentOpns.Fill returns a component, so the list may
        /// end up without components.
        /// </summary>
        private static void FillComponentAndCommentList(IIdentDataEOM identData, SymbolTInstanceTOpns symbol)
        {
            var symbolTInstanceTElementOpns = new SymbolTInstanceTElementOpns();
            symbolTInstanceTElementOpns.Component = ComponentOpns.Fill(identData);
            if (symbolTInstanceTElementOpns.Component != null)
            {
                symbolTInstanceTElementOpns.IsComponentDefined = true;
                symbol.ComponentAndCommentList.Add(symbolTInstanceTElementOpns);
            }
        }

        /// <summary>
        /// Builds one component per symbol path entry, then attaches modifiers from the variable
        /// data to the last component.
        /// </summary>
        private static void FillWelratorStorage(CreateDependency dependency, IIdentDataEOM identData, SymbolTInstanceTOpns symbol)
        {
            // The global variable is preferred; the local variable is used only when no global one
            // exists.
            ISymbolPathDataEOM symbolPathDataEOM = (ISymbolPathDataEOM)identData.GlobalVariable ?? identData.LocalVariable;

            // An empty path adds no components and also skips both modifiers, since they need a
            // last component to attach to.
            if (symbolPathDataEOM.SymbolPath.Any())
            {
                foreach (ISymbolPathData symbolPathData in symbolPathDataEOM.SymbolPath)
                {
                    var symbolTInstanceTElementOpns = new SymbolTInstanceTElementOpns
                    {
                        Component = ComponentOpns.Fill(dependency, symbolPathData),
                        IsComponentDefined = true
                    };

                    symbol.ComponentAndCommentList.Add(symbolTInstanceTElementOpns);
                }

                // Only path objects that also implement the access modifier interface can carry a
                // slice modifier; NotSet and null are both ignored.
                if (symbolPathDataEOM is IAccessModifierDataEOM accessModifierDataEOM)
                {
                    if (accessModifierDataEOM.AccessModifier != null &&
                        accessModifierDataEOM.AccessModifier != AccessModifier.NotSet)
                    {
                        // Putting the slice modifier on the last component matches
                        // GetSliceAccessModifier, which throws if any component follows one that
                        // carries it.
                        var symbolTInstanceTElementOpns = symbol.LastComponentDefined;
                        if (symbolTInstanceTElementOpns != null && symbolTInstanceTElementOpns.IsComponentDefined)
                        {
                            symbolTInstanceTElementOpns.Component.Attributes.SliceAccessModifier = accessModifierDataEOM.AccessModifier.Value;
                            symbolTInstanceTElementOpns.Component.Attributes.IsSliceAccessModifierDefined = true;
                        }
                    }
                }

                // Simple access modifiers are read only from global variables, mirroring
                // CreateLocalAccess, which rejects them for local variables.
                if (identData.GlobalVariable != null)
                {
                    if (identData.GlobalVariable.SimpleAccessModifier != null &&
                        identData.GlobalVariable.SimpleAccessModifier != SimpleAccessModifier.NotSet)
                    {
                        var symbolTInstanceTElementOpns = symbol.LastComponentDefined;
                        if (symbolTInstanceTElementOpns != null && symbolTInstanceTElementOpns.IsComponentDefined)
                        {
                            symbolTInstanceTElementOpns.Component.Attributes.SimpleAccessModifier = identData.GlobalVariable.SimpleAccessModifier.Value;
                            symbolTInstanceTElementOpns.Component.Attributes.IsSimpleAccessModifierDefined = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike FillComponentAndCommentList, the element is added and marked as a component even
        /// when ComponentOpns.Fill returns null.
        /// </summary>
        private static void FillSimpleAccess(IIdentDataEOM identData, SymbolTInstanceTOpns symbol)
        {
            var symbolTInstanceTElementOpns = new SymbolTInstanceTElementOpns();
            symbolTInstanceTElementOpns.Component = ComponentOpns.Fill(identData);
            symbolTInstanceTElementOpns.IsComponentDefined = true;

            symbol.ComponentAndCommentList.Add(symbolTInstanceTElementOpns);
        }

        /// <summary>
        /// Returns true and the bit offset of the last offset element found; validation allows only
        /// one, so in Create this is the only one.
        /// </summary>
        private static bool TryGetAbsoluteOffset(SymbolTInstanceTOpns symbolTInstanceT, out uint absoluteOffset)
        {
            bool result = false;
            absoluteOffset = 0;
            foreach (SymbolTInstanceTElementOpns componentAndAbsoluteOffset in symbolTInstanceT.ComponentAndCommentList)
            {
                if (componentAndAbsoluteOffset.IsAbsoluteOffsetDefined)
                {
                    // The stored value is the BitOffset attribute, cast to an unsigned value for
                    // the factory.
                    absoluteOffset = (uint)componentAndAbsoluteOffset.AbsoluteOffset.Attributes.BitOffset;
                    result = true;
                }
            }
            return result;
        }

        internal static void AddSymbolPathElements(
            SymbolTInstanceTOpns symbolTInstanceT,
            ISymbolPathDataEOM symbolPathDataEOM,
            CreateParameters createParams,
            ProgrammingLanguage language)
        {
            // Components are created into the path in list order, so the order of the list is the
            // order of the path; offset, token and comment-only elements are skipped.
            foreach (SymbolTInstanceTElementOpns componentAndComment in symbolTInstanceT.ComponentAndCommentList)
            {
                if (componentAndComment.IsComponentDefined)
                {
                    ComponentOpns.Create(componentAndComment.Component, symbolPathDataEOM, createParams, language);
                }
            }
        }

        /// <summary>
        /// Returns the slice modifier of the last component if it has one, otherwise NotSet.
        /// </summary>
        private static AccessModifier GetSliceAccessModifier(SymbolTInstanceTOpns symbolTInstanceT, string parentUId)
        {
            var result = AccessModifier.NotSet;
            foreach (SymbolTInstanceTElementOpns componentAndComment in symbolTInstanceT.ComponentAndCommentList)
            {
                if (componentAndComment.IsComponentDefined)
                {
                    // Example: [A with slice modifier, B] throws at B because result is already
                    // set; [A, B with slice modifier] returns B's modifier.
                    if (result != AccessModifier.NotSet)
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidTagOrAttribute", "SliceAccessModifier", "Attibute", parentUId);

                    if (componentAndComment.Component.Attributes.IsSliceAccessModifierDefined)
                        result = componentAndComment.Component.Attributes.SliceAccessModifier;
                }
            }

            return result;
        }

        private static SimpleAccessModifier GetSimpleAccessModifierModifier(SymbolTInstanceTOpns symbolTInstanceT, string parentUId)
        {
            var result = SimpleAccessModifier.NotSet;
            // Same placement rule as GetSliceAccessModifier for the simple access modifier: only
            // the last component may carry it.
            foreach (SymbolTInstanceTElementOpns componentAndComment in symbolTInstanceT.ComponentAndCommentList.Where(c => c.IsComponentDefined))
            {
                if (result != SimpleAccessModifier.NotSet)
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidTagOrAttribute", "SimpleAccessModifier", "Attibute", parentUId);

                if (componentAndComment.Component.Attributes.IsSimpleAccessModifierDefined)
                    result = componentAndComment.Component.Attributes.SimpleAccessModifier;
            }

            return result;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // Text form is built from the element list alone; the flags, address and attributes do
            // not appear in it.
            return SymbolTInstanceTElementOpns.ToString(ComponentAndCommentList);
        }

        /// <summary>
        /// Clear this instance.
        /// </summary>
        public virtual void Clear()
        {
            // Attributes, Address and AbsoluteOffset keep their values; only the three flags and
            // the element list are reset.
            IsAbsoluteOffsetDefined = false;
            IsAddressDefined = false;
            IsInstance = false;
            ComponentAndCommentList = new List<SymbolTInstanceTElementOpns>();
        }

        //-------------- constructor-----------

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolTInstanceTOpns"/> class.
        /// </summary>
        public SymbolTInstanceTOpns()
        {
            // The element list stays null here; Fill and Clear are the members that supply an
            // empty list.
            Attributes = new SymbolTAttributesOpns();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolTInstanceTOpns" /> class.
        /// </summary>
        /// <param name="componentAndCommentList">The component and comment list.</param>
        public SymbolTInstanceTOpns(List<SymbolTInstanceTElementOpns> componentAndCommentList)
        {
            Attributes = new SymbolTAttributesOpns();
            // The given list is stored as is, so later changes to the caller's list are visible
            // through this instance.
            ComponentAndCommentList = componentAndCommentList;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolTInstanceTOpns"/> class.
        /// </summary>
        /// <param name="symbolTInstanceT">The symbol t instance t.</param>
        /// <exception cref="System.ArgumentNullException">symbolTInstanceT</exception>
        public SymbolTInstanceTOpns(SymbolTInstanceTOpns symbolTInstanceT)
        {
            // Copy constructor: address, offset and every element are copied through their own
            // copy constructors, and attributes through Clone.
            if (symbolTInstanceT == null) throw new ArgumentNullException("symbolTInstanceT");

            if (symbolTInstanceT.AbsoluteOffset != null)
                AbsoluteOffset = new AbsoluteOffsetOpns(symbolTInstanceT.AbsoluteOffset);
            if (symbolTInstanceT.Address != null)
                Address = new AddressOpns(symbolTInstanceT.Address);
            // Null attributes stay null in the copy instead of being replaced by a default
            // instance.
            Attributes = (SymbolTAttributesOpns)symbolTInstanceT.Attributes?.Clone();
            IsAbsoluteOffsetDefined = symbolTInstanceT.IsAbsoluteOffsetDefined;
            IsAddressDefined = symbolTInstanceT.IsAddressDefined;
            IsInstance = symbolTInstanceT.IsInstance;

            // A null list in the source stays null in the copy rather than becoming empty.
            if (symbolTInstanceT.ComponentAndCommentList != null)
            {
                ComponentAndCommentList = new List<SymbolTInstanceTElementOpns>();
                foreach (SymbolTInstanceTElementOpns componentAndComment in symbolTInstanceT.ComponentAndCommentList)
                {
                    var componentAndCommentNew = new SymbolTInstanceTElementOpns(componentAndComment);
                    ComponentAndCommentList.Add(componentAndCommentNew);
                }
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object" /> is equal to this instance.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns><c>true</c> if the specified <see cref="T:System.Object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object other)
        {
            // Any object that is not of this type, including null, compares unequal.
            var otherObj = other as SymbolTInstanceTOpns;
            if (otherObj == null)
                return false;

            // Flags are compared directly and then the members through
            // OpnsStaticHelper2.AreObjectsEquals; all must match for true.
            bool equal = IsAbsoluteOffsetDefined == otherObj.IsAbsoluteOffsetDefined;
            equal &= IsAddressDefined == otherObj.IsAddressDefined;
            equal &= IsInstance == otherObj.IsInstance;

            equal &= OpnsStaticHelper2.AreObjectsEquals(AbsoluteOffset, otherObj.AbsoluteOffset);
            equal &= OpnsStaticHelper2.AreObjectsEquals(Address, otherObj.Address);
            equal &= OpnsStaticHelper2.AreObjectsEquals(Attributes, otherObj.Attributes);
            equal &= OpnsStaticHelper2.AreObjectsEquals((List<SymbolTInstanceTElementOpns>)ComponentAndCommentList, (List<SymbolTInstanceTElementOpns>)otherObj.ComponentAndCommentList);
            return equal;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>System.Object.</returns>
        public virtual object Clone()
        {
            // Produces an independent copy through the copy constructor, including new element
            // objects.
            return new SymbolTInstanceTOpns(this);
        }
        #endregion
    }
}

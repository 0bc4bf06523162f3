/*
 * Holds one parsed operand token and turns it into an identifier object through the ident
 * manager's factory. A structured access is a chain of these objects linked by NextComponent, and
 * each element can carry index expressions in Index. MakeOperand builds either a path-based ident,
 * going through TryGetPathElements and the %DBx check in MakeIndirectDBAccessIdent, or a
 * single-name ident that may be replaced by an absolute-address access. MakeInstanceDB handles
 * instance DB operands and GetPathElements exposes the path alone. Failures are logged against
 * statementUId and their cross-reference locations removed. TryGetPathElements changes Name and
 * Property on the object itself, which affects later calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using JetBrains.Annotations;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.ParserInternals;
using Siemens.Welrator.PlcLanguages.PLInterface;
using ParserCompileFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>[...]</summary>
    [DebuggerDisplay("Name={Name}, Scope={Scope}, SymbolKind={SymbolKind}, " +
        "HasIndex={Index!=null}, Valid={Valid}")]
    internal class ParserIdentInfo
    {
        // [...]
        public byte BitNumber { get; set; }

        /// <summary>[...]</summary>
        public ushort BlockNumber {get;set;}

        /// <summary>[...]</summary>
        public string Name { get; set; }

        /// <summary>[...]</summary>
        public bool IsSkz { get; set; }

        /// <summary>[...]</summary>
        public ParserIdentInfo NextComponent { get; set; }

        /// <summary>[...]</summary>
        [CanBeNull]
        public ParserStatementInfo[] Index { get; set; }

        /// <summary>[...]</summary>
        public TokenProperty Property { get; set; }

        /// <summary>[...]</summary>
        public OperandScope Scope { get; set; }

        internal string SyntaxErrorString { get; set; }

        /// <summary>[...]</summary>
        public SimpleAccessModifier SimpleAccessModifier { get; set; }

        /// <summary>[...]</summary>
        internal SymbolKind SymbolKind { get; set; }

        /// <summary>[...]</summary>
        internal bool Valid { get; set; } = true;

        /// <summary>[...]</summary>
        public ParserIdentInfo(string name)
        {
            // Sets only the name; Valid starts true, and other properties stay at their defaults
            // until the parser fills them.
            Name = name;
        }

        /// <summary>[...]</summary>
        [CanBeNull]
        internal IIdent MakeOperand(int statementUId,
            IIdentManager identManager,
            CrossRefLocation? xref, 
            [JetBrains.Annotations.NotNull] IErrorLogger errorLogger,
            TypeClass expectedType, 
            AwlOperator operation,
            Mnemonic mnemonic,
            bool createTag)
        {
            // A token already marked not-found, for example by TryGetPathElements, yields no
            // operand and logs nothing further.
            if (Property == TokenProperty.PropertyMultInstanceNotFoundError)
            {
                return null;
            }

            // [...]
            // [...]
            if (IsSkz && Name.Length == 1)
            {
                // A timer or counter token of one character carries no number, so it is rejected
                // before any parsing.
                errorLogger.LogError(statementUId, BlockLogicError.AccessS7TimerCounterLeadingString, Name);
                return null;
            }

            // Any chained component or subscript forces path-based creation; only a bare name
            // takes the else branch.
            if (NextComponent != null || Index != null)
            {
                OperandScope scope;
                AccessModifier accessModifier;
                PathElement[] localAccessPath;
                if (!TryGetPathElements(statementUId, identManager, xref, errorLogger, mnemonic, out scope, out accessModifier, out localAccessPath))
                {
                    return null;
                }

                // FlatActual skips the %DBx check and builds storage straight from the structure
                // path, keeping the access modifier from the last component.
                if (SimpleAccessModifier == SimpleAccessModifier.FlatActual)
                {
                    return identManager.IdentFactory.CreateStorageFromStructurePath(
                        xref, localAccessPath, SimpleAccessModifier.FlatActual, accessModifier);
                }

                // Returns null unless the last component is a %DBX/%DBB/%DBW/%DBD offset, so
                // ordinary member paths fall through to CreateIdent.
                var indirectDb = MakeIndirectDBAccessIdent(identManager, xref, localAccessPath);

                if (indirectDb == null)
                {
                    indirectDb = identManager.IdentFactory.CreateIdent(xref, localAccessPath, scope, accessModifier);

                    if (xref.HasValue)
                    {
                        // Called only when a cross-reference location exists, using the ident
                        // actually returned.
                        OperandGenerator.UpdateMultiInstanceXRefLocation(xref.Value, indirectDb);
                    }
                }
                return indirectDb;
            }
            else
            {
                string opName;

                if (IsSkz)
                {
                    // [...]
                    // [...]
                    bool skzError;
                    // Timer and counter names go through the SKZ parser, which can reject the
                    // text; other names go through ParseIdent.
                    opName = ParserUtilities.ParseSKZ(Name, out skzError);
                    if (skzError)
                    {
                        errorLogger.LogError(statementUId, BlockLogicError.AccessS7TimerCounterLeadingString, Name);
                        return null;
                    }
                }
                else
                {
                    bool identError;

                    // [...]
                    // [...]
                    opName = ParserUtilities.ParseIdent(Name, out identError);
                }

                // Builds a one-element path with no indices, and its deref flags follow
                // SymbolKind.
                var ident = identManager.IdentFactory.CreateIdent(xref,new[]{new PathElement(opName, null, ToDerefFlag(SymbolKind))}, Scope);

                if (xref.HasValue)
                {
                    OperandGenerator.UpdateMultiInstanceXRefLocation(xref.Value, ident);
                }

                OperandRange ope;
                OperandWidth peration;
                ushort block;
                ushort offset;
                bool quoted, error;

                // [...]

                // [...]
                if (ident.IdentState.HasFlag(IdentStates.IsLocationRelevant) &&
                    Scope == OperandScope.None &&
                    ParserUtilities.ParseAbsoluteAccess(Name, Oposite(mnemonic), out ope, out peration, out block, out offset, out quoted, out error))
                {
                    // Reached only when the ident depends on location, no scope was given, and
                    // Name parses as an absolute address with the opposite mnemonic; the symbolic
                    // ident is then replaced.
                    var address = IdentManagerStaticHelper.GetAddress(ope.ToModelOperandRange(), block, offset);

                    IIdent iOpSimpleAccess;
                    // Local and instance data become interface accesses into a parameter section
                    // instead of plain storage accesses.
                    if (ope == OperandRange.OtLocalData || ope == OperandRange.OtInstData)
                    {
                        // [...]
                        var sectionIdentifier = ParameterArea.SectionTemps;

                        // [...]
                        if (ope ==  OperandRange.OtLocalData)
                        {
                            // Local data maps to the temp section and instance data to the static
                            // section; the temp default is kept only if neither branch matches.
                            sectionIdentifier = ParameterArea.SectionTemps;
                        }
                        else if (ope == OperandRange.OtInstData)
                        {
                            sectionIdentifier = ParameterArea.SectionStatic;
                        }

                        iOpSimpleAccess = identManager.IdentFactory.CreateInterfaceAccess(xref, address, peration, sectionIdentifier);
                    }
                    else
                    {
                        // [...]
                        var simpleAccessModifier = SimpleAccessModifier.Relevant;

                        // The flat forms are redirected to the data block or instance data block
                        // range and marked FlatActual; other ranges keep Relevant.
                        switch (ope)
                        {
                            // [...]
                            case OperandRange.OtLocalDataFlat:
                                ope = OperandRange.OtDataBlock;
                                simpleAccessModifier = SimpleAccessModifier.FlatActual;
                                break;
                            // [...]
                            case OperandRange.OtInstDataFlat:
                                ope = OperandRange.OtInstanceDataBlock;
                                simpleAccessModifier = SimpleAccessModifier.FlatActual;
                                break;
                        }

                        // [...]
                        // [...]
                        if (createTag && ope != OperandRange.OtParam && ope != OperandRange.OtConstant)
                        {
                            // When a tag is created, the access type comes from the expected type
                            // and width; parameter and constant ranges always take the plain width
                            // overload.
                            iOpSimpleAccess = identManager.IdentFactory.CreateSimpleAccess(xref, ope, address,
                                ParserUtilities.GetAccessType(ope, expectedType, peration),
                                simpleAccessModifier,
                                false);
                        }
                        else
                        {
                            iOpSimpleAccess = identManager.IdentFactory.CreateSimpleAccess(xref, ope, address, peration, simpleAccessModifier);
                        }
                    }

                    if (xref.HasValue)
                    {
                        // Removes the cross-reference entry of the replaced symbolic ident, so
                        // that only the absolute access stays referenced at this location.
                        identManager.DeleteLocation(xref.Value, ident.RefId);
                    }
                    ident = iOpSimpleAccess;
                }

                return ident;
            }
        }

        /// <summary>[...]</summary>
        private DerefFlags ToDerefFlag(SymbolKind value)
        {
            // Maps the two dereference bits of SymbolKind onto DerefFlags independently; both set
            // gives Dereferenceable | ArrayElementDereferenceable, and neither gives None.
            DerefFlags derefFlags = DerefFlags.None;

            if (value.HasFlag(SymbolKind.Dereference))
            {
                derefFlags |= DerefFlags.Dereferenceable;
            }

            if (value.HasFlag(SymbolKind.DereferenceArrayElement))
            {
                derefFlags |= DerefFlags.ArrayElementDereferenceable;
            }

            return derefFlags;
        }

        /// <summary>[...]</summary>
        private bool TryGetPathElements(int statementUId,
            IIdentManager identManager,
            CrossRefLocation? xref,
            [JetBrains.Annotations.NotNull] IErrorLogger errorLogger,
            Mnemonic mnemonic,
            out OperandScope operandScope,
            out AccessModifier accessModifier,
            out PathElement[] pathElements)
        {
            // Stays null on every early failure return, so callers get no partial path.
            pathElements = null;

            // [...]
            var derefList = new List<KeyValuePair<string, SymbolKind>>();

            // Gets exactly one entry per visited component, an array or null, so positions line up
            // with the chain order and cleanup can find every index RefId created so far.
            var indicesList = new List<int[]>();

            var current = this;

            // Starts from the parsed scope. A leading '#' forces local scope when none was set and
            // is stripped from this object's Name, so a second call no longer sees the '#'.
            operandScope = Scope;

            if (current.Name.StartsWith("#"))
            {

                // [...]
                if (operandScope == OperandScope.None)
                {
                    operandScope = OperandScope.ScopeLocal;
                }

                current.Name = current.Name.Remove(0, 1);

            }
            else if ( operandScope == OperandScope.None && current.Name.StartsWith("\""))
            {
                // A leading quote implies global scope only when no scope was set, and the quote
                // stays in Name for ParseIdent.
                operandScope = OperandScope.ScopeGlobal;
            }

            // Reassigned for each component, so the caller ends up with the last component's
            // modifier.
            accessModifier = AccessModifier.Relevant;
            
            // Walks the chain from this object through NextComponent; 'current' moves while 'this'
            // stays the head.
            do
            {
                bool isValidIdent = true;
                string opName;

                {
                    if (current.IsSkz)
                    {
                        // [...]
                        // [...]
                        bool skzError;
                        opName = ParserUtilities.ParseSKZ(current.Name, out skzError);
                        if (skzError)
                        {
                            // Removes cross-reference locations of index operands created for
                            // earlier components before giving up.
                            errorLogger.LogError(statementUId, BlockLogicError.AccessS7TimerCounterLeadingString, current.Name);
                            DeleteLocationsOfIndices(identManager, xref, indicesList);
                            return false;
                        }
                    }
                    else
                    {
                        // [...]
                        // [...]
                        opName = ParserUtilities.ParseIdent(current.Name, out isValidIdent);
                    }
                }

                if (!isValidIdent)
                {
                    DeleteLocationsOfIndices(identManager, xref, indicesList);
                    return false;
                }
                bool isvalid;
                // Tells GetAccessModifier whether this is the final component and reports, through
                // isvalid, an access number it cannot accept.
                accessModifier = ParserUtilities.GetAccessModifier(current.IsSkz, (current.NextComponent == null), current.Name, out isvalid);

                if (!isvalid)
                {
                    errorLogger.LogError(statementUId, BlockLogicError.InvalidAccessNumber, opName);
                    // Marks the head object rather than the current component, so later
                    // MakeOperand or GetPathElements calls on it return null at once.
                    Property = TokenProperty.PropertyMultInstanceNotFoundError;
                    DeleteLocationsOfIndices(identManager, xref, indicesList);
                    return false;
                }

                // [...]
                if (accessModifier == AccessModifier.Relevant)
                {
                    // Only Relevant components become path elements; others only set the modifier
                    // passed back to the caller.
                    derefList.Add(new KeyValuePair<string, SymbolKind>(opName, current.SymbolKind));
                }

                if (current.Index != null)
                {
                    var indices = new int[current.Index.Length];
                    var indicesCounter = 0;
                    indicesList.Add(indices);

                    // Every index expression of this component shares one cross-reference location
                    // derived from the operand's.
                    var xrefLocation = ParserUtilities.GetIndexCrossRef(xref);

                    foreach (var expression in current.Index)
                    {
                        // With no cross-reference location the expressions get UId 0.
                        expression.UId = xref?.UId ?? 0;

                        expression.OperandXRefLocation = xrefLocation;

                        // The 'as' cast leaves ErrorObject null when the logger is not a
                        // ParserError.
                        expression.ErrorObject = errorLogger as ParserError;
                        
                        // [...]
                        // [...]
                        // [...]
                        // [...]
                        if (expression.ConstantDataType == TypeClass.TypeUint
                            && (expression.ConstantFormatFlags & (ParserCompileFlags.ImfExtendLiteral)) == 0)
                        {
                            // An unsigned-integer constant subscript without the extend-literal
                            // flag is retyped as DWord before it is built.
                            expression.ConstantDataType = TypeClass.TypeDWord;
                        }

                        // [...]
                        expression.MakeIt(identManager, null, null, false, TypeClass.Invalid, mnemonic);
                        if ((expression.Valid == TokenProperty.PropertyMultInstanceNotFoundError) || (expression.Operand == null))
                        {
                            DeleteLocationsOfIndices(identManager, xref, indicesList);
                            return false;
                        }

                        // Only the RefId of each subscript operand is kept; these ids go into the
                        // PathElement and are also what cleanup deletes.
                        indices[indicesCounter++] = expression.Operand.Operand.RefId;
                    }
                }
                else
                {
                    // The null entry keeps indicesList aligned with the components when this one
                    // has no subscript.
                    indicesList.Add(null);
                }
            

            current = current.NextComponent;
            } while (current != null);
            
            var elementList = new List<PathElement>();

            // Pairs the i-th kept name with the i-th index entry by position, using null when no
            // entry exists at that position.
            for (var i = 0; i < derefList.Count; i++)
            {
                elementList.Add(new PathElement(
                    derefList[i].Key, 
                    indicesList.Count > i ? indicesList[i] : null, ToDerefFlag(derefList[i].Value)));
            }

            pathElements = elementList.ToArray();

            // The array is never null here, so this fails only when no component was Relevant and
            // the path is empty.
            return pathElements != null && pathElements.Length != 0;
        }


        [CanBeNull]
        public PathElement[] GetPathElements(
            int statementUId,
            IIdentManager identManager,
            CrossRefLocation? xref,
            [JetBrains.Annotations.NotNull] IErrorLogger errorLogger,
            Mnemonic mnemonic,
            out OperandScope operandScope)
        {
            // Assigned before the early returns, so callers get the parsed scope even when null
            // comes back.
            operandScope = Scope;

            // Same guards as MakeOperand, so both entry points reject a not-found token and a
            // one-character timer or counter the same way.
            if (Property == TokenProperty.PropertyMultInstanceNotFoundError)
            {
                return null;
            }
            
            // [...]
            // [...]
            if (IsSkz && Name.Length == 1)
            {
                errorLogger.LogError(statementUId, BlockLogicError.AccessS7TimerCounterLeadingString, Name);
                return null;
            }

            PathElement[] localAccessPath;
            AccessModifier accessModifier;
            if (!TryGetPathElements(statementUId, identManager, xref, errorLogger, mnemonic, out operandScope, out accessModifier, out localAccessPath))
            {
                return null;
            }
            return localAccessPath;
        }

        /// <summary>[...]</summary>
        internal IIdent MakeInstanceDB(CrossRefLocation location, IIdentManager identManager, int statementUId, IErrorLogger errorLogger, TypeClass expectedType, AwlOperator operation, Mnemonic mnemonic, bool createTag)
        {

            // [...]
            // [...]
            if (NextComponent != null)
            {
                // A chained instance DB path is built like any other operand.
                return MakeOperand(statementUId, identManager, location, errorLogger, expectedType, operation, mnemonic, createTag);
            }

            ushort blockNumber;
            // Case-insensitive "DB" plus a number that fits in ushort selects a numbered block:
            // "db12" gives BlockNumber 12, while "DB", "DBX" or "DB70000" stay symbolic names.
            if (Name != null && (
                Name.ToUpperInvariant().StartsWith("DB") &&
                Name.Length > 2 &&
                ushort.TryParse(Name.Substring(2), out blockNumber)))
            {
                // Clearing Name changes this object, so later calls take the numbered-block branch
                // directly.
                Name = null;
                BlockNumber = blockNumber;
            }

            IIdent ident;
            if (Name != null)
            {
                var opName = Name;
                OperandScope scope = OperandScope.None;
                if (Name.StartsWith("\""))
                {
                    scope = OperandScope.ScopeGlobal;
                    // Removes every quote, not just the outer pair; for example, "\"Motor\""
                    // becomes Motor.
                    opName = Name.Replace("\"", "");
                }
                else if (Name.StartsWith("#"))
                {
                    scope = OperandScope.ScopeLocal;
                    bool identError;

                    // [...]
                    // [...]
                    opName = ParserUtilities.ParseIdent(Name, out identError);
                    // Drops the first character of the ParseIdent result, which the branch
                    // condition expects to be the '#'.
                    opName = opName.Remove(0, 1);
                }

                ident = identManager.IdentFactory.CreateIdent(location, opName, scope);


            }
            else
            {
                // Creates a data block type operand from the number; the 'as' cast gives null if
                // the factory's result is not an IOperand.
                ident = identManager.IdentFactory.CreateTypeOperand(location, BlockClass.DataBlock, BlockNumber, false) as IOperand;
            }

            return ident;
        }

        private static void DeleteLocationsOfIndices(
            IIdentManager identManager,
            CrossRefLocation? xref,
            [JetBrains.Annotations.NotNull] List<int[]> indices)
        {
            // [...]
            if (xref == null)
            {
                // Without a cross-reference location no index locations were registered, so there
                // is nothing to remove.
                return;
            }

            foreach (var indexList in indices)
            {
                if ( indexList != null)
                {
                    foreach (var refid in indexList)
                    {
                        identManager.DeleteLocation(xref.Value, refid);
                    }
                }

            }
        }

        /// <summary>[...]</summary>
        private static Mnemonic Oposite(Mnemonic mnemonic)
        {
            // Read maps to Write, and every other mnemonic, Write included, maps to Read.
            return mnemonic == Mnemonic.Read ? Mnemonic.Write : Mnemonic.Read;
        }

        /// <summary>[...]</summary>
        [CanBeNull]
        private IIdent MakeIndirectDBAccessIdent(
            IIdentManager identManager,
            CrossRefLocation? xrefLocation, [NotNull] PathElement[] accessPath)
        {
            // [...]
            // [...]
            if (accessPath.Length < 2)
            {
                // Needs at least the DB path plus the offset element.
                return null;
            }

            var lastComponent = accessPath[accessPath.Length - 1];
            // Five characters is the shortest text holding the four-character prefix and one
            // offset digit.
            if (lastComponent.Element == null || lastComponent.Element.Length < 5)
            {
                return null;
            }

            // [...]
            // [...]
            var dbIdent = lastComponent.Element.Substring(0, 4).ToUpperInvariant();
            var offsetIdent = lastComponent.Element.Substring(4);

            OperandWidth opWidth = OperandWidth.Undefined;
            // The prefix was uppercased, so "%dbw4" matches too, and its width decides the operand
            // width.
            if (dbIdent == "%DBX")
            {
                opWidth = OperandWidth.Bit;
            }
            else if (dbIdent == "%DBB")
            {
                opWidth = OperandWidth.Byte;
            }
            else  if (dbIdent == "%DBW")
            {
                opWidth = OperandWidth.Word;
            }
            else  if (dbIdent == "%DBD")
            {
                opWidth = OperandWidth.DWord;
            }
            else
            {
                // [...]
                return null;
            }

            // [...]
            var bitAdd = 0u;
            // A bit access needs the byte.bit form, such as "%DBX3.5".
            if (opWidth == OperandWidth.Bit)
            {
                // [...]
                var pointLoc = offsetIdent.IndexOf('.');
                if (pointLoc == -1)
                {
                    return null;
                }

                uint tempBitAddPart;
                if (!uint.TryParse(offsetIdent.Substring(pointLoc + 1), out tempBitAddPart))
                {
                    // [...]
                    return null;
                }

                // Bit numbers above 7 do not address a bit within a byte, so the element is not
                // treated as a DB offset.
                if (tempBitAddPart > 7)
                {
                    // [...]
                    return null;
                }
                bitAdd = tempBitAddPart;

                // Cuts ".bit" off, so only the byte part is parsed below.
                offsetIdent = offsetIdent.Remove(pointLoc, offsetIdent.Length - pointLoc);
            }

            uint operandAddress;
            if (!uint.TryParse(offsetIdent, out operandAddress))
            {
                return null;
            }

            // Converts to a bit offset: "%DBX3.5" gives 3*8+5 = 29, and "%DBW10" gives 80.
            bitAdd += operandAddress * 8;

            // [...]
            var accessPathWithoutLast = new PathElement[accessPath.Length - 1];
            for (var i = 0; i < accessPath.Length - 1; i++)
            {
                // The remaining components are copied with their indices but without deref flags.
                accessPathWithoutLast[i] = new PathElement(accessPath[i].Element, accessPath[i].Indices, DerefFlags.None);
            }

            // The offset element itself is dropped; only the bit address and width describe it.
            return identManager.IdentFactory.CreateIndirectDBAccess(xrefLocation, accessPathWithoutLast, bitAdd, opWidth);
        }
    }
}

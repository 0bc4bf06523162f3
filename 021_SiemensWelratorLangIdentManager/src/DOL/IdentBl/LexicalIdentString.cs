using System;
using System.Text;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.ValueFormatting;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Static helpers that render an ident as display text, choosing the form by the ident's
    /// concrete interface and delegating named cases to the supplied strategy.
    /// </summary>
    public static class LexicalIdentString
    {
        #region Private fields

        #region fields const
        /// <summary>
        /// Written in place of a non-constant index expression when ReplaceExpressionString is set.
        /// </summary>
        private const string m_ExpressionReplaceString = "*";
        #endregion

        #endregion

        #region code methods

        /// <summary>
        /// This method returns the lexical ident string according to the scope of an ident.
        /// Its main task is to find out the concrete type of the parameter ident and find the appropriate intern private methods to create the lexical ident string.
        /// </summary>
        /// <param name="ident">The ident to be converted to a lexical ident string</param>
        /// <param name="mc">The mnemonic constants object.</param>
        /// <param name="identStringConfiguration">Additional parameters to further specify concrete behaviour of sub methods.</param>
        /// <param name="strategy">The strategy used to compute the string.</param>
        /// <returns>The lexical ident string for the given ident.</returns>
        internal static string GetLexicalIdentString(IIdent ident, IMnemonicConstants mc, IdentStringConfiguration identStringConfiguration, IIdentDisplayStringStrategy strategy)
        {
            // A null ident yields an empty string rather than an exception, so callers building
            // index lists still get text.
            if (ident == null)
                return string.Empty;

            // Another case for #DRa or a block ident, this check is after the local, because Address->Typeclass is a uint and DrOperand Typeclass is a enum
            IAddress address = ident as IAddress;
            // Addresses typed Drb or Drw are excluded here and fall through to the constant or
            // operand handling further down.
            if (address != null && address.Type.TypeClass != TypeClass.Drb
                && address.Type.TypeClass != TypeClass.Drw)
            {
                // The result is the target storage's string prefixed with "P#".
                return GetLexicalIdentStringForAddress(address, mc, identStringConfiguration, strategy);
            }

            // The reference check must come before the scope switch, so a reference operand is
            // never rendered by its scope alone.
            IReferenceOperand reference = ident as IReferenceOperand;
            if (reference != null)
            {
                // Recurses on the referenced ident and wraps the result as "REF(...)".
                return GetLexicalIdentStringForReferenceOperand(reference, mc, identStringConfiguration, strategy);
            }

            // Temporary and System scopes return here, so none of the later type checks ever see
            // such idents.
            switch (ident.Scope)
            {
                case OperandScope.Temporary:
                    string result;
                    var tempAccess = ident as ISimaticStorage;
                    if (tempAccess != null)
                    {
                        // Temporaries that carry an access path are rendered as a full path,
                        // including indices and derefs.
                        result = GetComplexLexicalIdent(tempAccess, tempAccess.Scope, tempAccess.AccessModifier, mc, identStringConfiguration, strategy);
                    }
                    else
                    {
                        // A name with special characters is quoted before the "#" prefix, giving
                        // for example #"a b" rather than "#a b".
                        result = StringUtils.HasSpecialCharacter(ident.Name) ? "\"" + ident.Name + "\"" : ident.Name;
                        result = "#" + result;
                    }
                    return result;

                // System operands are shown by their bare name, with no prefix or quoting.
                case OperandScope.System:
                    return ident.Name;
            }

            // special handling for alarms :
            IAlarm alarm = ident as IAlarm;
            // Alarms are shown by their absolute display string, whatever their name is.
            if (alarm != null)
                return alarm.AbsDispString;

            // Handling for all named literals
            IConstant namedLiteral = ident as IConstant;
            if (namedLiteral != null)
            {
                // must test for INamedValueIdent first because all named values are derived from IConstant
                INamedValueIdent namedValueIdent = namedLiteral as INamedValueIdent;
                // This check must precede the constant checks below, because a named value also
                // matches IConstant and would otherwise be shown as a plain constant.
                if (namedValueIdent != null)
                    return strategy.ComputeDisplayOfNamedValue(namedValueIdent);

                // For CONST blocks, return the name if available or else the value.
                if (namedLiteral is ILocalConstant || namedLiteral is IGlobalConstant)
                    return strategy.ComputeDisplayOfNamedConstant(namedLiteral);

                // These type classes are formatted from their stored value instead of a literal
                // name.
                if (namedLiteral.Type.TypeClass == TypeClass.Pointer
                    || namedLiteral.Type.TypeClass == TypeClass.Drb
                    || namedLiteral.Type.TypeClass == TypeClass.Timer
                    || namedLiteral.Type.TypeClass == TypeClass.Drw)
                    return FormatConstant(namedLiteral.ConstantValue, mc.GetValueFormatter());

                // Remaining literals use their name if it is set, otherwise a fallback chain (see
                // GetConstantDisplayFromName).
                return GetConstantDisplayFromName(namedLiteral, identStringConfiguration, strategy);
            }

            // Handling for global blocks
            IGlobalAccess accesspath = ident as IGlobalAccess;
            if (accesspath != null)
            {
                // Without access objects no path can be built, so the absolute display string is
                // used.
                if (accesspath.AccessObjects == null)
                    return accesspath.AbsDispString;
                return GetComplexLexicalIdent(accesspath, accesspath.Scope, accesspath.AccessModifier, mc, identStringConfiguration, strategy);
            }

            // Handling for local blocks
            IStructuredTagAccess localOperand = ident as IStructuredTagAccess;
            // Local tags get their simple access modifier inserted into whichever string is built,
            // path or absolute.
            if (localOperand != null)
            {
                // builds the complete structured tag access as lexical ident string if aoIdents are available
                return DisplayStringUtilities.InsertModifier(
                    localOperand.AccessObjects != null ?
                        GetComplexLexicalIdent(localOperand, localOperand.Scope, localOperand.AccessModifier, mc, identStringConfiguration, strategy) :
                        localOperand.AbsDispString,
                    localOperand.SimAccModifier,
                    AccessModifier.None);
            }

            // Handling for simple accesses
            ISimpleAccess simpleAccess = ident as ISimpleAccess;
            // Overflow of the above given switch(ident.Scope) since Temporay == SimpleAccess, this case needs to be checked first
            if (simpleAccess != null)
            {
                // Simple Access on VLs, these cannot store any other info in the display string
                if (simpleAccess.Range == OperandRange.InstanceFb || simpleAccess.Range == OperandRange.GlobalMemory)
                {
                    // The bit offset is split into byte and bit, for example AbsOffset 19 gives
                    // byte 2 and bit 3.
                    return DisplayStringUtilities.GetAbsString(0, simpleAccess.Range, simpleAccess.Width, (ushort)(simpleAccess.AbsOffset / 8), (ushort)(simpleAccess.AbsOffset % 8), true, simpleAccess.SimAccModifier, AccessModifier.None, mc);
                }
                
                // Simple accesses outside these two ranges are named by the strategy.
                return strategy.ComputeDisplayOfNamedSimpleAccess(simpleAccess);
            }

            // All remaining simaticstorages ; Not process img
            ISimaticStorage simatic = ident as ISimaticStorage;
            // Must come after the simple access check, since simple accesses are also handled by
            // this cast.
            if (simatic != null)
                return GetComplexLexicalIdent(simatic, simatic.Scope, simatic.AccessModifier, mc, identStringConfiguration, strategy);

            // Fallback Operand interface for typers, pointers and further remaining objects (subread...)
            IOperand nameable = ident as IOperand;
            // Last typed fallback; any ident matching none of the inner cases ends at
            // ComputeDisplayOfIdent.
            if (nameable != null)
            {
                IAddress namedAddress = nameable as IAddress;
                if (namedAddress != null)
                {
                    // Check if the address refers to an operand with global scope
                    ISimaticStorage simaticStorage = namedAddress.GetSimaticStorage();
                    // Only addresses whose storage has global scope get the strategy's address
                    // display; others fall through.
                    if (simaticStorage != null && simaticStorage.Scope == OperandScope.Global)
                    {
                        return strategy.ComputeDisplayOfAddress(namedAddress);
                    }
                }

                ITypeOperand typer = nameable as ITypeOperand;
                if (typer != null)
                {
                    // An unnamed typer falls back to its absolute display string instead of the
                    // strategy.
                    if (string.IsNullOrEmpty(nameable.Name))
                        return nameable.AbsDispString;
                    return strategy.ComputeDisplayOfTypeOperand(typer);
                }

                IDirectType directType = nameable as IDirectType;
                if (directType != null)
                {
                    return strategy.ComputeDisplayOfDirectType(directType);
                }

                INamedValueTypeIdent namedValueType = nameable as INamedValueTypeIdent;
                if (namedValueType != null)
                {
                    return strategy.ComputeDisplayOfNamedValueType(namedValueType);
                }
            }

            // Strategy default for every ident not matched above.
            return strategy.ComputeDisplayOfIdent(ident);
        }

        /// <summary>
        /// Creates the lexical ident string for a complex access path.
        /// </summary>
        /// <param name="ident">The symatic access ident.</param>
        /// <param name="scope">The scope of the access.</param>
        /// <param name="modifier">The access modifier.</param>
        /// <param name="mc">The mnemonic constants.</param>
        /// <param name="identStringConfiguration">The additional parameters to specify the behaviour of sub-methods.</param>
        /// <param name="strategy">The strategy used to compute the string.</param>
        /// <returns>The complex lexical ident string for a complex acccess path.</returns>
        internal static string GetComplexLexicalIdent(ISimaticStorage ident, OperandScope scope, AccessModifier modifier, IMnemonicConstants mc, IdentStringConfiguration identStringConfiguration, IIdentDisplayStringStrategy strategy)
        {
            // Unlike the public entry point, a null ident here throws.
            if (ident == null)
                throw new ArgumentNullException("ident", "The ident must not be null!");

            // format data acess
            if (ident.IsAbsoluteLStackAccess())
            {
                // Absolute L-stack accesses are shown as a raw address and skip the path logic;
                // the cast assumes such an ident implements ISimaticStorageExtended.
                ISimaticStorageExtended accessExtended = (ISimaticStorageExtended)ident;
                return DisplayStringUtilities.GetAbsString(0, OperandRange.LStackMemory, accessExtended.Width, (ushort)(accessExtended.AbsOffset / 8), (ushort)(accessExtended.AbsOffset % 8), true, mc);
            }

            // prepare for complex display string
            var sb = new StringBuilder(16);

            // A null path is passed on to the path builder below, which throws
            // ArgumentNullException for it.
            IBaseAccessObject[] accessPath = ident.BaseAccessObjects;
            // Index ref ids along the path are resolved through this ident's own ident manager.
            var getIdentFunc = new Func<int, IIdent>(ident.IdentManager.Get);

            // An empty path yields null, not an empty string; callers must handle that.
            if (accessPath != null && accessPath.Length == 0)
                return null;

            // The block name is used only when the first path element is unnamed and the scope is
            // Global.
            string blockname = string.Empty;
            IGlobalAccess global = ident as IGlobalAccess;
            if (global != null)
            {
                // If the referenced ident is not an IDepDBBlock, the block name stays empty.
                IDepDBBlock depDB = getIdentFunc(global.DBRefID) as IDepDBBlock;
                if (depDB != null)
                    blockname = depDB.Display();
            }

            // check for TyperAccess with local namespace
            bool containsNamespaceInFirstPathElement = IsTyperOperandReferencingEntityWithNamespace(ident);

            // create complex string
            GetLexicalIdentString(blockname, scope, modifier, sb, accessPath, getIdentFunc, mc, identStringConfiguration, containsNamespaceInFirstPathElement, strategy.GetNamespaceOfIdentHost(ident), strategy);

            return sb.ToString();
        }

        /// <summary>
        /// True when the access refers to a block through a typer operand that has a namespace, so
        /// the first path element is displayed with it.
        /// </summary>
        private static bool IsTyperOperandReferencingEntityWithNamespace(ISimaticStorage simaticStorage)
        {
            // check, if access refers to a global DB
            IBlockAccess g = simaticStorage as IBlockAccess;
            // Only block accesses can reference a typer; anything else reports no namespace.
            if (g == null)
                return false;

            // try get RefTyp object
            ITypeOperandPrivate typerOperand = g.IdentManager.Get(g.BlockIdentRefID) as ITypeOperandPrivate;
            if (typerOperand == null)
                return false;
                
            // a) referenced RefTyp in same same namespace:
            //  -> does the namespace token of RefTyp contain a separator?
            // b) referenced RefTyp in different namespace:
            //  -> is true anyway
            return typerOperand.HasNamespace;
        }

        /// <summary>
        /// Appends the index for a given identbase or identaddress to a string builder.
        /// </summary>
        /// <param name="sb">The string builder the string shall be appended to.</param>
        /// <param name="indexRefIds">The index ref ids.</param>
        /// <param name="getIdentFunc">The func to get an ident by ref id.</param>
        /// <param name="mc">The mnemonic constants.</param>
        /// <param name="identStringConfiguration">The additional parameters to further specify behaviour of submethods.</param>
        /// <param name="strategy">The strategy used to compute the string.</param>
        internal static void AppendIndexString(StringBuilder sb, int[] indexRefIds, Func<int, IIdent> getIdentFunc, IMnemonicConstants mc, IdentStringConfiguration identStringConfiguration, IIdentDisplayStringStrategy strategy)
        {
            // A null resolver throws even when there are no indices to resolve.
            if (getIdentFunc == null)
                throw new ArgumentNullException("getIdentFunc");
            // No indices means nothing is appended, not even empty brackets.
            if (indexRefIds == null || indexRefIds.Length == 0)
                return;

            //Objects of this method shall not be null
            if (sb == null)
                throw new ArgumentNullException("sb", "The string-builder must not be null!");

            // First element added without comma
            IIdent ixIdent = getIdentFunc(indexRefIds[0]);
            // Produces "[a, b, c]", with the separator only between elements.
            sb.Append("[");
            GetStringForIdent(sb, mc, ixIdent, identStringConfiguration, strategy);

            for (int i = 1; i < indexRefIds.Length; i++)
            {
                ixIdent = getIdentFunc(indexRefIds[i]);
                sb.Append(", ");
                GetStringForIdent(sb, mc, ixIdent, identStringConfiguration, strategy);
            }

            sb.Append("]");
        }

        /// <summary>
        /// Creates the lexical ident string for an IReferenceOperand.
        /// </summary>
        /// <param name="reference">The reference operand to be converted to string.</param>
        /// <param name="mc">The mnemonic constants object.</param>
        /// <param name="identStringConfiguration">Additional parameters that further specify concrete behaviour of sub methods.</param>
        /// <param name="strategy">The strategy used to compute the string.</param>
        /// <returns>The lexical ident string of the reference operand.</returns>
        private static string GetLexicalIdentStringForReferenceOperand(IReferenceOperand reference, IMnemonicConstants mc, IdentStringConfiguration identStringConfiguration, IIdentDisplayStringStrategy strategy)
        {
            // Defensive only; the single caller has already ruled out null.
            if (reference == null)
            {
                return string.Empty;
            }

            //Get target ident and create string for it
            IIdent refIdent = reference.IdentManager.Get(reference.ReferenceOperandRefId);
            return "REF(" + GetLexicalIdentString(refIdent, mc, identStringConfiguration, strategy) + ")";
        }

        /// <summary>
        /// Creates the lexical ident string for an IAddress.
        /// </summary>
        /// <param name="address">The IAddress to be converted.</param>
        /// <param name="mc">The mnemonic constants object.</param>
        /// <param name="identStringConfiguration">Additional parameters to further specify concrete behaviour of sub methods.</param>
        /// <param name="strategy">The strategy used to compute the string.</param>
        /// <returns>The lexical ident string for the address.</returns>
        private static string GetLexicalIdentStringForAddress(IAddress address, IMnemonicConstants mc, IdentStringConfiguration identStringConfiguration, IIdentDisplayStringStrategy strategy)
        {
            // Defensive only; the single caller has already ruled out null.
            if (address == null)
                return string.Empty;
            // Get taget ident
            IIdent ident = address.IdentManager.Get(address.SimaticStorageRefID);
            return "P#" + GetLexicalIdentString(ident, mc, identStringConfiguration, strategy);
        }

        /// <summary>
        /// Gets the constant display string from its literal name.
        /// </summary>
        /// <param name="constant">The constant, the literal name of which shall be converted to a string with max length condition.</param>
        /// <param name="identStringConfiguration">The additional parameters to further specify concrete behaviour of sub methods.</param>
        /// <param name="strategy">The strategy used to compute the string.</param>
        /// <returns>The name of the given literal constant or its constant value.</returns>
        private static string GetConstantDisplayFromName(IConstant constant, IdentStringConfiguration identStringConfiguration, IIdentDisplayStringStrategy strategy)
        {
            // Unnamed constants fall back from the absolute string (or the ref id if the
            // configuration says so) to the raw value.
            if (String.IsNullOrEmpty(constant.Name))
            {
                string result = constant.AbsDispString;
                // With this flag set, the ref id replaces the absolute string completely.
                if (identStringConfiguration.AlternateLiteralConstantStringification)
                    result = constant.RefId.ToString();

                if (!string.IsNullOrEmpty(result))
                {
                    return  result;
                }

                // Reached only when the chosen text is null or empty.
                return constant.ConstantValue.ToString();
            }

            return strategy.ComputeDisplayOfNamedConstant(constant);
        }

        /// <summary>
        /// Creates a lexical ident string from a constant value with a value formatter.
        /// </summary>
        /// <param name="constantValue">The constant value itself.</param>
        /// <param name="valueFormatter">The value formatter for formatting.</param>
        /// <returns>A formatted constant value as string.</returns>
        private static string FormatConstant(IInitInfo constantValue, IValueFormatter valueFormatter)
        {
            // Stays null when no value data is present, which selects the fallbacks below.
            string result = null;
            IValueReader valueReader = constantValue.GetValueReader();

            // Checked first so the formatter is never called with an empty reader.
            if (valueReader.Available > 0) // format only if actual value data is present
            {
                var format = constantValue.ConstantFormat;

                // Magic Conversion for the unusal constant type
                if (format == Format.Hex)
                {
                    if (constantValue.DataType == TypeClass.Char || constantValue.DataType == TypeClass.WChar)
                    {
                        // A Char or WChar constant stored as Hex is displayed as characters
                        // instead.
                        format = Format.CharArray;
                    }
                }
                
                // Format.Default translates to "the default format for the actual type"
                if (format == Format.Default)
                {
                    // Resolved here so the formatter always receives a concrete format.
                    format = valueFormatter.GetDefaultFormat(constantValue.DataType);
                }

                result = valueFormatter.Format(valueReader, constantValue.DataType, format, constantValue.ConstantFormatFlags);
            }

            if (result != null)  // formatting succeeded (can be null if BigEndian value could not be converted into ValueReader)
            {
                return result;
            }
            if (constantValue.SymbolicConstantString != null) // compiler provided string
            {
                return constantValue.SymbolicConstantString;
            }

            // The result is never null, so callers can concatenate it directly.
            return String.Empty; // Fallback value if everything else fails
        }


        /// <summary>
        /// Appends a '^' character if the deref flag condition is met.
        /// </summary>
        /// <param name="sb">The string the '^' shall be appended to.</param>
        /// <param name="accessObject">The ident to be checked for the deref flag.</param>
        /// <param name="condition">The condition on deref flag.</param>
        private static void AppendDerefCharacter(StringBuilder sb, IBaseAccessObject accessObject, DerefFlags condition)
        {
            // Appends only when the flags share at least one bit with the condition; DePointer and
            // DeArray are checked separately so "^" can land before or after the index.
            if ((accessObject.DerefFlagsValue & condition) != 0)
                sb.Append("^");
        }

        /// <summary>
        /// Appends the string as expected by the string builder.
        /// </summary>
        /// <param name="sb">The string builder the string shall be appended to.</param>
        /// <param name="mc">The MnemonicConstants used to generate all text strings.</param>
        /// <param name="ixIdent">The ident from which to retrieve the string.</param>
        /// <param name="identStringConfiguration">The additional parameters to further specify the behaviour of sub methods.</param>
        /// <param name="strategy">The strategy used to compute the display string.</param>
        private static void GetStringForIdent(StringBuilder sb, IMnemonicConstants mc, IIdent ixIdent, IdentStringConfiguration identStringConfiguration, IIdentDisplayStringStrategy strategy)
        {
            // When the flag is off, expressions are rendered in full by the general path.
            if (identStringConfiguration.ReplaceExpressionString)
            {
                IExpression expression = ixIdent as IExpression;
                if (expression != null)
                {
                    // A constant expression is shown by its value rather than its source text.
                    if (expression.ConstantValue != null)
                    {
                        sb.Append(expression.ConstantValue.Value);
                        return;
                    }
                    sb.Append(m_ExpressionReplaceString);
                    return;
                }
            }

            // all normal case or no expression
            sb.Append(GetLexicalIdentString(ixIdent, mc, identStringConfiguration, strategy));
        }
        #endregion

        /// <summary>
        /// Gets the lexical ident string for a simatic storage access.
        /// </summary>
        /// <param name="accessedDatablockName">The name of the accessed block, if relevant.</param>
        /// <param name="scope">The scope of the access as given in the container.</param>
        /// <param name="modifier">The access modifier of the access, as given in the container.</param>
        /// <param name="sb">The string builder, the string shall be appended to.</param>
        /// <param name="accessPath">The access path as defined in the container.</param>
        /// <param name="getIdentFunc">The function to retrieve indexident by refid.</param>
        /// <param name="mc">The mnemonic constants object.</param>
        /// <param name="identStringConfiguration">The additional parameters to further specify the behaviour of sub methods.</param>
        /// <param name="firstPathElementContainsNamespace">A value whether the first element of the access path contains a namespace (even empty-)separator.</param>
        /// <param name="namespaceOfCaller">The namespace of the caller - empty string or null, if no namespace shall be added.</param>
        /// <param name="strategy">The strategy used to compute the string.</param>
        internal static void GetLexicalIdentString(string accessedDatablockName, OperandScope scope, AccessModifier modifier, StringBuilder sb, IBaseAccessObject[] accessPath, Func<int, IIdent> getIdentFunc, IMnemonicConstants mc, IdentStringConfiguration identStringConfiguration, bool firstPathElementContainsNamespace, string namespaceOfCaller, IIdentDisplayStringStrategy strategy)
        {
            // Requires at least one path element; an empty array throws IndexOutOfRangeException
            // at accessPath[0].
            if (sb == null)
                throw new ArgumentNullException("sb");
            if (accessPath == null)
                throw new ArgumentNullException("accessPath");

            // Handling for first entry of access path
            string name = accessPath[0].Name;

            // if datablock && unanmed =>
            // Use datablockname instead ; Accessed from outside
            if (string.IsNullOrEmpty(name) && scope == OperandScope.Global)
                name = accessedDatablockName;

            // Add name
            sb.Append(strategy.ComputeDisplayOfFirstAccessObject(name, scope, firstPathElementContainsNamespace, namespaceOfCaller));

            // Add deref
            AppendDerefCharacter(sb, accessPath[0], DerefFlags.DePointer);

            // Add index
            AppendIndexString(sb, accessPath[0].RefIdIndices, getIdentFunc, mc, identStringConfiguration, strategy);

            // add deref
            AppendDerefCharacter(sb, accessPath[0], DerefFlags.DeArray);

            // Handling for following entries in access path
            for (int i = 1; i < accessPath.Length; i++)
            {
                // Only the first element gets the block name, namespace and scope treatment; later
                // ones go through ComputeDisplayOfAccessObject.
                name = accessPath[i].Name;

                // append dot followed by ident name of subsequent access path element
                sb.Append(".");
                sb.Append(strategy.ComputeDisplayOfAccessObject(name));

                // append deref
                AppendDerefCharacter(sb, accessPath[i], DerefFlags.DePointer);

                // append index
                AppendIndexString(sb, accessPath[i].RefIdIndices, getIdentFunc, mc, identStringConfiguration, strategy);

                // append deref
                AppendDerefCharacter(sb, accessPath[i], DerefFlags.DeArray);
            }

            // Add modifier, if available
            DisplayStringUtilities.AddSliceModifier(sb, modifier);
        }
    }
}

/*
 * Turns a parsed operand reference into a reference on the network being written. A new reference
 * is added through the network writer, its ident id is resolved and stored with the part uId, and
 * the raw name is kept as display name when no ident was found. Resolution tries labels, then
 * constants, named values and %FB/%FC block operands, and finally ordinary symbolic paths. Each of
 * these goes through a TextFldIdentFactory made for the compile unit. Symbolic paths come from
 * walking the NextComponent chain into PathElements, with array indexes turned into index ids. An
 * id of 0 means unresolved throughout.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser;
    using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.UserInputHandling;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.Lang.Types.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using ILabel = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel;

    internal class ReferencesCreator : IReferencesCreator
    {
        /// <summary>
        /// Writer of the target network; each CreateReference call appends one reference to it,
        /// also when the ident resolves to 0.
        /// </summary>
        private readonly IExchangeNetCurrent m_NetworkWriter;

        public ReferencesCreator(IExchangeNetCurrent networkWriter)
        {
            m_NetworkWriter = networkWriter;
        }

        /// <summary>
        /// Delegates to CreateNewReference; the uId is both stored on the reference and passed to
        /// every ident factory call made for it.
        /// </summary>
        public void CreateReference(IOperandReference reference, int uId, ICompileUnit compileUnit)
        {
            CreateNewReference(reference, uId, compileUnit);
        }

        private void CreateNewReference(IOperandReference reference, int uId, ICompileUnit compileUnit)
        {
            // The reference is added before resolution, so an exception thrown while resolving,
            // such as an unsupported block type, happens after the reference is already on the
            // writer.
            IExchangeReferenceCurrent newReference = m_NetworkWriter.AddReference();

            int refId = GetIdentRefId(reference, uId, compileUnit);
            newReference.AddIdentRefId(refId);
            newReference.AddUId(uId);
            // A refId of 0 comes from an empty name or a failed resolution; only then is the raw
            // name stored as display name.
            AddDisplayNameIfNecessary(newReference, refId, reference.Name);
        }

        private int GetIdentRefId(IOperandReference reference, int uId, ICompileUnit compileUnit)
        {
            // Empty or null names resolve to 0 without creating a factory; this also guarantees
            // Name is non-null for the StartsWith calls in GetOperandScope and GetPathElements.
            if (string.IsNullOrEmpty(reference.Name))
            {
                return 0;
            }

            // A factory is obtained per reference, since TextFldIdentProvider creates a new
            // TextFldIdentFactory on each call.
            var identFactory = TextFldIdentProvider.Instance.GetTextFldIdentFactory(compileUnit);

            // Determine scope for the reference if label then create ident otherwise get scope
            OperandScope operandScope = GetOperandScope(reference);
            const OperandScope labelIdentScope = OperandScope.Label;
            // The branch order sets precedence: label scope wins over IsConstant, IsConstant over
            // IsNamedValue, IsNamedValue over IsAddressIdentifier; only references matching none
            // of them are resolved as a symbolic path.
            if ((operandScope == labelIdentScope))
            {
                return CreateLabelIdent(reference, uId, identFactory);
            }
            
            if (reference.IsConstant) 
            {
                return CreateConstant(reference, uId, compileUnit, identFactory);
            }

            if (reference.IsNamedValue)
            {
                return CreateNamedValueIdent(reference, uId, identFactory, operandScope);
            }

            if (reference.IsAddressIdentifier)
            {
                return CreateTypeOperandIdent(reference, uId, identFactory);
            }

            // Fallback for symbolic operands; a null ident from the factory yields 0.
            var refIdInfoIdent = GetIdent(reference, uId, identFactory, operandScope);
            return refIdInfoIdent?.RefId ?? 0;
        }

        private IIdent GetIdent(IOperandReference reference, int uId, ITextFldIdentFactory ladIdentFactory, OperandScope scope)
        {
            // Get array PathElements
            PathElement[] pathElements = GetPathElements(reference, uId, ladIdentFactory);

            return ladIdentFactory.CreateIdent(pathElements, uId, scope);
        }

        private OperandScope GetOperandScope(IOperandReference reference)
        {
            // The parser scope is mapped to the TIA scope, but a name starting with '#' overrides
            // it with ProgramTemp, so such a name never takes the label branch even if its mapped
            // scope is Label.
            OperandScope operandScope = TextFldNetworkCreationHelper.Instance.GetTiaOperandScope(reference.Scope);

            //PO for TIA FLD should have same behavior as #<OP> -> temporary local so using enum as possible workaround
            if (reference.Name.StartsWith("#"))
            {
                return OperandScope.ProgramTemp;
            }
            
            return operandScope;
        }

        private int CreateLabelIdent(IOperandReference reference, int uId, ITextFldIdentFactory ladIdentFactory)
        {
            // The label is created from the raw name, without the quote or '#' stripping applied
            // to path elements.
            ILabel label = ladIdentFactory.CreateLabel(reference.Name, uId);
            return label?.RefId ?? 0;
        }
        
        /// <summary>
        /// Builds one PathElement per component of the NextComponent chain, plus one extra element
        /// right after any component that has a Slice.
        /// </summary>
        private PathElement[] GetPathElements(IOperandReference reference, int uId, ITextFldIdentFactory ladIdentFactory)
        {
            var pathElements = new List<PathElement>();
            var tmpRef = reference;
            // Example: a reference #a whose NextComponent is b with ArrayIndex "2" yields element
            // "a" and element "b" carrying the ids returned by ProcessLiteralConstant("2").
            do
            {
                string name = StringHelper.RemoveDoubleQuotes(tmpRef.Name);
                // The '#' test uses the raw name, and then the first character of the
                // quote-stripped name is dropped, so the component is looked up without its
                // prefix.
                if (tmpRef.Name.StartsWith("#"))
                {
                    name = name.Remove(0, 1);
                }

                // The dereference flag is mapped per component and also passed to the index
                // resolution of that component.
                DerefFlags derefFlag = TextFldNetworkCreationHelper.Instance.GetTiaDerefFlag(tmpRef.DerefFlag);
                
                if (tmpRef.ArrayIndex != null)
                {
                    // Only a purely numeric index such as "3" counts as literal; "1,2", "#i" or
                    // "idx" are resolved symbolically in GetIndexUIds.
                    bool isNumericArrayIndex = int.TryParse(tmpRef.ArrayIndex, out int _);

                    IList<int> indexUids = GetIndexUIds(uId, ladIdentFactory, tmpRef, derefFlag, isNumericArrayIndex);

                    // Copies the index ids into the array form PathElement takes, keeping their
                    // order, which for multi-dimensional indexes follows the comma-separated
                    // parts.
                    int[] indeces = new int[indexUids.Count];
                    for (int i = 0; i < indexUids.Count; i++)
                    {
                        indeces[i] = indexUids[i];
                    }
                    pathElements.Add(new PathElement(name, indeces, derefFlag));
                }
                else
                {
                    pathElements.Add(new PathElement(name, null, derefFlag));
                }

                if (tmpRef.Slice != null)
                {
                    string bitArray = tmpRef.Slice;
                    // The slice text becomes its own element with AutoDeref and no index, placed
                    // directly after the element it belongs to.
                    pathElements.Add(new PathElement(bitArray, null, DerefFlags.AutoDeref));
                }

                tmpRef = tmpRef.NextComponent;
            }
            while (tmpRef != null);

            return pathElements.ToArray();
        }

        /// <summary>
        /// Returns the index ids for one component. isValidIndex is true only when the raw index
        /// parses as int; then the factory's literal handling returns the ids. Otherwise quotes are
        /// removed and the index is resolved as an ident, or part by part when it contains a comma.
        /// </summary>
        private IList<int> GetIndexUIds(int uId, ITextFldIdentFactory ladIdentFactory, IOperandReference operandRef, DerefFlags deRefFlag, bool isValidIndex)
        {
            IList<int> indeces;
            if (!isValidIndex)
            {
                string arrayIndex = operandRef.ArrayIndex.Replace("\"", string.Empty);
                // A leading '#' selects ProgramTemp, anything else ProgramGlobal: "#i" is looked
                // up as a temporary, "idx" as a global.
                OperandScope operandScope = arrayIndex.StartsWith("#") ? 
                    OperandScope.ProgramTemp : 
                    OperandScope.ProgramGlobal;

                // Handle multi-dimensional index
                if(arrayIndex.Contains(","))
                {
                    indeces = HandleMultiDimensionalArrayIndex(uId, ladIdentFactory, operandRef, deRefFlag);
                    return indeces;
                }

                var pathElements = GetArrayIndexPathElements(deRefFlag, arrayIndex);
                IIdent refIdInfoIndexIdent = ladIdentFactory.CreateIdent(pathElements, uId, operandScope);
                // An unresolved symbolic index still contributes one entry, 0, so the element
                // keeps one index slot.
                indeces = refIdInfoIndexIdent != null ? new List<int> { refIdInfoIndexIdent.RefId } : new List<int>() { 0 };
            }
            else 
            {
                // The raw ArrayIndex string is handed to the factory and its list is returned as
                // is.
                indeces = ladIdentFactory.ProcessLiteralConstant(operandRef.ArrayIndex, uId);
            }
            return indeces;
        }
        
        /// <summary>
        /// e.g. M_ARRAY3[#CA1.op,#CA2.#m]
        /// Here create/overwrirte the array with name with ca.op,#CA2.#m
        /// where index is e.g. #CA1.op
        /// arrayIndex e.g.#CA1.op
        /// CA1 is STRUCT
        /// op is variable i.e. STRING
        /// </summary>
        private static PathElement[] GetArrayIndexPathElements(DerefFlags deRefFlag, string referenceName)
        {
            // #CA1.op => CA1.op
            referenceName = referenceName.Trim(new[] { '#' });
            // Trim removes '#' only at both ends, so an inner prefix survives: "#CA1.#m" becomes
            // elements "CA1" and "#m". Each dot-separated member becomes one element with the same
            // dereference flag.
            string[] structureMemberNames = referenceName.Split(new[] { '.' });
            PathElement[] pathElements = CreatePathElements(deRefFlag, structureMemberNames);
            return pathElements;
        }

        private static PathElement[] CreatePathElements(DerefFlags deRefFlag, string[] elementNames)
        {
            PathElement[] pathElements = new PathElement[elementNames.Length];
            for(int i = 0; i < elementNames.Length; i++)
            {
                // Elements are made without array indexes, in the order of the names.
                pathElements[i] = new PathElement(elementNames[i], null, deRefFlag);
            }
            return pathElements;
        }

        /// <summary>
        /// Each comma-separated part is resolved on its own, and the results are appended in
        /// order.
        /// </summary>
        private IList<int> HandleMultiDimensionalArrayIndex(int uId, ITextFldIdentFactory ladIdentFactory, IOperandReference operandRef, DerefFlags deRefFlag)
        {
            IList<int> indeces = new List<int>();
            // Quotes are removed once for the whole index before splitting on commas, and each
            // part is trimmed, so "1, #j" gives parts "1" and "#j".
            string arrayIndex = StringHelper.RemoveDoubleQuotes(operandRef.ArrayIndex);
            OperandScope operandScope = arrayIndex.StartsWith("#") ? OperandScope.ProgramTemp : OperandScope.ProgramGlobal;
            // Example: for "1,#j" the literal 1 is resolved alone and all its ids appended, then
            // #j becomes ident "j" looked up in ProgramTemp.
            foreach (string part in arrayIndex.Split(','))
            {
                string trimmedPart = part.Trim();
                // Literal parts (i.e no difference)
                if (int.TryParse(trimmedPart, out int _))
                {
                    // Only the single part is passed here.
                    foreach (int literalIndex in ladIdentFactory.ProcessLiteralConstant(trimmedPart, uId))
                    {
                        indeces.Add(literalIndex);
                    }
                }
                // Other parts
                else
                {
                    // The scope is decided per part, so "#i,k" resolves i as ProgramTemp and k as
                    // ProgramGlobal.
                    operandScope = trimmedPart.StartsWith("#") ? OperandScope.ProgramTemp : OperandScope.ProgramGlobal;
                    PathElement[] parts = GetArrayIndexPathElements(deRefFlag, trimmedPart);
                    IIdent refIdInfoIndexIdent = ladIdentFactory.CreateIdent(parts, uId, operandScope);
                    // Each unresolved symbolic part adds 0, keeping one entry per symbolic part.
                    indeces.Add(refIdInfoIndexIdent != null ? refIdInfoIndexIdent.RefId : 0);
                }
            }

            return indeces;
        }

        private int CreateConstant(IOperandReference reference, int uId, ICompileUnit compileUnit, ITextFldIdentFactory ladIdentFactory)
        {
            // The helper derives the init info from the compile unit and the raw name; a null
            // result or an Unknown data type makes the reference unresolved (0) without calling
            // the factory.
            IInitInfo constantInitInfo 
                = TextFldNetworkCreationHelper.Instance.GetConstantInitInfo(compileUnit, reference.Name);
            if (IsInvalidConstantInfo(constantInitInfo))
            {
                return 0;
            }

            // The format flags come from the same init info that is passed to the factory.
            IConstant constant = ladIdentFactory.CreateConstant(reference.Name, uId, constantInitInfo, constantInitInfo.ConstantFormatFlags);
            return constant?.RefId ?? 0;
        }

        private int CreateNamedValueIdent(IOperandReference reference, int uId, ITextFldIdentFactory ladIdentFactory, OperandScope scope)
        {
            // Expects at least one '#': text before it is the single path element, text up to a
            // second '#' is the value name, and anything after that is not used. Example:
            // "Type#Value" gives element "Type" and value "Value". A name without '#' makes
            // presentationLevel[1] throw IndexOutOfRangeException.
            string[] presentationLevel = reference.Name.Split('#');
            var parts = new List<PathElement> { new PathElement(presentationLevel[0], null, DerefFlags.AutoDeref) };
            IIdent refIdInfoNamedValueIdent = ladIdentFactory.CreateNamedValueIdent(parts.ToArray(), presentationLevel[1], uId, scope);
            return refIdInfoNamedValueIdent?.RefId ?? 0;
        }

        private bool IsInvalidConstantInfo(IInitInfo constantInitInfo)
        {
            return constantInitInfo == null || constantInitInfo.DataType == TypeClass.Unknown;
        }

        /// <summary>
        /// Sets display name only if referenced item is not from DB
        /// </summary>
        private void AddDisplayNameIfNecessary(IExchangeReferenceCurrent newReference, int refId, string referenceName)
        {
            // Only a reference with refId 0 and a non-empty name gets a display name.
            if (refId == 0 && !string.IsNullOrEmpty(referenceName))
            {
                newReference.AddDisplayName(referenceName);
            }
        }

        /// <summary>
        /// The name is split into block class and number, from which the factory creates a type
        /// operand; a null ident yields 0.
        /// </summary>
        private int CreateTypeOperandIdent(IOperandReference reference, int uId, ITextFldIdentFactory ladIdentFactory)
        {
            (BlockClass blockType, int blockNumber) = GetBlockTypeAndNumber(reference.Name);
            IIdent refIdInfoTypeOperandIdent 
                = ladIdentFactory.CreateTypeOperand(uId, blockType, blockNumber);
            return refIdInfoTypeOperandIdent?.RefId ?? 0;
        }

        private (BlockClass blockType, int blockNumber) GetBlockTypeAndNumber(string name)
        {

            BlockClass blockType = BlockClass.Unknown;
            int blockNumber = 0;
            // The first digit splits the name into prefix and number. Example: "%FB12" gives
            // prefix "%FB" and number 12 (FuncBlock), and "%fc3" gives Func and 3 because the
            // comparison ignores case.
            int result = name.IndexOfAny("0123456789".ToCharArray());
            // A name without any digit returns Unknown and 0 without throwing.
            if (result != -1)
            {
                string blockTypeString = name.Substring(0, result);
                string typeBlockNumber = name.Substring(result);
                // StartsWith also accepts longer prefixes such as "%FBx"; a prefix starting with
                // neither %FB nor %FC throws TextLadException.
                if (blockTypeString.StartsWith("%FB", System.StringComparison.OrdinalIgnoreCase))
                {
                    blockType = BlockClass.FuncBlock;
                }
                else if (blockTypeString.StartsWith("%FC", System.StringComparison.OrdinalIgnoreCase))
                {
                    blockType = BlockClass.Func;
                }
                else
                {
                    throw new TextLadException("Unsupported block type in reference: " + name);
                }

                // int.Parse needs everything from the first digit on to be a number: "%FB1a"
                // throws FormatException, and a number beyond the int range throws
                // OverflowException.
                blockNumber = int.Parse(typeBlockNumber);
            }

            return (blockType, blockNumber);
        }
    }
}

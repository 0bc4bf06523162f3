/*
 * Writes one exchange reference for each parsed operand reference and resolves each operand to an
 * ident ref id through the text-ladder ident factory. Resolution is tried in a fixed order: label,
 * constant, named value, then a path ident built from the reference's chain of components. When no
 * ident can be produced, the ref id is 0, and a non-empty operand name is stored as a display name
 * instead. This keeps the text visible even without a resolved ident.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.UserInputHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
using static Siemens.Welrator.PlcLanguages.Utilities.Toolbox.StringExtensions;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.FLDTextLad
{
    /// <summary>
    /// Holds no state besides the network writer, so each CreateReferences call only appends
    /// references to it.
    /// </summary>
    internal class ReferencesCreator : IReferencesCreator
    {
        private readonly IExchangeNetCurrent m_NetworkWriter;

        public ReferencesCreator(IExchangeNetCurrent networkWriter)
        {
            m_NetworkWriter = networkWriter;
        }

        /// <summary>
        /// Each key is an operand reference and its value is the uid written to the reference; the
        /// uid is also passed to the ident factory.
        /// </summary>
        public void CreateReferences(Dictionary<IOperandReference, int> referencesUIds, ICompileUnit compileUnit)
        {
            foreach (var keyValuePair in referencesUIds)
            {
                CreateNewReference(keyValuePair, compileUnit);
            }
        }

        private void CreateNewReference(KeyValuePair<IOperandReference, int> reference, ICompileUnit compileUnit)
        {
            var newReference = m_NetworkWriter.AddReference();

            var refId = GetIdentRefId(reference, compileUnit);
            newReference.AddIdentRefId(refId);
            newReference.AddUId(reference.Value);
            // Must run after the ref id is known, because the display name is written only for an
            // unresolved reference.
            AddDisplayNameIfNecessary(newReference, refId, reference.Key.Name);
        }

        private int GetIdentRefId(KeyValuePair<IOperandReference, int> reference, ICompileUnit compileUnit)
        {
            // A nameless reference resolves to 0, and AddDisplayNameIfNecessary then adds no
            // display name either.
            if (string.IsNullOrEmpty(reference.Key.Name))
            {
                return 0;
            }

            var ladIdentFactory = TextLadIdentProvider.Instance.GetTextLadIdentFactory(compileUnit);
            var scope = GetOperandScope(reference);

            // The label check comes first, so a label is never treated as a constant or a named
            // value.
            if (scope == OperandScope.Label)
            {
                return CreateLabelIdent(reference, ladIdentFactory);
            }

            if (reference.Key.IsConstant)
            {
                return CreateConstant(reference, compileUnit, ladIdentFactory);
            }

            if (reference.Key.IsNamedValue)
            {
                return CreateNamedValueIdent(reference, ladIdentFactory, scope);
            }

            // A null ident from the factory maps to 0, as in the other branches.
            var ident = GetIdent(reference, ladIdentFactory, scope);
            return ident?.RefId ?? 0;
        }

        private IIdent GetIdent(KeyValuePair<IOperandReference, int> reference, ITextLadIdentFactory ladIdentFactory, OperandScope scope)
        {
            var pathElements = GetPathElements(reference, ladIdentFactory);
            return ladIdentFactory.CreateIdent(pathElements, reference.Value, scope);
        }

        private OperandScope GetOperandScope(KeyValuePair<IOperandReference, int> reference)
        {
            var referenceScoope = TextLadNetworkCreationHelper.Instance.GetTiaOperandScope(reference.Key.Scope);
            // A leading '#' forces local-instance scope regardless of the parsed scope; for
            // example, "#count" is local even if the parser marked it global.
            if (reference.Key.Name.StartsWith("#"))
            {
                return OperandScope.LocalInstance;
            }

            return referenceScoope;
        }

        private int CreateLabelIdent(KeyValuePair<IOperandReference, int> reference, ITextLadIdentFactory ladIdentFactory)
        {
            var label = ladIdentFactory.CreateLabel(reference.Key.Name, reference.Value);
            return label?.RefId ?? 0;
        }

        /// <summary>
        /// Walks the NextComponent chain and emits one element per component, plus one extra
        /// element after any component that has a slice. For example, a two-component reference
        /// without indices or slices yields two elements in order.
        /// </summary>
        private PathElement[] GetPathElements(KeyValuePair<IOperandReference, int> reference, ITextLadIdentFactory ladIdentFactory)
        {
            var compoundReference = new List<PathElement>();
            var operandReference = reference.Key;
            do
            {
                var ident = operandReference.Name.RemoveDoubleQuotes();
                // The '#' test runs on the raw name, and the character is removed from the
                // quote-stripped text, so "#speed" becomes "speed".
                if (operandReference.Name.StartsWith("#"))
                {
                    ident = ident.Remove(0, 1);
                }

                var derefFlag = TextLadNetworkCreationHelper.Instance.GetTiaDerefFlag(operandReference.DerefFlag);
                var hasIndex = operandReference.ArrayIndex != null;
                if (hasIndex)
                {
                    // The array index text is evaluated by the ident factory into a list of
                    // integers, which is copied into the array the path element needs.
                    var index = ladIdentFactory.ProcessLiteralConstant(operandReference.ArrayIndex, reference.Value);
                    var indeces = new int[index.Count];
                    for (var i = 0; i < index.Count; i++)
                    {
                        indeces[i] = index[i];
                    }

                    compoundReference.Add(new PathElement(ident, indeces, derefFlag));
                }
                else
                {
                    compoundReference.Add(new PathElement(ident, null, derefFlag));
                }

                var hasSlice = operandReference.Slice != null;
                if (hasSlice)
                {
                    // A slice becomes its own path element with no index and no dereference.
                    compoundReference.Add(new PathElement(operandReference.Slice, null, DerefFlags.None));
                }

                operandReference = operandReference.NextComponent;
            } while (operandReference != null);

            return compoundReference.ToArray();
        }

        private int CreateConstant(KeyValuePair<IOperandReference, int> reference, ICompileUnit compileUnit, ITextLadIdentFactory ladIdentFactory)
        {
            var constantInitInfo = TextLadNetworkCreationHelper.Instance.GetConstantInitInfo(compileUnit, reference.Key.Name);
            // Constants whose init info is missing or has no data type resolve to 0 and so appear
            // only by display name.
            if (IsInvalidConstantInfo(constantInitInfo))
            {
                return 0;
            }
            else
            {
                var constant = ladIdentFactory.CreateConstant(reference.Key.Name, reference.Value, constantInitInfo, constantInitInfo.ConstantFormatFlags);
                return constant?.RefId ?? 0;
            }
        }

        private int CreateNamedValueIdent(KeyValuePair<IOperandReference, int> reference, ITextLadIdentFactory ladIdentFactory, OperandScope scope)
        {
            // The name must contain '#': the part before it is the one-element context path and
            // the part after it is the value. For example, "Colors#Red" gives context "Colors" and
            // value "Red".
            var contextAndNamedValue = reference.Key.Name.Split('#');
            var compoundReference = new List<PathElement>();
            compoundReference.Add(new PathElement(contextAndNamedValue[0], null, DerefFlags.None));
            var namedValueIdent = ladIdentFactory.CreateNamedValueIdent(compoundReference.ToArray(), contextAndNamedValue[1], reference.Value, scope);
            return namedValueIdent?.RefId ?? 0;
        }

        private bool IsInvalidConstantInfo(IInitInfo constantInitInfo)
        {
            return constantInitInfo == null || constantInitInfo.DataType == TypeClass.None;
        }

        private void AddDisplayNameIfNecessary(IExchangeReferenceCurrent newReference, int refId, string referenceName)
        {
            // The display name is the fallback text for references that did not resolve to an
            // ident.
            if (refId == 0 && !string.IsNullOrEmpty(referenceName))
            {
                newReference.AddDisplayName(referenceName);
            }
        }
    }
}

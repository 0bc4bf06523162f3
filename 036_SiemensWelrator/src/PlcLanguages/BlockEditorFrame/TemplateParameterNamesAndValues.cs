/*
 * Holds three parallel name/value array pairs, for template types, operations and cardinalities,
 * where index i of each names array matches index i of its values array. The constructor stores
 * the arrays as given, without copying or length checks. TypeNamesAndValues and
 * CardinalityNamesAndValues zip a pair by position through PairWith. Empty is one shared instance
 * in which all six arrays have length zero.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public sealed class TemplateParameterNamesAndValues
    {
        public TemplateParameterNamesAndValues(string[] typeNames, ISplSwType[] typeValues, string[] operationNames, string[] operationValues,
                                               string[] cardinalityNames, int[] cardinalityValues)
        {
            TypeNames = typeNames;
            TypeValues = typeValues;
            OperationNames = operationNames;
            OperationValues = operationValues;
            CardinalityNames = cardinalityNames;
            CardinalityValues = cardinalityValues;
        }

        /// <summary>
        /// Always the same instance; the builder's Build creates a distinct object even when
        /// nothing was added.
        /// </summary>
        public static TemplateParameterNamesAndValues Empty { get { return s_Empty; } }

        public string[] TypeNames { get; private set; }
        public ISplSwType[] TypeValues { get; private set; }
        public string[] OperationNames { get; private set; }
        public string[] OperationValues { get; private set; }
        public string[] CardinalityNames { get; private set; }
        public int[] CardinalityValues { get; private set; }

        /// <summary>
        /// Relies on TypeNames and TypeValues being kept at matching positions, as the builder
        /// does.
        /// </summary>
        public IEnumerable<Tuple<string, ISplSwType>> TypeNamesAndValues()
        {
            return TypeNames.PairWith(TypeValues);
        }

        public IEnumerable<Tuple<string, int>> CardinalityNamesAndValues()
        {
            return CardinalityNames.PairWith(CardinalityValues);
        }

        private static readonly TemplateParameterNamesAndValues s_Empty = new TemplateParameterNamesAndValues(new string[0], new ISplSwType[0], new string[0],
            new string[0], new string[0], new int[0]);
    }
}

/*
 * Turns macro instruction parameters into code text by converting a value's qualifiers to a string
 * through IQualifiersConvert. For constant values with a known data type, it prefixes the type
 * prefix from ITypedConstantConverter. GetValue unwraps call-by-reference values to their source
 * and splits a multi-value into one entry per qualifier identifier. It then sends everything
 * through GetValueFromMultiValue, which joins several entries into a parenthesised sum, and
 * GetSingleValue, which adds the prefix. GetCombinedValue uses the same sum builder for two
 * parameters, and derived classes override GetValue while falling back to it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Compiler.Common.Conventions;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
    /// <summary>
    /// Default conversion for safe macro trees into code
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "TIA-175745")]
    internal class BrivobexMacroConvert : IMacroConvert
    {
        /// <summary>
        /// Protected so that subclasses convert qualifiers exactly as this class does.
        /// </summary>
        protected IQualifiersConvert QualifiersConvert { get; private set; }
        private ITypedConstantConverter TypedConstantConverter { get; set; }
        #region Construction
        /// <summary>
        /// Only qualifiersConvert is checked for null; typedConstantConverter is used by
        /// GetSingleValue whenever a constant value has a data type parameter.
        /// </summary>
        public BrivobexMacroConvert(IQualifiersConvert qualifiersConvert, ITypedConstantConverter typedConstantConverter)
        {
            TypedConstantConverter = typedConstantConverter;

            if (qualifiersConvert == null)
            {
                throw new ArgumentNullException("qualifiersConvert");
            }

            QualifiersConvert = qualifiersConvert;
        }
        #endregion Construction

        #region IMacroConvert
        /// <summary>
        /// Converts the qualifiers of a value to a single string
        /// </summary>
        public virtual string GetValue(IInstructionParameter parameter, IMacroInstruction macroInstruction)
        {
            IValue value = parameter.Value;
            // Stays null for parameters without a data type, and then no prefix is ever added.
            IDataTypeParameter dataTypeParameter = parameter as IDataTypeParameter;

            ICallByReferenceInterfaceValue cbrValue = value as ICallByReferenceInterfaceValue;

            if (cbrValue != null)
            {
                // A by-reference value is rendered as its source value, not as the reference
                // wrapper.
                value = cbrValue.SourceValue;
            }

            IMultiValue multiValue = value as IMultiValue;

            if (multiValue != null)
            {
                //ensure different qualifiers to be added !
                List<Tuple<IEnumerable<IQualifierIdentifier>, bool>> qualifierIdentifiers = new List<Tuple<IEnumerable<IQualifierIdentifier>, bool>>();
                // Each identifier in the qualifier becomes its own one-element entry, so each is
                // converted separately and summed, and every entry shares the multi-value's
                // IsConstant flag; identifiers A and B give "(A + B)", with prefixes when
                // constant.
                MemberUtilities.ForEach(multiValue.Qualifier, delegate (IQualifierIdentifier t) { qualifierIdentifiers.Add(new Tuple<IEnumerable<IQualifierIdentifier>, bool>(new List<IQualifierIdentifier>() { t }, multiValue.IsConstant)); });
                // A multi-value with no identifiers gives "0", treated as constant according to
                // multiValue.IsConstant.
                return GetValueFromMultiValue(dataTypeParameter, qualifierIdentifiers, multiValue.IsConstant);
            }

            return GetSingleValue(dataTypeParameter, QualifiersConvert.Convert(value.Qualifier), value.IsConstant);
        }

        /// <summary>
        /// Gets the sum of the values of two instruction parameters as a code-representation.
        /// </summary>
        public string GetCombinedValue(IInstructionParameter parameter, IInstructionParameter parameter2)
        {
            // The first parameter must be an IDataTypeParameter, or the cast throws
            // InvalidCastException, and its data type decides the prefix for both operands.
            IDataTypeParameter timintegerParameter = (IDataTypeParameter)parameter;
            List<Tuple<IEnumerable<IQualifierIdentifier>, bool>> valueList = new List<Tuple<IEnumerable<IQualifierIdentifier>, bool>>();
            valueList.Add(new Tuple<IEnumerable<IQualifierIdentifier>, bool>(parameter.Value.Qualifier, parameter.Value.IsConstant));
            valueList.Add(new Tuple<IEnumerable<IQualifierIdentifier>, bool>(parameter2.Value.Qualifier, parameter2.Value.IsConstant));

            // There are always two entries here, so the result always has the form "(a + b)" and
            // the default constant flag is never consulted.
            return GetValueFromMultiValue(timintegerParameter, valueList);
        }

        /// <summary>
        /// Gets the value to use in code representation for an instruction parameter.
        /// </summary>
        /// <param name="parameter">Parameter instance yielding the value</param>
        /// <returns>qualifier to use in code</returns>
        public string GetMacroParameterNameForCode(IInstructionParameter parameter)
        {
            // A parameter named In1 gives "#In1".
            return "#" + parameter.Name;
        }
        #endregion
        #region Implementation

        private string GetSingleValue(IDataTypeParameter dataTypeParameter, string value, bool isConstant)
        {
            // The prefix is added only when the value is constant, a data type is known and the
            // converter has a prefix for that type; with prefix P and value 5 the result is P5.
            if (isConstant && dataTypeParameter != null && TypedConstantConverter.TryGetTypePrefix(dataTypeParameter.DataType, out var typePrefix))
            {
                return typePrefix + value;
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Converts a list of multivalue values(DataTypeParameter is optional) into a single value
        /// </summary>
        private string GetValueFromMultiValue(IDataTypeParameter dataTypeParameter, List<Tuple<IEnumerable<IQualifierIdentifier>, bool>> values, bool defaultIsConstant = true)
        {
            // No entries give "0", and one entry gives the bare converted text without
            // parentheses.
            if (values.Count <= 1)
            {
                string qualifier = values.Count == 0 ? "0" : QualifiersConvert.Convert(values[0].Item1);

                return GetSingleValue(dataTypeParameter, qualifier, values.Count == 0 ? defaultIsConstant : values[0].Item2);
            }

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("(");
            // The last entry is appended after the loop, so no trailing " + " appears; entries a,
            // b and c give "(a + b + c)".
            int countMinusOne = values.Count - 1;

            for (int index = 0; index < countMinusOne; index++)
            {
                stringBuilder.Append(GetSingleValue(dataTypeParameter, QualifiersConvert.Convert(values[index].Item1), values[index].Item2));
                stringBuilder.Append(" + ");
            }

            stringBuilder.Append(GetSingleValue(dataTypeParameter, QualifiersConvert.Convert(values[countMinusOne].Item1), values[countMinusOne].Item2));
            stringBuilder.Append(")");

            return stringBuilder.ToString();
        }
        #endregion
    }
}

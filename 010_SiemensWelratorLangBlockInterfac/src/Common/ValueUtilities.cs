/*
 * Reads the start values of array elements and packs them into runs of equal values. The values
 * come either from each element, compared against the type default, or from the raw bulk values of
 * DInt, Int and Byte arrays. Values given as text are parsed through the parser and syntax check
 * services of the declaration's working context and then written to byte buffers, so two notations
 * of the same value compare equal. GetParsedValue and the byte-buffer overloads form the shared
 * path: parse, check as a constant, then serialize by operand type. Trailing default or zero
 * values are left out of the results, and null means nothing to report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections;
using Siemens.Welrator.Lang.BlockInterface.Compile;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Infrastructure.DI.BlockInterface.Compile;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using IMemberPrivate = Siemens.Welrator.Lang.PLInternal.BlockInterface.IMemberInternal;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
    internal static class ValueUtilities
    {
        /// <summary>
        /// One run of an array's start values: InitialValue repeated Multiplicator times.
        /// </summary>
        internal struct ArrayInitialValues
        {
            public bool SimpleCoding;

            // The initial value 
            public string InitialValue;

            // The number of the initial values
            public int Multiplicator;
            
            // Besides the plain initial value there may be also other aspects like fb/udt: array [i1,i2,...] of fb/udt
            public List<ArrayInitialValues> Children;
        }

        /// <summary>
        /// Run-length encodes the element values in element order. Example: 5, 5, default, 7 gives
        /// (5,2), (default,1), (7,1); 5, default, default gives only (5,1); all defaults give null.
        /// </summary>
        internal static List<ArrayInitialValues> IsInitialArrayValuesAvailable(IMember arrayItem, bool constantHandling)
        {
            // No elements, or elements that cannot hold values, leave nothing to encode.
            if (!arrayItem.Any() || !arrayItem.First().CanHaveValue())
            {
                return null;
            }
            var decl = arrayItem.GetDeclaration();
            var typeData = arrayItem.TypeData;
            var typeDefaultValue = typeData.TypeDefaultValue;
            // The parsed default is the reference for spotting defaults written in another
            // notation. If the type default does not parse, no comparison is possible and null is
            // returned.
            var defaultBuffer = GetValueBuffer(decl, typeData, typeDefaultValue);
            if (defaultBuffer == null)
            {
                return null;
            }

            var valuePartManager = decl.ValueAccess;
            // The capacity is the element count, capped at 256.
            var initialValuesList = new List<ArrayInitialValues>(Math.Min((int)typeData.ArrayDimensions.ElementCount(true), 256));
            string get = null;
            int nGetSameValue = 1;
            int nOldGetSameValue = 1;
            var previousNoValue = false;
            
            var previousIsFirst = true;
            foreach (var member in arrayItem)
            {
                string currentValue;
                Value initValue;
                if (!constantHandling)
                {
                    initValue = GetValueForAsSSB(member);
                    currentValue = initValue?.GetStringValue();
                    previousNoValue = currentValue == null;
                    if (!previousNoValue)
                    {
                        // A value equal to the type default counts as no value, just like a
                        // missing one.
                        previousNoValue = IsValueTypeDefaultValue(decl, typeData, currentValue, defaultBuffer);
                    }
                }
                else
                {
                    initValue = valuePartManager.GetValue(member, ValueSource.LocalInterface, null);
                    // For constants, the value comes from the local interface and the text from
                    // the member's relative value display.
                    currentValue = initValue == null ? null : ((IMemberPrivate)member).GetRelativeValueDisplay(ValueSource.LocalInterface);
                    previousNoValue = currentValue == null;
                }

                if (previousNoValue)
                {
                    // Elements without a value take part in the runs as the type default text.
                    currentValue = typeDefaultValue;
                }

                // The first element only starts a run. Later elements either extend it or close
                // it.
                if (!previousIsFirst)
                {
                    if (get == currentValue)
                    {
                        nGetSameValue++;
                        nOldGetSameValue = nGetSameValue;
                    }
                    else
                    {
                        var part = CreateNewSimpleCodingPart(get, nGetSameValue);
                        initialValuesList.Add(part);

                        // Reset
                        nGetSameValue = 1;
                        nOldGetSameValue = nGetSameValue;
                        get = currentValue;
                    }
                }
                else
                {
                    get = currentValue;
                    previousIsFirst = false;
                }
            }

            // Only the last element's state matters here. If it had no value, the final run of
            // defaults is dropped, so trailing defaults are never listed.
            if (!previousNoValue)
            {
                var part = CreateNewSimpleCodingPart(get, nOldGetSameValue);
                initialValuesList.Add(part);
            }

            return initialValuesList.Count == 0 ? null : initialValuesList;
        }

        /// <summary>
        /// Each raw bulk value becomes its own part with count 1. Operand types other than DInt,
        /// Int and Byte return null.
        /// </summary>
        internal static List<ArrayInitialValues> InitialValuesForBulkArray(IMember item)
        {
            var initialValues = new List<ArrayInitialValues>(8);
            int indexLastNotNull = 0;

            var cls = item.TypeData.OperandType;
            switch (cls)
            {
                case TypeClass.DInt:
                    {
                        var valueExtension = item.GetService<IBulkValue<uint>>();
                        var values = valueExtension.GetBulkValues();
                        foreach (var value1 in values)
                        {
                            // The raw value is read as unsigned and reinterpreted as signed, so
                            // 4294967295 prints as -1.
                            var value = unchecked((int)value1).ToString();
                            var initialValue = CreateNewSimpleCodingPart(value);
                            initialValues.Add(initialValue);

                            if (value != "0")
                            {
                                // Holds the count up to and including the last nonzero value,
                                // which is the cut point for trailing zeros.
                                indexLastNotNull = initialValues.Count;
                            }
                        }

                        break;
                    }
                case TypeClass.Int:
                    {
                        var valueExtension = item.GetService<IBulkValue<ushort>>();
                        var values = valueExtension.GetBulkValues();
                        foreach (var value1 in values)
                        {
                            var value = unchecked((short)value1).ToString();
                            var initialValue = CreateNewSimpleCodingPart(value);
                            initialValues.Add(initialValue);

                            if (value != "0")
                            {
                                indexLastNotNull = initialValues.Count;
                            }
                        }

                        break;
                    }
                case TypeClass.Byte:
                    {
                        var valueExtension = item.GetService<IBulkValue<byte>>();
                        var values = valueExtension.GetBulkValues();
                        foreach (var value1 in values)
                        {
                            var value = value1.ToString();
                            var initialValue = CreateNewSimpleCodingPart(value);
                            initialValues.Add(initialValue);

                            if (value != "0")
                            {
                                indexLastNotNull = initialValues.Count;
                            }
                        }

                        break;
                    }
                default:
                    return null;
            }

            // delete all initial values at the end, which are zero
            if (indexLastNotNull == 0)
            {
                return null;
            }
            // Example: bytes 3, 0, 5, 0, 0 give a cut point of 3, so the last two entries are
            // removed and 3, 0, 5 remain. With only zeros the cut point stays 0 and null is
            // returned above.
            var removeCount = initialValues.Count - indexLastNotNull;
            initialValues.RemoveRange(indexLastNotNull, removeCount);
            return initialValues;
        }

        internal static Value GetValueForAsSSB(IMember item)
        {
            // Instance DBs and members inside external types read from the DB value source; all
            // others read from the local interface.
            var inInstanceDBOrExternalType = item.GetDeclaration().IsInstanceDB || item.InsideExternalType();
            var forAssignValueSource = inInstanceDBOrExternalType ? ValueSource.DB : ValueSource.LocalInterface;
            var val = item.GetValueContent(forAssignValueSource);
            return val;
        }

        private static ArrayInitialValues CreateNewSimpleCodingPart(string strPart, int multiplicator = 1)
        {
            var initialValue = new ArrayInitialValues
            {
                InitialValue = strPart,
                Multiplicator = multiplicator,
                SimpleCoding = true
            };
            return initialValue;
        }

        /// <summary>
        /// True when val denotes the type default: for Bool, anything not true counts as default;
        /// otherwise a case-insensitive text match or an equal parsed byte buffer is needed.
        /// </summary>
        private static bool IsValueTypeDefaultValue(IDeclaration decl, ITypeData typeData, string val, byte[] defaultBuffer)
        {
            if (typeData.OperandType == TypeClass.Bool)
            {
                return !val.IsTrue();
            }

            // A type with no default text has no default to match.
            if (typeData.TypeDefaultValue.IsEmpty())
            {
                return false;
            }

            if (val.Equals(typeData.TypeDefaultValue, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            // there may be different ways of notation, e.g "time#0s" or "time#0ms"

            var valueBuffer = GetValueBuffer(decl, typeData, val);

            return MemberIdUtilities.ArrayEquals(defaultBuffer, valueBuffer);
        }

        public static byte[] GetValueBuffer(IDeclaration decl, ITypeData typeData, string value)
        {
            // Returns null when the text does not parse or fails the constant check.
            var parsedValue = GetParsedValue(decl, typeData, value);
            if (parsedValue == null)
            {
                return null;
            }

            return GetValueBuffer(typeData, parsedValue);
        }

        /// <summary>
        /// Provides parsed start valued based on a simple value
        /// </summary>
        /// <param name="decl">Declaration</param>
        /// <param name="value">The start value details</param>
        /// <param name="operandType">The operand type</param>
        /// <returns>Start value</returns>
        public static IInitInfo InitValue(this IDeclaration decl, string value, TypeClass operandType)
        {
            return InitValue(decl.GetParser(), value, operandType);
        }

        /// <summary>
        /// Provides parsed start valued based on a simple value
        /// </summary>
        /// <param name="parser"></param>
        /// <param name="value">The start value details</param>
        /// <param name="operandType">The operand type</param>
        /// <returns>Start value</returns>
        public static IInitInfo InitValue(IParserUtilities parser, string value, TypeClass operandType)
        {
            if (parser.InitValue(value, operandType, out var parsedValue))
            {
                // A parse that yields a chained value, with Next set, is not a single start value
                // and is rejected.
                return parsedValue.Next != null ? null : parsedValue;
            }

            return null;
        }

        public static IInitInfo GetParsedValue(IDeclaration decl,
                                               ITypeData typeData,
                                               string value)
        {
            var parsedValue = InitValue(decl, value, typeData.OperandType);
            if (parsedValue == null)
            {
                return null;
            }

            // The parsed value must also pass as a constant of the operand type, with strings
            // limited to MaxStringLength.
            if (!decl.GetSyntaxCheck().CheckConstant(parsedValue, typeData.OperandType, typeData.MaxStringLength))
            {
                return null;
            }
            return parsedValue;
        }

        public static IParserUtilities GetParser(this IDeclarationStorage decl)
        {
            return WorkingContextExtensionFacade.Instance.GetCommonService<IParserUtilities>(decl.WorkingContext);
        }

        public static ISyntaxCheck GetSyntaxCheck(this IDeclarationStorage decl)
        {
            var syntaxCheck = WorkingContextExtensionFacade.Instance.GetCommonService<ISyntaxCheck>(decl.WorkingContext);
            // The service from the working context gets this block's IdentManager assigned before
            // it is returned, so the check runs with that manager.
            syntaxCheck.IdentManager = decl.BlockLogicObject.IdentManager;
            return syntaxCheck;
        }

        /// <summary>
        /// Serializes a parsed value to bytes so that values can be compared by content instead of
        /// by notation.
        /// </summary>
        public static byte[] GetValueBuffer(ITypeData typeData, IInitInfo parsedStartValue)
        {
            var length = (int)typeData.BitSize;
            var operandType = typeData.OperandType;
            switch (operandType)
            {
                case TypeClass.Bool:
                    // Bool is written directly as one byte: 1 for true and 0 for false.
                    return new[] { (parsedStartValue.BoolValue ? (byte)1 : (byte)0) };
                case TypeClass.StringT:
                case TypeClass.WString:
                    // For strings, the length passed to the writer is the maximum string length
                    // instead of the bit size.
                    length = typeData.MaxStringLength;
                    break;
            }

            using (var stream = new PEMemoryStream())
            using (var writer = EndianBinaryWriterBootstrap.CreateEndianBinaryWriter(stream, true))
            {
                writer.WriteValue(parsedStartValue, typeData.BaseOperandType, length, 0);

                return stream.GetBuffer();
            }
        }
    }
}

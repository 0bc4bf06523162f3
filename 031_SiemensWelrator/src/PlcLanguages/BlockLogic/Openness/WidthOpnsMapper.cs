using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Maps StringToWidthOpns or WidthOpnsToString functionality.
    /// All related functionality for mapping the opns width to corresponding string is handled here.
    /// </summary>
    internal static class WidthOpnsMapper
    {
        /// <summary>
        /// Contains mapping between string and WidthOpns instance.
        /// </summary>
        private static IDictionary<String, WidthOpns> s_StringToWidthOpns = new PEDictionary<String, WidthOpns>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Contains mapping between WidthOpns and string instance.
        /// </summary>
        private static IDictionary<WidthOpns, String> s_WidthOpnsToString = new PEDictionary<WidthOpns, String>();

        /// <summary>
        /// Contains mapping between WidthOpns and OperandWidth.
        /// </summary>
        private static IDictionary<WidthOpns, OperandWidth> s_WidthOpnsToOperandWidth = new PEDictionary<WidthOpns, OperandWidth>();

        /// <summary>
        /// Contains mapping between OperandWidth and WidthOpns.
        /// </summary>
        private static IDictionary<OperandWidth, WidthOpns> s_OperandWidthToWidthOpns = new PEDictionary<OperandWidth, WidthOpns>();

        /// <summary>
        /// Contains mapping between string and WidthOpns instance.
        /// </summary>
        private static IDictionary<String, WidthOpns> s_TypeStringToWidthOpns = new PEDictionary<String, WidthOpns>(StringComparer.InvariantCultureIgnoreCase); // Strings returned by "ToString" functions of system type.

        /// <summary>
        /// Determines whether the dictionaries have been initialized.
        /// </summary>
        private static Boolean s_IsInitialized;

        /// <summary>
        /// Static constructor of WidthOpnsMapper. Will be called only once, before the class is loaded into memory.
        /// </summary>
        static WidthOpnsMapper()
        {
            // First fill WidthOpnsToOperandWidth Dictionary. Afterwards update the other dictionaries.
            if (s_IsInitialized == false)
            {
                // WidthOpns.None maps to U, so a round trip through U gives None back and not an
                // unmapped value.
                s_WidthOpnsToOperandWidth.Add(WidthOpns.None, OperandWidth.U);
                s_WidthOpnsToOperandWidth.Add(WidthOpns.Bit, OperandWidth.X);
                s_WidthOpnsToOperandWidth.Add(WidthOpns.Byte, OperandWidth.B);
                s_WidthOpnsToOperandWidth.Add(WidthOpns.Word, OperandWidth.W);
                s_WidthOpnsToOperandWidth.Add(WidthOpns.Double, OperandWidth.D);
                s_WidthOpnsToOperandWidth.Add(WidthOpns.Pointer, OperandWidth.P);
                s_WidthOpnsToOperandWidth.Add(WidthOpns.Long, OperandWidth.L);
                s_WidthOpnsToOperandWidth.Add(WidthOpns.Any, OperandWidth.A);
                // Each OperandWidth value may appear only once here, because the reverse
                // dictionary is filled from these values and Add throws on a duplicate key.
                s_WidthOpnsToOperandWidth.Add(WidthOpns.Block, OperandWidth.I);

                // Fill OperandWidthToWidthOpns dictionary with values from WidthOpnsToOperandWidth dictionary.
                foreach (KeyValuePair<WidthOpns, OperandWidth> entry in s_WidthOpnsToOperandWidth)
                    s_OperandWidthToWidthOpns.Add(entry.Value, entry.Key);

                // Fill the StringToWidthOpns and WidthOpnsToString dictionaries with strings and enumeration of WidthOpns.
                foreach (WidthOpns opnsWidth in Enum.GetValues(typeof(WidthOpns)))
                {
                    // The text form is the enum member name, so renaming a WidthOpns member
                    // changes the strings accepted on import and written on export.
                    String widthString = opnsWidth.ToString();
                    // The lookup ignores case, so "bit" and "BIT" both resolve to Bit.
                    s_StringToWidthOpns.Add(widthString, opnsWidth);
                    s_WidthOpnsToString.Add(opnsWidth, widthString);
                }

                // Fill the s_TypeStringToWidthOpns dictionaries with strings and enumeration of WidthOpns.
                foreach (var widthOpnsType in s_StringToWidthOpns)
                {
                    // Every WidthOpns value gets exactly one entry here, with only Bit and Double
                    // stored under a different name.
                    switch (widthOpnsType.Value)
                    {
                        // Handling the differences.
                        case WidthOpns.Bit:
                            // Bit is stored under the system type name "Bool" and not "Bit", so
                            // TypeStringToWidthOpns("Bit") returns None.
                            s_TypeStringToWidthOpns.Add("Bool", WidthOpns.Bit);
                            break;

                        case WidthOpns.Double:
                            // Double is stored under "DWord", so TypeStringToWidthOpns("Double")
                            // returns None.
                            s_TypeStringToWidthOpns.Add("DWord", WidthOpns.Double);
                            break;

                        default: // Copy the rest.
                            // Any other entry keeps its enum name, for example "Word" maps to
                            // Word.
                            s_TypeStringToWidthOpns.Add(widthOpnsType);
                            break;
                    }
                }

                // The static constructor runs only once, so this flag never allows a second fill
                // of the dictionaries.
                s_IsInitialized = true;
            }
        }

        /// <summary>
        /// Maps the string to WidthOpns value.
        /// </summary>
        /// <param name="width">Width string to be converted to WidthOpns enumeration</param>
        /// <param name="throwExceptionIfNotFound">Flag to indicate if an exception should be raised in case the string could not be found
        /// in the dictionary</param>
        /// <returns>Mapped WidthOpns value if found in dictionary. None in case string value is unknown to dictionary</returns>
        public static WidthOpns StringToWidthOpns(String width, Boolean throwExceptionIfNotFound = false)
        {
            WidthOpns opnsWidth;
            // A null width throws from TryGetValue before the flag is checked, because the
            // dictionary cannot take a null key.
            if (!s_StringToWidthOpns.TryGetValue(width, out opnsWidth))
            {
                if (throwExceptionIfNotFound)
                    OpnsStaticHelper2.ThrowWrongTypeException("Width", typeof(OperandWidth).ToString(), width, String.Empty);
                // This line is reached only when throwExceptionIfNotFound is false or the helper
                // returns without throwing, so an unknown string becomes None.
                opnsWidth = WidthOpns.None;
            }
            return opnsWidth;
        }

        /// <summary>
        /// Maps the string to normalized WidthOpns value.
        /// </summary>
        /// <param name="type">Width string to be converted to WidthOpns enumeration</param>
        /// <returns>Mapped WidthOpns value if found in dictionary. None in case string value is unknown to dictionary</returns>
        public static WidthOpns TypeStringToWidthOpns(String type)
        {
            WidthOpns opnsWidth;
            // The text is compared ignoring case, and an unknown type name becomes None.
            if (!s_TypeStringToWidthOpns.TryGetValue(type, out opnsWidth))
                opnsWidth = WidthOpns.None;
            return opnsWidth;
        }

        /// <summary>
        /// Maps a WidthOpns value to associated string.
        /// </summary>
        /// <param name="width">WidthOpns value to be mapped to corresponding string value</param>
        /// <returns>Mapped string value</returns>
        public static String WidthOpnsToString(WidthOpns width)
        {
            // The indexer throws KeyNotFoundException for a value that is not a defined WidthOpns
            // member, for example a cast integer.
            return s_WidthOpnsToString[width];
        }

        /// <summary>
        /// Maps the OperandWidth to WidthOpns value.
        /// </summary>
        /// <param name="width">Operand Width to be converted to WidthOpns enumeration</param>
        /// <returns>Mapped WidthOpns value if found in dictionary. None in case OperandWidth value is unknown to dictionary</returns>
        public static WidthOpns OperandWidthToWidthOpns(OperandWidth width)
        {
            WidthOpns opnsWidth;
            if (!s_OperandWidthToWidthOpns.TryGetValue(width, out opnsWidth))
                opnsWidth = WidthOpns.None;
            return opnsWidth;
        }

        /// <summary>
        /// Maps the WidthOpns to OperandWidth value.
        /// </summary>
        /// <param name="width">Width opns to be converted to OperandWidth enumeration</param>
        /// <returns>Mapped OperandWidth value if found in dictionary. U in case width opns type is unknown to dictionary</returns>
        public static OperandWidth WidthOpnsToOperandWidth(WidthOpns width)
        {
            OperandWidth operandWidth;
            // An unmapped value becomes U, which is also the value for None.
            if (!s_WidthOpnsToOperandWidth.TryGetValue(width, out operandWidth))
                operandWidth = OperandWidth.U;
            return operandWidth;
        }
    }
}

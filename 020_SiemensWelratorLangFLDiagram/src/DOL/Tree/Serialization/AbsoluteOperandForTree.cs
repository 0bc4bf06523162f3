/*
 * Picks the display text that serialization writes for an operand identity and returns it through
 * out parameters. Labels give their name, storage and type operands start from their absolute
 * display string and fall back to Display() and then Name, and other operands start from
 * Display(). Storage operands may then switch to the symbolic Display() text, depending on access
 * kind, type class, bit size and whether the target is a plus PLC. Any other ident gives its name,
 * and a null ident falls back to the passed DisplayName.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Serialization
{
    static class AbsoluteOperandForTree
    {
        /// <summary>
        /// writeDisplayName comes back false only when ident and DisplayName are both null. Every
        /// other path sets it to true, even when the chosen text is null or empty.
        /// </summary>
        internal static void GetAbsoluteOperandInfoForXML(IIdent ident, bool isPlusPLC, string DisplayName, out int? operandId, out bool writeDisplayName, out string displayName)
        {
            // No later step assigns operandId, so callers always receive 0 and never null.
            operandId = 0;
            writeDisplayName = false;
            displayName = null;

            if (ident is ILabel)
            {
                writeDisplayName = true;
                displayName = (ident as ILabel).Name;
            }
            else if (ident is IOperand)
            {
                string symbolicDisplay = null;
                var operand = ident as IOperand;

                // For storage the absolute display string wins, and each fallback applies only
                // while the text so far is null or empty.
                if (operand is IStorage)
                {
                    symbolicDisplay = (operand as IStorage).AbsDispString;
                    if (string.IsNullOrEmpty(symbolicDisplay))
                        symbolicDisplay = operand.Display();
                    if (string.IsNullOrEmpty(symbolicDisplay))
                        symbolicDisplay = operand.Name;

                    // A text of exactly two double quotes on a timer or counter is replaced by its
                    // absolute address. For example, a timer at offset 5 gives "%T5" and a counter
                    // gives "%Z5". The cast to IWelratorStorageExtended is assumed to succeed
                    // here.
                    if (symbolicDisplay == "\"\"" && operand is ISimpleAccess)
                    {
                        // Only the timer and counter ranges are rewritten, and a text of two
                        // quotes on any other range is kept as it is.
                        if ((operand as ISimpleAccess).Range == OperandRange.Timer || (operand as ISimpleAccess).Range == OperandRange.Counter)
                        {
                            if ((operand as ISimpleAccess).Range == OperandRange.Timer)
                                symbolicDisplay = "%T" + (operand as ISimaticStorageExtended).AbsOffset.ToString();
                            else if ((operand as ISimpleAccess).Range == OperandRange.Counter)
                                symbolicDisplay = "%Z" + (operand as ISimaticStorageExtended).AbsOffset.ToString();
                        }
                    }

                    // Display() must be non-empty to enter, so the replacements below never swap a
                    // usable text for an empty one.
                    if ((operand is IGlobalAccess || operand is ISimpleAccess) && !string.IsNullOrEmpty(operand.Display()))
                    {
                        if (isPlusPLC)
                        {
                            // On a plus PLC, structured tag access always takes the symbolic text,
                            // whatever its type class.
                            if (operand is IStructuredTagAccess)
                            {
                                symbolicDisplay = operand.Display();
                            }
                            else
                            {
                                var tc = operand.Type.TypeClass;

                                // The listed type classes always take the symbolic text. For
                                // example, a Real operand gets Display() here, but off a plus PLC
                                // it keeps its absolute string unless it is 64 bits wide.
                                switch (tc)
                                {
                                    case Types.DOLExternal.TypeSystem.TypeClass.Char:
                                    case Types.DOLExternal.TypeSystem.TypeClass.Date:
                                    case Types.DOLExternal.TypeSystem.TypeClass.DateTimeLong:
                                    case Types.DOLExternal.TypeSystem.TypeClass.Real:

                                    case Types.DOLExternal.TypeSystem.TypeClass.String:
                                    case Types.DOLExternal.TypeSystem.TypeClass.WString:

                                    case Types.DOLExternal.TypeSystem.TypeClass.Counter:
                                    case Types.DOLExternal.TypeSystem.TypeClass.Time:
                                    case Types.DOLExternal.TypeSystem.TypeClass.IEC_Counter:
                                    case Types.DOLExternal.TypeSystem.TypeClass.IEC_Timer:
                                    case Types.DOLExternal.TypeSystem.TypeClass.S5_PZone:
                                    case Types.DOLExternal.TypeSystem.TypeClass.S5_TimerWord:
                                    case Types.DOLExternal.TypeSystem.TypeClass.Date_And_Time_DT:
                                    case Types.DOLExternal.TypeSystem.TypeClass.PLC_Timer_UDT:
                                    case Types.DOLExternal.TypeSystem.TypeClass.PLC_Counter_UDT:
                                    case Types.DOLExternal.TypeSystem.TypeClass.PLC_Charts_Chart_Item:
                                    case Types.DOLExternal.TypeSystem.TypeClass.PLC_Charts_Chartfield:
                                        symbolicDisplay = operand.Display();
                                        break;
                                    default:
                                        // Type classes outside the list switch only when the bit
                                        // size is exactly 64.
                                        if (operand.BitSize == 64)
                                        {
                                            symbolicDisplay = operand.Display();
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // Off a plus PLC only String and 64-bit operands switch, and
                            // structured tag access gets no special case.
                            if (operand.Type.TypeClass == Types.DOLExternal.TypeSystem.TypeClass.String)
                            {
                                symbolicDisplay = operand.Display();
                            }
                            else if (operand.BitSize == 64)
                            {
                                symbolicDisplay = operand.Display();
                            }
                        }
                    }
                }
                else if (operand is ITypeOperand)
                {
                    // Type operands use the same fallback chain as storage but skip the timer,
                    // counter and symbolic replacements.
                    symbolicDisplay = (operand as ITypeOperand).AbsDispString;
                    if (string.IsNullOrEmpty(symbolicDisplay))
                        symbolicDisplay = operand.Display();
                    if (string.IsNullOrEmpty(symbolicDisplay))
                        symbolicDisplay = operand.Name;
                }
                else
                {
                    // Operands that are neither storage nor type operands prefer Display() and
                    // never look at an absolute string.
                    symbolicDisplay = operand.Display();
                    if (string.IsNullOrEmpty(symbolicDisplay))
                        symbolicDisplay = operand.Name;
                }

                writeDisplayName = true;
                displayName = symbolicDisplay;
            }
            else if (ident != null)
            {
                writeDisplayName = true;
                displayName = ident.Name;
            }
            else if (DisplayName != null)
            {
                writeDisplayName = true;
                displayName = DisplayName;
            }
        }
    }
}

/*
 * Decides whether selected variable table lines can be filled by stepping or copying, then fills
 * each target line from a source line by writing a new address into it, moved forward or backward
 * by a multiplicator, or by copying the source address text, and finally copies the selected
 * attributes. The Can* methods only test line state and read-only flags and change nothing.
 * IncrementAddressIntoTargetLine and DecrementAddressIntoTargetLine call
 * EvaluateAutofillParameters to choose between stepping, a plain text copy or no address change,
 * dispatch on the operand kind and always finish with CopyAdditionalAttributes. Symbolic stepping
 * goes to a VatServiceSymbolAutoFill that holds a reference back to this object. Absolute simple
 * accesses are stepped through the address service using address descriptors, while data block
 * accesses are stepped by local byte arithmetic that wraps inside 0 to 65535. OnAutofillCompleted
 * passes the end of a fill run on to the symbolic helper.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.Basics.Extensions;

using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using IdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;

namespace Siemens.Welrator.PlcLanguages.VatService.AutoFill
{
    /// <summary>
    /// Both fields are assigned only in the constructor and never change afterwards; every line
    /// value that is read or written lives in the VarLine objects passed to each method, not in
    /// this class.
    /// </summary>
    public class VatServiceAutoFill
    {
        private const bool AllignTo16BitAddressBorder = true; //if 'true' the byte value of a 2-Byte address will always be even!

        /// <summary>
        /// Concrete service cast from the constructor argument; the address service, data type
        /// service and EAMTZ type info used by the properties below all come from it.
        /// </summary>
        private VatService m_VatService;
        /// <summary>
        /// Helper that does the symbolic (tag name based) stepping; it is given this instance, so
        /// its methods can call back into the absolute helpers here.
        /// </summary>
        private VatServiceSymbolAutoFill m_SymbolicAutofill;

        internal VatService VatService
        {
            get { return m_VatService; }
        }

        /// <summary>
        /// Used by the absolute simple access paths to create address descriptors and to step them
        /// forward or backward.
        /// </summary>
        internal IAddressService AddressService
        {
            get { return this.VatService.AddressService; }
        }

        internal IElementaryDataTypeService DataTypeService
        {
            // Used by IECPLDataTypeToBLTagDataType to resolve a type class into a data type object
            // for the target.
            get { return this.VatService.DataTypeService; }
        }

        /// <summary>
        /// Only its Name is used, passed as the target argument when address descriptors are
        /// created for simple accesses.
        /// </summary>
        internal IObjectTypeInfo EAMTZType
        {
            get { return this.VatService.EAMTZTypeInfo; }
        }

        internal VatServiceSymbolAutoFill SymbolicAutofill
        {
            get { return this.m_SymbolicAutofill; }
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException when a non-null service of another
        /// IVatService implementation is passed; a null service is stored as null and fails only
        /// once one of the properties above is read.
        /// </summary>
        public VatServiceAutoFill(IVatService service)
        {
            m_VatService = (VatService)service;
            m_SymbolicAutofill = new VatServiceSymbolAutoFill(this);
        }

        /// <summary>
        /// Checks a fill selection of source lines: a null or empty list is refused, each non-empty
        /// line must pass the source line check, and empty lines are allowed only in insert mode.
        /// Example: lines [valid, empty] with insertMode false returns false at the second line;
        /// with insertMode true it returns true and sets the out flag.
        /// </summary>
        internal bool CanIncrementDecrement(List<IVarLine> linesToProcess, IList<string> attributeIds, bool insertMode, out bool insertModeOnEmptySourceLine)
        {
            // The out parameter is set before the early returns so it is always assigned; it stays
            // false unless an empty line is met in insert mode.
            insertModeOnEmptySourceLine = false;

            if (linesToProcess == null)
            {
                return false;
            }

            if (linesToProcess.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < linesToProcess.Count; i++)
            {
                // The cast throws InvalidCastException if the list holds an IVarLine that is not a
                // VarLine.
                VarLine line = (VarLine)linesToProcess[i];

                if (line.IsEmpty)
                {
                    // In insert mode an empty line does not stop the check; it only marks that the
                    // selection has an empty source line, and the loop goes on to check the
                    // remaining lines.
                    if (insertMode)
                    {
                        insertModeOnEmptySourceLine = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (!CanIncrementDecrementGivenSourceLine(line, attributeIds))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks a fill into many target lines. Targets and attributes must be non-empty lists,
        /// and sourceLines is read without a null check, so it must not be null. Source lines are
        /// checked only when an address or tag will be written, and every target must then allow
        /// every attribute, plus Address when a tag will be written.
        /// </summary>
        internal bool CanIncrementDecrementIntoTargetLines(List<IVarLine> sourceLines, List<IVarLine> targetLines, IList<string> attributeToCopy)
        {
            //given target lines are valid and not empty!
            if (targetLines == null)
            {
                return false;
            }

            if (targetLines.Count == 0)
            {
                return false;
            }

            if (attributeToCopy == null)
            {
                return false;
            }

            if (attributeToCopy.Count == 0)
            {
                return false;
            }

            // Starts true only when Address is selected; otherwise it can still turn true in the
            // loop below when some target line has no address and no tag text.
            bool incrementTagName = attributeToCopy.Contains("Address");

            for (int i = 0; i < sourceLines.Count; i++)
            {
                VarLine sourceLine = (VarLine)sourceLines[i];

                // The following is covering a special case: - modifying tag names doesn't work easily for empty lines by definition since there is no TagName
                // On the other hand the user might be open using Fill down with both columns selected and he is really wanting to have
                // the addresses of empty lines being gathered by non-empty lines. Just whether he wants the tag name as well hasn't been decided for him.
                // To solve this special case we test the following:
                // A) is "Address" not part of the given attributes, yet
                // B) does the target table even have empty lines?
                // If yes to both questions, then we will assume the user wanted to fillup empty tag name lines too:
                if (!incrementTagName)
                {
                    // The scan of the targets runs again for each source line until an empty
                    // target is found; once the flag is true it stays true, so every later source
                    // line is checked too.
                    for (int j = 0; j < targetLines.Count; j++)
                    {
                        VarLine targetLine = (VarLine)targetLines[j];

                        if (String.IsNullOrEmpty(targetLine.DisplayAddressString) && String.IsNullOrEmpty(targetLine.DisplayTagString))
                        {
                            incrementTagName = true;
                            break;
                        }
                    }
                }

                // With only pure attributes selected (for example Comment alone) and no empty
                // target, the source lines are not checked at all, so an invalid source address
                // does not block the fill.
                if (incrementTagName)
                {
                    if (!CanIncrementDecrementGivenSourceLine(sourceLine, attributeToCopy))
                    {
                        return false;
                    }
                }
            }

            // When Address is already selected it is added a second time; that does no harm
            // because the per-attribute check below only tests read-only flags and gives the same
            // answer both times.
            List<string> attributeIds = new List<string>(attributeToCopy);
            if (incrementTagName)
            {
                attributeIds.Add("Address"); //note: do not modify 'AttributesToCopy', but pass a temp. copy; 'Address' might have a special treatment later on!
            }

            // A single target cell that is read-only for any attribute refuses the whole
            // operation; no partial fill is reported.
            for (int i = 0; i < targetLines.Count; i++)
            {
                VarLine targetLine = (VarLine)targetLines[i];

                if (!CanIncrementDecrementIntoTargetLineBasedOnSelectedAttributes(targetLine, attributeIds))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks one source and target pair with the same rules as the list version, except that
        /// the empty-target test looks only at this target. Null lines or a null or empty attribute
        /// list return false.
        /// </summary>
        internal bool CanIncrementDecrementIntoTargetLine(VarLine sourceLine, VarLine targetLine, IList<string> attributeToCopy)
        {
            if (sourceLine == null)
            {
                return false;
            }
           
            if (targetLine == null)
            {
                return false;
            }

            if (attributeToCopy == null || attributeToCopy.Count == 0)
            {
                return false;
            }

            bool incrementTagName = attributeToCopy.Contains("Address");

            // The following is covering a special case: - modifying tag names doesn't work easily for empty lines by definition since there is no TagName
            // On the other hand the user might be open using Fill down with both columns selected and he is really wanting to have
            // the addresses of empty lines being gathered by non-empty lines. Just whether he wants the tag name as well hasn't been decided for him.
            // To solve this special case we test the following:
            // A) is "Address" not part of the given attributes, yet
            // B) does the target table even have empty lines?
            // If yes to both questions, then we will assume the user wanted to fillup empty tag name lines too:
            if (String.IsNullOrEmpty(targetLine.DisplayAddressString) && String.IsNullOrEmpty(targetLine.DisplayTagString))
            {
                // Example: attributes {Comment} and a target with empty address and tag text: the
                // flag turns true, so the source must pass the source line check and the target
                // must also allow Address.
                incrementTagName = true;
            }

            if (incrementTagName)
            {
                if (!CanIncrementDecrementGivenSourceLine(sourceLine, attributeToCopy))
                {
                    return false;
                }
            }

            List<string> attributeIds = new List<string>(attributeToCopy);
            if (incrementTagName)
            {
                attributeIds.Add("Address"); //note: do not modify 'AttributesToCopy', but pass a temp. copy; 'Address' might have a special treatment later on!
            }

            if (!CanIncrementDecrementIntoTargetLineBasedOnSelectedAttributes(targetLine, attributeIds))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Walks the ids and stops at the first one that the target refuses; an empty list returns
        /// true. Address and TagName share the address read-only flag, Value maps to the force or
        /// modify flag depending on the table kind, and unknown ids are always allowed.
        /// </summary>
        internal static bool CanIncrementDecrementIntoTargetLineBasedOnSelectedAttributes(VarLine targetLine, IList<string> attributeIds)
        {
            foreach (string attributeId in attributeIds)
            {
                bool canIncrementDecrementAttribute;

                switch (attributeId)
                {
                    case "Address":
                    case "TagName":
                        canIncrementDecrementAttribute = !targetLine.IsReadOnlyAddress;
                        break;

                    case "Comment":
                    case "ModifyValueCheckBox":
                    case "ForceValueCheckBox":
                    case "Format":
                    case "MonitorValue":
                    case "MonitorTrigger":
                        canIncrementDecrementAttribute = true;
                        break;

                    case "Value":
                        // Example: in a force table, Value is refused when the force value is
                        // read-only; in any other table it is refused when the modify value is
                        // read-only.
                        canIncrementDecrementAttribute = targetLine.Table.IsForceTable ? !targetLine.IsReadOnlyForceValue : !targetLine.IsReadOnlyModifyValue;
                        break;

                    case "ModifyValue":
                    case "ModifyTrigger":
                        canIncrementDecrementAttribute = !targetLine.IsReadOnlyModifyValue;
                        break;

                    case "ForceValue":
                        canIncrementDecrementAttribute = !targetLine.IsReadOnlyForceValue;
                        break;

                    default:
                        canIncrementDecrementAttribute = true;
                        break;
                }

                if (!canIncrementDecrementAttribute)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fills one target line by stepping the source operand forward. It returns false only when
        /// a precondition fails; once past those it returns true even when
        /// EvaluateAutofillParameters chose neither stepping nor a text copy, because the attribute
        /// copy still runs.
        /// </summary>
        internal bool IncrementAddressIntoTargetLine(VarLine sourceLine, VarLine targetLine, uint multiplicator, IList<string> attributeToCopy)
        {
            if (sourceLine == null)
            {
                return false;
            }

            if (targetLine == null)
            {
                return false;
            }

            if (attributeToCopy == null || attributeToCopy.Count == 0)
            {
                return false;
            }

            // multiplicator is unsigned, so this test refuses only 0; callers must pass at least 1
            // step.
            if (multiplicator < 1)
            {
                return false;
            }

            // A null table stays null through the cast and is caught by the test below; a table of
            // another type throws InvalidCastException here instead.
            VarTableBase targetTable = (VarTableBase)targetLine.Table;

            if (targetTable == null)
            {
                return false;
            }

            bool incrementTagName = false, copyAddress = false;
            // Both flags start false and are set only through the ref parameters; the returned
            // value picks the stepping branch, and copyAddress picks the text copy branch.
            bool copyAdditionalAttributes = EvaluateAutofillParameters(sourceLine, targetLine, attributeToCopy, ref incrementTagName, ref copyAddress);

            if (copyAdditionalAttributes)
            {
                // The source line's operand is the base for stepping; the helpers called below
                // write the new ident into the target line themselves, and the value they return
                // is not used here.
                ISimaticStorage newStorage = sourceLine.Address.Operand;
                OperandIncrementIntoTargetLine(newStorage, targetLine, multiplicator, incrementTagName);

                // The three adapters are refreshed so that the grid reads again the address, the
                // tag name and the tag comment that belong to the ident just written.
                targetLine.Properties.ResetAndUpdatePropertyAdapter("Address");
                targetLine.Properties.ResetAndUpdatePropertyAdapter("TagName");
                targetLine.Properties.ResetAndUpdatePropertyAdapter("TagComment"); // If TagName has changed, also the tag comment has changed!
            }
            else if (copyAddress)
            {
                // Text copy branch, reached only when the source address is not valid. A
                // symbolic-only source copies its tag text even if it is empty; any other source
                // copies its tag text when there is one and its address text otherwise.
                if (sourceLine.Address.IsSymbolicAccessOnly)
                {
                    targetLine.Address.SetTagString(sourceLine.DisplayTagString);
                }
                else
                {
                    if (!String.IsNullOrEmpty(sourceLine.DisplayTagString))
                    {
                        targetLine.Address.SetTagString(sourceLine.DisplayTagString);
                    }
                    else
                    {
                        targetLine.Address.SetAddressString(sourceLine.DisplayAddressString);
                    }
                }

                targetLine.Properties.ResetAndUpdatePropertyAdapter("TagComment"); // If TagName has changed, also the tag comment has changed!
            }

            // Runs on every path past the preconditions, including when no address was written, so
            // a selection such as {Comment} still copies the comment.
            CopyAdditionalAttributes(sourceLine, targetLine, attributeToCopy);
            return true;
        }

        /// <summary>
        /// Same flow and return rules as IncrementAddressIntoTargetLine, but the operand is stepped
        /// backward by OperandDecrementIntoTargetLine, which sends only structured tag accesses to
        /// the tag path.
        /// </summary>
        internal bool DecrementAddressIntoTargetLine(VarLine sourceLine, VarLine targetLine, uint multiplicator, IList<string> attributeToCopy)
        {
            if (sourceLine == null)
            {
                return false;
            }

            if (targetLine == null)
            {
                return false;
            }

            if (attributeToCopy == null || attributeToCopy.Count == 0)
            {
                return false;
            }

            if (multiplicator < 1)
            {
                return false;
            }

            VarTableBase targetTable = (VarTableBase)targetLine.Table;

            if (targetTable == null)
            {
                return false;
            }

            bool incrementTagName = false, copyAddress = false;
            bool copyAdditionalAttributes = EvaluateAutofillParameters(sourceLine, targetLine, attributeToCopy, ref incrementTagName, ref copyAddress);

            // Stepping branch: the source operand is stepped multiplicator positions downward into
            // the target, and then the same three adapters are refreshed.
            if (copyAdditionalAttributes)
            {
                ISimaticStorage newStorage = sourceLine.Address.Operand;
                OperandDecrementIntoTargetLine(newStorage, targetLine, multiplicator, incrementTagName);
                
                targetLine.Properties.ResetAndUpdatePropertyAdapter("Address");
                targetLine.Properties.ResetAndUpdatePropertyAdapter("TagName");
                targetLine.Properties.ResetAndUpdatePropertyAdapter("TagComment"); // If TagName has changed, also the tag comment has changed!
            }
            else if (copyAddress)
            {
                // Text copy branch for an invalid source address, using the same preference as the
                // increment method: tag text first, address text when there is no tag text.
                if (sourceLine.Address.IsSymbolicAccessOnly)
                {
                    targetLine.Address.SetTagString(sourceLine.DisplayTagString);
                }
                else 
                {
                    if (!String.IsNullOrEmpty(sourceLine.DisplayTagString))
                    {
                        targetLine.Address.SetTagString(sourceLine.DisplayTagString);
                    }
                    else
                    {
                        targetLine.Address.SetAddressString(sourceLine.DisplayAddressString);
                    }
                }

                targetLine.Properties.ResetAndUpdatePropertyAdapter("TagComment"); // If TagName has changed, also the tag comment has changed!
            }

            CopyAdditionalAttributes(sourceLine, targetLine, attributeToCopy);
            return true;
        }

        /// <summary>
        /// Returns the operand scope string that is passed to CreateAddressDescriptor; a null
        /// target gets the fixed default scope, and any other target gets the AddressScope of its
        /// controller attribute set.
        /// </summary>
        internal string GetOperandScopeFromTarget(ICoreObject target)
        {
            string scope = "S7300400";
            if(target == null)
            {
                return scope;
            }
            IControllerTarget controllerTarget = (IControllerTarget)target.GetAttributeSet(typeof(IControllerTarget));
            scope = controllerTarget.AddressScope;
            return scope;
        }

        /// <summary>
        /// Passes the end of a fill run on to the symbolic helper; it should be called once after
        /// all target lines have been filled.
        /// </summary>
        internal void OnAutofillCompleted()
        {
            this.SymbolicAutofill.OnAutofillCompleted();
        }

        /// <summary>
        /// Decides whether one source line can be the base for stepping. An empty line passes,
        /// because the callers decide whether empty lines are allowed; a non-empty line needs an
        /// address with an operand, must not be a partial array access, and must be a valid simple
        /// or global access.
        /// </summary>
        private static bool CanIncrementDecrementGivenSourceLine(VarLine line, IList<string> attributeIds)
        {
            if (line == null)
            {
                // Unlike the other checks, which return false, a null line throws here.
                throw new ArgumentNullException("line");
            }

            if (line.IsEmpty)
            {
                return true;
            }
            IVarAddressInternal address = line.Address;

            if (address == null)
            {
                return false;
            }

            if (address.Operand == null)
            {
                return false;
            }

            // An address text that starts with "P#" is refused when Address is selected without
            // TagName; with both selected this test is skipped and the later tests decide.
            if( attributeIds.Contains("Address")
                && !attributeIds.Contains("TagName")
                && !String.IsNullOrEmpty(address.Address)
                && address.Address.StartsWith("P#"))
            {
                return false;
            }

            ISimaticStorage sta = address.Operand;
            if (sta != null)
            {
                IMember member = sta.GetMember();
                // An operand whose member is a partial array access is refused.
                if (member != null && member.IsPartialArrayAccess())
                {
                    return false;
                }
            }

            // Only valid simple or global accesses pass; any other operand kind, or an invalid
            // address, ends in false.
            if (address.Operand is ISimpleAccess || address.Operand is IGlobalAccess)
            {
                if (address.IsValid)
                {
                    return true;
                }
            }
            return false;
        }

        #region Increment/Decrement Helpers

        /// <summary>
        /// Builds an address descriptor from the internal range, width, byte and bit values: each
        /// enum value is written as an integer code under a named category, and TagAddrToIECPLAddr
        /// reads the same codes back. The bit address is written only for Bit width, and the byte
        /// address is always written last.
        /// </summary>
        internal IAddressDescriptor IECPLAddrToTagAddr(OperandRange range, OperandWidth width, uint byteAddress, uint bitAddress, string scope, string target)
        {
            IAddressDescriptor ret = null;

            ret = AddressService.CreateAddressDescriptor(scope, target);

            // IECTimer and ranges without a case write no OperandRange value, so the descriptor
            // keeps whatever CreateAddressDescriptor put there.
            switch (range)
            {
                case OperandRange.Input:
                    ret.SetValueByCategory("OperandRange", 1);
                    break;
                case OperandRange.Output:
                    ret.SetValueByCategory("OperandRange", 2);
                    break;
                case OperandRange.Memory:
                    ret.SetValueByCategory("OperandRange", 3);
                    break;
                case OperandRange.LocalData:
                    ret.SetValueByCategory("OperandRange", 4);
                    break;
                case OperandRange.Parameter:
                    ret.SetValueByCategory("OperandRange", 5);
                    break;
                case OperandRange.Timer:
                    ret.SetValueByCategory("OperandRange", 7);
                    break;
                case OperandRange.Counter:
                    ret.SetValueByCategory("OperandRange", 8);
                    break;
                case OperandRange.DataBlock:
                    ret.SetValueByCategory("OperandRange", 9);
                    break;
                case OperandRange.IECTimer:   // Field never set. It would be F004 otherwise!
                    break;
                default:
                    break;
            }

            switch (width)
            {
                case OperandWidth.Unknown:  // Range = P: The width must be in front of the byte address, but don't care which one! I take /
                    ret.SetValueByCategory("OperandType", -1);
                    break;
                case OperandWidth.Bit:
                    ret.SetValueByCategory("OperandType", 1);
                    ret.SetValueByCategory("BitAddress", (int)bitAddress);
                    break;
                case OperandWidth.Byte:
                    ret.SetValueByCategory("OperandType", 2);
                    break;
                case OperandWidth.Word:
                    ret.SetValueByCategory("OperandType", 3);
                    break;
                case OperandWidth.Dword:
                    ret.SetValueByCategory("OperandType", 4);
                    break;
                case OperandWidth.LongWord:
                    ret.SetValueByCategory("OperandType", 5);
                    break;
                // Any width without its own case, including the half word, gets the same type code
                // as Word.
                default: // case "OperandWidth.HalfWord" for Timers and Counters
                    ret.SetValueByCategory("OperandType", 3);
                    break;
            }

            ret.SetValueByCategory("Address", (int)byteAddress);
            return ret;
        }

        /// <summary>
        /// Reads a descriptor back into internal form: range code, type code, byte and bit address,
        /// plus the combined address from GetAddress. With a null descriptor the outputs stay at
        /// their defaults: Unknown for range and width and UInt32.MaxValue for the numbers.
        /// </summary>
        internal void TagAddrToIECPLAddr(IAddressDescriptor addr, out OperandRange range, out OperandWidth width, out uint address, out uint byteAddress, out uint bitAddress)
        {
            range = OperandRange.Unknown;
            width = OperandWidth.Unknown;
            address = UInt32.MaxValue;
            byteAddress = UInt32.MaxValue;
            bitAddress = UInt32.MaxValue;

            if (addr != null)
            {
                int operand_range = addr.GetDecimalValueByCategory("OperandRange");
                int operand_type = addr.GetDecimalValueByCategory("OperandType");
                byteAddress = (uint)addr.GetDecimalValueByCategory("Address");

                int bit = addr.GetDecimalValueByCategory("BitAddress");
                // A BitAddress of -1 is read as bit 0, so for non-bit widths GetAddress below
                // computes the byte address times 8.
                if (bit == -1)
                {
                    bitAddress = 0;
                }
                else
                {
                    bitAddress = (uint)addr.GetDecimalValueByCategory("BitAddress");
                }

                // Reverses the type codes of IECPLAddrToTagAddr; any other code, including the -1
                // written for Unknown width, gives Unknown.
                switch (operand_type)
                {
                    case 1:
                        width = OperandWidth.Bit;
                        break;
                    case 2:
                        width = OperandWidth.Byte;
                        break;
                    case 3:
                        width = OperandWidth.Word;
                        break;
                    case 4:
                        width = OperandWidth.Dword;
                        break;
                    case 5:
                        width = OperandWidth.LongWord;
                        break;
                    default:
                        width = OperandWidth.Unknown;
                        break;
                }

                operand_range = addr.GetDecimalValueByCategory("OperandRange");
                switch (operand_range)
                {
                    case 1:
                        range = OperandRange.Input;
                        break;
                    case 2:
                        range = OperandRange.Output;
                        break;
                    case 3:
                        range = OperandRange.Memory;
                        break;
                    // LocalData and Parameter set the width to Unknown whatever the type code
                    // said, and GetAddress returns their byte address unchanged.
                    case 4:
                        range = OperandRange.LocalData;
                        width = OperandWidth.Unknown;
                        break;
                    case 5:
                        range = OperandRange.Parameter;
                        width = OperandWidth.Unknown;
                        break;
                    case 7:
                        range = OperandRange.Timer;
                        break;
                    case 8:
                        range = OperandRange.Counter;
                        break;
                    case 9:
                        range = OperandRange.DataBlock;
                        break;
                    default:
                        range = OperandRange.Unknown;   // Should not happen!
                        break;
                }

                // Example: range code 3, type code 1, Address 10, BitAddress 3 gives Memory, Bit,
                // byte 10, bit 3 and a combined address of 10*8+3 = 83.
                address = GetAddress(range, byteAddress, bitAddress);
            }
        }

        /// <summary>
        /// Maps a type class to a data type of the target: first to its base type, then looked up
        /// by name with FindDataType, whose result is returned as it is, including any failure
        /// value it returns.
        /// </summary>
        internal IBLDataType IECPLDataTypeToBLTagDataType(TypeClass type, ICoreObject target)
        {
            type = HWOperandTypeMapping.HWTypeToBaseType(type);
            IBLDataType ret = DataTypeService.GetDefaultDataType(target);
            // Wegen STEP 7-604094: Ident-Manager stellt IEC_TIMER als TypeClass.TIME dar. Undefinierte Transformation, VAT stellt aber IEC_TIMER mit der Tx6 TypeClass.LTIME dar.
            // Workaround, LTIME in BaseType mappen
            if (type == TypeClass.LTIME)
            {
                ret = DataTypeService.FindDataType(target, "LTIME_OF_DAY");
            }
            else
            {
                // The lookup name is the enum member name upper-cased with the invariant culture,
                // so the name found does not depend on the user's regional settings.
                ret = DataTypeService.FindDataType(target, type.ToString().ToUpper(CultureInfo.InvariantCulture));
            }

            return ret;
        }

        #region PLDev helper Methods

        /// <summary>
        /// Combines byte and bit into one address counted in bits. Example: byte 10, bit 3 gives
        /// 83; byte 10 with bit UInt32.MaxValue gives 80; LocalData or Parameter with byte 10 gives
        /// 10.
        /// </summary>
        internal uint GetAddress(OperandRange range, uint byteAddress, uint bitAddress)
        {
            uint address = UInt32.MaxValue;

            if (range == OperandRange.LocalData || range == OperandRange.Parameter)
            {
                address = byteAddress;   // Dummy
            }
            else if (bitAddress != UInt32.MaxValue)
            {
                address = byteAddress * 8 + bitAddress;
            }
            else
            {
                address = byteAddress * 8;
            }

            return address;
        }

        /// <summary>
        /// Moves one element of the given width forward. When the step would pass 65535 it wraps to
        /// the lowest address with the same remainder for that width. Unknown width leaves both
        /// outputs at 0.
        /// </summary>
        internal void GlobalAccessIncrement(OperandWidth currOperandWidth,
                                            uint currByteAddress,
                                            uint currBitAddress,
                                            out uint nextByteAddress,
                                            out uint nextBitAddress)
        {
            nextByteAddress = 0;
            nextBitAddress = 0;

            switch (currOperandWidth)
            {
                case OperandWidth.Unknown:     // for Inputs/Output (P)
                    return;

                case OperandWidth.Bit:
                    {
                        // Example: byte 4, bit 3 gives byte 4, bit 4; byte 65535, bit 7 wraps to
                        // byte 0, bit 0.
                        if (currBitAddress < (8 - 1))
                        {
                            nextByteAddress = currByteAddress;
                            nextBitAddress = currBitAddress + 1;
                        }
                        else
                        {
                            if (currByteAddress < 65535)
                            {
                                nextByteAddress = currByteAddress + 1;
                            }
                            else
                            {
                                nextByteAddress = 0;
                            }

                            nextBitAddress = 0;
                        }
                    }
                    break;

                case OperandWidth.Byte:
                    {
                        // Example: 200 gives 201; 65535 wraps to 0.
                        if (currByteAddress < 65535)
                        {
                            nextByteAddress = currByteAddress + 1;
                        }
                        else
                        {
                            nextByteAddress = 0;
                        }
                    }
                    break;

                case OperandWidth.Word:
                    {
                        // Note: If AllignTo16BitAddressBorder is 'true', the byte value of a 2-Byte address will always be even!
                        currByteAddress = AllignCurrentByteAddressTo16BitForIncrement(currByteAddress);

                        // The address is first rounded up to even. Example: 101 is rounded to 102
                        // and gives 104; 65534 is not below 65534 and wraps to 0; 65535 is rounded
                        // to 0 by the alignment and gives 2.
                        bool oddByteAddress = (currByteAddress % 2) == 0;

                        if (oddByteAddress)
                        {
                            if (currByteAddress < (65536 - 2))
                            {
                                nextByteAddress = currByteAddress + 2;
                            }
                            else
                            {
                                nextByteAddress = 0;
                            }
                        }
                        else // odd byte address
                        {
                            if (currByteAddress < (65536 - 3))
                            {
                                nextByteAddress = currByteAddress + 2;
                            }
                            else
                            {
                                nextByteAddress = 1;
                            }
                        }
                    }
                    break;

                case OperandWidth.Dword:
                    {
                        // Note: If AllignTo16BitAddressBorder is 'true', the byte value of a 2-Byte address will always be even!
                        currByteAddress = AllignCurrentByteAddressTo16BitForIncrement(currByteAddress);

                        // The remainder modulo 4 picks the wrap threshold of the address's group.
                        // Example: 6 has remainder 2 and is below 65530, giving 10; 65530 is not
                        // below 65530 and wraps to 2, the first address of its group.
                        uint modByte = currByteAddress % 4;

                        switch (modByte)
                        {
                            case 0:    // 4er Block : E.g.  0,  4,  8, 12, ...65532
                                {
                                    if (currByteAddress < (65536 - 4))
                                    {
                                        nextByteAddress = currByteAddress + 4;
                                    }
                                    else
                                    {
                                        nextByteAddress = 0;
                                    }
                                }
                                break;
                            case 1:    // 4er Block : E.g.  1,  5,  9, 13, ...65529
                                {
                                    if (currByteAddress < (65536 - 7))
                                    {
                                        nextByteAddress = currByteAddress + 4;
                                    }
                                    else
                                    {
                                        nextByteAddress = 1;
                                    }
                                }
                                break;
                            case 2:    // 4er Block : E.g.  2,  6, 10, 14, ...65530
                                {
                                    if (currByteAddress < (65536 - 6))
                                    {
                                        nextByteAddress = currByteAddress + 4;
                                    }
                                    else
                                    {
                                        nextByteAddress = 2;
                                    }
                                }
                                break;
                            case 3:    // 4er Block : E.g.  3,  7, 11, 15, ...65531
                                {
                                    if (currByteAddress < (65536 - 5))
                                    {
                                        nextByteAddress = currByteAddress + 4;
                                    }
                                    else
                                    {
                                        nextByteAddress = 3;
                                    }
                                }
                                break;
                            default:
                                return;
                        }
                    }
                    break;

                case OperandWidth.LongWord:
                    {
                        // Note: If AllignTo16BitAddressBorder is 'true', the byte value of a 2-Byte address will always be even!
                        currByteAddress = AllignCurrentByteAddressTo16BitForIncrement(currByteAddress);

                        // The remainder modulo 8 picks the group. Example: 10 has remainder 2 and
                        // is below 65522, giving 18; 65528 has remainder 0, is not below 65528 and
                        // wraps to 0.
                        uint modByte = currByteAddress % 8;

                        switch (modByte)
                        {
                            case 0:    // 8er Block : 0   8  16 ...65528 
                                {
                                    if (currByteAddress < (65536 - 8))
                                    {
                                        nextByteAddress = currByteAddress + 8;
                                    }
                                    else
                                    {
                                        nextByteAddress = 0;
                                    }
                                }
                                break;
                            case 1:    // 8er Block : 1   9  17 ...65521 
                                {
                                    if (currByteAddress < (65536 - 15))
                                    {
                                        nextByteAddress = currByteAddress + 8;
                                    }
                                    else
                                    {
                                        nextByteAddress = 1;
                                    }
                                }
                                break;
                            case 2:    // 8er Block : 2  10  18 ...65514 
                                {
                                    if (currByteAddress < (65536 - 14))
                                    {
                                        nextByteAddress = currByteAddress + 8;
                                    }
                                    else
                                    {
                                        nextByteAddress = 2;
                                    }
                                }
                                break;
                            case 3:    // 8er Block : 3  11  19 ...65535
                                {
                                    if (currByteAddress < (65536 - 13))
                                    {
                                        nextByteAddress = currByteAddress + 8;
                                    }
                                    else
                                    {
                                        nextByteAddress = 3;
                                    }
                                }
                                break;
                            case 4:    // 8er Block : 4  12  20 ...65516 
                                {
                                    if (currByteAddress < (65536 - 12))
                                    {
                                        nextByteAddress = currByteAddress + 8;
                                    }
                                    else
                                    {
                                        nextByteAddress = 4;
                                    }
                                }
                                break;
                            case 5:    // 8er Block : 5  13  21 ...65517 
                                {
                                    if (currByteAddress < (65536 - 11))
                                    {
                                        nextByteAddress = currByteAddress + 8;
                                    }
                                    else
                                    {
                                        nextByteAddress = 5;
                                    }
                                }
                                break;
                            case 6:    // 8er Block : 6  14  22 ...65518 
                                {
                                    if (currByteAddress < (65536 - 10))
                                    {
                                        nextByteAddress = currByteAddress + 8;
                                    }
                                    else
                                    {
                                        nextByteAddress = 6;
                                    }
                                }
                                break;
                            case 7:    // 8er Block : 7  15  23 ...65519 
                                {
                                    if (currByteAddress < (65536 - 9))
                                    {
                                        nextByteAddress = currByteAddress + 8;
                                    }
                                    else
                                    {
                                        nextByteAddress = 7;
                                    }
                                }
                                break;
                            default:
                                return;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Moves multiplicator elements forward in one calculation instead of many single steps. An
        /// address that passes the top of the 0 to 65535 range has a fixed amount subtracted once
        /// to wrap it. Unknown width leaves both outputs at 0.
        /// </summary>
        internal void GlobalAccessIncrement(OperandWidth currOperandWidth,
                                            uint currByteAddress,
                                            uint currBitAddress,
                                            uint multiplicator,
                                            out uint nextByteAddress,
                                            out uint nextBitAddress)
        {
            nextByteAddress = 0;
            nextBitAddress = 0;
            uint inc_step_size = 0;

            switch (currOperandWidth)
            {
                case OperandWidth.Unknown:     // for Inputs/Output (P)
                    return;

                case OperandWidth.Bit:
                    {
                        // Bits carry into bytes. Example: byte 4, bit 6 with multiplicator 3 gives
                        // 9 bits, so bit 1 of byte 5; byte 65535, bit 7 with multiplicator 1 gives
                        // byte 65536, which wraps to 0.
                        inc_step_size = multiplicator;
                        uint increased_bit_adress = currBitAddress + inc_step_size; //max = byte (8 bit)
                        nextBitAddress = increased_bit_adress % 8; //max = 8 (bit)
                        nextByteAddress = increased_bit_adress / 8 + currByteAddress;
                        if (nextByteAddress > 65535) //overflow
                        {
                            nextByteAddress = nextByteAddress - 65535 - 1;
                        }
                    }
                    break;

                case OperandWidth.Byte:
                    {
                        inc_step_size = multiplicator;
                        // Example: 65530 with multiplicator 10 gives 65540, which wraps to 4.
                        nextByteAddress = currByteAddress + inc_step_size;
                        if (nextByteAddress > 65535)
                        {
                            nextByteAddress = nextByteAddress - 65535 - 1;
                        }
                    }
                    break;

                case OperandWidth.Word:
                    {
                        // Note: If AllignTo16BitAddressBorder is 'true', the byte value of a 2-Byte address will always be even!
                        currByteAddress = AllignCurrentByteAddressTo16BitForIncrement(currByteAddress);

                        // Each step is 2 bytes after the address is rounded up to even. Example:
                        // 100 with multiplicator 3 gives 106; 65534 with multiplicator 1 gives
                        // 65536, which is above 65534 and wraps to 0.
                        inc_step_size = 2 * multiplicator;
                        nextByteAddress = currByteAddress + inc_step_size;

                        bool oddByteAddress = (nextByteAddress % 2) == 0;

                        if (oddByteAddress)
                        {
                            if (nextByteAddress > (65536 - 2))
                            {
                                nextByteAddress = nextByteAddress - 65535 - 1;
                            }
                        }
                        else // odd byte address
                        {
                            if (nextByteAddress > (65536 - 3))
                            {
                                nextByteAddress = nextByteAddress - 65534;
                            }
                        }
                    }
                    break;

                case OperandWidth.Dword:
                    {
                        // Note: If AllignTo16BitAddressBorder is 'true', the byte value of a 2-Byte address will always be even!
                        currByteAddress = AllignCurrentByteAddressTo16BitForIncrement(currByteAddress);

                        // Each step is 4 bytes after rounding up to even. Example: 6 with
                        // multiplicator 2 gives 14; 65530 with multiplicator 1 gives 65534, which
                        // is above 65530, and 65534 - 65532 = 2.
                        inc_step_size = 4 * multiplicator;
                        nextByteAddress = currByteAddress + inc_step_size;

                        // The group is taken from the start address, not from the sum, so the wrap
                        // threshold belongs to the group where stepping began.
                        uint modByte = currByteAddress % 4;

                        switch (modByte)
                        {
                            case 0:    // 4er Block : E.g.  0,  4,  8, 12, ...65532
                                {
                                    if (nextByteAddress > (65536 - 4))
                                    {
                                        nextByteAddress = nextByteAddress - 65535 - 1;
                                    }
                                }
                                break;
                            case 1:    // 4er Block : E.g.  1,  5,  9, 13, ...65529
                                {
                                    if (nextByteAddress > (65536 - 7))
                                    {
                                        nextByteAddress = nextByteAddress - 65532;
                                    }
                                }
                                break;
                            case 2:    // 4er Block : E.g.  2,  6, 10, 14, ...65530
                                {
                                    if (nextByteAddress > (65536 - 6))
                                    {
                                        nextByteAddress = nextByteAddress - 65532;
                                    }
                                }
                                break;
                            case 3:    // 4er Block : E.g.  3,  7, 11, 15, ...65531
                                {
                                    if (nextByteAddress > (65536 - 5))
                                    {
                                        nextByteAddress = nextByteAddress - 65532;
                                    }
                                }
                                break;
                            default:
                                return;
                        }
                    }
                    break;

                case OperandWidth.LongWord:
                    {
                        // Note: If AllignTo16BitAddressBorder is 'true', the byte value of a 2-Byte address will always be even!
                        currByteAddress = AllignCurrentByteAddressTo16BitForIncrement(currByteAddress);

                        // Each step is 8 bytes after rounding up to even. Example: 0 with
                        // multiplicator 3 gives 24; 65528 with multiplicator 1 gives 65536, which
                        // is above 65528 and wraps to 0.
                        inc_step_size = 8 * multiplicator;
                        nextByteAddress = currByteAddress + inc_step_size;

                        uint modByte = currByteAddress % 8;

                        switch (modByte)
                        {
                            case 0:    // 8er Block : 0   8  16 ...65528 
                                {
                                    if (nextByteAddress > (65536 - 8))
                                    {
                                        nextByteAddress = nextByteAddress - 65535 - 1;
                                    }
                                }
                                break;
                            case 1:    // 8er Block : 1   9  17 ...65521 
                                {
                                    if (nextByteAddress > (65536 - 15))
                                    {
                                        nextByteAddress = nextByteAddress - 65528;
                                    }
                                }
                                break;
                            case 2:    // 8er Block : 2  10  18 ...65514 
                                {
                                    if (nextByteAddress > (65536 - 14))
                                    {
                                        nextByteAddress = nextByteAddress - 65528;
                                    }
                                }
                                break;
                            case 3:    // 8er Block : 3  11  19 ...65535
                                {
                                    if (nextByteAddress > (65536 - 13))
                                    {
                                        nextByteAddress = nextByteAddress - 65528;
                                    }
                                }
                                break;
                            case 4:    // 8er Block : 4  12  20 ...65516 
                                {
                                    if (nextByteAddress > (65536 - 12))
                                    {
                                        nextByteAddress = nextByteAddress - 65528;
                                    }
                                }
                                break;
                            case 5:    // 8er Block : 5  13  21 ...65517 
                                {
                                    if (nextByteAddress > (65536 - 11))
                                    {
                                        nextByteAddress = nextByteAddress - 65528;
                                    }
                                }
                                break;
                            case 6:    // 8er Block : 6  14  22 ...65518 
                                {
                                    if (nextByteAddress > (65536 - 10))
                                    {
                                        nextByteAddress = nextByteAddress - 65528;
                                    }
                                }
                                break;
                            case 7:    // 8er Block : 7  15  23 ...65519 
                                {
                                    if (nextByteAddress > (65536 - 9))
                                    {
                                        nextByteAddress = nextByteAddress - 65528;
                                    }
                                }
                                break;
                            default:
                                return;
                        }

                    }
                    break;
            }
        }

        /// <summary>
        /// Moves one element of the given width backward. Below 0 it wraps to a fixed high address
        /// for each width and group. Unknown width leaves both outputs at 0.
        /// GlobalAbsoluteDecrementIntoTargetLine calls it once per step.
        /// </summary>
        internal void GlobalAccessDecrement(OperandWidth currOperandWidth,
                                            uint currByteAddress,
                                            uint currBitAddress,
                                            out uint nextByteAddress,
                                            out uint nextBitAddress)
        {
            nextByteAddress = 0;
            nextBitAddress = 0;


            switch (currOperandWidth)
            {
                case OperandWidth.Unknown:     // for Inputs/Output (P)
                    return;

                case OperandWidth.Bit:
                    {
                        // Example: byte 4, bit 5 gives byte 4, bit 4; byte 4, bit 0 gives byte 3,
                        // bit 7; byte 0, bit 0 wraps to byte 65535, bit 7.
                        if (currBitAddress > 0)
                        {
                            nextByteAddress = currByteAddress;
                            nextBitAddress = currBitAddress - 1;
                        }
                        else
                        {
                            if (currByteAddress > 0)
                            {
                                nextByteAddress = currByteAddress - 1;
                            }
                            else
                            {
                                nextByteAddress = 65535;
                            }

                            nextBitAddress = 7;
                        }
                    }
                    break;

                case OperandWidth.Byte:
                    {
                        // Example: 200 gives 199; 0 wraps to 65535.
                        if (currByteAddress > 0)
                        {
                            nextByteAddress = currByteAddress - 1;
                        }
                        else
                        {
                            nextByteAddress = 65535;
                        }
                    }
                    break;

                case OperandWidth.Word:
                    {
                        // Note: If AllignTo16BitAddressBorder is 'true', the byte value of a 2-Byte address will always be even!
                        currByteAddress = AllignCurrentByteAddressTo16BitForDecrement(currByteAddress);

                        // The address is first rounded down to even. Example: 7 is rounded to 6
                        // and gives 4; 0 wraps to 65534; 1 is rounded to 0 and also wraps to
                        // 65534.
                        bool oddByteAddress = (currByteAddress % 2) == 0;

                        if (oddByteAddress)
                        {
                            if (currByteAddress > 0)
                            {
                                nextByteAddress = currByteAddress - 2;
                            }
                            else
                            {
                                nextByteAddress = 65534;
                            }
                        }
                        else // odd byte address
                        {
                            if (currByteAddress > 1)
                            {
                                nextByteAddress = currByteAddress - 2;
                            }
                            else
                            {
                                nextByteAddress = 65533;
                            }
                        }
                    }
                    break;

                case OperandWidth.Dword:
                    {
                        // Note: If AllignTo16BitAddressBorder is 'true', the byte value of a 2-Byte address will always be even!
                        currByteAddress = AllignCurrentByteAddressTo16BitForDecrement(currByteAddress);

                        // Example after rounding down to even: 6 has remainder 2 and is above 2,
                        // giving 2; 2 is not above 2 and wraps to 65530; 0 wraps to 65532.
                        uint modByte = currByteAddress % 4;

                        switch (modByte)
                        {
                            case 0:    // 4er Block : E.g.  0,  4,  8, 12, ...65532
                                {
                                    if (currByteAddress > 0)
                                    {
                                        nextByteAddress = currByteAddress - 4;
                                    }
                                    else
                                    {
                                        nextByteAddress = 65532;
                                    }
                                }
                                break;
                            case 1:    // 4er Block : E.g.  1,  5,  9, 13, ...65529
                                {
                                    if (currByteAddress > 1)
                                    {
                                        nextByteAddress = currByteAddress - 4;
                                    }
                                    else
                                    {
                                        nextByteAddress = 65529;
                                    }
                                }
                                break;
                            case 2:    // 4er Block : E.g.  2,  6, 10, 14, ...65530
                                {
                                    if (currByteAddress > 2)
                                    {
                                        nextByteAddress = currByteAddress - 4;
                                    }
                                    else
                                    {
                                        nextByteAddress = 65530;
                                    }
                                }
                                break;
                            case 3:    // 4er Block : E.g.  3,  7, 11, 15, ...65531
                                {
                                    if (currByteAddress > 3)
                                    {
                                        nextByteAddress = currByteAddress - 4;
                                    }
                                    else
                                    {
                                        nextByteAddress = 65531;
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;

                case OperandWidth.LongWord:
                    {
                        // Note: If AllignTo16BitAddressBorder is 'true', the byte value of a 2-Byte address will always be even!
                        currByteAddress = AllignCurrentByteAddressTo16BitForDecrement(currByteAddress);

                        // Example after rounding down to even: 16 gives 8; 0 wraps to 65528; 2 has
                        // remainder 2, is not above 2 and wraps to 65522.
                        uint modByte = currByteAddress % 8;

                        switch (modByte)
                        {
                            case 0:    // 8er Block : 0   8  16 ...65528 
                                {
                                    if (currByteAddress > 0)
                                    {
                                        nextByteAddress = currByteAddress - 8;
                                    }
                                    else
                                    {
                                        nextByteAddress = 65528;
                                    }
                                }
                                break;
                            case 1:    // 8er Block : 1   9  17 ...65521 
                                {
                                    if (currByteAddress > 1)
                                    {
                                        nextByteAddress = currByteAddress - 8;
                                    }
                                    else
                                    {
                                        nextByteAddress = 65521;
                                    }
                                }
                                break;
                            case 2:    // 8er Block : 2  10  18 ...65514 
                                {
                                    if (currByteAddress > 2)
                                    {
                                        nextByteAddress = currByteAddress - 8;
                                    }
                                    else
                                    {
                                        nextByteAddress = 65522;
                                    }
                                }
                                break;
                            case 3:    // 8er Block : 3  11  19 ...65535
                                {
                                    if (currByteAddress > 3)
                                    {
                                        nextByteAddress = currByteAddress - 8;
                                    }
                                    else
                                    {
                                        nextByteAddress = 65523;
                                    }
                                }
                                break;
                            case 4:    // 8er Block : 4  12  20 ...65516 
                                {
                                    if (currByteAddress > 4)
                                    {
                                        nextByteAddress = currByteAddress - 8;
                                    }
                                    else
                                    {
                                        nextByteAddress = 65524;
                                    }
                                }
                                break;
                            case 5:    // 8er Block : 5  13  21 ...65517 
                                {
                                    if (currByteAddress > 5)
                                    {
                                        nextByteAddress = currByteAddress - 8;
                                    }
                                    else
                                    {
                                        nextByteAddress = 65525;
                                    }
                                }
                                break;
                            case 6:    // 8er Block : 6  14  22 ...65518 
                                {
                                    if (currByteAddress > 6)
                                    {
                                        nextByteAddress = currByteAddress - 8;
                                    }
                                    else
                                    {
                                        nextByteAddress = 65526;
                                    }
                                }
                                break;
                            case 7:    // 8er Block : 7  15  23 ...65519 
                                {
                                    if (currByteAddress > 7)
                                    {
                                        nextByteAddress = currByteAddress - 8;
                                    }
                                    else
                                    {
                                        nextByteAddress = 65527;
                                    }
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Rounds an odd address up to the next even one and sends 65535, which becomes 65536, back
        /// to 0, so the result is always even and inside 0 to 65534. Example: 7 gives 8; 65534
        /// stays 65534.
        /// </summary>
        internal uint AllignCurrentByteAddressTo16BitForIncrement(uint currentByteAddress)
        {
            if (currentByteAddress%2 == 1)
            {
                ++currentByteAddress;
            }

            //byte address should never be odd -> reset 
            if (currentByteAddress > 65534)
            {
                currentByteAddress = 0;
            }

            return currentByteAddress;
        }

        /// <summary>
        /// Rounds an odd address down to even. The result is never larger than the input and never
        /// below 0, so no wrap is needed. Example: 1 gives 0; 0 stays 0.
        /// </summary>
        internal uint AllignCurrentByteAddressTo16BitForDecrement(uint currentByteAddress)
        {
            if (currentByteAddress%2 == 1)
            {
                --currentByteAddress;
            }

            return currentByteAddress;
        }

        # endregion

        /// <summary>
        /// Copies the non-address attributes in list order; a null or empty list does nothing, and
        /// ids without a case, such as Address, TagName or MonitorValue, are ignored here.
        /// </summary>
        internal void CopyAdditionalAttributes(VarLine sourceLine, VarLine targetLine, IList<string> attributeToCopy)
        {
            if (attributeToCopy == null)
            {
                return;
            }

            if (attributeToCopy.Count == 0)
            {
                return;
            }

            foreach (string attribute in attributeToCopy)
            {
                // These values are read again at the start of each pass, so a Format entry earlier
                // in the list changes the target format that a later Value entry restores.
                IVarValueInternal targetModifyValue = targetLine.ModifyValue;
                IVarValueInternal targetForceValue = targetLine.ForceValue;
                Format sourceFormat = sourceLine.DefaultFormat;
                Format targetFormat = targetLine.DefaultFormat;
                bool formatHasBeenChangedTemporarily = false;

                switch (attribute)
                {
                    case "Format":
                        {
                            // The target takes the source format when it supports it; otherwise
                            // Binary and EBinary, or Int16 and HexQuad, stand in for each other.
                            // With no match, or with null SupportedFormats, the target format does
                            // not change.
                            if (targetLine.Address.SupportedFormats != null)
                            {
                                if (targetLine.Address.SupportedFormats.Contains(sourceFormat))
                                {
                                    targetLine.DefaultFormat = sourceFormat;
                                }
                                else if (sourceFormat == Format.Binary && targetLine.Address.SupportedFormats.Contains(Format.EBinary))
                                {
                                    targetLine.DefaultFormat = Format.EBinary;
                                }
                                else if (sourceFormat == Format.EBinary && targetLine.Address.SupportedFormats.Contains(Format.Binary))
                                {
                                    targetLine.DefaultFormat = Format.Binary;
                                }
                                else if (sourceFormat == Format.Int16 && targetLine.Address.SupportedFormats.Contains(Format.HexQuad))
                                {
                                    targetLine.DefaultFormat = Format.HexQuad;
                                }
                                else if (sourceFormat == Format.HexQuad && targetLine.Address.SupportedFormats.Contains(Format.Int16))
                                {
                                    targetLine.DefaultFormat = Format.Int16;
                                }
                            }
                            break;
                        }

                    case "Value":
                        {
                            // A target whose modify value is in a job keeps its value; a null
                            // modify value does not count as locked.
                            bool targetLineIsValueLocked = (targetModifyValue == null) ? false : targetModifyValue.IsInJob;
                            if (targetLineIsValueLocked)
                            {
                                break;
                            }

                            // Both lines switch to Sym832 for the copy when the source is not in
                            // Symbol format and both support Sym832; the value is then moved
                            // between the Value property adapters in that shared format.
                            if (sourceLine.DefaultFormat != Format.Symbol && sourceLine.Address.SupportedFormats.Contains(Format.Sym832) && targetLine.Address.SupportedFormats.Contains(Format.Sym832))
                            {
                                formatHasBeenChangedTemporarily = true;
                                targetLine.DefaultFormat = Format.Sym832;
                                sourceLine.DefaultFormat = Format.Sym832;
                            }

                            ((IPropertyAdapter)targetLine.Properties["Value"]).PropertyValue = ((IPropertyAdapter)sourceLine.Properties["Value"]).PropertyValue;

                            // After a temporary switch, both lines get back the formats read at
                            // the start of this pass; without a switch nothing is restored.
                            if (!formatHasBeenChangedTemporarily)
                            {
                                break;
                            }

                            targetLine.DefaultFormat = targetFormat;
                            sourceLine.DefaultFormat = sourceFormat;
                        }
                        break;

                    case "MonitorTrigger":
                        {
                            // The monitor trigger is copied only when both lines have a monitor
                            // value; otherwise the entry is skipped.
                            if ((targetLine.MonitorValue != null) && (sourceLine.MonitorValue != null))
                            {
                                targetLine.MonitorValue.Trigger = sourceLine.MonitorValue.Trigger;
                            }
                        }
                        break;

                    case "ModifyTrigger":
                        {
                            bool targetLineIsValueLocked = (targetModifyValue == null) ? false : targetModifyValue.IsInJob;
                            // The target modify value must exist and must not be in a job; the
                            // source modify value is read without a null test.
                            if (targetModifyValue == null || targetLineIsValueLocked)
                            {
                                break;
                            }

                            targetModifyValue.Trigger = sourceLine.ModifyValue.Trigger;
                        }
                        break;

                    case "ModifyValueCheckBox":
                        {
                            bool targetLineIsValueLocked = (targetModifyValue == null) ? false : targetModifyValue.IsInJob;
                            if (targetModifyValue == null || targetLineIsValueLocked)
                            {
                                break;
                            }

                            // The target is unchecked first, so when the copy is refused (invalid
                            // or unfit value, or an active force) the modify ends up unchecked
                            // rather than in its old state.
                            targetModifyValue.Checked = false;
                            if (targetModifyValue.IsValid && targetModifyValue.IsFit)
                            {
                                if ((targetForceValue != null) && (targetForceValue.Checked))
                                {
                                    break;  // this case is no longer supported, since a modify 
                                            // should never (never ever ever) be active, when a force is active!
                                }
                                targetModifyValue.Checked = sourceLine.ModifyValue.Checked;
                            }
                        }
                        break;

                    case "ForceValueCheckBox":
                        {
                            if (targetForceValue == null)
                            {
                                break;
                            }

                            // The target force is unchecked first and checked again only when its
                            // value is valid and fits and the source force is checked; turning it
                            // on unchecks the modify, so force and modify are never both active.
                            targetForceValue.Checked = false;
                            if (targetForceValue.IsValid && targetForceValue.IsFit && sourceLine.ForceValue.Checked)
                            {
                                if ((targetModifyValue != null) && (targetModifyValue.Checked))
                                {
                                    targetModifyValue.Checked = false;
                                }
                                targetForceValue.Checked = sourceLine.ForceValue.Checked;
                            }
                        }
                        break;

                    case "Comment":
                        {
                            targetLine.Comment = sourceLine.Comment;
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Sends the operand to the matching stepping path. Structured tag accesses, and simple
        /// accesses whose tag has a UDT type, go to the tag path; other simple accesses go to the
        /// simple path; global accesses go to the global path; anything else gets null. The tag
        /// test must come before the plain simple test, because these operands are also simple
        /// accesses.
        /// </summary>
        private ISimaticStorage OperandIncrementIntoTargetLine(ISimaticStorage currOperand, VarLine targetLine, uint multiplicator, bool incrementTagName)
        {
            ISimaticStorage result = null;    // Resulting Storage
            if ((currOperand is IStructuredTagAccess) || ((currOperand is ISimpleAccess) && (this.IsTagOfUDT((ISimpleAccess)currOperand))))
            {
                ISimpleAccess sa = (ISimpleAccess)currOperand;
                IIdent simpleAccessCCEIApContainer = this.TagAccessIncrementIntoTargetLine(sa, targetLine, multiplicator, incrementTagName);
                result = (ISimaticStorage)simpleAccessCCEIApContainer;
            }
            else if (currOperand is ISimpleAccess)
            {
                ISimpleAccess sa = (ISimpleAccess)currOperand;
                IIdent globalAccessCCEIApContainer = this.SimpleAccessIncrementIntoTargetLine(sa, targetLine, multiplicator, incrementTagName);
                result = (ISimaticStorage)globalAccessCCEIApContainer;
            }
            else if (currOperand is IGlobalAccess)
            {
                IGlobalAccess ga = (IGlobalAccess)currOperand;
                IIdent globalAccessCCEIApContainer = this.GlobalAccessIncrementIntoTargetLine(ga, targetLine, multiplicator, incrementTagName);
                result = (ISimaticStorage)globalAccessCCEIApContainer;
            }

            return result;
        }

        /// <summary>
        /// Unlike the increment dispatch, only structured tag accesses take the tag path here; a
        /// simple access to a tag of UDT type takes the simple access path.
        /// </summary>
        private ISimaticStorage OperandDecrementIntoTargetLine(ISimaticStorage currOperand, VarLine targetLine, uint multiplicator, bool incrementTagName)
        {
            ISimaticStorage result = null;    // Resulting Storage
            if (currOperand is IStructuredTagAccess)
            {
                ISimpleAccess sa = (ISimpleAccess)currOperand;
                IIdent simpleAccessCCEIApContainer = this.TagAccessDecrementIntoTargetLine((IStructuredTagAccess)sa, targetLine, multiplicator, incrementTagName);
                result = (ISimaticStorage)simpleAccessCCEIApContainer;
            }
            else if (currOperand is ISimpleAccess)
            {
                ISimpleAccess sa = (ISimpleAccess)currOperand;
                IIdent globalAccessCCEIApContainer = this.SimpleAccessDecrementIntoTargetLine(sa, targetLine, multiplicator, incrementTagName);
                result = (ISimaticStorage)globalAccessCCEIApContainer;
            }
            else if (currOperand is IGlobalAccess)
            {
                IGlobalAccess ga = (IGlobalAccess)currOperand;
                IIdent globalAccessCCEIApContainer = this.GlobalAccessDecrementIntoTargetLine(ga, targetLine, multiplicator, incrementTagName);
                result = (ISimaticStorage)globalAccessCCEIApContainer;
            }

            return result;
        }

        #region SimpleAccess

        /// <summary>
        /// Uses symbolic stepping only when tag names are to be stepped and the access refers to a
        /// tag that is not a TRef; otherwise the absolute address is stepped.
        /// </summary>
        private IIdent SimpleAccessIncrementIntoTargetLine(ISimpleAccess currSa, VarLine targetLine, uint multiplicator, bool incrementTagName)
        {
            if (incrementTagName && (currSa.TagRef != null) && (!currSa.TagRef.IsTRef))
            {
                return this.SymbolicAutofill.SimpleAccessSymbolicIncrementIntoTargetLine(currSa, targetLine, multiplicator);
            }

            return this.SimpleAbsoluteIncrementIntoTargetLine(currSa, targetLine, multiplicator);
        }

        /// <summary>
        /// Steps an absolute simple access: the byte and bit are turned into an address descriptor,
        /// the address service moves it forward, the result is read back, and a new simple access
        /// is written into the target.
        /// </summary>
        private IIdent SimpleAbsoluteIncrementIntoTargetLine(ISimpleAccess currSa, VarLine targetLine, uint multiplicator)
        {
            ICoreObject target = targetLine.Table.GetTarget();
            IBLDataType currTagDataType = this.IECPLDataTypeToBLTagDataType(currSa.Type.TypeClass, target);
            uint bitNumber = VatValidator.CalculateBitNumber(currSa);
            uint byteAddress = VatValidator.CalculateByteNumber(currSa);

            string opScope = this.GetOperandScopeFromTarget(target);
            // The same data type is passed to the address service both as the element type and as
            // the step type, with multiplicator converted to int.
            IAddressDescriptor currTagAddress = this.IECPLAddrToTagAddr(currSa.Range, currSa.Width, byteAddress, bitNumber, opScope, EAMTZType.Name);

            // increment the physical address string via DOM ...
            IAddressDescriptor addr = AddressService.IncrementAddressByAddress(currTagAddress, currTagDataType, (int)multiplicator, currTagDataType);

            // convert back to internal IdentManager representation
            OperandRange addRange;
            OperandWidth addWidth;
            uint address;
            uint addByteAddress;
            uint addBitAddress;
            // The combined address from GetAddress, the source access modifier and the target's
            // cross reference location together make up the new simple access.
            TagAddrToIECPLAddr(addr, out addRange, out addWidth, out address, out addByteAddress, out addBitAddress);

            IIdent globalAccess = targetLine.Table.IdentAccess.CreateSimpleAccess(
                 addRange, address, addWidth, currSa.SimAccModifier, targetLine.Address.XRefLocation);

            // The target takes the new ident directly, with no parsing of its text.
            targetLine.Address.SetIdentWithoutParsing(globalAccess);

            return globalAccess;
        }

        private IIdent SimpleAccessDecrementIntoTargetLine(ISimpleAccess currSa, VarLine targetLine, uint multiplicator, bool incrementTagName)
        {
            if (incrementTagName && (currSa.TagRef != null) && (!currSa.TagRef.IsTRef))
            {
                return this.SymbolicAutofill.SimpleAccessSymbolicDecrementIntoTargetLine(currSa, targetLine, multiplicator);
            }

            return this.SimpleAbsoluteDecrementIntoTargetLine(currSa, targetLine, multiplicator);
        }

        /// <summary>
        /// Same as the absolute increment, but the descriptor is moved backward one step at a time.
        /// </summary>
        private IIdent SimpleAbsoluteDecrementIntoTargetLine(ISimpleAccess currSa, VarLine targetLine, uint multiplicator)
        {
            ICoreObject target = targetLine.Table.GetTarget();
            IBLDataType currTagDataType = this.IECPLDataTypeToBLTagDataType(currSa.Type.TypeClass, target);
            uint bitNumber = VatValidator.CalculateBitNumber(currSa);
            uint byteAddress = VatValidator.CalculateByteNumber(currSa);

            string opScope = this.GetOperandScopeFromTarget(target);
            IAddressDescriptor currTagAddress = this.IECPLAddrToTagAddr(currSa.Range, currSa.Width, byteAddress, bitNumber, opScope, EAMTZType.Name);

            // decrement the physical address string via DOM ...
            IAddressDescriptor addr = null;   // Resulting Address

            // DecrementAddress moves one step, so it runs multiplicator times, each call stepping
            // from the previous result; callers pass at least 1, so addr is set from a call before
            // it is read back. Example: multiplicator 3 makes three calls.
            for (int i = 0; i < multiplicator; i++)
            {
                addr = AddressService.DecrementAddress(currTagAddress, currTagDataType, currTagDataType);
                currTagAddress = addr;
            }

            // convert back to internal IdentManager representation
            OperandRange addRange;
            OperandWidth addWidth;
            uint address;
            uint addByteAddress;
            uint addBitAddress;
            TagAddrToIECPLAddr(addr, out addRange, out addWidth, out address, out addByteAddress, out addBitAddress);

            IIdent globalAccess = targetLine.Table.IdentAccess.CreateSimpleAccess(
                 addRange, address, addWidth, currSa.SimAccModifier, targetLine.Address.XRefLocation);

            targetLine.Address.SetIdentWithoutParsing(globalAccess);

            return globalAccess;
        }

        #endregion

        #region GlobalAccess

        /// <summary>
        /// Uses symbolic stepping when tag names are to be stepped and the DBIsTRef flag is clear
        /// in the ident state; otherwise the absolute data block address is stepped.
        /// </summary>
        private IIdent GlobalAccessIncrementIntoTargetLine(IGlobalAccess currGa, IVarLine targetLine, uint multiplicator, bool incrementTagName)
        {
            if (incrementTagName && (((currGa.IdentState & IdentState.DBIsTRef) == 0)))
            {
                return this.SymbolicAutofill.GlobalAccessSymbolicIncrementIntoTargetLine(currGa, targetLine, multiplicator);
            }

            return this.GlobalAbsoluteIncrementIntoTargetLine(currGa, targetLine, multiplicator);
        }

        /// <summary>
        /// Steps a data block access with the local arithmetic, forms the combined address as
        /// byte*8+bit, and replaces the target's ident with a new global access in the same data
        /// block. Example: Word width at byte 10, bit 0 with multiplicator 2 gives byte 14 and
        /// combined address 112.
        /// </summary>
        private IIdent GlobalAbsoluteIncrementIntoTargetLine(IGlobalAccess currGa, IVarLine targetLine, uint multiplicator)
        {
            int dbNumber = currGa.DBNumber;
            TypeClass currType = currGa.Type.TypeClass;
            OperandWidth currOperandWidth = currGa.Width;
            uint currByteAddress = VatValidator.CalculateByteNumber(currGa);
            uint currBitAddress = VatValidator.CalculateBitNumber(currGa);

            OperandWidth opWidth = currOperandWidth;

            // increment the current address
            // The resulting address is stored in 'nextByteAddress/nextBitAddress'
            uint nextByteAddress = UInt32.MaxValue;
            uint nextBitAddress = UInt32.MaxValue;

            GlobalAccessIncrement(currOperandWidth, currByteAddress, currBitAddress, multiplicator, out nextByteAddress, out nextBitAddress);

            uint nextAddress = nextByteAddress * 8 + nextBitAddress;

            // create a new GlobalAccess

            CrossRefLocation? xRef = ((VarAddress)targetLine.Address).XRefLocation;
            IIdent newCCEIApContainer = null;

            // The target is rewritten only when its address has a cross reference location;
            // without one the method returns null and the target is left as it was. The old ident
            // is deleted before the new one is created at that location.
            if (xRef.HasValue)
            {
                CrossRefLocation xrefLocation = xRef.Value;
                ((VarAddress)targetLine.Address).DeleteIdent();
                newCCEIApContainer = ((VarTableBase)targetLine.Table).IdentAccess.CreateGlobalAccess(dbNumber, nextAddress, opWidth, xrefLocation);   //targetLine's Address is still uninitialized, so we use the old xrefLocation 
                ((VarAddress)targetLine.Address).SetIdentWithoutParsing(newCCEIApContainer);
            }

            return newCCEIApContainer;
        }

        private IIdent GlobalAccessDecrementIntoTargetLine(IGlobalAccess currGa, IVarLine targetLine, uint multiplicator, bool incrementTagName)
        {
            if (incrementTagName && (((currGa.IdentState & IdentState.DBIsTRef) == 0)))
            {
                return this.SymbolicAutofill.GlobalAccessSymbolicDecrementIntoTargetLine(currGa, targetLine, multiplicator);
            }

            return this.GlobalAbsoluteDecrementIntoTargetLine(currGa, targetLine, multiplicator);
        }

        /// <summary>
        /// Steps a data block access backward by calling the single-step decrement multiplicator
        /// times, then writes a new global access as in the increment path. Example: Word width at
        /// byte 10 with multiplicator 2 goes 10, 8, 6 and gives combined address 48.
        /// </summary>
        private IIdent GlobalAbsoluteDecrementIntoTargetLine(IGlobalAccess currGa, IVarLine targetLine, uint multiplicator)
        {
            int dbNumber = currGa.DBNumber;
            TypeClass currType = currGa.Type.TypeClass;
            OperandWidth currOperandWidth = currGa.Width;
            uint currByteAddress = VatValidator.CalculateByteNumber(currGa);
            uint currBitAddress = VatValidator.CalculateBitNumber(currGa);

            OperandWidth opWidth = currOperandWidth;

            // decrement the current address

            uint nextByteAddress = UInt32.MaxValue;
            uint nextBitAddress = UInt32.MaxValue;

            // if the global access parameter 'multiplicator' is greater than 1
            //  .. we have to decrement the resulting 'global access' value 'multiplicator' times -> via loop
            for (int i = 0; i < multiplicator; i++)
            {
                // Each result becomes the input for the next step; for Unknown width every step
                // gives byte 0, bit 0.
                GlobalAccessDecrement(currOperandWidth, currByteAddress, currBitAddress, out nextByteAddress, out nextBitAddress);
                currBitAddress = nextBitAddress;
                currByteAddress = nextByteAddress;
            }

            uint nextAddress = nextByteAddress * 8 + nextBitAddress;

            // create a new GlobalAccess
            IIdent newCCEIApContainer = null;

            CrossRefLocation? xRef = ((VarLine)targetLine).Address.XRefLocation;
            if (xRef.HasValue)
            {
                CrossRefLocation xrefLocation = xRef.Value;
                ((VarAddress)targetLine.Address).DeleteIdent();
                newCCEIApContainer = ((VarTableBase)targetLine.Table).IdentAccess.CreateGlobalAccess(dbNumber, nextAddress, opWidth, xrefLocation);   //targetLine's Address is still unitialized, so we use the old xrefLocation 
                ((VarAddress)targetLine.Address).SetIdentWithoutParsing(newCCEIApContainer);
            }

            return newCCEIApContainer;
        }

        #endregion


        /// <summary>
        /// Decides what a fill does for one pair of lines. A valid source that is not symbolic-only
        /// is stepped; a valid symbolic-only source is stepped symbolically; an invalid source has
        /// its text copied. Stepping is signalled by the return value, tag name stepping by
        /// incrementTagName, and a text copy by copyAddress. A target whose modify value is in a
        /// job gets no address change from a valid source.
        /// </summary>
        private static bool EvaluateAutofillParameters(VarLine sourceLine, VarLine targetLine, IList<string> attributeToCopy, ref bool incrementTagName, ref bool copyAddress)
        {
            bool copyAdditionalAttributes = false;

            //logic for evaluating the the different autofill scenario's
            //all source line scenarios will have to cover all possible target line scenarios since "cell has to be fillable"
            IVarAddressInternal sourceAddress = sourceLine.Address;

            if (!sourceAddress.IsSymbolicAccessOnly && sourceAddress.IsValid)
            {
                // among others covers: symbolic on, symbolic off and user command naming convention

                bool targetLineIsValueLocked = ((targetLine.ModifyValue != null) && (targetLine.ModifyValue.IsInJob));

                // With a locked target the method returns false and leaves both flags false, so
                // the caller only copies the other attributes.
                if (!targetLineIsValueLocked)
                {
                    //incrementTagName = ((source line is symbolic AND source != address) AND target line is not value locked);
                    if ((attributeToCopy.Contains("Address")) && (attributeToCopy.Contains("TagName")) && (!string.IsNullOrEmpty(sourceAddress.Symbol)))
                    {
                        // Example: attributes {Address, TagName} and a source with a symbol gives
                        // symbolic stepping.
                        incrementTagName = true;
                        copyAdditionalAttributes = true;
                    }
                    else if (attributeToCopy.Contains("Address"))
                    {
                        // Address without TagName, or with TagName but no symbol, gives absolute
                        // stepping.
                        copyAdditionalAttributes = true;
                    }
                    else if (attributeToCopy.Contains("TagName"))
                    {
                        // TagName alone gives symbolic stepping when the source has a symbol and
                        // absolute stepping when it does not.
                        if (!string.IsNullOrEmpty(sourceAddress.Symbol))
                        {
                            incrementTagName = true;
                        }
                        copyAdditionalAttributes = true;
                    }
                    else if (String.IsNullOrEmpty(targetLine.DisplayAddressString) && String.IsNullOrEmpty(targetLine.DisplayTagString))
                    {
                        // With neither Address nor TagName selected, an empty target is still
                        // filled by absolute stepping, which matches the extra Address check in
                        // the Can* methods.
                        copyAdditionalAttributes = true;
                    }
                }
            }
            else if (sourceAddress.IsSymbolicAccessOnly && sourceAddress.IsValid)
            {
                //special case "M:=MW2;" and "M:=MW2+0;" are automatically changed to "M:=MW2;"
                //all other symbolic access's like "Server.ADDON1;", "Ser\ver\ADD\ON1;", "ADDON1;", "#aTemp;" are equal in IdentManager the same case as "M:=MW2;" if tagaccess is invalid
                //therefore only handle case with possible command "M:=MW2," with address
                //note: only handle if single symbolic access "#a", "0", not indexed symbolic "#a[0]"
                //-> update grid

                bool targetLineIsValueLocked = ((targetLine.ModifyValue != null) && (targetLine.ModifyValue.IsInJob));

                // For a valid symbolic-only source, selecting Address or TagName always means
                // symbolic stepping; with neither selected it returns false and only the other
                // attributes are copied.
                if (!targetLineIsValueLocked && (attributeToCopy.Contains("Address") || attributeToCopy.Contains("TagName")))
                {
                    incrementTagName = true;
                    copyAdditionalAttributes = true;
                }
            }
            else
            {
                // For an invalid source only copyAddress is set and false is returned, so the
                // caller copies the text instead of stepping.
                if (attributeToCopy.Contains("Address") || attributeToCopy.Contains("TagName"))
                {
                    copyAddress = true;
                    //-> copyAdditionalAttributes on these cells with value: P#M0.1
                }
                else if (String.IsNullOrEmpty(targetLine.DisplayAddressString) && String.IsNullOrEmpty(targetLine.DisplayTagString))
                {
                    //-> based on the source type now replace whole string with P# or M0.xxx, check is true if source string is not empty!
                    copyAddress = true;
                    //-> copyAdditionalAttributes on these cells with value: P#M0.1
                }
            }
            return copyAdditionalAttributes;
        }

        /// <summary>
        /// Tag and UDT accesses use the symbolic tag helper under the same TagRef test as simple
        /// accesses; otherwise they are stepped like a plain simple access.
        /// </summary>
        private IIdent TagAccessIncrementIntoTargetLine(ISimpleAccess currTagAccess, VarLine targetLine, uint multiplicator, bool incrementTagName)
        {
            if (incrementTagName && (currTagAccess.TagRef != null) && (!currTagAccess.TagRef.IsTRef))
            {
                return this.SymbolicAutofill.TagAccessSymbolicIncrementIntoTargetLine(currTagAccess, targetLine, multiplicator);
            }

            return this.SimpleAbsoluteIncrementIntoTargetLine(currTagAccess, targetLine, multiplicator); // equal to simple access
        }

        /// <summary>
        /// Backward counterpart, used only for structured tag accesses; otherwise they fall back to
        /// the absolute simple decrement.
        /// </summary>
        private IIdent TagAccessDecrementIntoTargetLine(IStructuredTagAccess currTagAccess, VarLine targetLine, uint multiplicator, bool decrementTagName)
        {
            if (decrementTagName && (currTagAccess.TagRef != null) && (!currTagAccess.TagRef.IsTRef))
            {
                return this.SymbolicAutofill.TagAccessSymbolicDecrementIntoTargetLine(currTagAccess, targetLine, multiplicator);
            }

            return this.SimpleAbsoluteDecrementIntoTargetLine(currTagAccess, targetLine, multiplicator); // equal to simple access
        }

        /// <summary>
        /// Tells whether a simple access refers to a tag whose data type is a struct with valid
        /// generic addresses. A null access throws, while structured accesses, TRef or missing tags
        /// and missing data types all give false.
        /// </summary>
        private bool IsTagOfUDT(ISimpleAccess simpleAccess)
        {
            if (simpleAccess == null)
            {
                throw new ArgumentNullException("simpleAccess");
            }

            if (simpleAccess is IStructuredTagAccess)
            {
                // We can't easily figure whether this is the access of a tag of UDT type or
                // the access of a (interoperatibility) record tag member which would later
                // be replaced by a member name.
                // To avoid confusion, we return false here.
                // No failure, because some callers might not know whether they have to deal
                // with such accesses and we don't want to throw exceptions.
                return false;
            }

            if (simpleAccess.TagRef == null || simpleAccess.TagRef.IsTRef)
            {
                return false;
            }

            // The business logic tag is looked up from the tag core object; when none is found the
            // answer is false.
            IBLTag blTag = VatUtilities.GetTagBusinessLogicFromTagCoreObject(simpleAccess.TagRef);
            if (blTag == null)
            {
                return false;
            }

            if (blTag.DataType == null)
            {
                return false;
            }

            if (blTag.DataType.CoreObject == null)
            {
                return false;
            }

            // The structure root is taken from the tag's IStructureItem service; a root whose data
            // type is not a struct gives false, and any other root gives the value of its
            // HasValidGenericAdresses flag.
            IStructureRoot dataTypeRoot = blTag.GetService<IStructureItem>().Root;
            if (!dataTypeRoot.DataType.IsStruct)
            {
                return false;
            }

            // is it unspecified?
            return dataTypeRoot.DescendantsAddressState.HasValidGenericAdresses;
        }

        #endregion
    }
}

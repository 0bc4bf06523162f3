/*
 * Supplies one grid row for a single byte of the input, output or memory area, answering the
 * cross-reference grid's requests for tooltips, icon states, icons and the byte label. Everything
 * is read from the IIQMStructure passed to the constructor: per-column core object references, the
 * TargetWidthMask rows describing word, double-word and long-word accesses, and the TargetBitMask
 * planes describing single-bit use. The constructor keeps either a memory factory or an
 * input/output factory, and bit states and icons are delegated to whichever one is set. Cell
 * states stored through SetAttributeState take precedence over every computed icon state.
 * Multi-byte accesses are split into first-byte, middle-byte and last-byte icons by comparing this
 * row's byte number with each access's start byte.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Automation.ObjectFrame.Extensions;
using System.Linq;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.TagSystem.Internal;
using System.Resources;
using Siemens.Welrator.Lang.TagSystem.Internal.Base;
using Siemens.Welrator.Lang.TagSystem.Internal.Base.Status;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Types;
using Siemens.Welrator.PlcLanguages.PLInterface.XRef.Assignment;
using Siemens.Welrator.Lang;
using Siemens.Automation.Basics.DataBinding;
using OperandWidth = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// Domain Object for a byte row of the input, output and memory (IQM) areas.
    /// </summary>
    class IQMObject : AssignmentGridObjectBase, IIQMObject
    {
        #region IIQMObject Member

        /// <summary>
        /// The factory for inputs and outputs.
        /// </summary>
        internal IQFactory IQFactory { get; set; }

        /// <summary>
        /// The factory for memory.
        /// </summary>
        internal MemoryFactory MemoryFactory { get; set; }

        /// <summary>
        /// Instance IQM Structure
        /// </summary>
        public IIQMStructure IQMStructure { get; set; }
        #endregion

        /// <summary>
        /// Firecell changed event.
        /// </summary>
        /// <param name="attribute">attribute value is to be set.</param>
        public void FireCellChangedEvent(string attribute)
        {
            // A null attribute id raises nothing, so callers may pass a lookup result without
            // checking it first.
            if (attribute == null)
            {
                return;
            }

            // Without subscribers the method returns before building any arguments, so calling it
            // on a row no grid listens to costs nothing.
            if (ObjectChangedEvent == null)
            {
                return;
            }

            // The argument collection holds exactly one attribute id. A subscriber therefore
            // learns about one changed column per call, and a caller that changes several cells
            // must call this method once for each of them.
            var args = new System.Collections.Specialized.StringCollection();
            args.Add(attribute);
            // This row is passed both as the sender and inside the event arguments, so handlers
            // can reach the row from either one.
            var eve = new DomainGridObjectEventArgs(this, args, false);
            ObjectChangedEvent(this, eve);
        }


        /// <summary>
        /// States of the selected cells
        /// </summary>
        internal long[] m_SelectedCellStates = new long[AssignmentConstants.IQMNumberOfColumns];

        /// <summary>
        /// Construct IQMObject
        /// </summary>
        /// <param name="iqmStruct"></param>
        /// <param name="mnemonic"></param>
        /// <param name="factory"></param>
        public IQMObject(IQMStructure iqmStruct, Mnemonic mnemonic, FactoryBase factory) : base(mnemonic)
        {
            // The structure has to be stored before the factory is chosen, because the choice
            // reads its TargetRange. The memory area keeps the factory as MemoryFactory and every
            // other area keeps it as IQFactory. The "as" cast yields null when the factory is of
            // the other type. Only one of the two properties is ever assigned here, and
            // GetAttribute picks its icon source by testing which one is non-null.
            IQMStructure = iqmStruct;
            if (IQMStructure.TargetRange == (long)AssignmentConstants.OperandArea.Memory)
            {
                MemoryFactory = factory as MemoryFactory;
            }
            else
            {
                IQFactory = factory as IQFactory;
            }

            // Mnemonic is stored again after the base constructor has received it.
            // GetStringAttribute may later change it from CONTACT to ASSIGNMENT, which affects
            // later label requests on this row.
            Mnemonic = mnemonic;
        }

        #region ICoreObject Members
        /// <summary>
        /// Get the identifier for this address service object
        /// </summary>
        public override object Id => IQMStructure;

        /// <summary>
        /// Gets or sets Selected Cell AddressState
        /// </summary>
        public long[] SelectedCellStates
        {
            // The backing array has IQMNumberOfColumns entries, all zero at first, and
            // SetAttributeState writes into it by column index. A non-zero entry replaces the
            // computed icon state of that column in GetAttributeState, CheckBit and the first-,
            // middle- and last-byte helpers. Zero means no stored state, so the icon is computed
            // again on every request. The setter swaps in the caller's array as it is, so a
            // replacement must be long enough for every column index the getters read.
            get { return m_SelectedCellStates; }
            set { m_SelectedCellStates = value; }
        }
        #endregion

        /// <summary>
        /// Get Cascaded Tool-tip
        /// </summary>
        /// <param name="attributeId"></param>
        /// <returns>Tool-tip</returns>
        public override string GetCascadedTooltip(string attributeId)
        {
            // Only the Bit0 column of a row whose structured tag is partly configured in hardware
            // gets the fixed cascaded text. Every other request returns null. Because of
            // short-circuit evaluation, attributeId is compared only after the flag is found true.
            if (IQMStructure.IsHwPartlyConfiguredForStructuredTag && attributeId.Equals(AssignmentConstants.Bit0))
            {
                return "60";
            }
            return null;
        }

        /// <summary>
        /// Get Tool-Tip
        /// </summary>
        /// <param name="attributeId"></param>
        /// <returns>Tool-tip</returns>
        public override string GetTooltip(string attributeId)
        {
            ICoreAttributes attribute;

            // A resource manager is built on each call from the grid resource base name and this
            // type's assembly. Both labels are then loaded up front, even for columns that do not
            // use them.
            var resourceManager = new ResourceManager("Siemens.Welrator.PlcLanguages.PLCrossRef.AssignmentView.AssignmentGridResource"
                                                      , GetType().Assembly);
            var TagNameLabel = resourceManager.GetString("ToolTip.TagNameLabel");
            // The pointer text is the tooltip for a bit cell whose referenced tag has an empty
            // name, as long as the bit mask check below allows it.
            var pointer = resourceManager.GetString("ToolTip.Pointer");

            string attributeName;

            switch (attributeId)
            {
                // The byte-number column tries four cases in order: system flag byte, clock flag
                // byte, retentive memory, and then the name of the hardware object for inputs and
                // outputs. The first case that matches wins. When none matches, the result is null
                // rather than the empty string that the other columns return.
                case AssignmentConstants.ByteNr:
                    // A memory byte gets the system-flag tooltip only when its number equals the
                    // factory's m_SystemFlags byte. The MemoryFactory null test comes first, so
                    // rows of the input and output areas never reach the comparison.
                    if (MemoryFactory != null && IQMStructure.TargetRange == (long)AssignmentConstants.OperandArea.Memory && IQMStructure.TargetByteNr == (long)MemoryFactory.m_SystemFlags)
                    {
                        return resourceManager.GetString("ToolTip.SystemFlag");
                    }
                    else if (MemoryFactory != null && IQMStructure.TargetRange == (long)AssignmentConstants.OperandArea.Memory && IQMStructure.TargetByteNr == (long)MemoryFactory.m_ClockFlags)
                    {
                        return resourceManager.GetString("ToolTip.ClockFlag");
                    }
                    else if (MemoryFactory != null && MemoryFactory.MemoryCollection.FilterLogic.ViewFilterOptions.RetainToggleState
                             && IQMStructure.TargetRange == (long)AssignmentConstants.OperandArea.Memory
                             && MemoryFactory.RetainMemory > 0 && IQMStructure.TargetByteNr < MemoryFactory.RetainMemory)
                    {
                        if (IsTagInRetainRange())
                        {
                            return resourceManager.GetString("ToolTip.MemoryRetain");
                        }
                        else
                        {
                            return resourceManager.GetString("ToolTip.MemoryRetainPart");
                        }
                    }
                    else if ((IQMStructure.TargetRange == (long)AssignmentConstants.OperandArea.Input
                             || IQMStructure.TargetRange == (long)AssignmentConstants.OperandArea.Output)
                             && IsValid(IQMStructure.HWAddressObject)
                             )
                    {
                        // The hardware object is resolved through the context of the factory's
                        // target program. Only the first dictionary entry's id is used, even when
                        // several hardware objects cover the byte.
                        var program = IQFactory.FrameInformation.TargetProgram;
                        var id = IQMStructure.HWAddressObject.First().Value;
                        var HWObjLocal = this.GetAddresseeById(program, id);
                        // If the lookup finds nothing, or the object has no core attribute set,
                        // the code falls through to the null result below instead of throwing.
                        if (HWObjLocal != null)
                        {
                            var coreAttr = HWObjLocal.GetAttributeSet<ICoreAttributes>();
                            if (coreAttr != null)
                            {
                                return coreAttr.Name;
                            }
                        }
                    }
                    return null;

                case AssignmentConstants.Bit0:
                    // In the bit columns, the CoreObjectRef index equals the bit number, so Bit0
                    // reads slot 0 and Bit7 reads slot 7. The tag name comes from the referenced
                    // object's core attribute set. An empty slot, or an object without that
                    // attribute set, breaks out of the switch and yields an empty tooltip.
                    if (IQMStructure.CoreObjectRef[0] != null)
                    {
                        attribute = IQMStructure.CoreObjectRef[0].GetAttributeSet<ICoreAttributes>();
                        if (attribute != null)
                        {
                            attributeName = attribute.Name;
                            // The pointer text replaces the name only when two conditions hold:
                            // the name is empty, and the bit's entry in plane 1, row 0 of
                            // TargetBitMask is not 255. An empty name with that entry at 255 shows
                            // the tag label followed only by a space.
                            if (attributeName.Length == 0 && IQMStructure.TargetBitMask[1, 0, 0] != 255)
                            {
                                return pointer;
                            }
                            // Only bit 0 can show the structured-tag text. The second format
                            // argument is StructuredTagLength divided by 8 using integer division,
                            // so a length of 32 gives 4 and a length of 12 gives 1.
                            if (IQMStructure.IsStructuredTag)
                            {
                                return string.Format(resourceManager.GetString("ToolTip.StructuredTagNameLabel"), attribute.Name, IQMStructure.StructuredTagLength / 8);
                            }
                            return TagNameLabel + " " + attribute.Name;
                        }
                    }
                    // A break leaves the switch and reaches the String.Empty return at the end of
                    // the method. This differs from the null returned by the byte-number column.
                    break;

                case AssignmentConstants.Bit1:
                    // Bits 1 to 7 repeat the Bit0 pattern with their own slot and mask index but
                    // never show the structured-tag text. A change to the pointer rule has to be
                    // made in all eight bit cases.
                    if (IQMStructure.CoreObjectRef[1] != null)
                    {
                        attribute = IQMStructure.CoreObjectRef[1].GetAttributeSet<ICoreAttributes>();
                        if (attribute != null)
                        {
                            attributeName = attribute.Name;
                            if (attributeName.Length == 0 && IQMStructure.TargetBitMask[1, 0, 1] != 255)
                            {
                                return pointer;
                            }
                            return TagNameLabel + " " + attribute.Name;
                        }
                    }
                    break;

                case AssignmentConstants.Bit2:
                    if (IQMStructure.CoreObjectRef[2] != null)
                    {
                        attribute = IQMStructure.CoreObjectRef[2].GetAttributeSet<ICoreAttributes>();
                        if (attribute != null)
                        {
                            attributeName = attribute.Name;
                            if (attributeName.Length == 0 && IQMStructure.TargetBitMask[1, 0, 2] != 255)
                            {
                                return pointer;
                            }
                            return TagNameLabel + " " + attribute.Name;
                        }
                    }
                    break;

                case AssignmentConstants.Bit3:
                    if (IQMStructure.CoreObjectRef[3] != null)
                    {
                        attribute = IQMStructure.CoreObjectRef[3].GetAttributeSet<ICoreAttributes>();
                        if (attribute != null)
                        {
                            attributeName = attribute.Name;
                            if (attributeName.Length == 0 && IQMStructure.TargetBitMask[1, 0, 3] != 255)
                            {
                                return pointer;
                            }
                            return TagNameLabel + " " + attribute.Name;
                        }
                    }
                    break;

                case AssignmentConstants.Bit4:
                    if (IQMStructure.CoreObjectRef[4] != null)
                    {
                        attribute = IQMStructure.CoreObjectRef[4].GetAttributeSet<ICoreAttributes>();
                        if (attribute != null)
                        {
                            attributeName = attribute.Name;
                            if (attributeName.Length == 0 && IQMStructure.TargetBitMask[1, 0, 4] != 255)
                            {
                                return pointer;
                            }
                            return TagNameLabel + " " + attribute.Name;
                        }
                    }
                    break;

                case AssignmentConstants.Bit5:
                    if (IQMStructure.CoreObjectRef[5] != null)
                    {
                        attribute = IQMStructure.CoreObjectRef[5].GetAttributeSet<ICoreAttributes>();
                        if (attribute != null)
                        {
                            attributeName = attribute.Name;
                            if (attributeName.Length == 0 && IQMStructure.TargetBitMask[1, 0, 5] != 255)
                            {
                                return pointer;
                            }
                            return TagNameLabel + " " + attribute.Name;
                        }
                    }
                    break;

                case AssignmentConstants.Bit6:
                    if (IQMStructure.CoreObjectRef[6] != null)
                    {
                        attribute = IQMStructure.CoreObjectRef[6].GetAttributeSet<ICoreAttributes>();
                        if (attribute != null)
                        {
                            attributeName = attribute.Name;
                            if (attributeName.Length == 0 && IQMStructure.TargetBitMask[1, 0, 6] != 255)
                            {
                                return pointer;
                            }
                            return TagNameLabel + " " + attribute.Name;
                        }
                    }
                    break;

                case AssignmentConstants.Bit7:
                    if (IQMStructure.CoreObjectRef[7] != null)
                    {
                        attribute = IQMStructure.CoreObjectRef[7].GetAttributeSet<ICoreAttributes>();
                        if (attribute != null)
                        {
                            attributeName = attribute.Name;
                            if (attributeName.Length == 0 && IQMStructure.TargetBitMask[1, 0, 7] != 255)
                            {
                                return pointer;
                            }
                            return TagNameLabel + " " + attribute.Name;
                        }
                    }
                    break;

                case AssignmentConstants.ByteAccess:
                    // The byte, word and double-word columns read slots 8 to 14 and skip the
                    // pointer check. A referenced object with an empty name therefore still shows
                    // the tag label followed by a space.
                    if (IQMStructure.CoreObjectRef[8] != null)
                    {
                        attribute = IQMStructure.CoreObjectRef[8].GetAttributeSet<ICoreAttributes>();
                        if (attribute != null)
                        {
                            return TagNameLabel + " " + attribute.Name;
                        }
                    }
                    break;

                case AssignmentConstants.WordAccess1:
                    // The two word columns use slots 9 and 10, one for each start-byte remainder
                    // that GetAttributeState tells apart.
                    if (IQMStructure.CoreObjectRef[9] != null)
                    {
                        attribute = IQMStructure.CoreObjectRef[9].GetAttributeSet<ICoreAttributes>();
                        if (attribute != null)
                        {
                            return TagNameLabel + " " + attribute.Name;
                        }
                    }
                    break;

                case AssignmentConstants.WordAccess2:
                    if (IQMStructure.CoreObjectRef[10] != null)
                    {
                        attribute = IQMStructure.CoreObjectRef[10].GetAttributeSet<ICoreAttributes>();
                        if (attribute != null)
                        {
                            return TagNameLabel + " " + attribute.Name;
                        }
                    }
                    break;

                case AssignmentConstants.DoubleAccess1:
                    // The four double-word columns use slots 11 to 14, one for each start-byte
                    // remainder modulo QUARD_WORD.
                    if (IQMStructure.CoreObjectRef[11] != null)
                    {
                        attribute = IQMStructure.CoreObjectRef[11].GetAttributeSet<ICoreAttributes>();
                        if (attribute != null)
                        {
                            return TagNameLabel + " " + attribute.Name;
                        }
                    }
                    break;

                case AssignmentConstants.DoubleAccess2:
                    if (IQMStructure.CoreObjectRef[12] != null)
                    {
                        attribute = IQMStructure.CoreObjectRef[12].GetAttributeSet<ICoreAttributes>();
                        if (attribute != null)
                        {
                            return TagNameLabel + " " + attribute.Name;
                        }
                    }
                    break;

                case AssignmentConstants.DoubleAccess3:
                    if (IQMStructure.CoreObjectRef[13] != null)
                    {
                        attribute = IQMStructure.CoreObjectRef[13].GetAttributeSet<ICoreAttributes>();
                        if (attribute != null)
                        {
                            return TagNameLabel + " " + attribute.Name;
                        }
                    }
                    break;

                case AssignmentConstants.DoubleAccess4:
                    if (IQMStructure.CoreObjectRef[14] != null)
                    {
                        attribute = IQMStructure.CoreObjectRef[14].GetAttributeSet<ICoreAttributes>();
                        if (attribute != null)
                        {
                            return TagNameLabel + " " + attribute.Name;
                        }
                    }
                    break;


                // The eight long-word columns map to slots 15 to 22 through GetTextForToolTip.
                // That helper returns the empty string itself, so these cases return directly
                // instead of breaking.
                case AssignmentConstants.LWordAccess1:
                    return GetTextForToolTip(resourceManager, 15);
                case AssignmentConstants.LWordAccess2:
                    return GetTextForToolTip(resourceManager, 16);
                case AssignmentConstants.LWordAccess3:
                    return GetTextForToolTip(resourceManager, 17);
                case AssignmentConstants.LWordAccess4:
                    return GetTextForToolTip(resourceManager, 18);
                case AssignmentConstants.LWordAccess5:
                    return GetTextForToolTip(resourceManager, 19);
                case AssignmentConstants.LWordAccess6:
                    return GetTextForToolTip(resourceManager, 20);
                case AssignmentConstants.LWordAccess7:
                    return GetTextForToolTip(resourceManager, 21);
                case AssignmentConstants.LWordAccess8:
                    return GetTextForToolTip(resourceManager, 22);

                default:
                    // An unknown column id returns the empty string without touching the
                    // structure.
                    return String.Empty;
            }

            // This return is reached only through a break, which happens when a bit, byte, word or
            // double-word column has no named object.
            return String.Empty;
        }

        /// <summary>
        /// Get Information for LWord
        /// </summary>
        /// <param name="resourceManager"></param>
        /// <param name="columnIdx"></param>
        /// <returns></returns>
        private string GetTextForToolTip(ResourceManager resourceManager, int columnIdx)
        {
            // The helper starts with the empty string and keeps it when the slot is empty or the
            // object has no core attribute set. The tag label is loaded again from the resource
            // manager passed in, so the caller does not have to pass the label text.
            var result = string.Empty;
            if (IQMStructure.CoreObjectRef[columnIdx] != null)
            {
                var attribute = IQMStructure.CoreObjectRef[columnIdx].GetAttributeSet<ICoreAttributes>();
                if (attribute != null)
                {
                    var TagNameLabel = resourceManager.GetString("ToolTip.TagNameLabel");
                    result = TagNameLabel + " " + attribute.Name;
                }
            }
            return result;
        }

        /// <summary>
        /// Set Attribute State
        /// </summary>
        /// <param name="attributeId"></param>
        /// <param name="state"></param>
        public override void SetAttributeState(string attributeId, long state)
        {
            // The value -1 marks an attribute id with no matching grid column. Such ids leave the
            // array unchanged and raise no error.
            var grid_column_id = -1;

            switch (attributeId)
            {
                case AssignmentConstants.Bit0:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.Bit0;
                    break;
                case AssignmentConstants.Bit1:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.Bit1;
                    break;
                case AssignmentConstants.Bit2:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.Bit2;
                    break;
                case AssignmentConstants.Bit3:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.Bit3;
                    break;
                case AssignmentConstants.Bit4:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.Bit4;
                    break;
                case AssignmentConstants.Bit5:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.Bit5;
                    break;
                case AssignmentConstants.Bit6:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.Bit6;
                    break;
                case AssignmentConstants.Bit7:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.Bit7;
                    break;
                case AssignmentConstants.ByteAccess:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.ByteAccess;
                    break;
                case AssignmentConstants.WordAccess1:
                    // The first word column is stored under ColumnIdx.WordAccess, which is the
                    // same index GetAttributeState reads for WordAccess1.
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.WordAccess;
                    break;
                case AssignmentConstants.WordAccess2:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.WordAccess2;
                    break;
                case AssignmentConstants.DoubleAccess1:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.DWordAccess1;
                    break;
                case AssignmentConstants.DoubleAccess2:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.DWordAccess2;
                    break;
                case AssignmentConstants.DoubleAccess3:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.DWordAccess3;
                    break;
                case AssignmentConstants.DoubleAccess4:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.DWordAccess4;
                    break;
                case AssignmentConstants.LWordAccess1:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.LWordAccess1;
                    break;
                case AssignmentConstants.LWordAccess2:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.LWordAccess2;
                    break;
                case AssignmentConstants.LWordAccess3:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.LWordAccess3;
                    break;
                case AssignmentConstants.LWordAccess4:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.LWordAccess4;
                    break;
                case AssignmentConstants.LWordAccess5:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.LWordAccess5;
                    break;
                case AssignmentConstants.LWordAccess6:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.LWordAccess6;
                    break;
                case AssignmentConstants.LWordAccess7:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.LWordAccess7;
                    break;
                case AssignmentConstants.LWordAccess8:
                    grid_column_id = (int)AssignmentConstants.ColumnIdx.LWordAccess8;
                    break;
            }

            if (grid_column_id != -1)
            {
                // Storing zero clears the override, so the column's icon is computed again on the
                // next GetAttributeState call.
                m_SelectedCellStates[grid_column_id] = state;
            }
        }

        /// <summary>
        /// Get Attribute state
        /// </summary>
        /// <param name="attributeId"></param>
        /// <returns>Attribute state</returns>
        public override long GetAttributeState(string attributeId)
        {
            // -1 is the result for a column with no icon. It is returned whenever no case below
            // produces a state.
            int attributeState = -1;
            // Ids that start with the IQMBit prefix are handled by CheckBit before the switch is
            // reached. An id of null makes this StartsWith call throw, because the instance method
            // is called on null.
            if (attributeId.StartsWith(AssignmentConstants.IQMBit))
            {
                return CheckBit(attributeId);
            }

            switch (attributeId)
            {
                case AssignmentConstants.ByteNr:
                    // For the byte-number icon, the retentive checks come first and the system and
                    // clock flags after them. This is the reverse of GetTooltip's order, so a byte
                    // that meets both the retain conditions and a flag byte number shows a retain
                    // icon next to a flag tooltip.
                    if (MemoryFactory != null && MemoryFactory.MemoryCollection.FilterLogic.ViewFilterOptions.RetainToggleState
                              && IQMStructure.TargetRange == (long)AssignmentConstants.OperandArea.Memory
                              && MemoryFactory.RetainMemory > 0 && IQMStructure.TargetByteNr < MemoryFactory.RetainMemory)
                    {
                        if (IsTagInRetainRange())
                        {
                            return (long)AdressState.ADDR_ICONSTATE.retainableMemoryIconState;
                        }
                        else
                        {
                            return (long)AdressState.ADDR_ICONSTATE.retainableMemoryAreaPartIconState;
                        }
                    }
                    else if (MemoryFactory != null && IQMStructure.TargetRange == (long)AssignmentConstants.OperandArea.Memory && IQMStructure.TargetByteNr == (long)MemoryFactory.m_SystemFlags)
                    {
                        return (long)AdressState.ADDR_ICONSTATE.systemMemoryIconState;
                    }
                    else if (MemoryFactory != null && IQMStructure.TargetRange == (long)AssignmentConstants.OperandArea.Memory && IQMStructure.TargetByteNr == (long)MemoryFactory.m_ClockFlags)
                    {
                        return (long)AdressState.ADDR_ICONSTATE.clockMemoryIconState;
                    }

                    // Bytes outside memory, or without a special role, get no icon in the
                    // byte-number column.
                    return -1L;

                case AssignmentConstants.ByteAccess:


                    // The byte-access column looks at every width row up to TargetWidthHeader. It
                    // does not stop at the first empty row, and it ignores each row's start byte.
                    // Any byte-width entry is enough to mark this column.
                    bool overlap1 = false;
                    for (var i = 0; i < AssignmentConstants.TargetWidthHeader; i++)
                    {
                        if ((IQMStructure.TargetWidthMask[i, AssignmentConstants.DataTypeColumn] == (long)OperandWidth.OPWIDTH_BYTE))
                        {
                            overlap1 = true;
                            break;
                        }
                    }
                    if (overlap1)
                    {
                        // A state stored through SetAttributeState wins over every computed icon.
                        if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.ByteAccess] != 0)
                        {
                            return m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.ByteAccess];
                        }
                        else
                        {
                            // The icon is chosen in a fixed order. A row that is not a hardware
                            // object gets its own icon first. After that the overlap test, the
                            // object-type flag and the structure's overlap flag are checked in
                            // turn. If none of them applies, the result is -1.
                            if (!IQMStructure.IsAHwObject)
                            {
                                return (long)AdressState.ADDR_ICONSTATE.h12600IconState;
                            }

                            bool overlapping = CheckOverlapping(IQMStructure);

                            if (overlapping)
                            {
                                return (long)AdressState.ADDR_ICONSTATE.h12700IconState;
                            }

                            // A row that is an IEC object gets the conflict icon. A row that is
                            // not one gets the same icon below, but only if the structure reports
                            // an overlap.
                            if (IQMStructure.IsAIecplObject)
                            {
                                return (long)AdressState.ADDR_ICONSTATE.conflictIconState;
                            }

                            if (!IQMStructure.IsAIecplObject && IQMStructure.IsOverLapping)
                            {
                                return (long)AdressState.ADDR_ICONSTATE.conflictIconState;
                            }
                            return -1L;
                        }

                    }

                    // If no width row holds a byte access, the column stays empty with -1.
                    return attributeState;

                case AssignmentConstants.WordAccess1:
                    // The word columns walk the width rows and stop at the first row whose data
                    // type is zero, so the filled rows are expected to come first. Only rows with
                    // word width are examined.
                    for (var i = 0; i < AssignmentConstants.TargetWidthHeader; i++)
                    {
                        if (IQMStructure.TargetWidthMask[i, AssignmentConstants.DataTypeColumn] == 0)
                        {
                            break;
                        }
                        if (IQMStructure.TargetWidthMask[i, AssignmentConstants.DataTypeColumn] == (long)OperandWidth.OPWIDTH_WORD)
                        {
                            // The remainder of the word's start byte modulo DOUBLE_WORD decides
                            // the column. Remainder 0 belongs here and remainder 1 belongs to
                            // WordAccess2. For a word starting at byte 10 with remainder 0, row 10
                            // gets the first-byte icons below, row 11 gets the second-byte icons,
                            // and row 12 matches neither.
                            var even = IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] % AssignmentConstants.DOUBLE_WORD;
                            if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] && even == 0)
                            {

                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.WordAccess] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.WordAccess];
                                }
                                else
                                {
                                    // Without a hardware object, a fixed icon is used and the
                                    // overlap test is skipped. With one, CheckOverlapping chooses
                                    // between the overlap icon and the normal icon.
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12405IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12705IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12305IconState;
                                }
                            }
                            else if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] + 1 && even == 0)
                            {
                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.WordAccess] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.WordAccess];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12406IconState;
                                    }

                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12706IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12306IconState;
                                }
                            }
                        }
                    }
                    // If no word row starts at this byte or the byte before it, the column is
                    // empty.
                    return attributeState;

                case AssignmentConstants.WordAccess2:
                    // WordAccess2 mirrors WordAccess1 but accepts only words whose start byte
                    // leaves remainder 1 modulo DOUBLE_WORD. It stores and reads its override in
                    // ColumnIdx.WordAccess2.
                    for (var i = 0; i < AssignmentConstants.TargetWidthHeader; i++)
                    {
                        if (IQMStructure.TargetWidthMask[i, AssignmentConstants.DataTypeColumn] == 0)
                        {
                            break;
                        }
                        if (IQMStructure.TargetWidthMask[i, AssignmentConstants.DataTypeColumn] == (long)OperandWidth.OPWIDTH_WORD)
                        {
                            var even = IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] % AssignmentConstants.DOUBLE_WORD;
                            if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] && even == 1)
                            {

                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.WordAccess2] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.WordAccess2];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12415IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12715IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12315IconState;
                                }
                            }
                            else if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] + 1 && even == 1)
                            {
                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.WordAccess2] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.WordAccess2];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12416IconState;
                                    }

                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12716IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12316IconState;
                                }
                            }
                        }
                    }
                    return attributeState;

                case AssignmentConstants.DoubleAccess1:
                    for (var i = 0; i < AssignmentConstants.TargetWidthHeader; i++)
                    {
                        if (IQMStructure.TargetWidthMask[i, AssignmentConstants.DataTypeColumn] == 0)
                        {
                            break;
                        }
                        // The double-word columns divide the start byte by QUARD_WORD. The
                        // remainder, from 0 to 3, picks DoubleAccess1 to DoubleAccess4, so this
                        // case handles remainder 0 only.
                        if (IQMStructure.TargetWidthMask[i, AssignmentConstants.DataTypeColumn] == (long)OperandWidth.OPWIDTH_DOUBLEWORD)
                        {
                            int remainder;
                            Math.DivRem(IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn],AssignmentConstants.QUARD_WORD, out remainder);
                            // This row's byte is compared with four offsets from the start byte:
                            // 0, 1, DOUBLE_WORD and 3. For a double word starting at byte 20, rows
                            // 20, 21, 20 plus DOUBLE_WORD, and 23 match. Offset 0 gets the
                            // first-byte icons and offset 3 the last-byte icons.
                            if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] && remainder == 0)
                            {

                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess1] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess1];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12500IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12000IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12100IconState;
                                }
                            }
                            else if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] + 1 && remainder == 0)
                            {
                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess1] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess1];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12501IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12001IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12101IconState;
                                }
                            }
                            else if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] + AssignmentConstants.DOUBLE_WORD && remainder == 0)
                            {
                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess1] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess1];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12501IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12001IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12101IconState;
                                }
                            }
                            else if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] + 3 && remainder == 0)
                            {
                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess1] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess1];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12502IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12002IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12102IconState;
                                }
                            }
                        }
                    }
                    return attributeState;
                case AssignmentConstants.DoubleAccess2:
                    // DoubleAccess2 follows the DoubleAccess1 pattern for start bytes with
                    // remainder 1 and uses its own override slot and icon set.
                    for (var i = 0; i < AssignmentConstants.TargetWidthHeader; i++)
                    {
                        if (IQMStructure.TargetWidthMask[i, AssignmentConstants.DataTypeColumn] == 0)
                        {
                            break;
                        }
                        if (IQMStructure.TargetWidthMask[i, AssignmentConstants.DataTypeColumn] == (long)OperandWidth.OPWIDTH_DOUBLEWORD)
                        {
                            int remainder;
                            Math.DivRem(IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn], AssignmentConstants.QUARD_WORD, out remainder);
                            if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] && remainder == 1)
                            {

                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess2] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess2];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12510IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12010IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12200IconState;
                                }
                            }
                            else if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] + 1 && remainder == 1)
                            {
                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess2] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess2];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12511IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12011IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12201IconState;
                                }
                            }
                            else if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] + AssignmentConstants.DOUBLE_WORD && remainder == 1)
                            {
                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess2] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess2];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12511IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12011IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12201IconState;
                                }
                            }
                            else if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] + 3 && remainder == 1)
                            {
                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess2] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess2];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12512IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12012IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12202IconState;
                                }
                            }
                        }
                    }
                    return attributeState;
                case AssignmentConstants.DoubleAccess3:
                    // DoubleAccess3 follows the same pattern for start bytes with remainder 2.
                    for (var i = 0; i < AssignmentConstants.TargetWidthHeader; i++)
                    {
                        if (IQMStructure.TargetWidthMask[i, AssignmentConstants.DataTypeColumn] == 0)
                        {
                            break;
                        }
                        if (IQMStructure.TargetWidthMask[i, AssignmentConstants.DataTypeColumn] == (long)OperandWidth.OPWIDTH_DOUBLEWORD)
                        {
                            int remainder;
                            Math.DivRem(IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn], AssignmentConstants.QUARD_WORD, out remainder);
                            if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] && remainder == 2)
                            {

                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess3] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess3];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12520IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12020IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12300IconState;
                                }
                            }
                            else if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] + 1 && remainder == 2)
                            {
                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess3] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess3];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12521IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12021IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12301IconState;
                                }
                            }
                            else if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] + AssignmentConstants.DOUBLE_WORD && remainder == 2)
                            {
                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess3] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess3];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12521IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12021IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12301IconState;
                                }
                            }
                            else if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] + 3 && remainder == 2)
                            {
                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess3] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess3];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12522IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12022IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12302IconState;
                                }
                            }
                        }
                    }
                    return attributeState;
                case AssignmentConstants.DoubleAccess4:
                    // DoubleAccess4 follows the same pattern for start bytes with remainder 3.
                    for (var i = 0; i < AssignmentConstants.TargetWidthHeader; i++)
                    {
                        if (IQMStructure.TargetWidthMask[i, AssignmentConstants.DataTypeColumn] == 0)
                        {
                            break;
                        }
                        if (IQMStructure.TargetWidthMask[i, AssignmentConstants.DataTypeColumn] == (long)OperandWidth.OPWIDTH_DOUBLEWORD)
                        {
                            int remainder;
                            Math.DivRem(IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn], AssignmentConstants.QUARD_WORD, out remainder);
                            if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] && remainder == 3)
                            {

                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess4] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess4];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12530IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12030IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12400IconState;
                                }
                            }
                            else if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] + 1 && remainder == 3)
                            {
                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess4] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess4];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12531IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12031IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12401IconState;
                                }
                            }
                            else if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] + AssignmentConstants.DOUBLE_WORD && remainder == 3)
                            {
                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess4] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess4];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12531IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12031IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12401IconState;
                                }
                            }
                            else if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] + 3 && remainder == 3)
                            {
                                if (m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess4] != 0)
                                {
                                    return (int)m_SelectedCellStates[(int)AssignmentConstants.ColumnIdx.DWordAccess4];
                                }
                                else
                                {
                                    if (!IQMStructure.IsAHwObject)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12532IconState;
                                    }
                                    bool overlapping = CheckOverlapping(IQMStructure);
                                    if (overlapping)
                                    {
                                        return (long)AdressState.ADDR_ICONSTATE.h12032IconState;
                                    }
                                    return (long)AdressState.ADDR_ICONSTATE.h12402IconState;
                                }
                            }
                        }
                    }
                    return attributeState;
                case AssignmentConstants.LWordAccess1:
                    // Each long-word column goes to SetIconState with the long-word byte size, the
                    // long-word data type number and a remainder from 0 to 7. The remainder picks
                    // which of the eight columns shows the access, in the same way remainders pick
                    // the word and double-word columns.
                    return SetIconState((int)AssignmentConstants.ColumnIdx.LWordAccess1, XRefUtilities.GetByteSize(OperandWidth.OPWIDTH_LONGWORD), AssignmentConstants.LWORD_NR, 0);
                case AssignmentConstants.LWordAccess2:
                    return SetIconState((int)AssignmentConstants.ColumnIdx.LWordAccess2, XRefUtilities.GetByteSize(OperandWidth.OPWIDTH_LONGWORD), AssignmentConstants.LWORD_NR, 1);
                case AssignmentConstants.LWordAccess3:
                    return SetIconState((int)AssignmentConstants.ColumnIdx.LWordAccess3, XRefUtilities.GetByteSize(OperandWidth.OPWIDTH_LONGWORD), AssignmentConstants.LWORD_NR, 2);
                case AssignmentConstants.LWordAccess4:
                    return SetIconState((int)AssignmentConstants.ColumnIdx.LWordAccess4, XRefUtilities.GetByteSize(OperandWidth.OPWIDTH_LONGWORD), AssignmentConstants.LWORD_NR, 3);
                case AssignmentConstants.LWordAccess5:
                    return SetIconState((int)AssignmentConstants.ColumnIdx.LWordAccess5, XRefUtilities.GetByteSize(OperandWidth.OPWIDTH_LONGWORD), AssignmentConstants.LWORD_NR, 4);
                case AssignmentConstants.LWordAccess6:
                    return SetIconState((int)AssignmentConstants.ColumnIdx.LWordAccess6, XRefUtilities.GetByteSize(OperandWidth.OPWIDTH_LONGWORD), AssignmentConstants.LWORD_NR, 5);
                case AssignmentConstants.LWordAccess7:
                    return SetIconState((int)AssignmentConstants.ColumnIdx.LWordAccess7, XRefUtilities.GetByteSize(OperandWidth.OPWIDTH_LONGWORD), AssignmentConstants.LWORD_NR, 6);
                case AssignmentConstants.LWordAccess8:
                    return SetIconState((int)AssignmentConstants.ColumnIdx.LWordAccess8, XRefUtilities.GetByteSize(OperandWidth.OPWIDTH_LONGWORD), AssignmentConstants.LWORD_NR, 7);
                default:
                    // Ids that match no column, including the tooltip-only ones, get -1.
                    return attributeState;
            }
        }

        /// <summary>
        /// Check BitStates
        /// </summary>
        /// <param name="attributeId"></param>
        /// <returns>Icon State</returns>
        private long CheckBit(string attributeId)
        {
            // The prefix is checked again here, so the method also returns -1 on empty or foreign
            // ids when called on its own.
            if (!string.IsNullOrEmpty(attributeId) && attributeId.StartsWith(AssignmentConstants.IQMBit))
            {
                var iBit = -1;
                // The text after the first BIT_CUTTER characters must parse as an integer from 0
                // to 7. For example, a remaining "3" selects bit 3. A remaining "9", or text that
                // is not a number, ends with -1.
                if (int.TryParse(attributeId.Substring(AssignmentConstants.BIT_CUTTER), out iBit) && iBit >= 0 && iBit <= 7)
                {
                    // The override is read at the parsed bit number itself.
                    if (m_SelectedCellStates[iBit]!=0)
                    {
                        return m_SelectedCellStates[iBit];
                    }
                    else
                    {
                        // This branch covers a byte with valid hardware address entries whose bit
                        // lies outside every hardware range. Its icon then depends only on whether
                        // the bit is in use.
                        if (IsValid(IQMStructure.HWAddressObject) && !CheckIfBitIsProjectedInHardware(iBit))
                        {
                            // A bit counts as used when its row 0 entry in either the
                            // TARGET_BIT_MASK plane or the TARGET_BIT_MASK_ONE plane equals the
                            // bit number itself.
                            if (IQMStructure.TargetBitMask[AssignmentConstants.TARGET_BIT_MASK, 0, iBit] == iBit
                                || IQMStructure.TargetBitMask[AssignmentConstants.TARGET_BIT_MASK_ONE, 0, iBit] == iBit)
                            {
                                return (long)AdressState.ADDR_ICONSTATE.i2311StateIcon;
                            }

                            return (long)AdressState.ADDR_ICONSTATE.i2316StateIcon;
                        }
                        // Bits covered by hardware, or in rows without valid hardware entries,
                        // take their state from the factory of the row's area when used. Memory
                        // rows ask MemoryFactory and all others ask IQFactory.
                        if (IQMStructure.TargetBitMask[AssignmentConstants.TARGET_BIT_MASK, 0, iBit] == iBit
                            || IQMStructure.TargetBitMask[AssignmentConstants.TARGET_BIT_MASK_ONE, 0, iBit] == iBit)
                        {
                            if (IQMStructure.TargetRange == (long)AssignmentConstants.OperandArea.Memory)
                            {
                                return MemoryFactory.GetBitState(iBit, IQMStructure);
                            }
                            return IQFactory.GetBitState(iBit, IQMStructure);
                        }
                        else if (IQMStructure.IsOverLapping && IQMStructure.IsAHwObject)
                        {
                            return (long)AdressState.ADDR_ICONSTATE.i2317StateIcon;
                        }
                        else if (!IQMStructure.IsAHwObject && IQMStructure.TargetBitMask[AssignmentConstants.TARGET_BIT_MASK, 1, iBit] != iBit)
                        {
                            if (IQMStructure.TargetBitMask[AssignmentConstants.TARGET_BIT_MASK, 0, iBit] != iBit
                                || IQMStructure.TargetBitMask[AssignmentConstants.TARGET_BIT_MASK_ONE, 0, iBit] != iBit)
                            {
                                return (long)AdressState.ADDR_ICONSTATE.i2316StateIcon;
                            }
                        }
                    }
                }
            }
            // Every path that produces no icon ends here, including parse failures and unused bits
            // of rows that fit none of the cases above.
            return -1;
        }

        /// <summary>
        /// Check if Bit is projected in HW
        /// </summary>
        /// <param name="bitNr"></param>
        /// <returns></returns>
        private bool CheckIfBitIsProjectedInHardware(int bitNr)
        {
            // Each key of the hardware dictionary is a property container that must hold
            // "BitOffset" and "Length" values boxed as int. A value of any other type makes the
            // unboxing cast throw. CheckBit calls this only after IsValid has confirmed that the
            // dictionary is non-empty.
            foreach (var hwObj in IQMStructure.HWAddressObject.Keys)
            {
                var bitOffset = (int)hwObj["BitOffset"].PropertyValue;
                var bitLength = (int)hwObj["Length"].PropertyValue;
                // The covered range is half-open. With BitOffset 2 and Length 3, bits 2, 3 and 4
                // are covered and bit 5 is not. The first covering entry ends the search.
                if (bitNr >= bitOffset && bitNr < (bitOffset + bitLength))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Set Icon State
        /// </summary>
        /// <param name="columnIdx"></param>
        /// <param name="byteSize"></param>
        /// <param name="dataType"></param>
        /// <param name="typeColumnNr"></param>
        /// <returns>Icon State</returns>
        private int SetIconState(int columnIdx, int byteSize, int dataType, int typeColumnNr)
        {
            // The result starts at -1 and is returned unchanged when no width row describes a long
            // word that includes this byte.
            int iconstate = -1;

            // The loop stops at the first row that gives a state, and it never reads more than
            // byteSize width rows.
            for (var i = 0; i < byteSize && iconstate == -1; i++)
            {
                // The first row with data type zero ends the search with -1, so filled rows must
                // come before empty ones.
                if (IQMStructure.TargetWidthMask[i, AssignmentConstants.DataTypeColumn] == 0)
                {
                    return -1;
                }

                // A row belongs to this column when its data type is the one asked for and its
                // start byte modulo byteSize equals typeColumnNr. With byteSize 8 and typeColumnNr
                // 0, accesses starting at bytes 0, 8 or 16 qualify, while one starting at byte 9
                // belongs to the column with typeColumnNr 1.
                if (IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] % byteSize == typeColumnNr
                    && IQMStructure.TargetWidthMask[i, AssignmentConstants.DataTypeColumn] == dataType)
                {
                    // With byteSize 8 and a start at byte 16, byte 16 gets the first-byte icon,
                    // byte 23 gets the last-byte icon, and any other byte number goes to
                    // SetBodyIcon.
                    if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn])
                    {
                        iconstate = SetHeadIcon(columnIdx);
                    }
                    else if (IQMStructure.TargetByteNr == IQMStructure.TargetWidthMask[i, AssignmentConstants.WidthColumn] + (byteSize - 1))
                    {
                        iconstate = SetFootIcon(columnIdx);
                    }
                    else
                    {
                        // SetBodyIcon returns -1 when this byte lies outside the access, so the
                        // loop goes on to the next row in that case.
                        iconstate = SetBodyIcon(columnIdx, i, byteSize);
                    }
                }
            }
            return iconstate;
        }

        /// <summary>
        /// Set Head Icon
        /// </summary>
        /// <param name="columnIdx"></param>
        /// <returns>Icon State</returns>
        private int SetHeadIcon(int columnIdx)
        {
            // A stored state wins. Otherwise a row without a hardware object gets one fixed icon,
            // and a hardware row gets the overlap icon or the normal icon according to
            // CheckOverlapping.
            int iconstate;

            if (m_SelectedCellStates[columnIdx] != 0)
            {
                iconstate = (int)m_SelectedCellStates[columnIdx];
            }
            else
            {
                if (!IQMStructure.IsAHwObject)
                {
                    iconstate = (int)(AdressState.ADDR_ICONSTATE.h12710IconState);
                }
                else
                {
                    bool overlapping = CheckOverlapping(IQMStructure);

                    if (overlapping)
                    {
                        iconstate = (int)(AdressState.ADDR_ICONSTATE.h12410IconState);
                    }
                    else
                    {
                        iconstate = (int)(AdressState.ADDR_ICONSTATE.h12110IconState);
                    }
                }
            }

            return iconstate;
        }

        /// <summary>
        /// Set Foot icon
        /// </summary>
        /// <param name="columnIdx"></param>
        /// <returns>Icon State</returns>
        private int SetFootIcon(int columnIdx)
        {
            // The last-byte icon uses the same override, the same hardware test and the same
            // overlap order as SetHeadIcon, but returns its own icons.
            int iconstate;

            if (m_SelectedCellStates[columnIdx] != 0)
            {
                iconstate = (int)m_SelectedCellStates[columnIdx];
            }
            else
            {
                if (!IQMStructure.IsAHwObject)
                {
                    iconstate = (int)(AdressState.ADDR_ICONSTATE.h12712IconState);
                }
                else
                {
                    bool overlapping = CheckOverlapping(IQMStructure);
                    if (overlapping)
                    {
                        iconstate = (int)(AdressState.ADDR_ICONSTATE.h12412IconState);
                    }
                    else
                    {
                        iconstate = (int)(AdressState.ADDR_ICONSTATE.h12112IconState);
                    }
                }
            }

            return iconstate;
        }

        /// <summary>
        /// Set Body icon
        /// </summary>
        /// <param name="columnIdx"></param>
        /// <param name="index"></param>
        /// <param name="size"></param>
        /// <returns>Icon State</returns>
        private int SetBodyIcon(int columnIdx, int index, int size)
        {
            // Only the inner bytes of the access are searched, from offset 1 to offset size minus
            // 2. With size 8 these are offsets 1 to 6. A byte outside that range returns -1.
            int iconstate = -1;

            // Lowering size by one makes the loop bound exclude the last byte, which SetFootIcon
            // already covers.
            size = size - 1;
            for (var i = 1; i < size; i++)
            {
                if (IQMStructure.TargetByteNr == (IQMStructure.TargetWidthMask[index, AssignmentConstants.WidthColumn] + i))
                {
                    // Each branch leaves the loop right away, because only one offset can match
                    // this row's byte number.
                    if (m_SelectedCellStates[columnIdx] != 0)
                    {
                        iconstate = (int)m_SelectedCellStates[columnIdx];
                        break;
                    }
                    else
                    {
                        if (!IQMStructure.IsAHwObject)
                        {
                            iconstate = (int)(AdressState.ADDR_ICONSTATE.h12711IconState);
                            break;
                        }
                        else
                        {
                            bool overlapping = CheckOverlapping(IQMStructure);

                            if (overlapping)
                            {
                                iconstate = (int)(AdressState.ADDR_ICONSTATE.h12411IconState);
                                break;
                            }
                            else
                            {
                                iconstate = (int)(AdressState.ADDR_ICONSTATE.h12111IconState);
                                break;
                            }
                        }
                    }
                }
            }
            return iconstate;
        }

        /// <summary>
        /// Get Attribute
        /// </summary>
        /// <param name="attributeId"></param>
        /// <returns>Object Attribute</returns>
        public override object GetAttribute(string attributeId)
        {
            // The memory factory is asked first. Since the constructor assigns only one factory,
            // at most one of the two calls is ever reached. A row where neither factory was set
            // returns null.
            if (MemoryFactory != null)
            {
                return MemoryFactory.GetIcon(attributeId);
            }
            else if (IQFactory != null)
            {
                return IQFactory.GetIcon(attributeId);
            }
            return null;
        }

        /// <summary>
        /// Get String Attribute
        /// </summary>
        /// <param name="attributeId"></param>
        /// <returns>String Attribute</returns>
        public override string GetStringAttribute(string attributeId)
        {
            // Only the byte-number column has a text. For it, the method builds the area prefix,
            // the letter "B" and the byte number. Every other id yields the empty string.
            if (attributeId == AssignmentConstants.ByteNr)
            {
                var operand = string.Empty;
                var byte1 = "B";
                // A CONTACT mnemonic is changed to ASSIGNMENT on the object itself. The change
                // persists after this call, and from then on this row uses the target-range
                // prefixes.
                if (Mnemonic == Mnemonic.CONTACT)
                {
                    Mnemonic = Mnemonic.ASSIGNMENT;
                }
                // For inputs and outputs, the prefix depends on the mnemonic. ASSIGNMENT selects
                // the target-range text, and any other mnemonic selects the plain area text.
                if (IQMStructure.TargetRange == (long)AssignmentConstants.OperandArea.Input)
                {
                    if (Mnemonic == Mnemonic.ASSIGNMENT)
                    {
                        operand = AssignmentConstants.INPUT_TARGET_RANGE_ITEM;
                    }
                    else
                    {
                        operand = AssignmentConstants.INPUT;
                    }
                }
                if (IQMStructure.TargetRange == (long)AssignmentConstants.OperandArea.Output)
                {
                    if (Mnemonic == Mnemonic.ASSIGNMENT)
                    {
                        operand = AssignmentConstants.OUTPUT_TARGET_RANGE_ITEM;
                    }
                    else
                    {
                        operand = AssignmentConstants.OUTPUT;
                    }
                }
                // Memory always uses the same prefix, whatever the mnemonic.
                if (IQMStructure.TargetRange == (long)AssignmentConstants.OperandArea.Memory)
                {
                    operand = AssignmentConstants.MEMORY;
                }

                var targetByteNr = IQMStructure.TargetByteNr.ToString();

                // For example, memory byte 5 yields the MEMORY prefix followed by "B5". A row
                // whose area is none of the three ends up with just "B5".
                return operand + byte1 + targetByteNr;
            }
            return string.Empty;
        }

        #region IDomainGridObject Implementation
        /// <summary>
        /// ObjectChangedEvent is raised by FireCellChangedEvent with a single changed attribute id.
        /// </summary>
        public override event DomainGridObjectEventHandler ObjectChangedEvent;

        public override event DomainGridObjectEventHandler ObjectDeletedEvent;

        /// <summary>
        /// Resume Event
        /// </summary>
        public override void ResumeEvents()
        {
            var h = ObjectDeletedEvent;
        }

        /// <summary>
        /// Suspend Event
        /// </summary>
        public override void SuspendEvents()
        {
        }
        #endregion

        /// <summary>
        /// Checks Overlapping
        /// </summary>
        /// <param name="iqmObject"> IQM structured Object</param>
        /// <returns> bool overlapping </returns>
        private static bool CheckOverlapping(IIQMStructure iqmObject)
        {
            // A row that the structure does not report as overlapping is never treated as
            // overlapping here, whatever its masks hold.
            bool overlapping = false;

            if (iqmObject.IsOverLapping)
            {
                // A non-zero value at position [1, 1] of the width mask is enough to report an
                // overlap without looking at the bit masks.
                if (iqmObject.TargetWidthMask[1, 1] != 0)
                {
                    overlapping = true;
                }
                else
                {
                    // Otherwise all eight bits are checked in rows 0 and 1 of the TARGET_BIT_MASK
                    // plane. Any entry other than ITENTITY_BIT_MASK reports an overlap, and the
                    // first such entry ends the scan.
                    for (var i = 0; i < 8; i++)
                    {
                        if (iqmObject.TargetBitMask[AssignmentConstants.TARGET_BIT_MASK, 0, i] != AssignmentConstants.ITENTITY_BIT_MASK)
                        {
                            overlapping = true;
                            break;
                        }
                        else if (iqmObject.TargetBitMask[AssignmentConstants.TARGET_BIT_MASK, 1, i] != AssignmentConstants.ITENTITY_BIT_MASK)
                        {
                            overlapping = true;
                            break;
                        }
                    }
                }
            }
            return overlapping;
        }


        /// <summary>
        /// Checks Bytes in retain area
        /// </summary>
        /// <returns></returns>
        private bool IsTagInRetainRange()
        {
            // The result starts as true, so a row that is not overlapping always counts as fully
            // retentive. Callers reach this method only after checking that MemoryFactory is
            // non-null, which the comparison below relies on.
            var isInRange = true;
            if (IQMStructure.IsOverLapping)
            {
                for (int i = 0; i < AssignmentConstants.TargetWidthHeader; i++)
                {
                    // Here column 1 of each width row is read as the operand width and column 0 as
                    // the start byte. Every row up to TargetWidthHeader is examined, including
                    // empty ones.
                    var operandWidth = (OperandWidth)IQMStructure.TargetWidthMask[i, 1];
                    if (operandWidth == OperandWidth.OPWIDTH_WORD || operandWidth == OperandWidth.OPWIDTH_DOUBLEWORD || operandWidth == OperandWidth.OPWIDTH_LONGWORD)
                    {
                        // The last byte of a word, double word or long word is its start byte plus
                        // its byte size minus one. If a word has byte size 2 and starts at byte 9,
                        // its last byte is 10.
                        var width = XRefUtilities.GetByteSize(operandWidth) - 1;
                        // An access whose last byte reaches RetainMemory runs past the retentive
                        // area. With RetainMemory 10, the word at bytes 9 and 10 fails, so the row
                        // is reported as only partly retentive.
                        if (IQMStructure.TargetWidthMask[i, 0] + width >= MemoryFactory.RetainMemory)
                        {
                            isInRange = false;
                        }
                    }
                }
            }
            return isInRange;
        }

        /// <summary>
        /// Get Addressee by Id
        /// </summary>
        /// <param name="addressRangeController">HW-Object or CPU-Object</param>
        /// <param name="id">Id of Addressee</param>
        /// <returns>HW-Object/CPU with corresponding id </returns>
        private ICoreObject GetAddresseeById(ICoreObject addressRangeController, ObjectId id)
        {
            // The id is resolved through the context of the object passed in. The result may be
            // null, and GetTooltip checks for that before reading attributes.
            return addressRangeController.Context.LookupInstance(id);
        }

        /// <summary>
        /// Check if dictionary includes valid IDs
        /// </summary>
        /// <param name="dict">Dictionary with ID values.</param>
        /// <returns>True if dictionary includes valid objects, otherwise false.</returns>
        private bool IsValid(IDictionary<IPropertyContainer, ObjectId> dict)
        {
            // Because All returns true on an empty sequence, the count check rejects an empty
            // dictionary first. Null fails it outright.
            return dict != null && dict.Count > 0 && dict.All(kvp => IsValid(kvp));
        }

        /// <summary>
        /// Check if KeyValuePair includes valid values.
        /// </summary>
        /// <param name="kvp">KeyValuePair with ID values.</param>
        /// <returns>True if KeyValuePair includes valid values, otherwise false.</returns>
        private bool IsValid(KeyValuePair<IPropertyContainer, ObjectId> kvp)
        {
            // An entry is usable when its key is non-null and its id's text is not "{0-0}".
            return kvp.Key != null && !kvp.Value.ToString().Equals("{0-0}");
        }
    }
}

/*
 * Supplies the cells of the maximum row of a resources grid. Memory columns and SMC weights show
 * capacity figures, the four I/O columns show configured counts, and the IO and Objects columns
 * show the labels "Configured:" and "Max:". Values come from the shared ResourcesFactory, except
 * load memory, which can be chosen from a combobox whose property adapter is fetched when the
 * first ObjectChangedEvent handler is added. GetSupportedAttributeValues builds the choice list,
 * and SetStringAttribute turns a chosen entry back into bytes and writes it to the adapter.
 * OnPropertyChangedEvent then copies the new value into the factory and refreshes this row and the
 * percentage and used rows that derive from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef.ResourcesView;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// Load memory is the only cell that can become editable; every other existing cell is either
    /// read-only or an empty label cell.
    /// </summary>
    internal class ResourcesItemMaxRow : ResourcesGridObjectBase
    {
        /// <summary>
        /// Localized label texts shown, each followed by a colon, in the IO and Objects columns.
        /// </summary>
        private readonly MultiLanguageString s_MLStrConfigured = new MultiLanguageString("Configured", typeof(ResourcesGridResource));
        private readonly MultiLanguageString s_MLStrMax = new MultiLanguageString("Max", typeof(ResourcesGridResource));
        /// <summary>
        /// Name of the integer MDD attribute that, when the target supplies it, fixes the load
        /// memory to a single default value.
        /// </summary>
        private const string s_DefaultLoadMemoryAttr = "IecplDownloadDefaultLoadMemory";

        /// <summary>
        /// Load memory combobox adapter; it stays null until the first ObjectChangedEvent handler
        /// is added, so members that read it need a subscriber first.
        /// </summary>
        private IPropertyAdapter m_PropertyAdapterCombobox;

        /// <summary>
        /// Runs when the combobox value changes; the unboxing cast needs the adapter value to be a
        /// boxed long, otherwise it throws InvalidCastException.
        /// </summary>
        private void OnPropertyChangedEvent(object sender, PropertyAdapterUpdateEventArgs e)
        {
            long loadMem = (long)(m_PropertyAdapterCombobox.PropertyValue);
            // Stored in the factory so that the percentage and used rows, which read
            // MaxLoadMemoryValue, see the new maximum.
            ResourcesFactory.MaxLoadMemoryValue = loadMem;

            FireCellChangedEvent(ResourcesConstants.LoadMemory);

            FireCellChangedEvent(ResourcesConstants.LoadMemory);

            // The percentage row is expected at index 0 and the used row at index 3 of the root
            // collection, and a different row there makes the cast throw. Both rows are refreshed
            // because their text and state compare used load memory against this maximum.
            ResourcesItemPercentageRow percRow = (ResourcesItemPercentageRow)ResourcesFactory.ResourcesRootCollection[0];
            percRow.FireCellChangedEvent(ResourcesConstants.LoadMemory);

            ResourcesItemUsedRow usedRow = (ResourcesItemUsedRow)ResourcesFactory.ResourcesRootCollection[3];
            usedRow.FireCellChangedEvent(ResourcesConstants.LoadMemory);
        }

        public ResourcesItemMaxRow(ResourcesFactory factory)
            : base(ResourcesConstants.RowTypes.MaxRow, factory)
        {
        }

        /// <summary>
        /// This row gives no object values; all cell content comes through GetStringAttribute.
        /// </summary>
        public override object GetAttribute(string attributeId)
        {
            return null;
        }

        /// <summary>
        /// IO and Objects only hold label text, hence the empty-cell state; any attribute not
        /// listed is reported as not existing.
        /// </summary>
        public override long GetAttributeState(string attributeId)
        {
            switch (attributeId)
            {
                case ResourcesConstants.LoadMemory:
                    return GetGridActionForLoadMemory();

                case ResourcesConstants.WorkMemory:
                case ResourcesConstants.CodeWorkMemory:
                case ResourcesConstants.DataWorkMemory:
                case ResourcesConstants.Retentive:
                case ResourcesConstants.SMCWeight:
                case ResourcesConstants.SMCExtWeight:
                case ResourcesConstants.DI:
                case ResourcesConstants.DO:
                case ResourcesConstants.AI:
                case ResourcesConstants.AO:
                    return ResourceItemConstants.ReadOnlyState;

                case ResourcesConstants.IO:
                case ResourcesConstants.Objects:
                    return ResourceItemConstants.EmptyCellState;
            }

            return ResourceItemConstants.NotExistingState;
        }

        /// <summary>
        /// Editable only when all three conditions hold: the factory allows expanding load memory,
        /// the frame is not in read-only mode, and a maximum greater than NotMeasured exists.
        /// Failing any one of them gives read-only.
        /// </summary>
        private long GetGridActionForLoadMemory()
        {
            if (ResourcesFactory.LoadMemoryExpandable &&
                  !ResourcesFactory.FrameInformation.IsReadOnlyMode &&
                    (ResourcesFactory.MaxLoadMemoryValue > ResourcesConstants.NotMeasured))
            {
                return ResourceItemConstants.EditableState;
            }

            return ResourceItemConstants.ReadOnlyState;
        }

        public override string GetStringAttribute(string attributeId)
        {
            switch (attributeId)
            {
                case ResourcesConstants.LoadMemory:
                    // A non-negative combobox value wins and a negative one falls back to the
                    // factory maximum; reading the adapter requires it to be set, which happens on
                    // the first event subscription.
                    long loadMemory = ResourcesConstants.NotMeasured;
                    //do we have a specified volume value from the loadmemory combobox
                    if ((long)m_PropertyAdapterCombobox.PropertyValue >= 0)
                    {
                        //overwrite the value
                        loadMemory = (long)m_PropertyAdapterCombobox.PropertyValue;
                    }
                    else
                    //we rely on max load mem value
                    {
                        loadMemory = ResourcesFactory.MaxLoadMemoryValue;
                    }

                    return GetMemoryString(loadMemory);

                case ResourcesConstants.WorkMemory:
                {
                    // Work memory passes showNA false while the code, data and retentive columns
                    // pass true; in every case the placeholder is "-" when the maximum is
                    // NotMeasured and "?" otherwise.
                    double maxWorkMem = ResourcesFactory.MaxWorkMemoryValue;
                    bool showNA = false;
                    string defaultMaxMem = "?";
                    if (ResourcesFactory.MaxWorkMemoryValue == ResourcesConstants.NotMeasured)
                    {
                        defaultMaxMem = "-";
                    }
                    return GetByteRepresentingString(maxWorkMem, showNA, defaultMaxMem);
                }

                case ResourcesConstants.CodeWorkMemory:
                {
                    double maxWorkMem = ResourcesFactory.MaxWorkMemoryValue;
                    bool showNA = true;
                    string defaultMaxMem = "?";
                    if (ResourcesFactory.MaxWorkMemoryValue == ResourcesConstants.NotMeasured)
                    {
                        defaultMaxMem = "-";
                    }
                    return GetByteRepresentingString(maxWorkMem, showNA, defaultMaxMem);
                }

                case ResourcesConstants.DataWorkMemory:
                {
                    double maxDataWorkMem = ResourcesFactory.MaxDataWorkMemoryValue;
                    bool showNA = true;
                    string defaultMaxMem = "?";
                    if (ResourcesFactory.MaxDataWorkMemoryValue == ResourcesConstants.NotMeasured)
                    {
                        defaultMaxMem = "-";
                    }
                    return GetByteRepresentingString(maxDataWorkMem, showNA, defaultMaxMem);
                }

                case ResourcesConstants.Retentive:
                {
                    double maxRetMem = ResourcesFactory.MaxRetentiveMemoryValue;
                    bool showNa = true;
                    string defaultMaxMem = "?";
                    if (ResourcesFactory.MaxRetentiveMemoryValue == ResourcesConstants.NotMeasured)
                    {
                        defaultMaxMem = "-";
                    }
                    return GetByteRepresentingString(maxRetMem, showNa, defaultMaxMem);
                }

                case ResourcesConstants.SMCWeight:
                {
                    // Counts and weights are plain integers formatted with the invariant culture,
                    // so the text does not depend on the user's locale.
                    int smcWeight = ResourcesFactory.MaxSmcWeightValue;
                    return smcWeight.ToString(CultureInfo.InvariantCulture);
                }

                case ResourcesConstants.IO:
                    return s_MLStrConfigured + ":";

                case ResourcesConstants.DI:
                {
                    int usedIOs = ResourcesFactory.ConfiguredDIs;
                    return usedIOs.ToString(CultureInfo.InvariantCulture);
                }

                case ResourcesConstants.DO:
                {
                    int usedIOs = ResourcesFactory.ConfiguredDOs;
                    return usedIOs.ToString(CultureInfo.InvariantCulture);
                }

                case ResourcesConstants.AI:
                {
                    int usedIOs = ResourcesFactory.ConfiguredAIs;
                    return usedIOs.ToString(CultureInfo.InvariantCulture);
                }

                case ResourcesConstants.AO:
                {
                    int usedIOs = ResourcesFactory.ConfiguredAOs;
                    return usedIOs.ToString(CultureInfo.InvariantCulture);
                }

                case ResourcesConstants.Objects:
                    return s_MLStrMax + ":";

                case ResourcesConstants.SMCExtWeight:
                {
                    int smcExtWeight = ResourcesFactory.MaxSmcExtWeightValue;
                    return smcExtWeight.ToString(CultureInfo.InvariantCulture);
                }
            }

            return null;
        }

        public override string GetTooltip(string attributeId)
        {
            return null;
        }

        /// <summary>
        /// Parses a combobox entry laid out as a number, a space and a two-character unit, as built
        /// by GetSupportedAttributeValues. The last two characters pick the byte multiplier, and a
        /// value shorter than two characters makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public override void SetStringAttribute(string attributeId, string value)
        {
            if (attributeId.Equals(ResourcesConstants.LoadMemory))
            {
                string postfixStr = value.Substring(value.Length - 2);
                int loadMemMultiplier;
                if (postfixStr == s_MLStrKilobyte)
                {
                    loadMemMultiplier = ResourcesConstants.KilobyteToByte;
                }
                else if (postfixStr == s_MLStrMegabyte)
                {
                    loadMemMultiplier = ResourcesConstants.MegabyteToByte;
                }
                else if (postfixStr == s_MLStrGigabyte)
                {
                    loadMemMultiplier = ResourcesConstants.GigabyteToByte;
                }
                else if (value == s_MLStrNotSpecified)
                {
                    // The not-specified entry becomes "0 kb", which the steps below turn into 0 *
                    // KilobyteToByte = 0 bytes.
                    value = "0 kb";
                    loadMemMultiplier = ResourcesConstants.KilobyteToByte;
                }
                else
                    return;

                // Dropping the two unit characters and the trailing space leaves only the number,
                // e.g. "256" from 256 followed by the kilobyte unit; any unrecognized suffix has
                // already returned without touching the adapter.
                string number = value.Remove(value.Length - 2, 2).TrimEnd();

                // Widening to long before multiplying keeps large entries such as 32 gigabytes
                // from int overflow; a number that does not parse as int leaves the adapter
                // unchanged.
                if (int.TryParse(number, out int loadMem))
                {
                    long loadMemExtended = (long)loadMem * loadMemMultiplier;
                    m_PropertyAdapterCombobox.PropertyValue = loadMemExtended;
                }
            }
        }

        /// <summary>
        /// Builds the load memory choices. If the target's MDD supplies the default load memory
        /// attribute, that value is also written to MaxLoadMemoryValue and becomes the only entry.
        /// Otherwise the list starts with the not-specified entry, followed by sizes that depend on
        /// the PLC scope: 8 for g1500, 10 for g1500v2, 8 for g1500v3, 8 for g1500PlcSim and 7 for
        /// s7AdvancedExPlcSim. Any other scope offers only not-specified.
        /// </summary>
        public override IList GetSupportedAttributeValues(string attributeId)
        {
            if (ResourcesConstants.LoadMemory.Equals(attributeId))
            {
                ICoreObject targetProgram = ResourcesFactory.FrameInformation.TargetProgram;
                IList<string> loadMemoryStrings = new List<string>();
                ITargetInfoContainer targetInfo = targetProgram.GetTargetInfo();
                if (targetInfo.MDD.IntegerDirectAccess(s_DefaultLoadMemoryAttr, out int defaultLoadMemory) == MDDDirectAccessResult.Succeeded)
                {
                    ResourcesFactory.MaxLoadMemoryValue = defaultLoadMemory;
                    loadMemoryStrings.Add(GetMemoryString(defaultLoadMemory));
                    return loadMemoryStrings as IList;
                }

                // Each entry is a number, a space and the unit text, which matches the layout
                // SetStringAttribute parses back.
                string noneSelected = s_MLStrNotSpecified;
                string lmKB64 = "64 " + s_MLStrKilobyte;
                string lmKB128 = "128 " + s_MLStrKilobyte;
                string lmKB256 = "256 " + s_MLStrKilobyte;
                string lmKB512 = "512 " + s_MLStrKilobyte;
                string lmMB1 = "1 " + s_MLStrMegabyte;
                string lmMB2 = "2 " + s_MLStrMegabyte;
                string lmMB4 = "4 " + s_MLStrMegabyte;
                string lmMB8 = "8 " + s_MLStrMegabyte;
                string lmMB12 = "12 " + s_MLStrMegabyte;
                string lmMB16 = "16 " + s_MLStrMegabyte;
                string lmMB24 = "24 " + s_MLStrMegabyte;
                string lmMB32 = "32 " + s_MLStrMegabyte;
                string lmMB64 = "64 " + s_MLStrMegabyte;
                string lmMB256 = "256 " + s_MLStrMegabyte;
                string lmGB2 = "2 " + s_MLStrGigabyte;
                string lmGB32 = "32 " + s_MLStrGigabyte;
                loadMemoryStrings.Add(noneSelected);

                // The cast throws InvalidCastException if the version info is of another type.
                switch (((VelvoTroVersionInfoAllPlcs)targetInfo.VersionInfo).PlcScope)
                {
                    case PlcScope.g1500:
                        loadMemoryStrings.Add(lmKB64);
                        loadMemoryStrings.Add(lmKB128);
                        loadMemoryStrings.Add(lmKB256);
                        loadMemoryStrings.Add(lmKB512);
                        loadMemoryStrings.Add(lmMB1);
                        loadMemoryStrings.Add(lmMB2);
                        loadMemoryStrings.Add(lmMB4);
                        loadMemoryStrings.Add(lmMB8);
                        break;
                    case PlcScope.g1500v2:
                        loadMemoryStrings.Add(lmKB64);
                        loadMemoryStrings.Add(lmKB256);
                        loadMemoryStrings.Add(lmKB512);
                        loadMemoryStrings.Add(lmMB1);
                        loadMemoryStrings.Add(lmMB2);
                        loadMemoryStrings.Add(lmMB4);
                        loadMemoryStrings.Add(lmMB8);
                        loadMemoryStrings.Add(lmMB16);
                        loadMemoryStrings.Add(lmMB32);
                        loadMemoryStrings.Add(lmMB64);
                        break;
                    case PlcScope.g1500v3:
                        loadMemoryStrings.Add(lmMB1);
                        loadMemoryStrings.Add(lmMB2);
                        loadMemoryStrings.Add(lmMB4);
                        loadMemoryStrings.Add(lmMB12);
                        loadMemoryStrings.Add(lmMB24);
                        loadMemoryStrings.Add(lmMB256);
                        loadMemoryStrings.Add(lmGB2);
                        loadMemoryStrings.Add(lmGB32);
                        break;
                    case PlcScope.g1500PlcSim:
                        loadMemoryStrings.Add(lmMB2);
                        loadMemoryStrings.Add(lmMB4);
                        loadMemoryStrings.Add(lmMB8);
                        loadMemoryStrings.Add(lmMB12);
                        loadMemoryStrings.Add(lmMB24);
                        loadMemoryStrings.Add(lmMB256);
                        loadMemoryStrings.Add(lmGB2);
                        loadMemoryStrings.Add(lmGB32);
                        break;
                    case PlcScope.s7AdvancedExPlcSim:
                        loadMemoryStrings.Add(lmMB2);
                        loadMemoryStrings.Add(lmMB4);
                        loadMemoryStrings.Add(lmMB12);
                        loadMemoryStrings.Add(lmMB24);
                        loadMemoryStrings.Add(lmMB256);
                        loadMemoryStrings.Add(lmGB2);
                        loadMemoryStrings.Add(lmGB32);
                        break;
                    default:
                        break;
                }
                return loadMemoryStrings as IList;
            }
            return null;
        }

        /// <summary>
        /// The combobox is tracked only while handlers are attached to this event.
        /// </summary>
        public override event DomainGridObjectEventHandler ObjectChangedEvent
        {
            add
            {
                // A handler already in the invocation list is not added a second time.
                if (m_ObjectChangedEvent == null || Array.IndexOf(m_ObjectChangedEvent.GetInvocationList(), value) < 0)
                {
                    m_ObjectChangedEvent += value;
                }

                // When the list holds exactly one handler after the add, the adapter is fetched
                // for the target program and its PropertyChanged is hooked to
                // OnPropertyChangedEvent.
                if (m_ObjectChangedEvent.GetInvocationList().Length == 1)
                {
                    m_PropertyAdapterCombobox = XRefUtilities.GetPropertyAdapterLoadMemoryComboBox(ResourcesFactory.FrameInformation.TargetProgram);
                    m_PropertyAdapterCombobox.PropertyChanged += OnPropertyChangedEvent;
                }
            }
            remove
            {
                if (m_ObjectChangedEvent != null)
                {
                    m_ObjectChangedEvent -= value;
                }

                // Once the last handler is removed the delegate field becomes null, and the
                // adapter handler is unhooked.
                if (m_ObjectChangedEvent == null)
                {
                    m_PropertyAdapterCombobox.PropertyChanged -= OnPropertyChangedEvent;
                }
            }
        }
    }
}

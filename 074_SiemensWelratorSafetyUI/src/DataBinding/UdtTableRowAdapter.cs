/*
 * Table-row adapter for UDT entries in a block list; each instance serves the one column named by
 * the property name. The constructor stores a getter for each of the three column names in the
 * base dictionary and then subscribes to the node's change event for its own column. On leaf nodes
 * UsedAndCompiled, Timestamp and Status each follow their own event, while folders only follow
 * compare-state changes. Dispose removes the handler the constructor added, using the same name
 * and folder checks.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    class UdtTableRowAdapter : TableRowAdapter
    {
        public UdtTableRowAdapter(IFailsafeBlockListNode blockNode, string propertyName)
            : base(blockNode, propertyName)
        {
            // Fills m_DictionaryProperty with the getter for each of the three column names,
            // before the event subscription.
            InitializeDictionary();

            SubscribeAttributeChangedEvent();
        }

        protected override TypeConverter TypeConverter
        {
            get
            {
                if (m_TypeConverter == null)
                {
                    // Only a non-null converter is cached; for Status or any unknown name the
                    // field stays null, so each access runs the switch again and still returns
                    // null.
                    switch (m_PropertyName)
                    {
                        case "UsedAndCompiled":
                            m_TypeConverter = new UsedAndCompiledConverter();
                            break;

                        case "Timestamp":
                            m_TypeConverter = new FailsafeDateTimeConverter();
                            break;

                        case "Status":
                            m_TypeConverter = null; // to ensure that standard direct editors are used
                            break;
                    }
                }
                return m_TypeConverter;
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    UnsubscribeAttributeChangedEvent();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void InitializeDictionary()
        {
            // All three getters are registered whatever column this instance serves.
            m_DictionaryProperty.Add("UsedAndCompiled", new GetProperty(GetUsedAndCompiled));
            m_DictionaryProperty.Add("Timestamp", new GetProperty(GetTimestamp));
            m_DictionaryProperty.Add("Status", new GetProperty(GetStatus));
        }

        private object GetUsedAndCompiled()
        {
            // A null node and folders yield null.
            if (m_BlockNode != null && !m_BlockNode.IsFolder)
            {
                // The cast yields null for nodes that are not UDT list elements, and
                // IsElementObjectPresent then returns false.
                IFailsafeUdtListElement failsafeUdtListElement = m_BlockNode as IFailsafeUdtListElement;
                if (IsElementObjectPresent(failsafeUdtListElement))
                {
                    FailsafeBlockUsedAndCompiledState udtState = failsafeUdtListElement.UsedAndCompiled;
                    // Undefined is shown as the text "..."; any other state is returned as the
                    // enum value for UsedAndCompiledConverter to format.
                    if (udtState == FailsafeBlockUsedAndCompiledState.Undefined)
                    {
                        return "...";
                    }

                    return udtState;
                }
            }

            return null;
        }

        private ImageResource GetStatus()
        {
            // A null node shows the not-compared icon rather than no icon.
            if (m_BlockNode == null)
            {
                return IconExtractor.GetPeIcon("ICO_PE_CompareOnDiffsBelow");
            }

            FailsafeCompareState compareState = m_BlockNode.CompareState;
            // Empty folders show no icon; folders with children and leaves go on to the
            // compare-state switch.
            if (m_BlockNode.IsFolder && m_BlockNode.Children.Count == 0)
            {
                return null;
            }

            switch (compareState)
            {
                case FailsafeCompareState.DifferenceOnlyOffline:
                    return IconExtractor.GetPeIcon("ICO_PE_CompareOnOnly1");

                case FailsafeCompareState.DifferenceOnlyOnline:
                    return IconExtractor.GetPeIcon("ICO_PE_CompareOnOnly2");

                case FailsafeCompareState.EqualOnlineOffline:
                    return IconExtractor.GetPeIcon("ICO_PE_CompareOffEqual");

                case FailsafeCompareState.DifferenceOnlineOffline:
                    return IconExtractor.GetPeIcon("ICO_PE_CompareOnUnEqual");

                case FailsafeCompareState.NotCompared:
                    return IconExtractor.GetPeIcon("ICO_PE_CompareOnDiffsBelow");
            }

            // Compare states not listed above get no icon.
            return null;
        }

        private object GetTimestamp()
        {
            if (m_BlockNode != null && !m_BlockNode.IsFolder)
            {
                // Same checks as GetUsedAndCompiled; the timestamp is returned unformatted for
                // FailsafeDateTimeConverter.
                IFailsafeUdtListElement failsafeUdtListElement = m_BlockNode as IFailsafeUdtListElement;
                if (IsElementObjectPresent(failsafeUdtListElement))
                {
                    return failsafeUdtListElement.Timestamp;
                }
            }

            return null;
        }

        private void SubscribeAttributeChangedEvent()
        {
            // Nodes without the events interface are never subscribed, and the unsubscribe method
            // skips them the same way.
            IFailsafeUdtListElementEvents listElementEvents = m_BlockNode as IFailsafeUdtListElementEvents;
            if (listElementEvents == null)
            {
                return;
            }

            // The name and folder checks here match those in UnsubscribeAttributeChangedEvent, so
            // removal targets the handler added here.
            if (!m_BlockNode.IsFolder)
            {
                switch (m_PropertyName)
                {
                    case "UsedAndCompiled":
                        listElementEvents.UsedAndCompiledChanged += AttributeHasChanged;
                        break;

                    case "Timestamp":
                        listElementEvents.TimeStampChanged += AttributeHasChanged;
                        break;

                    case "Status":
                        listElementEvents.CompareStateChanged += AttributeHasChanged;
                        break;

                    default:
                        break;
                }
            }
            else
            {
                // On a folder only the Status column is subscribed; its other columns get no
                // change events from this adapter.
                switch (m_PropertyName)
                {
                    case "Status":
                        listElementEvents.CompareStateChanged += AttributeHasChanged;
                        break;

                    default:
                        break;
                }
            }
        }

        private void UnsubscribeAttributeChangedEvent()
        {
            IFailsafeUdtListElementEvents listElementEvents = m_BlockNode as IFailsafeUdtListElementEvents;
            if (listElementEvents == null)
            {
                return;
            }

            // Mirrors the subscribe logic case by case, so each column removes only the handler it
            // added.
            if (!m_BlockNode.IsFolder)
            {
                switch (m_PropertyName)
                {
                    case "UsedAndCompiled":
                        listElementEvents.UsedAndCompiledChanged -= AttributeHasChanged;
                        break;

                    case "Timestamp":
                        listElementEvents.TimeStampChanged -= AttributeHasChanged;
                        break;

                    case "Status":
                        listElementEvents.CompareStateChanged -= AttributeHasChanged;
                        break;

                    default:
                        break;
                }
            }
            else
            {
                switch (m_PropertyName)
                {
                    case "Status":
                        listElementEvents.CompareStateChanged -= AttributeHasChanged;
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Shared by all three events; it only raises a change so the cell reads its getter again.
        /// </summary>
        private void AttributeHasChanged(object sender, EventArgs args)
        {
            FirePropertyChanged();
        }

        /// <summary>
        /// True when the element has a block or a core object; a null element or one with neither
        /// yields false.
        /// </summary>
        private bool IsElementObjectPresent(IFailsafeUdtListElement udtListElement)
        {
            if (udtListElement != null)
            {
                if (udtListElement.Block != null)
                {
                    return true;
                }
                else if (udtListElement.CoreObject != null)
                {
                    return true;
                }
            }

            return false;
        }
    }
}

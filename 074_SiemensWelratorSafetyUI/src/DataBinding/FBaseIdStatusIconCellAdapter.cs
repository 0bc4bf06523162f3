/*
 * Shows, as an icon with a matching tooltip, whether the offline F-BaseID matches the value that
 * TryGetFBaseId reads through the grid logic. The constructor maps each of the three statuses to
 * an icon and a tooltip. Each read of PropertyValue reruns the comparison and records the
 * resulting status, which GetTooltipForCurrentStatus then looks up. The adapter subscribes to
 * F-BaseID changes when it is built and unsubscribes on Dispose.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Runtimegroup;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// Adapter for binding the F-BaseID status to a cell - it shows an icon.
    /// </summary>
    internal class FBaseIdStatusIconCellAdapter : AbstractFBaseIdCellAdapter
    {
        private enum Status
        {
            Equal,
            Different,
            NotSupported
        }

        /// <summary>
        /// Will be filled for every possible combination, which prevents any exception.
        /// </summary>
        private readonly Dictionary<Status, Tuple<ImageResource, MultiLanguageString>> m_CompareDictionary;
        /// <summary>
        /// Written only by the PropertyValue getter; until the first read it holds the enum
        /// default, Status.Equal.
        /// </summary>
        private Status m_CurrentStatus;

        public FBaseIdStatusIconCellAdapter(
            IProfiSafeGridLogic profiSafeGridLogic,
            Func<Automation.ObjectFrame.ICoreObject, IOnlineEventProvider> onlineEventProvider)
            : base(
                profiSafeGridLogic,
                profiSafeGridLogic.FailsafeOnlineService,
                onlineEventProvider)
        {
            // All three Status values are added here, so the lookups below cannot miss until
            // Dispose clears the map.
            m_CompareDictionary = new Dictionary<Status, Tuple<ImageResource, MultiLanguageString>>();
            // The tooltip is stored as a MultiLanguageString, so it follows the active UI
            // language.
            m_CompareDictionary.Add(Status.Equal, new Tuple<ImageResource, MultiLanguageString>(IconExtractor.GetPeIcon("ICO_PE_CompareOffEqual"), new MultiLanguageString("TooltipBaseIdEqual", typeof(Controls.FailsafeGeneralLeaf))));
            m_CompareDictionary.Add(Status.Different, new Tuple<ImageResource, MultiLanguageString>(IconExtractor.GetPeIcon("ICO_PE_CompareOnDiffsBelow"), new MultiLanguageString("TooltipBaseIdDifferent", typeof(Controls.FailsafeGeneralLeaf))));
            m_CompareDictionary.Add(Status.NotSupported, new Tuple<ImageResource, MultiLanguageString>(IconExtractor.GetPeIcon("ICO_PE_CompareOnIgnore"), new MultiLanguageString("TooltipBaseIdNotSupported", typeof(Controls.FailsafeGeneralLeaf))));
            // Subscribes only after the map is complete, so any read that a change triggers finds
            // all three entries.
            SubscribeBaseIdChangedEvent();            
        }

        public MultiLanguageString GetTooltipForCurrentStatus
        {
            // Reflects the last PropertyValue read, so read the value before asking for its
            // tooltip.
            get { return m_CompareDictionary[m_CurrentStatus].Item2; }
        }
        
        protected override string PropertyName
        {
            get { return "ParameterStatus"; }
        }

        protected override Type PropertyType
        {
            get { return typeof(ImageResource); }
        }

        protected override object PropertyValue
        {
            get
            {
               

                // The checks run in order: no offline CPU, base ID not supported, failed read,
                // then the comparison; each of the first three yields NotSupported.
                if (ProfiSafeGridLogic.OfflineFCpu == null)
                {
                    m_CurrentStatus = Status.NotSupported;
                    return BaseIdIsNotSupportedIcon;
                }

                if (!ProfiSafeGridLogic.OfflineFCpu.IsBaseIdSupported)
                {
                      m_CurrentStatus = Status.NotSupported;						
                    return BaseIdIsNotSupportedIcon;
				}

                // Example: an offline ID of 5 and a read ID of 5 give Equal, while 5 and 7 give
                // Different. The offline value is fetched before the read is attempted.
                var offlineFBaseId = ProfiSafeGridLogic.GetOfflineFBaseId();

                long fBaseId;
                // If the read fails, no comparison is possible, so the status is NotSupported.
                if (!ProfiSafeGridLogic.TryGetFBaseId(out fBaseId))
                {
                    m_CurrentStatus = Status.NotSupported;
                    return BaseIdIsNotSupportedIcon;
                }

                if (offlineFBaseId == fBaseId)
                {
                    m_CurrentStatus = Status.Equal;
                    return BaseIdsAreEqualIcon;
                }

                m_CurrentStatus = Status.Different;
                return BaseIdsAreDifferentIcon;
            }

            // Writes are silently ignored.
            set
            {
                //Nothing
            }
        }

        protected override TypeConverter TypeConverter
        {
            get { return null; }
        }

        private ImageResource BaseIdsAreEqualIcon
        {
            get { return m_CompareDictionary[Status.Equal].Item1; }
        }

        private ImageResource BaseIdsAreDifferentIcon
        {
            get { return m_CompareDictionary[Status.Different].Item1; }
        }

        private ImageResource BaseIdIsNotSupportedIcon
        {
            get { return m_CompareDictionary[Status.NotSupported].Item1; }
        }

        /// <summary>
        /// Once the map is cleared, the icon and tooltip lookups throw KeyNotFoundException.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnsubscribeBaseIdChangedEvent();
                m_CompareDictionary.Clear();
            }
            base.Dispose(disposing);
        }
    }
}

using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Safety.Interface.FailsafeCompareService;

using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.UI.Resources;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// The PropertyContainer for a <see cref="IProfiSafeGridLogic"/>.
    /// </summary>
    internal class ProfiSafeGridPropertyContainer : AbstractProfiSafeGridPropertyContainer
    {
        #region fields

        /// <summary>
        /// Gets the set of Property Adapters for a <see cref="IProfiSafeGridLogic"/>.
        /// </summary>
        /// <value>
        /// The property adapters.
        /// </value>
        protected override IList<IPropertyAdapter> ProfiSafeRowPropertyAdapters
        {
            get
            {
                // The list order sets the column order: description, offline ID, status icon,
                // online ID.
                return new List<IPropertyAdapter>
                           {
                                new FBaseIdDescriptionCellAdapter(ProfiSafeGridLogic, OnlineEventProvider),
                                new OfflineFBaseIdCellAdapter(ProfiSafeGridLogic, OnlineEventProvider),
                                new FBaseIdStatusIconCellAdapter(ProfiSafeGridLogic, OnlineEventProvider),
                                new OnlineFBaseIdCellAdapter(ProfiSafeGridLogic, OnlineEventProvider)
                           };
            }
        }

        #endregion

        #region construction / destruction

        /// <summary>
        /// Instantiates a new instance of the <see cref="ProfiSafeGridPropertyContainer" /> class.
        /// </summary>
        /// <param name="profiSafeGridLogic">To access the ProfiSafe logic</param>
        /// <param name="onlineEventProvider">Provide the <see cref="IOnlineEventProvider"/> for the online monitoring.</param>
        internal ProfiSafeGridPropertyContainer(IProfiSafeGridLogic profiSafeGridLogic,  Func<ICoreObject,IOnlineEventProvider> onlineEventProvider)
          : base(profiSafeGridLogic, onlineEventProvider)
        {
        }

        #endregion construction & destruction
    }
}

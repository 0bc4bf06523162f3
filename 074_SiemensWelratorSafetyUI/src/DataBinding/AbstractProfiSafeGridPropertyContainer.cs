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
    /// The base PropertyContainer for <see cref="IProfiSafeGridLogic"/>
    /// </summary>
    internal abstract class AbstractProfiSafeGridPropertyContainer : BasePropertyContainer
    {
        #region fields

        /// <summary>
        /// Gets the set of Property Adapters for a <see cref="IProfiSafeGridLogic"/>.
        /// </summary>
        /// <value>
        /// The property adapters.
        /// </value>
        protected abstract IList<IPropertyAdapter> ProfiSafeRowPropertyAdapters { get; }

        /// <summary>
        /// Gets the logic for the <see cref="IProfiSafeGridLogic"/>.
        /// </summary>
        protected IProfiSafeGridLogic ProfiSafeGridLogic { get; }

        /// <summary>
        /// Gets the <see cref="IOnlineEventProvider"/> for provide online monitoring.
        /// </summary>
        protected Func<ICoreObject, IOnlineEventProvider> OnlineEventProvider { get; }

        #endregion

        #region construction / destruction

        /// <summary>
        /// Instantiates a new instance of the <see cref="AbstractProfiSafeGridPropertyContainer" /> class.
        /// </summary>
        /// <param name="profiSafeGridLogic">To access the ProfiSafe logic</param>
        /// <param name="onlineEventProvider">Provide the <see cref="IOnlineEventProvider"/> for the online monitoring.</param>
        protected AbstractProfiSafeGridPropertyContainer(IProfiSafeGridLogic profiSafeGridLogic, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider)
        {
            // Both properties must be set before CreateCellPropertyAdapters runs. The derived
            // adapter list reads them from inside this base constructor, before the derived
            // constructor body runs.
            ProfiSafeGridLogic = profiSafeGridLogic;
            OnlineEventProvider = onlineEventProvider;

            // This calls the abstract ProfiSafeRowPropertyAdapters during construction, so
            // overrides must not rely on fields set in a derived constructor.
            CreateCellPropertyAdapters();
        }

        /// <summary>
        /// Creates the cell <see cref="IPropertyAdapter"/> instances.
        /// </summary>
        private void CreateCellPropertyAdapters()
        {
            // The getter may build a new list on every access. It is read only once here, so each
            // adapter instance is registered once.
            foreach (var profiSafeRowPropertyAdapter in ProfiSafeRowPropertyAdapters)
            {
                AddAdapter(profiSafeRowPropertyAdapter);
            }
        }

        /// <summary>
        /// Adds the specified <see cref="IPropertyAdapter"/> instance.
        /// </summary>
        /// <param name="propertyAdapter">The ProfiSafe row property adapter.</param>
        private void AddAdapter(IPropertyAdapter propertyAdapter)
        {
            var propertyName = propertyAdapter.PropertyName;
            // Columns appear in the order the adapters are listed. Two adapters with the same
            // PropertyName collide in the map.
            PropertyList.Add(propertyName);
            AdapterMap.Add(propertyName, propertyAdapter);
        }

        #endregion construction & destruction
    }
}

using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Safety.Interface.FailsafeCompareService;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.UI.Resources;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// The PropertyContainer for a <see cref="ISignatureGridLogic"/>.
    /// </summary>
    internal abstract class AbstractSignatureGridPropertyContainer : BasePropertyContainer
    {
        #region fields

        /// <summary>
        /// Gets the set of Property Adapters for a <see cref="ISignatureGridLogic"/>.
        /// </summary>
        /// <value>
        /// The property adapters.
        /// </value>
        protected abstract IList<IPropertyAdapter> SignatureRowPropertyAdapters { get; }

        /// <summary>
        /// Gets the logic for the <see cref="ISignatureGridLogic"/>.
        /// </summary>
        protected ISignatureGridLogic SignatureGridLogic { get; }

        /// <summary>
        /// Gets the online event provider.
        /// </summary>
        /// <value>
        /// The online event provider.
        /// </value>
        protected Func<ICoreObject, IOnlineEventProvider> OnlineEventProvider { get; }

        #endregion

        #region construction / destruction

        /// <summary>
        /// Instantiates a new instance of the <see cref="AbstractSignatureGridPropertyContainer" /> class.
        /// </summary>
        /// <param name="signatureGridLogic">To access the signature logic</param>
        /// <param name="onlineEventProvider">Provide the <see cref="IOnlineEventProvider"/> for the online monitoring.</param>
        protected AbstractSignatureGridPropertyContainer(ISignatureGridLogic signatureGridLogic, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider)
        {
            // Both properties must be set before CreateCellPropertyAdapters runs. The derived
            // adapter list reads them from inside this base constructor.
            SignatureGridLogic = signatureGridLogic;
            OnlineEventProvider = onlineEventProvider;

            // This calls the abstract SignatureRowPropertyAdapters during construction, so
            // overrides must not depend on derived constructor fields.
            CreateCellPropertyAdapters();
        }

        /// <summary>
        /// Creates the cell <see cref="IPropertyAdapter"/> instances.
        /// </summary>
        private void CreateCellPropertyAdapters()
        {
            // The list is read once, so each adapter instance returned is the one registered.
            foreach (var signatureRowPropertyAdapter in SignatureRowPropertyAdapters)
            {
                AddAdapter(signatureRowPropertyAdapter);
            }
        }

        /// <summary>
        /// Adds the specified <see cref="IPropertyAdapter"/> instance.
        /// </summary>
        /// <param name="propertyAdapter">The signature row property adapter.</param>
        private void AddAdapter(IPropertyAdapter propertyAdapter)
        {
            var propertyName = propertyAdapter.PropertyName;
            // Column order follows list order. Adapter property names must be distinct.
            PropertyList.Add(propertyName);
            AdapterMap.Add(propertyName, propertyAdapter);
        }

        #endregion construction & destruction
    }
}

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
    /// The PropertyContainer for a <see cref="ISignatureGridLogic"/> with <see cref="Siemens.Welrator.Safety.Interface.Dlcs.FailsafeHardwareSignatureModelMapper"/>.
    /// </summary>
    internal class HardwareSignatureGridPropertyContainer : AbstractSignatureGridPropertyContainer
    {
        #region fields

        /// <summary>
        /// Gets the set of Property Adapters for a <see cref="ISignatureGridLogic"/> with <see cref="Siemens.Welrator.Safety.Interface.Dlcs.FailsafeHardwareSignatureModelMapper"/>.
        /// </summary>
        /// <value>
        /// The property adapters.
        /// </value>
        protected override IList<IPropertyAdapter> SignatureRowPropertyAdapters
        {
            get
            {
                // Only the description and offline columns are shown for the hardware signature.
                return new List<IPropertyAdapter>
                           {
                                new CommonOfflineSignatureCellDescriptionAdapter(OfflineFSignatureType.FunctionalHardwareSignature, SignatureGridLogic, OnlineEventProvider),
                                new CommonOfflineSignatureCellAdapter(OfflineFSignatureType.FunctionalHardwareSignature, SignatureGridLogic, OnlineEventProvider)
                           };
            }
        }

        #endregion

        #region construction / destruction

        /// <summary>
        /// Instantiates a new instance of the <see cref="HardwareSignatureGridPropertyContainer" /> class.
        /// </summary>
        /// <param name="signatureGridLogic">To access the signature logic</param>
        /// <param name="onlineEventProvider">Provide the <see cref="IOnlineEventProvider"/> for the online monitoring.</param>
        internal HardwareSignatureGridPropertyContainer(ISignatureGridLogic signatureGridLogic, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider)
          : base(signatureGridLogic, onlineEventProvider)
        {
        }

        #endregion construction & destruction
    }
}

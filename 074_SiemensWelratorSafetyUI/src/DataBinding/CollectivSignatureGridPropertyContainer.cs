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
    /// The PropertyContainer for a <see cref="ISignatureGridLogic"/> with <see cref="Siemens.Welrator.Safety.Interface.Dlcs.FailsafeCollectivSignatureModelMapper"/>.
    /// </summary>
    internal class CollectivSignatureGridPropertyContainer : AbstractSignatureGridPropertyContainer
    {
        #region fields

        /// <summary>
        /// Gets the set of Property Adapters for a <see cref="ISignatureGridLogic"/> with <see cref="Siemens.Welrator.Safety.Interface.Dlcs.FailsafeCollectivSignatureModelMapper"/>.
        /// </summary>
        /// <value>
        /// The property adapters.
        /// </value>
        protected override IList<IPropertyAdapter> SignatureRowPropertyAdapters
        {
            get
            {
                // A new list with new adapters is built on every access. The base constructor
                // reads it once.
                return new List<IPropertyAdapter>
                           {
                                new CommonOfflineSignatureCellDescriptionAdapter(OfflineFSignatureType.OverallFunctionalSignature, SignatureGridLogic, OnlineEventProvider),
                                new SignatureStatusIconCellAdapter(SignatureGridLogic, OnlineEventProvider),
                                new CommonOfflineSignatureCellAdapter(OfflineFSignatureType.OverallFunctionalSignature, SignatureGridLogic, OnlineEventProvider),
                                new OnlineSignatureCellAdapter(SignatureGridLogic, OnlineEventProvider),
                                new SignatureTimestampAdapter(SignatureGridLogic, OnlineEventProvider),
                                new VersionCheckIconCellAdapter(SignatureGridLogic, OnlineEventProvider)
                           };
            }
        }

        #endregion

        #region construction / destruction

        /// <summary>
        /// Instantiates a new instance of the <see cref="CollectivSignatureGridPropertyContainer" /> class.
        /// </summary>
        /// <param name="signatureGridLogic">To access the signature logic</param>
        /// <param name="onlineEventProvider">Provide the <see cref="IOnlineEventProvider"/> for the online monitoring.</param>
        internal CollectivSignatureGridPropertyContainer(ISignatureGridLogic signatureGridLogic, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider)
          : base(signatureGridLogic, onlineEventProvider)
        {
        }

        #endregion construction & destruction
    }
}

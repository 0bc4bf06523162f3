using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// CardReaderService can be used to supply responses if the content of an online target has changed. By this, for instance, the
    /// UI is able to refresh the view of the online target properly.
    /// </summary>
    internal interface ICardReaderService
    {
        /// <summary>
        /// Event which is fired each time a content change is detected at an online target.
        /// </summary>
        event Action CardReaderContentChanged;

        /// <summary>
        /// Event which is fired each time a classic block is detected as deleted at an online target.
        /// </summary>
        event Action<IEnumerable<ISoftwareBlock>> BlockDeleted;
    }
}

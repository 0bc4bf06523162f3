using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// Interface that provides the methods for changed in model entities.
    /// </summary>
    internal interface IOfflineModelChangeObserver<TObject>
    {
        /// <summary>
        /// Carries the changed entities.
        /// </summary>
        event Action<IEnumerable<TObject>> ModelChanged;
    }
}

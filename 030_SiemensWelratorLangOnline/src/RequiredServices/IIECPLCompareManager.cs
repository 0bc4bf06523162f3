/*
 * Sets the compare states of online objects, either fully or quickly from tuples, or on its own
 * for a single online-only object.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    internal interface IIECPLCompareManager<TOffline, TOnline>
    {
        /// <summary>
        /// The tuples list the online object first and the offline object second.
        /// </summary>
        void UpdateOnlineCompareStates(IReadOnlyCollection<Tuple<TOnline, TOffline>> objectTuples);
        void QuickUpdateOnlineCompareStates(IReadOnlyCollection<Tuple<TOnline, TOffline>> objectTuples);
        void SetOnlyOnlineCompareState(TOnline onlineObject);
    }
}

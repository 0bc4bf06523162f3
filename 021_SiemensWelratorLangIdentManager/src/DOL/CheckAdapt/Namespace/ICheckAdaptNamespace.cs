/*
 * Works out how the context object's namespace changed, and classifies a change from the current
 * and old namespace strings. It then selects the private idents relevant to a given change, or
 * tests whether a single ident is affected.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.CheckAdapt.Namespace
{
    internal interface ICheckAdaptNamespace
    {   
        bool IsAffectedByNamespaceChange(IIdentPrivate ident, NamespaceChangeKind changeKind);
        NamespaceChangeKind DetermineNamespaceChangeOfContextObject();
        NamespaceChangeKind DetermineNamespaceChangeKind(string currentNamespace, string oldNamespace);
        IEnumerable<IIdentPrivate> GetRelevantIdentsForNamespaceChange(NamespaceChangeKind changeKind, string currentNamespace, string oldNamespace);
    }
}

/*
 * Supplies, for one core object, its cross-reference owners and an identifier manager to check
 * them with.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
    public interface IXRefCheckObject
    {
        IEnumerable<IXRefOwner> GetXRefOwners();
        IIdentManager GetIdentManager();

        ICoreObject CoreObject { get; }
    }
}

/*
 * Exposes, read-only, the list of core objects to load and the framework's load data.
 */
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    public interface IFLoadData
    {
        IList<ICoreObject> ObjectsToLoad { get; }
        ILoadData LoadData { get; }
    }
}

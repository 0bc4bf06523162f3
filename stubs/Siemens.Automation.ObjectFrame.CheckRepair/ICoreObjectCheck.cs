// Stands in for the host framework's Siemens.Automation.ObjectFrame.CheckRepair interface ICoreObjectCheck, as the PLC languages name it.
using Siemens.Automation.ObjectFrame.Meta;
using System.Collections.Generic;
namespace Siemens.Automation.ObjectFrame.CheckRepair
{
    public interface ICoreObjectCheck : ICheck
    {
        IEnumerable<TypeId> ConsideredObjectTypes { get; }
        void Check(ICoreObject coreObject, Siemens.Automation.ObjectFrame.ConsistencyService.IResult result);
    }
}

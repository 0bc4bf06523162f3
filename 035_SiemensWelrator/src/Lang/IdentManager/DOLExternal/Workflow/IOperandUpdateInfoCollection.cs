using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow
{
    /// <summary>
    /// The operand updates of a block adaption, by network (or compile unit) number.
    /// </summary>
    public interface IOperandUpdateInfoCollection : IDictionary<int, List<OperandUpdateInfo>>
    {
    }
}

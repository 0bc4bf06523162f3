// Stands in for the host framework's object frame: the constraints the meta model puts on an attribute, by their name
// (e.g. "Length").
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IConstraintInfoCollection : IEnumerable<IConstraintInfo>
    {
        /// <summary>The constraint of the name, or null where the attribute has none.</summary>
        IConstraintInfo this[string name] { get; }
    }
}

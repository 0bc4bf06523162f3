// Stand-in for the host framework: Siemens.Automation.DomainModel interface IUnitElementAttributes, as the parts name it:
// the attribute set of an element of a software unit: how it may be reached from outside its unit.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainModel
{
    public interface IUnitElementAttributes : IAttributeSet
    {
        UnitElementAccess ElementAccess { get; }

        /// <summary>The software unit the element belongs to (null where it belongs to none).</summary>
        ICoreObject BelongsToUnit { get; }
    }
}

using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
    /// <summary>
    /// The manager of the units of a software target: the members the tag system calls. (Part 036
    /// holds the whole interface; its other members need types that no part in the build holds.)
    /// </summary>
    public interface ISplSwUnitManager : IBusinessLogicObject
    {
        /// <summary>
        /// Gets all contained and existing units.
        /// </summary>
        /// <param name="excludeDefaultUnit">if true, exclude the default unit from the result list.</param>
        IReadOnlyList<ISplSwUnit> GetUnits(bool excludeDefaultUnit = false);
    }
}

using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The data of an action that handles its objects as items, each object in one or more roles.</summary>
    public interface IItemizedActionData : IActionData
    {
        IEnumerable<IActionDataItem> Items { get; }

        IActionDataItem FirstItem { get; }

        /// <summary>The roles the object has in the action (none when it takes no part).</summary>
        ActionObjectRoles GetRoles(IConfigBase configObject);

        /// <summary>The first item in which the object has the role, or null.</summary>
        IActionDataItem GetFirstItem(IConfigBase configObject, ActionObjectRoles role);

        /// <summary>The root objects of the action the object belongs to.</summary>
        IEnumerable<ICoreObject> GetRootObjects(ICoreObject coreObject);
    }
}

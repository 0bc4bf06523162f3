// Stand-in for the host framework: a role the project defines itself (the configuration manager's), with the function
// rights of each device it has been given.
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.Umac.BL.AccessControl.Administration
{
    public sealed class CustomRole : ICustomRole
    {
        private readonly Dictionary<IUmacDevice, List<IDeviceFunctionRight>> m_Rights = new Dictionary<IUmacDevice, List<IDeviceFunctionRight>>();

        public CustomRole(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>The role's id: its name.</summary>
        public string Id => Name;

        public IEnumerable<IDeviceFunctionRight> GetAssignedDeviceFunctionRights(IUmacDevice device)
        {
            return m_Rights.TryGetValue(device, out List<IDeviceFunctionRight> rights) ? rights.ToList() : Enumerable.Empty<IDeviceFunctionRight>();
        }

        public void AssignDeviceFunctionRight(IUmacDevice device, IDeviceFunctionRight functionRight)
        {
            if (!m_Rights.TryGetValue(device, out List<IDeviceFunctionRight> rights))
            {
                m_Rights[device] = rights = new List<IDeviceFunctionRight>();
            }
            if (!rights.Contains(functionRight))
            {
                rights.Add(functionRight);
            }
        }
    }
}

// Stand-in for the host framework: what a role of the project's own is created with (name,
// comment).
namespace Siemens.Automation.Umac.BL.AccessControl.Administration
{
    public class CustomRoleInfo
    {
        public CustomRoleInfo(string name, string comment)
        {
            Name = name;
            Comment = comment;
        }

        public string Name { get; }

        public string Comment { get; }
    }
}

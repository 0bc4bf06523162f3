// Stand-in for the host framework: Siemens.Automation.Security.AccessControl enum FunctionRight, the function rights that
// an access check grants or refuses to the signed-in user (the rights the parts ask for).
namespace Siemens.Automation.Security.AccessControl
{
    public enum FunctionRight
    {
        EditProject,
        Modify,
        ModifyOnOperatingPanel,
        ModifyOnlineData,
        Modifyonlineblock,
        Test,
    }
}

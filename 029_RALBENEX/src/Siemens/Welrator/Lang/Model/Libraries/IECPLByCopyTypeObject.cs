using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Libraries
{
    /// <summary>
    /// The type of a library type of a PLC-language object (block or user data type) kept by copy. The meta model's number of the type is not in this tree; this one is free in it.
    /// </summary>
    public static class IECPLByCopyTypeObject
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2233403);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Libraries.IECPLByCopyTypeObject";
    }
}

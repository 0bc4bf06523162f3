using System.CodeDom.Compiler;

namespace Siemens.Welrator.Lang.Model.Libraries
{
    /// <summary>
    /// The type of a controller target inside a library (the PLC a library element's blocks are kept under), by its
    /// full name, as the object frame's type checks take it.
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class LibraryControllerTargetData
    {
        public const string FullName = "Siemens.Welrator.Lang.Model.Libraries.LibraryControllerTargetData";
    }
}

using System;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// Marks reader mode_no evta linllowed attribute (named by IInstructionInternal).
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class ReaderMode_NoEvtaLinllowedAttributeAttribute : Attribute
    {
    }
}

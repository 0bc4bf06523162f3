/*
 * Wraps an external source object, exposing its name, its file extension, unique renaming and the
 * underlying instance.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    internal interface IExternalSource
    {
        string Name { get; set; }
        string FileExtension { get; set; }
        void SetUniqueName();
        object Instance { get; }
    }
}

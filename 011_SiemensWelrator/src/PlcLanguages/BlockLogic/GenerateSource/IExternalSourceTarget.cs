/*
 * Target that creates or overwrites external sources from file paths. It also reports whether it
 * supports AWL and whether a named source already exists under the PLC or another unit.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource;
using Siemens.Welrator.PlcLanguages.BlockLogic.ExternalSource;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    internal interface IExternalSourceTarget
    {
        bool IsTargetSupportsAwl { get; }
        IExternalSource CreateSourceInstance(string sourceFilePath);
        IExternalSource OverwriteExternalSource(string sourceName, string sourceFilePath);
        bool IsExternalSourceExistsUnderPlcOrAnotherUnit(string existingExternalSourceName);
    }
}

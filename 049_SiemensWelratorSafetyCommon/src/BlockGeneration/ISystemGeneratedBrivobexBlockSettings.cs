/*
 * Contract for applying settings to a system-generated code block.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    internal interface ISystemGeneratedBrivobexBlockSettings
    {
        void ApplyCodeBlockSettings(IFCodeBlock codeBlock);
    }
}

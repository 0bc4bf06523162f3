/*
 * Reads one declaration data entry, either from a result reader or directly from a block's core
 * object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.Lang.Blocks.DACPrivate.DeclarationDataProvider;

namespace Siemens.Welrator.Lang.Blocks.DAC.DeclarationDataProvider
{
    internal interface IResultValueReader
    {
        DeclarationDataInfo ReadValue(IResultReader reader);
        DeclarationDataInfo ReadValue(ICoreObject block);
    }
}

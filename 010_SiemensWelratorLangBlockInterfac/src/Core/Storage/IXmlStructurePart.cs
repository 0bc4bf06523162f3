/*
 * Declares a structural part that also exposes the line it hangs under.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Basics.xml.FormatWriter;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal interface IXmlStructurePart : IXmlStructuralPartBase
    {
        IXmlPartLine ParentLine { get; }
    }
}

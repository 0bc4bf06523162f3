/*
 * Pre-parses a stream and returns a bool. The out parameters carry the line, error and warning
 * counts, the ICoreObject blocks found and a string-keyed dictionary of IPreParseResultBlock.
 * blankVarSections defaults to false.
 */
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic
{
    internal interface IBatchInternal : IBatch, IDlc
    {
        bool PreParseStream(Stream content, out int lines, out int errors, out int warnings, out ICoreObject[] blockList, out IDictionary<string, IPreParseResultBlock> preParseResult, bool blankVarSections = false);
    }
}

/*
 * Plain data holder with a settable success flag and a settable sequence of language event
 * messages reported as errors.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.Net
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using System.Collections.Generic;

    internal class WriteXmlToCompileUnitResult : IWriteXmlToCompileUnitResult
    {
        public bool Success { get; set; }
        public IEnumerable<LanguageEventArgs> ErrorMessages { get; set; }
    }
}

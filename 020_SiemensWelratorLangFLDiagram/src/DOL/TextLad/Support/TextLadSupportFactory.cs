/*
 * Creates a TextLadSupport for one compile unit through TextLadSupportServices, whose constructor
 * throws ArgumentNullException for a null compile unit.
 */
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.TextLad;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Support
{
    internal class TextLadSupportFactory
    {
        public ITextLadSupporter GetTextLadSupport(ICompileUnit compileUnit)
        {
            TextLadSupportServices services = new TextLadSupportServices(compileUnit);
            return new TextLadSupport(services);
        }
    }
}

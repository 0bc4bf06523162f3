using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Utilities;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.TextLad;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BRIVOBEX;
using Siemens.Welrator.PlcLanguages.Toolbox.SPL;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// Creates a network .  It is intended to create subtype-specific network builder instances (instances, which inherits from <see cref="NetworkBuilder"/>).
    /// </summary>
    internal static class NetworkBuilderFactory
    {
        /// <summary>
        /// Creates a network builder.
        /// </summary>
        internal static NetworkBuilder GetNetworkBuilder(ICompileUnit compileUnit)
        {
            // Returns null for languages other than LAD, FBD or BRIVOBEX, so callers must handle a
            // missing builder.
            var workingContext = ((IIECPLObject)compileUnit.Parent).GetLanguageService<IWorkingContext>();
            if (ProgrammingLanguageExtensions.IsAnyLAD(compileUnit.ProgrammingLanguage) || ProgrammingLanguageExtensions.IsAnyFBD(compileUnit.ProgrammingLanguage))
            {
                var textLadSupportDlc = workingContext.DlcResolver.Get<ITextLadSupportDlc>();
                return new LADNetworkBuilder(compileUnit, textLadSupportDlc);
            }

            if (compileUnit.ProgrammingLanguage == ProgrammingLanguage.BRIVOBEX)
            {
                var textBrivobexHandler = workingContext.DlcResolver.Get<ITextBrivobexHandler>();
                return new BRIVOBEXNetworkBuilder(compileUnit, textBrivobexHandler);
            }

            return null;
        }
    }
}

/*
 * Forwards serialization of a functional-program tree to a plugin serializer, which is registered
 * by type name. Only attachment sets the installed flag, so OnPostAttach must run first; until
 * then, and whenever the plugin is missing, Serialize does nothing.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization
{
    class FProgramFETreeSerializerDlcProxy : AbstractDlc, IFProgramFETreeSerializer
    {
        private bool m_IsFPluginInstalled;
        private const string PluginTreeSerializerDlc = "Siemens.Simatic.Safety.FPlugin.Visualization.FProgramFETreeSerializerDlc";

        private FProgramFETreeSerializerDlcProxy()
        {
        }

        protected override void OnPostAttach()
        {
            Register<IFailsafeDevSettingDispatch>(Dlcs.DevSettingDispatch);
            Register<IFProgramFETreeSerializer>(PluginTreeSerializerDlc);

            // The installed flag is read once at attach time, so a later change to the setting is
            // not seen.
            m_IsFPluginInstalled = Resolve<IFailsafeDevSettingDispatch>().IsFPlugInInstalled;
        }

        public void Serialize<T>(IFProgramFETree fProgramFeTree, string baseName, bool filterForCompileSignature = false, bool debugMode = true, bool processSpecificFiles = false) where T : class, ISourceElement
        {
            // The plugin serializer is resolved on each call rather than being kept.
            if (m_IsFPluginInstalled)
            {
                Resolve<IFProgramFETreeSerializer>().Serialize<T>(fProgramFeTree, baseName, filterForCompileSignature, debugMode,
                    processSpecificFiles);
            }
        }
    }
}

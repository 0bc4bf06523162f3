/*
 * Forwards serialization of a functional-element tree to a plugin serializer component, and only
 * if the plugin is installed. Registration and the installed flag are set in OnPostAttach. Before
 * that the flag is false and Serialize does nothing. The plugin serializer is resolved again on
 * each Serialize call.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Interface;
using static Siemens.Welrator.Safety.Interface.Dlcs;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization
{
    internal class FProgramFETreeSerializerDlcProxy : AbstractDlc, IFProgramFETreeSerializer
    {
        private const string PluginTreeSerializerDlc = "Siemens.Simatic.Safety.FPlugin.VisualizationV13.FProgramFETreeSerializerDlc";
        private bool m_IsFPluginInstalled;

        private FProgramFETreeSerializerDlcProxy()
        { }

        protected override void OnPostAttach()
        {
            Register<IFailsafeDevSettingDispatch>(Dlcs.DevSettingDispatch);
            Register<IFProgramFETreeSerializer>(PluginTreeSerializerDlc);

            // Read once at attach time, so a later change in installation state is not seen by
            // this instance.
            m_IsFPluginInstalled = Resolve<IFailsafeDevSettingDispatch>().IsFPlugInInstalled;
        }

        public void Serialize(IFProgramFETree fProgramFeTree, string baseName, bool filterForCompileSignature = false, bool debugMode = true)
        {
            if (m_IsFPluginInstalled)
            {
                Resolve<IFProgramFETreeSerializer>().Serialize(fProgramFeTree, baseName, filterForCompileSignature, debugMode);
            }
        }
    }
}

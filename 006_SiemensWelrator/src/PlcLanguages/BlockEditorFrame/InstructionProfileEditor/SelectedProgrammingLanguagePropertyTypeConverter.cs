using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    /// <summary>
    /// Offers the programming languages of the selected device family as the only values of the
    /// "SelectedProgrammingLanguage" property: an S7-1200 has no STL and no GRAPH, and F-LAD and F-FBD are offered only
    /// where safety programs are supported.
    /// </summary>
    internal class SelectedProgrammingLanguagePropertyTypeConverter : StringConverter, ISafetySupportedProvider
    {
        private const string s_FailsafeClassifierServiceId = "Siemens.Welrator.Safety.Tia.FClassifier.FailsafeClassifierService";

        /// <summary>
        /// The device family whose languages are offered.
        /// </summary>
        public string DeviceFamily { get; set; }

        public IWorkingContext WorkingContext { get; set; }

        /// <summary>
        /// True when the safety package is there to take safety programs.
        /// </summary>
        public bool IsSafetySupported
        {
            get { return WorkingContext != null && WorkingContext.DlcManager.Load(s_FailsafeClassifierServiceId, false) != null; }
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var languages = InstructionProfileEditorView.s_ProgrammingLanguages.Where(IsOffered).ToList();
            return new StandardValuesCollection(languages);
        }

        private bool IsOffered(string language)
        {
            var languages = InstructionProfileEditorView.s_ProgrammingLanguages;
            if (DeviceFamily == InstructionProfileEditorView.DeviceFamilies.S71200.ToString()
                && (language == languages[(int)InstructionProfileEditorView.ProgrammingLanguages.STL]
                    || language == languages[(int)InstructionProfileEditorView.ProgrammingLanguages.GRAPH]
                    || language == languages[(int)InstructionProfileEditorView.ProgrammingLanguages.GRAPH_FBD]
                    || language == languages[(int)InstructionProfileEditorView.ProgrammingLanguages.GRAPH_LAD]))
            {
                return false;
            }
            if (language == languages[(int)InstructionProfileEditorView.ProgrammingLanguages.F_LAD]
                || language == languages[(int)InstructionProfileEditorView.ProgrammingLanguages.F_FBD])
            {
                return IsSafetySupported;
            }
            return true;
        }
    }
}

/*
 * Holds the import behaviour chosen in the name-conflict control and starts as Replace. The
 * control writes the selected option here, and the caller reads it back after the dialog closes.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    internal class ExternalSourceNameConflictControlData : INameConflictDialogData
    {
        private ImportBehaviour m_ImportBehaviour;

        public ExternalSourceNameConflictControlData()
        {
            this.m_ImportBehaviour = ImportBehaviour.Replace; //No Cancel
        }

        public ImportBehaviour ImportBehaviour
        {
            get
            {
                return this.m_ImportBehaviour;
            }
            set
            {
                this.m_ImportBehaviour = value;
            }
        }
    }
}

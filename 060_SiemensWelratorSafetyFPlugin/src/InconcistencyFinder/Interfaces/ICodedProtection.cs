/*
 * Consistency checker for instance DBs that is tied to a WinForms grid and image list.
 */
using System.Windows.Forms;
using Siemens.Automation.UI.Win32;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces
{
    public interface ICodedProtection
    {
        DataGridView DataView { get; set; }
        ImageList ImageList { get; set; }

        IIDB CurrentIDB { get; set; }

        bool IsIDBSkipped { get; }

        string CheckConsistency(IIDB currentIDB);

        /// <summary>
        /// ComparePLocalWithExpected returns an int and also writes through its ref argument, so
        /// callers get two values from one call.
        /// </summary>
        int ComparePLocalWithExpected(IIDB currentIDB, ref int result);

        /// <summary>
        /// GetSignatures returns an int and passes all five signature strings back through out
        /// parameters.
        /// </summary>
        int GetSignatures(out string lnD, out string dnD, out string dnBI, out string pLocal, out string peLocal);
    }
}

/*
 * View contract of the inconsistency finder: it raises one event for each user command and lets a
 * caller fill the signature, cycle and propagation fields, clear the grid and read the option
 * states.
 */
using System;
using System.Windows.Forms;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces
{
    public interface IInconsistencyFinderForm : IForm
    {
        event EventHandler<EventArgs> ShowBSignaturesClicked;

        event EventHandler<EventArgs> StartParsingClicked;

        event EventHandler<EventArgs> AddIDB;

        event EventHandler<EventArgs> ShowPropagationTrace;

        event EventHandler<EventArgs> LoadForceVariables;

        event EventHandler<EventArgs> ShowExpectationValues;

        event EventHandler<EventArgs> ShowBIValues;

        event EventHandler<EventArgs> ShowCacheBSignatures;

        event EventHandler<EventArgs> ReloadActValues;

        /// <summary>
        /// The grid, the image list and the combo box are handed out directly, so callers can
        /// change these controls without going through this interface.
        /// </summary>
        DataGridView GetDataGridView();

        ImageList GetImageList();

        int GetISig();

        void ClearDataGridView();

        void SetLnD(string lnD);

        void SetDnD(string dnD);

        void SetCycles(string cycles);

        void SetISig(string bi, bool isSkip);

        void SetProp(string sPLocal, string sPELocal, int iImage);

        /// <summary>
        /// IsFailuresOnly reads the failures-only option, and ShowOnlyFailures is a separate call
        /// that acts on the view.
        /// </summary>
        bool IsFailuresOnly();

        void ShowOnlyFailures();

        int GetComboIndex();

        ComboBox GetComboBox();

        bool IsForceChecked();

        bool IsShowHexChecked();
    }
}

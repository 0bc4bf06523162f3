using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions.OfflineOnlineEquivalence;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Projecting.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLCrossRef.IQMView;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef {
    /// <summary>
    /// Interface for locating an internal or external reference to an identifier.
    /// </summary>
    internal interface IIQMObject : IDomainGridObject, IDomainGridObjectEvents {
        /// <summary>
        /// retrieves or sets the IQMIdent struct
        /// </summary>
        IIQMStructure IQMStructure { get; set; }

        /// <summary>
        /// fire the cell changed event
        /// </summary>
        /// <param name="attribute">
        /// attribute of the cell to fire
        ///</param>
        void FireCellChangedEvent(string attribute);

        /// <summary>
        /// List of the selected cell states
        /// </summary>
        long[] SelectedCellStates { get; set;}
}
}

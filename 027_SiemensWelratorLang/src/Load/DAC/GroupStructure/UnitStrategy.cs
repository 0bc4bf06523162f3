using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Load.DAC.GroupStructure
{
    /// <summary>
    /// Implementation of an IUnitStrategy that uses a given SplSwUnit.
    /// </summary>
    internal class UnitStrategy :
        IUnitStrategy
    {
        /// <summary>
        /// The Unit
        /// </summary>
        private readonly ISplSwUnit m_Unit;

        /// <summary>
        /// gets the Name of the Unit
        /// </summary>
        public string Name => m_Unit.Name;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitStrategy"/> class.
        /// </summary>
        /// <param name="unit">The Unit</param>
        public UnitStrategy(ISplSwUnit unit)
        {
            // A null unit is rejected here because every member casts and uses it without a
            // further check.
            m_Unit = unit ?? throw new ArgumentNullException(nameof(unit));
        }

        /// <summary>
        /// Checks the existence of a given IepclFolder.
        /// </summary>
        /// <param name="identifier">The identifier of the System Folder.</param>
        /// <returns>True if exists; otherwise false.</returns>
        public bool FolderExists(string identifier)
        {
            // The unit is cast to its business logic form to reach the core object; a null core
            // object means no folder exists.
            var core = ((IBusinessLogicObject) m_Unit).CoreObject;
            // Passing false asks the lookup not to throw, so a missing folder turns into false
            // here.
            return core?.GetIepclFolder(identifier, false) != null;
        }

        /// <summary>
        /// Returns a System Folder
        /// </summary>
        /// <param name="identifier">The identifier of the System Folder.</param>
        /// <returns>An <see cref="ICoreObject"/>.</returns>
        public ICoreObject GetSystemFolder(string identifier)
        {
            // Unlike the existence check, this goes through the unit's own lookup, not the core
            // object.
            return m_Unit.LookupSystemfolder(identifier);
        }
    }
}

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Owns ident state for compile units and must be disposed after use.
    /// </summary>
    public interface IFailsafeIdentManager : IDisposable
    {
        IIdentManagerExternal IdentManager { get; }

        IEnumerable<ICompileUnit> CompileUnits { get; }

        IFailsafeIdentFactory IdentFactory { get; }

        /// <summary>
        /// By default stored data is not readjusted during registration.
        /// </summary>
        void Register(bool readjustStoredData = false);

        /// <summary>
        /// deep and searchMode control how far the search goes (by default the persistent idents, as the ident manager searches).
        /// </summary>
        IEnumerable<IIdentWrapper> GetIdentsByType(Type identType, bool deep, IdentSearchMode searchMode = IdentSearchMode.PersistentIdents);

        IEnumerable<IIdentWrapper> GetIdentsOfNetwork(int refId);

        IIdentWrapper GetIdent(int refId);

        /// <summary>
        /// Repair V11 links. Internal only. Only valid for Migration of FC until au8 P01
        /// </summary>
        void RepairV11Links();
    }
}

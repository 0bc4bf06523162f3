/*
 * Holds a snapshot of one object's multiuser state: its GUID, whether it is multiuser-marked, its
 * block class, and whether it came from an existing object. The parameterless constructor builds a
 * placeholder with a new GUID that is unmarked and not found offline. The other constructor reads
 * these values from a core object. It asks the business logic for the block type only when the
 * object is not a program unit, tag or tag table; for those types the block type stays at its
 * default.
 */
using System;

using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Loader.PlcContent;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload
{
    internal class MultiuserState
    {
        public MultiuserState()
        {
             GUID = Guid.NewGuid();
             IsMarked = false;
             FoundInOffline = false;
             Type = default(BlockClass);
        }

        public MultiuserState(ICoreObject muObject)
        {
            // muObject is dereferenced directly, so it must not be null.
            GUID = muObject.Guid;
            IsMarked = muObject.IsMultiuserMarked();

            if (!muObject.IsTypeOf(typeof(UnitData)) &&
                !muObject.IsTypeOf(typeof (EAMTZTagData)) &&
                !muObject.IsTypeOf(typeof (EAMTZTagTableData)))
            {
                // don't get the block type for program units, tags or tag tables via business logic
                // to avoid unnecessary downloads
                var unitData = (IIECPLObject)((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(muObject);
                // The cast to IIECPLObject throws if the business logic block has another type.
                Type = unitData.Blocktype;
            }

            // Set for every object passed in, whatever its type.
            FoundInOffline = true;
        }

        public Guid GUID { get; }

        public bool IsMarked { get; }

        public BlockClass Type { get; }

        public bool FoundInOffline { get; }
    }
}

using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Implementation
{
    /// <summary>
    /// Both the ident manager and the library access are required.
    /// </summary>
    internal class FLDNetUpdateIdentManager : IFLDNetUpdateIdentManager
    {
        private readonly IIdentManager m_IdentManager;
        private readonly VelvoTroLibTargetAccess m_LibraryAccess;

        public FLDNetUpdateIdentManager(IIdentManager identManager, VelvoTroLibTargetAccess libraryAccess)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            if (libraryAccess == null)
            {
                throw new ArgumentNullException("libraryAccess");
            }
            m_IdentManager = identManager;
            m_LibraryAccess = libraryAccess;
        }

        #region IFLDNetUpdateIdentManager Member

        public IIdent GetIdent(int identRefId)
        {
            return m_IdentManager.Get(identRefId);
        }

        public IAlarm CreateAlarmIdent(CrossRefLocation xrefLocation, IDBBlock dbIdent, string paramterName)
        {
            return m_IdentManager.IdentFactory.CreateAlarmIdent(xrefLocation, dbIdent, paramterName);
        }

        /// <summary>
        /// used for find_inst instruction to get the calling fb of the iDB-var of the instruction.
        /// </summary>
        /// <param name="xrefLocation">owning parser</param>
        /// <param name="existingBlockInterfaceInfo">refid to search for existing block interface info</param>
        /// <returns>null or refid to created block interface info</returns>
        public IBlockInterfaceInfo GetCurrentBlockInterfaceInfoIdent(CrossRefLocation xrefLocation, IBlockInterfaceInfo existingBlockInterfaceInfo)
        {
            IBlockInterfaceInfo currentBlockInterfaceInfo = null;
            // A TypeOperandRefId of 0 counts as no existing type, and null is returned.
            if (existingBlockInterfaceInfo != null && existingBlockInterfaceInfo.TypeOperandRefId != 0)
            {
                int existingTypeOperandRefID = existingBlockInterfaceInfo.TypeOperandRefId;
                currentBlockInterfaceInfo = m_IdentManager.IdentFactory.CreateBlockInterfaceInfo(xrefLocation, existingTypeOperandRefID);
            }
            return currentBlockInterfaceInfo;
        }

        /// <summary>
        /// used for find_inst instruction to get the instruction ident/reference containing FIND_INST/LibraryObjectId
        /// for actual instruction version
        /// </summary>
        /// <param name="xrefLocation">used for identManager</param>
        /// <param name="existingInstruction">use LibraryObjectId to find</param>
        /// <returns>Instruction ident pointing to actual version</returns>
        public IInstruction GetCurrentInstructionIdent(CrossRefLocation xrefLocation, IInstruction existingInstruction)
        {
            IInstruction currentInstruction = null;
            if (existingInstruction != null)
            {
                // CopyToPlc returns the instruction for the current library version. If the result
                // is not an instruction, null is returned.
                VelvoTroLibInstruction plcLibInstruction = m_LibraryAccess.CopyToPlc(existingInstruction.LibraryObjectId, null) as VelvoTroLibInstruction;
                if (plcLibInstruction != null)
                {
                    currentInstruction = m_IdentManager.IdentFactory.CreateInstruction(xrefLocation, plcLibInstruction);
                }
            }
            return currentInstruction;
        }
        #endregion
    }
}

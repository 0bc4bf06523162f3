/*
 * Declares private extensions of the public ident interfaces for access objects, block accesses,
 * block interface infos and their parameters. Block interface infos and their parameters are
 * linked both ways. The info holds its parameter list, and each parameter takes the info through
 * SetParentBlockInterfaceInfo. UpdateIdPaths on the info and UpdateIdPath on a parameter form the
 * matching pair for id paths.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces
{
    internal interface IAccessObjectPrivate : IAccessObject, IBaseAccessObject
    {
        /// <summary>
        /// Setter only, so code holding this interface can replace the type but must read it
        /// through another interface such as IBlockParameterInfoPrivate's getter.
        /// </summary>
        IImType ImType { set; }

        ISimaticStorage WelratorStorageIdent { get; }
    }

    internal interface IBlockAccessImpl : ISimaticStorage, IStorage, IOperand, IIdent, IIdentXRefInfo, IDebugMark
    {
        ITypeOperand GetBlockIdent();

        IdentStates GetTempIdentStateIfNoTypeOperandExists();

        bool RecheckIdent(bool eventing);

        /// <summary>
        /// The caller creates both lists and passes them in, so it sees whatever the method records
        /// as adapted or merged. AdaptTypeOperandName takes the same pair of lists.
        /// </summary>
        void AdaptIdent(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList);

        void CheckTypeOperandNameInAccessObject(TypeOperand typeOperand);

        bool CheckTimeStamps(IIECPLTimeStamps iecplTimestamps);

        IdentStates CheckTypeOperand(Ident typeOperand);

        void AdaptTypeOperandName(TypeOperand typeOperand, IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList);

        IdentChangeTypes GetIdentChangeTypeForIdentWithoutMemberDuringEventing(IdentChangeTypes identChange);

        IdentStates ValidateUnitAccessOfTypeOperand(IIECPLObject blockObject, IdentStates initialIdentState);
    }

    internal interface IBlockInterfaceInfoPrivate : Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IBlockInterfaceInfoInternal, IBlockInterfaceInfo, IIdent, IIdentXRefInfo, IIdentPrivate, Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IIdentInternal
    {
        List<IBlockParameterInfo> BlockParameterInfos { get; set; }

        DateTime InterfaceModified { get; set; }

        BlockClass BlockType { get; set; }

        long CreationId { get; set; }

        void SetParentOfBlockParameters();

        bool HasMatchingTimestamps();

        void UpdateIdPaths();
    }

    internal interface IBlockParameterInfoPrivate : IBlockParameterInfo
    {
        uint[] IdPath { get; set; }

        IImType ImType { get; }

        void SetParentBlockInterfaceInfo(IBlockInterfaceInfoPrivate parent);

        void UpdateIdPath();
    }
}

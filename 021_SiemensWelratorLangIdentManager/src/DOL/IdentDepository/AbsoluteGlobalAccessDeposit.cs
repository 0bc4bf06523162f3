/*
 * Wraps an absolute global access ident for the ident depository, passing the byte-bool flag
 * setter and the penalty bytes, subtype and bounds getters straight to the wrapped ident. That
 * ident is the base class's MyIdent, cast afresh on each access, so every member relies on it also
 * implementing IAbsoluteGlobalAccessInternal.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface.PLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.IdentFile;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.IEC1131Types;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.SL.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.Model;
using Siemens.Welrator.PlcLanguages.Public.SwTarget;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.IEC1131Types;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentDepository
{
    internal class AbsoluteGlobalAccessDeposit : GlobalAccessDeposit, IAbsoluteGlobalAccessInternal
    {
        private IAbsoluteGlobalAccessInternal MyAbsGlobalAccess
        {
            // The as cast yields null instead of throwing when MyIdent lacks the interface, so any
            // mismatch surfaces only as a NullReferenceException in the forwarding member.
            get { return MyIdent as IAbsoluteGlobalAccessInternal; }
        }

        /// <summary>
        /// Both arguments go straight to the base constructor; this class keeps no state of its
        /// own.
        /// </summary>
        public AbsoluteGlobalAccessDeposit(IAbsoluteGlobalAccess realIdent, IdentDepository depository)
            : base(realIdent, depository)
        {
        }

        public void SetByteBoolFlag(bool isByteBool)
        {
            MyAbsGlobalAccess.SetByteBoolFlag(isByteBool);
        }
        
        public uint PenaltyBytes
        {
            get { return MyAbsGlobalAccess.PenaltyBytes; }
        }

        public ISplSwType SubType
        {
            get { return MyAbsGlobalAccess.SubType; }
        }

        public IList<IDimension> Bounds
        {
            get { return MyAbsGlobalAccess.Bounds; }
        }
    }
}

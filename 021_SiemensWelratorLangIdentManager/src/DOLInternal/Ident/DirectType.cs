using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    [DebuggerDisplay("[DirectType] {Name}  refId={RefId}  state={IdentState}")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Is instanciated by EntityFramework")]
    internal sealed class DirectType : Operand, IDirectType
    {
        internal DirectType(TempDirectTypeData tempDirectTypeData) : base(tempDirectTypeData)
        {
            IdentBl = IdentBusinessLogics.DirectType;
        }

        /// <summary>
        /// The cast throws InvalidCastException if IdentData is not TempDirectTypeData.
        /// </summary>
        public TempDirectTypeData DirectTypeData => (TempDirectTypeData)IdentData;  ////cr:error_handling ok: Link type should always be DirectTypeLink

        /// <summary>
        /// Die RefId auf die DirectTypeLinks-Tabelle.
        /// </summary>
        public uint TypeRId => DirectTypeData.DirectTypeRId;

        /// <summary>
        /// Fuehrt die Ident-spezifischen Persistenten- und Konsistenzchecks aus.
        /// </summary>
        /// <param name="checkDeep">Par von ITypeOperand</param>
        internal override void CheckInternal(bool checkDeep = false)
        {
            // Check, ob der Type auf der CPU verfuegbar ist
            if (IsTypeAvailableOnCurrentPlc())
            {
                TempIdentState &= ~IdentStates.WrongLinkType;
            }
            else
            {
                TempIdentState |= IdentStates.WrongLinkType;
            }
        }
        
        /// <summary>
        /// Es wird nur das Attribut TypeName angepasst, falls der Direkttyp hinbenannt wird. ConsistencyChecks sind wegen Fehler 298 ggf. nicht noti
        /// </summary>
        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            // Wenn der Direkttyp hinbenannt wird, ist ConsistencyChecks() notwendig, aber wegen des Fehler 298 nicht moeglich.
            // Wenn der Direkttyp auf Grund eines Block-Makros hinbenannt wird, ist ConsistencyChecks() gar nicht notwendig.
            // Somit wird nur das Attribut TypeName angepasst (gemacht von Base-Methode).
        }

        private bool IsTypeAvailableOnCurrentPlc()
        {
            // The type counts as available when the type system resolves its name for the current
            // PLC.
            return TypeSystemUtilities.GetType(Name, BaseIdentManagerPrivate.PLC) != null;
        }

        #region IIdentVisitor Members
        public override void Accept(IIdentVisitor tdv)
        {
            tdv.Visit_DirectType(this);
        }
        #endregion
    }
}

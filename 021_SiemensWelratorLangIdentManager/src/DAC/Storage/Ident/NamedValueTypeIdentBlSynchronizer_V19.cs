/*
 * Compares a new and an old named value type ident and returns the set of attributes that differ
 * between them. It starts from the flags the operand-level comparison in its base class produces,
 * then adds flags on that same result object for the default value, the source default value name,
 * the type RId and the access qualifier. One shared instance is exposed through the static
 * Instance field.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Synchronize.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class NamedValueTypeIdentBlSynchronizer_V19 : OperandBlSynchronizer_V15
    {
        #region Construction
        protected NamedValueTypeIdentBlSynchronizer_V19()
        {
        }
        #endregion Construction

        #region IIdentBlSynchronizer Members

        /// <copydoc
        /// cref="Synchronize.Solution.Interfaces.IIdentBlSynchronizer.DetermineIdentChanges(IIdent, IIdent)" />
        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            // The checks below only call SetDirty on the object the base returns, so flags the
            // base raised stay set.
            IdentAttributes result = base.DetermineIdentChanges(newIdent, oldIdent);

            // Both casts throw InvalidCastException if either ident is not a named value type
            // ident.
            INamedValueTypeIdentInternal newValueTypeIdent = (INamedValueTypeIdentInternal)newIdent;
            INamedValueTypeIdentInternal oldValueTypeIdent = (INamedValueTypeIdentInternal)oldIdent;

            if (!newValueTypeIdent.DefaultValue.Equals(oldValueTypeIdent.DefaultValue))
            {
                result.SetDirty(NamedValueTypeIdentAttributes.DefaultValue);
            }

            // Invariant culture, ignoring case: "MaxSpeed" against "MAXSPEED" gives 0 and sets no
            // flag, while "MaxSpeed" against "MinSpeed" marks the name dirty; two null names
            // compare equal.
            if (string.Compare(
                    newValueTypeIdent.SourceDefaultValue,
                    oldValueTypeIdent.SourceDefaultValue,
                    StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                result.SetDirty(NamedValueTypeIdentAttributes.SourceDefaultValueName);
            }

            // The ident's own TypeRId is checked apart from the base's Type.Rid check, and it
            // raises a flag of its own.
            if (newValueTypeIdent.TypeRId != oldValueTypeIdent.TypeRId)
            {
                result.SetDirty(NamedValueTypeIdentAttributes.TypeRId);
            }

            if (newValueTypeIdent.AccessQualifier != oldValueTypeIdent.AccessQualifier)
            {
                result.SetDirty(NamedValueTypeIdentAttributes.AccessQualifier);
            }

            return result;
        }

        #endregion IIdentBlSynchronizer Members

        #region ISingleton

        /// <summary>
        ///     Static instance get accessor.
        /// </summary>
        public static readonly NamedValueTypeIdentBlSynchronizer_V19 Instance = new NamedValueTypeIdentBlSynchronizer_V19();

        #endregion ISingleton
    }
}

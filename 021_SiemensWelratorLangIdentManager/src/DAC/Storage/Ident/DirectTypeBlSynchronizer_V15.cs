using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// singleton synchronizer class 
    /// </summary>
    internal class DirectTypeBlSynchronizer_V15 : OperandBlSynchronizer_V15
    {
        static public readonly DirectTypeBlSynchronizer_V15 Instance = new DirectTypeBlSynchronizer_V15();

        #region construction

        protected DirectTypeBlSynchronizer_V15()
        {
        }

        #endregion

        #region public methods

        /// <summary>
        /// determine change between to this DirectTypeBL instances see: <see cref="IBlSynchronizer" />
        /// </summary>
        /// <param name="newIdent">this is the ident that shall be updated</param>
        /// <param name="oldIdent">this is the ident to which this ident will be updated</param>
        /// <returns>changes between XmlStorableIdentParts</returns>
        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            // The base comparison runs first so the operand level dirty flags are already set when
            // the direct type flag is added to the same set.
            IdentAttributes identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);

            // Both casts assume both idents carry direct type data; any other ident kind throws
            // InvalidCastException here.
            TempDirectTypeData newDataTypeBlockData = (TempDirectTypeData) ((IIdentPrivate) newIdent).IdentData;
            TempDirectTypeData oldDataTypeBlockData = (TempDirectTypeData) ((IIdentPrivate) oldIdent).IdentData;

            // Only the type reference id is compared at this level; equal ids leave the set as the
            // base returned it.
            if (oldDataTypeBlockData.DirectTypeRId != newDataTypeBlockData.DirectTypeRId)
                identAttributes.SetDirty(DirectTypeAttributes.DirectTypeRId);

            return identAttributes;
        }

        #endregion
    }
}

using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// singleton synchronizer class 
    /// </summary>
    internal class FBBlockBlSynchronizer_V15 : CodeBlockOperandBlSynchronizer_V15
    {
        static public readonly FBBlockBlSynchronizer_V15 Instance = new FBBlockBlSynchronizer_V15();

        #region consturction

        /// <summary>
        /// constructor
        /// </summary>
        private FBBlockBlSynchronizer_V15()
        {
        }

        #endregion

        #region public methods

        /// <summary>
        /// determine change between to this FBBlockBL instances see: <see cref="IBlSynchronizer" />
        /// </summary>
        /// <param name="newIdent">this is the ident that shall be updated</param>
        /// <param name="oldIdent">this is the ident to which this ident will be updated</param>
        /// <returns>changes between XmlStorableIdentParts</returns>
        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            // Code block level changes come from the base; this adds only the interface time
            // stamp.
            IdentAttributes identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);

            // Both idents must carry TempFBBlockData, otherwise the casts throw.
            TempFBBlockData newTempFbBlockData = (TempFBBlockData)((IIdentPrivate)newIdent).IdentData;
            TempFBBlockData oldTempFbBlockData = (TempFBBlockData)((IIdentPrivate)oldIdent).IdentData;

            // Any difference in the stored time stamp, even a tick, marks the interface as
            // modified.
            if (oldTempFbBlockData.InterfaceModified != newTempFbBlockData.InterfaceModified)
                identAttributes.SetDirty(FbBlockAttributes.InterfaceModified);

            return identAttributes;
        }

        #endregion
    }
}

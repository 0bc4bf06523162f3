using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// singleton synchronizer class 
    /// </summary>
    internal class FBTBlockBlSynchronizer_V15 : TypeOperandBlSynchronizer_V15
    {
        static public readonly FBTBlockBlSynchronizer_V15 Instance = new FBTBlockBlSynchronizer_V15();

        #region consturction

        /// <summary>
        /// constructor
        /// </summary>
        private FBTBlockBlSynchronizer_V15()
        {
        }

        #endregion

        #region public methods

        /// <summary>
        /// determine changes of two FBTBlockBl instances see: <see cref="IBlSynchronizer" />
        /// </summary>
        /// <param name="newIdent">this is the ident that shall be updated</param>
        /// <param name="oldIdent">this is the ident to which it will be updated</param>
        /// <returns>changes between XmlStorableIdentParts</returns>
        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            // All change detection for this type comes from the base; the data read below is not
            // compared, so the base result is returned unchanged.
            IdentAttributes identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);

            TempFBTBlockData newTempFbTBlockData = (TempFBTBlockData)((IIdentPrivate)newIdent).IdentData;
            TempFBTBlockData oldTempFbTBlockData = (TempFBTBlockData)((IIdentPrivate)oldIdent).IdentData;

            return identAttributes;
        }

        #endregion
    }
}

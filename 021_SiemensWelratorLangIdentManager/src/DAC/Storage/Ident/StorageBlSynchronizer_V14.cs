/*
 * Adds two storage attributes, byte-bool and parent-specific statement, to the operand change
 * detection. Each one that differs between the old and new ident data gets its own dirty flag. No
 * shared instance is declared, and the constructor is protected.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class StorageBlSynchronizer_V14 : OperandBlSynchronizer_V14
    {
        protected StorageBlSynchronizer_V14()
        {

        }

        /// <summary>
        /// Both idents must carry TempStorageData, or the casts throw. For example, if only
        /// IsByteBool differs, only ByteBool is added to the base result.
        /// </summary>
        public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
        {
            var result = base.DetermineIdentChanges(newIdent, oldIdent);

            var newStorageData = (TempStorageData)((IIdentPrivate)newIdent).IdentData;
            var oldStorageData = (TempStorageData)((IIdentPrivate)oldIdent).IdentData;

            if (oldStorageData.IsByteBool != newStorageData.IsByteBool)
            {
                result.SetDirty(StorageAttributes.ByteBool);
            }
            if (oldStorageData.ParentSpecificStatement != newStorageData.ParentSpecificStatement)
            {
                result.SetDirty(StorageAttributes.ParentSpecificStatement);
            }

            return result;
        }
        
        
    }
}

/*
 * Restores stored global accesses into visitor data. Restore walks a list of storages of one kind
 * and passes each one, in list order, to the subclass's OnRestore, together with the block
 * content, the target data and the resolver. GetIdent is a helper for subclasses that looks up a
 * usage's ident through the block of the block content.
 */
namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;
    
    internal abstract class AccessRestorerBase<T> : IGlobalAccessRestorer<T>
        where T : IBaseGlobalAccessStorage
    {
        protected abstract void OnRestore(IPlainSourceBlockContent plainSourceBlockContent, T access, IPlainGlobalAccessesVisitorData restoredData, IDataMemberStorageResolver resolver);

        /// <summary>
        /// Throws for a null list. An empty list does nothing, so the other arguments are checked
        /// only by OnRestore, if at all.
        /// </summary>
        public void Restore(IPlainSourceBlockContent plainSourceBlockContent, IList<T> accessStorages, IPlainGlobalAccessesVisitorData restoredData, IDataMemberStorageResolver resolver)
        {
            if (accessStorages == null)
            {
                throw new ArgumentNullException("accessStorages");
            }

            foreach (var accessStorage in accessStorages)
            {
                this.OnRestore(plainSourceBlockContent, accessStorage, restoredData, resolver);
            }
        }

        protected IIdentWrapper GetIdent(IBlockUsagesStorage usage, IPlainSourceBlockContent plainSourceBlockContent)
        {
            return plainSourceBlockContent.FPlainSourceBlock.FBlock.GetIdent(usage.IdentRefId);
        }
    }
}

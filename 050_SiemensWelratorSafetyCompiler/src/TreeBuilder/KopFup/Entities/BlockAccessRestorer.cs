/*
 * Rebuilds block accesses from storage. For each stored block access it resolves the stored data
 * member against the resolver's old block name table. It then adds one block access to the visitor
 * data for each stored usage, using the storage's access type and the ident found by GetIdent.
 */
namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    using System;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;

    internal class BlockAccessRestorer : AccessRestorerBase<IBlockAccessStorage>
    {
        protected override void OnRestore(IPlainSourceBlockContent plainSourceBlockContent, IBlockAccessStorage access, IPlainGlobalAccessesVisitorData restoredData, IDataMemberStorageResolver resolver)
        {
            // These checks run once per storage, so with an empty list null arguments go
            // unnoticed.
            if (plainSourceBlockContent == null)
            {
                throw new ArgumentNullException("plainSourceBlockContent");
            }

            if (access == null)
            {
                throw new ArgumentNullException("access");
            }

            if (restoredData == null)
            {
                throw new ArgumentNullException("restoredData");
            }

            if (resolver == null)
            {
                throw new ArgumentNullException("resolver");
            }

            // Resolved once and shared by every usage of this storage.
            var fMember = resolver.ResolveDataMember(access.DataMember, resolver.OldBlockNameTable);

            foreach (var usage in access.BlockUsages)
            {
                restoredData.AddBlockAccess(fMember, access.AccessType, usage.Usage, usage.IsLibraryParameterWithAllowedStandardReadWrite, usage.IsAckOpParameter, usage.NetworkDisplayNumber, plainSourceBlockContent.FRuntimegroup, this.GetIdent(usage, plainSourceBlockContent));
            }
        }
    }
}

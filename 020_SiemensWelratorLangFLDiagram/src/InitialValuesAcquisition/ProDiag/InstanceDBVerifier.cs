/*
 * Checks whether a data block with the given name exists in the block's PLC and has that same
 * block as its source object. An empty name, a missing data block or a block of another kind all
 * give false, and a null block throws.
 */
namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    internal sealed class InstanceDBVerifier : IInstanceDBVerifier
    {
        public bool InstanceDBWithNameExistent(IBlock block, string instanceDBName)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            if (string.IsNullOrEmpty(instanceDBName))
            {
                return false;
            }

            // The lookup is limited to BlockClass.DB, and the cast uses as, so a missing block or
            // one that is not an IDataBlock yields null instead of throwing.
            IIECPLObject instanceDB = (block.PLC.Lookup.FindBlockByName(null, instanceDBName, BlockClass.DB) as IDataBlock)?.SourceObject;

            // Both operands have interface types, so == compares references: true only when the
            // data block's source is this very block object.
            if (block == instanceDB)
            {
                return true;
            }

            return false;
        }
    }
}

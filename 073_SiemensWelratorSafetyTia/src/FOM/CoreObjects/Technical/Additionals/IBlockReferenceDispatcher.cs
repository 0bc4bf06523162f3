/*
 * Declares access to a block's references: those matching the requested reference types,
 * optionally after readjusting stored data, and separately the invalid ones.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using JetBrains.Annotations;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal interface IBlockReferenceDispatcher
    {
        IFBlockReferences UsedReferences(BlockReferenceType blockReferenceTypes, bool readjustStoredData = false);

        IFBlockReferences GetInvalidBlockReferences();
    }
}

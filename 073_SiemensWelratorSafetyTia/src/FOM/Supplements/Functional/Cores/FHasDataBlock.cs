/*
 * Extends an F-block that must be a data block. Any other kind is rejected at construction, so
 * DataBlock can return the block with its data-block type.
 */
using System;
using Siemens.Automation.ObjectFrame.MetaEditingCore;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Compatibility;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Descriptions;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Common;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Common.Utils;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class FHasDataBlock : FBlockExtension, IFHasDataBlock
    {
        public FHasDataBlock(FunctionalBlockData functionalBlockData) : base(functionalBlockData)
        {
            // Checking in the constructor means an instance exists only for data blocks; the
            // message names the actual runtime type of the rejected block.
            if(!(FBlock is IFDataBlock))
            {
                throw new ArgumentException("FBlock is of type " + functionalBlockData.FBlock.GetType().Name + " which does not implement IFDataBlock!");
            }
        }

        public IFDataBlock DataBlock
        {
            get
            {
                CheckForDisposed();
                // The type cast cannot fail here, because the constructor already verified that
                // the block implements IFDataBlock.
                return GetFBlock<IFDataBlock>();
            }
        }

    }
}

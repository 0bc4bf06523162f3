/*
 * Pairs a changed core object with the block interface changes recorded for it. The first
 * constructor takes an ID and an instantiation service and needs at least one change. The second
 * wraps an already loaded raw object with an optional PLC ID and accepts any change sequence, even
 * an empty one. Both copy the changes into a new list, so later edits to the caller's array or
 * sequence are not seen here.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects
{
    class BlockInterfaceChangedObject : ChangedCoreObject, IBlockInterfaceChangedObject
    {

        public IEnumerable<IBlockInterfaceChangeInformation> BlockInterfaceChangeInformations { get;  }

        public BlockInterfaceChangedObject(ObjectId objectId, IChangedObjectInstantiationService changedObjectInstantiationService, params IBlockInterfaceChangeInformation[] blockInterfaceChangeInformations) : base(objectId, changedObjectInstantiationService)
        {
            // A call with zero change entries is rejected, with an ArgumentNullException.
            if(blockInterfaceChangeInformations.Length == 0)
            {
                throw new ArgumentNullException(nameof(blockInterfaceChangeInformations));
            }

            this.BlockInterfaceChangeInformations = new List<IBlockInterfaceChangeInformation>(blockInterfaceChangeInformations);
        }

        public BlockInterfaceChangedObject(ObjectId objectId, ICoreObject rawObject, IEnumerable<IBlockInterfaceChangeInformation> additionalChangeInformations, string relatedPlcId = null) : base(objectId, rawObject, relatedPlcId)
        {
            // Only null is rejected here, so an empty sequence gives an object with no change
            // entries.
            if(additionalChangeInformations == null)
            {
                throw new ArgumentNullException(nameof(additionalChangeInformations));
            }
            this.BlockInterfaceChangeInformations = new List<IBlockInterfaceChangeInformation>(additionalChangeInformations);
        }

    }
}

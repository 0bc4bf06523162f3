/*
 * Declares the pieces for storing an FBlockIdentity with a block. A map creates an identity for a
 * FailsafeBlockType, a serializer converts between identities and byte lists, and a storage
 * location gets and sets the identity on a core object. A factory chooses the location per core
 * object, and a combined factory hands out the serializer and the location factory. A separate
 * factory exposes the identity storage and a handler for newly created blocks.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Tia.BlockLogic.IdentChangeHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangeTracker;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage
{
    internal interface IFBlockCreationHandler
    {
        void OnCreateBlock(ICoreObject block);
    }

    internal interface IFBlockTypeIdentityMap
    {
        FBlockIdentity CreateFBlockIdentiy(FailsafeBlockType failsafeBlockType);
    }

    internal interface IFBlockIdentityStorageFactory
    {
        IFailsafeBlockIdentityStorage BlockIdentityStorageBl { get;  }
        IFBlockCreationHandler BlockCreationHandlerBl { get; }
    }

    /// <summary>
    /// SerializeToByteStream produces a byte list from an identity, and SerializeFromByteStream
    /// builds an identity from such a list.
    /// </summary>
    internal interface IFBlockIdentitySerialization
    {
        IList<byte> SerializeToByteStream(FBlockIdentity fBlockIdentity);
        FBlockIdentity SerializeFromByteStream(IList<byte> byteStream);
    }

    internal interface IFBlockIdentityStorageLocation
    {
        FBlockIdentity GetIdentity(ICoreObject coreObject);
        void SetIdentity(ICoreObject coreObject, FBlockIdentity fBlockIdentity);
    }

    internal interface IFBlockIdentityStorageLocationFactory
    {
        IFBlockIdentityStorageLocation GetStorageLocation(ICoreObject coreObject);
    }

    internal interface IFBlockIdentityStorageBlFactory
    {
        IFBlockIdentitySerialization FBlockIdentitySerialization { get; }
        IFBlockIdentityStorageLocationFactory FBlockIdentityStorageLocationFactory { get; }
    }
}

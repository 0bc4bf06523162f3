/*
 * Builds the surrogate that wraps each kind of real connection object: an IConnection, a
 * ClientSession or an EPROM block drive. It clones an existing surrogate by building a new one
 * around the same underlying object. Every surrogate it creates receives the current
 * ConnectionService property, so that property has to be set before the first Create or Clone
 * call.
 */
using System;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Online.Adapters.Connectivity.Oam;
using Siemens.Welrator.Lang.Online.Adapters.Connectivity.CardReaders;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
    internal class ConnectionSurrogateFactory : IClassicCardReaderConnectionSurrogateFactory, IPlusCardReaderConnectionSurrogateFactory, IPeConnectionSurrogateFactory, IConnectionSurrogateCloner
    {
        /// <summary>
        /// Settable so that it can be wired after construction; a later change affects only
        /// surrogates created afterwards.
        /// </summary>
        public IConnectionServiceInternal ConnectionService { get; set; }

        public IConnectionSurrogate Create(ISwControllerTarget target, IConnection realConnectionObject)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            if (realConnectionObject == null)
            {
                throw new ArgumentNullException(nameof(realConnectionObject));
            }
            // IOMSConnection is tested before ISPS7Connection, so an object implementing both
            // becomes an OMS surrogate; if ConnectionService is still null, both of these
            // surrogate constructors throw ArgumentNullException.
            if (realConnectionObject is IOMSConnection)
            {
                return new Oms.OmsConnectionSurrogate(target, ConnectionService, realConnectionObject);
            }
            if (realConnectionObject is ISPS7Connection)
            {
                return new OamConnectionSurrogate(target, ConnectionService, realConnectionObject);
            }
            // Unknown connection kinds are rejected rather than wrapped, and the message names the
            // connection's Type.
            throw new ArgumentException($"Unexpected/unknown connection type {realConnectionObject.Type}");
        }

        public IConnectionSurrogate Create(ISwControllerTarget target, ClientSession realConnectionObject)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            if (realConnectionObject == null)
            {
               throw new ArgumentNullException(nameof(realConnectionObject));
            }
            // Unlike the IConnection overload there is no type dispatch here: every client session
            // becomes a Plus card-reader surrogate.
            return new PlusCardReaderConnectionSurrogate(target, ConnectionService, realConnectionObject);
        }

        public IConnectionSurrogate Create(ISwControllerTarget target, IEpromS7BlocksDrive realConnectionObject)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            if (realConnectionObject == null)
            {
               throw new ArgumentNullException(nameof(realConnectionObject));
            }
            return new ClassicCardReaderConnectionSurrogate(target, ConnectionService, realConnectionObject);
        }

        /// <summary>
        /// A clone is a new surrogate around the same real connection object as the original, bound
        /// to this factory's current ConnectionService; the type tests run in PE, Plus card reader,
        /// classic card reader order.
        /// </summary>
        public IConnectionSurrogate Clone(IConnectionSurrogate objToBeCloned)
        {
            if (objToBeCloned is IPeConnectionSurrogate)
            {
                return Create(objToBeCloned.ControllerTarget, ((IPeConnectionSurrogate)objToBeCloned).Connection);
            }
            if (objToBeCloned is IPlusCardReaderConnectionSurrogate)
            {
                return Create(objToBeCloned.ControllerTarget, ((IPlusCardReaderConnectionSurrogate)objToBeCloned).ClientSession);
            }
            if (objToBeCloned is IClassicCardReaderConnectionSurrogate)
            {
                return Create(objToBeCloned.ControllerTarget, ((IClassicCardReaderConnectionSurrogate)objToBeCloned).EpromS7BlockDrive);
            }
            // A null argument passes none of the type tests and fails here when its type is read.
            throw new ArgumentException("Unknown connection surrogate type : " + objToBeCloned.GetType().Name, nameof(objToBeCloned));
        }
    }
}

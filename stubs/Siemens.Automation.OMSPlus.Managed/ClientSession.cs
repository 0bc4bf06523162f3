// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class ClientSession, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class ClientSession : IClientSession, System.IDisposable
    {
        /// <summary>The callback of a subscription: the result, the subscribed object and how many of its elements changed.</summary>
        public delegate void NoticeCBHandler(ServiceCBData callbackData, Object subscriptionObject, int changedElements);

        /// <summary>The root of the session's local (proxy) object tree.</summary>
        public ProxyRoot ProxyObjectRoot { get; } = new ProxyRoot();

        /// <summary>The root of the session's proxy objects, under the name the interface of the session gives it.</summary>
        public ProxyRoot IProxyObjectRoot => ProxyObjectRoot;

        /// <summary>The access level the session has on the device; the stand-in devices have no protection set.</summary>
        public ServiceLegitimationLevel LegitimationLevel { get; set; } = ServiceLegitimationLevel.FullAccess;

        /// <summary>
        /// Reads the object of the id on the device into <paramref name="onlineObject"/>; the stand-in session is connected
        /// to no device, so exploring fails.
        /// </summary>
        public Error Explore(Rid rid, bool recursive, Object onlineObject, ref int count)
        {
            return new Error { CodeNumber = 1, DebugInfo = "Explore " + rid?.RID + ": the session is connected to no device." };
        }

        /// <summary>Releases the object's connection to the device's object model (the stand-in holds none).</summary>
        /// <summary>Starts a transaction on the device with the transaction object; the stand-in reaches no device and fails.</summary>
        public Error StartTransaction(Object transactionObject, ref int requestId, ref Object responseAction)
        {
            return NotConnected();
        }

        /// <summary>Ends (commits or rolls back) the transaction; the stand-in reaches no device and fails.</summary>
        public Error EndTransaction(bool commit, ref int requestId, ref Object responseAction)
        {
            return NotConnected();
        }

        /// <summary>The class of the device's object model with the id; the stand-in reaches no device and fails.</summary>
        public Error GetClassFromID(uint classId, ref Class objectClass)
        {
            return NotConnected();
        }

        /// <summary>Loads the object (with its children) into the device below the parent; the stand-in reaches no device and fails.</summary>
        public Error DownloadObject(Object objectToLoad, bool withChildren, byte loadMode, bool overwrite, Rid parentRid, PlacementHint placement,
            Rid compositionRid, object options, ref int requestId, ref Object responseAction)
        {
            return NotConnected();
        }

        /// <summary>Reads the device's object with the id (and its children) into the session; the stand-in reaches no device and fails.</summary>
        public Error Explore(Rid rid, bool withChildren, bool withAttributes, ref Object exploredObject, ref int typeIdFilter)
        {
            return NotConnected();
        }

        /// <summary>Reads the device's objects below the id that pass the filters, with the attributes listed; the stand-in reaches no device and fails.</summary>
        public Error Explore(Rid rid, Aid aid, bool recursive, Filter[] filters, uint[] attributes, ref Object[] foundObjects, ref int count)
        {
            return NotConnected();
        }

        /// <summary>Reads the device's objects below the id that pass the filters, with the attributes listed, also into one root object; the stand-in reaches no device and fails.</summary>
        public Error Explore(Rid rid, Aid aid, bool recursive, Filter[] filters, uint[] attributes, ref Object[] foundObjects, ref int count,
            bool withLinks, bool withAttributes, bool asynchronous, ref Object rootObject, bool keepSession = false)
        {
            return NotConnected();
        }

        /// <summary>Reads the variables from the device in one call (their values into VariableValue); the stand-in reaches no device and fails.</summary>
        public Error GetVariablesRemote(AnyVariableValue[] variables, ref int executed)
        {
            return NotConnected();
        }

        /// <summary>The state of the session object.</summary>
        public ObjectStateType ObjectState { get; set; }

        /// <summary>The state of the session (the stand-in's is never active: it reaches no device).</summary>
        public SessionStates SessionState { get; set; }

        /// <summary>Whether the user of the session is legitimated on the device.</summary>
        public bool IsLegitimated { get; set; }

        /// <summary>The version of the device's object model.</summary>
        public OMSVersion ServerVersion { get; set; } = new OMSVersion();

        /// <summary>The version of the object model the session works with.</summary>
        public OMSVersion ClientVersion { get; set; } = new OMSVersion();

        /// <summary>The id of the session on the device.</summary>
        public Rid ServerSessionRID { get; set; } = new Rid();

        /// <summary>Reads the attribute of the device's object; the stand-in reaches no device and fails.</summary>
        public Error GetVariableRemote<T>(Rid rid, Aid aid, ref Value value, ref T requestData)
        {
            return NotConnected();
        }

        /// <summary>Writes the attribute of the device's object; the stand-in reaches no device and fails.</summary>
        public Error SetVariableRemote<T>(Rid rid, Aid aid, Value value, int mode, ref T requestData)
        {
            return NotConnected();
        }

        /// <summary>Writes part of the attribute of the device's object; the stand-in reaches no device and fails.</summary>
        public Error SetVariableSubrangeRemote<T>(Rid rid, uint[] path, Value value, byte mode, ref T requestData)
        {
            return NotConnected();
        }

        /// <summary>Reads part of the attribute of the device's object; the stand-in reaches no device and fails.</summary>
        public Error GetVariableSubrangeRemote<T1, T2>(Rid rid, uint[] path, ref T1 value, ref T2 requestData)
        {
            return NotConnected();
        }

        /// <summary>Reads part of the attribute of the device's object; the stand-in reaches no device and fails.</summary>
        public Error GetVariableSubrangeRemote<T1, T2, T3>(Rid rid, uint[] path, ref T1 value, ref T2 index, ref T3 requestData, uint options, bool recursive)
        {
            return NotConnected();
        }

        /// <summary>Deletes the device's object; the stand-in reaches no device and fails.</summary>
        public Error DeleteObjectRemote<T>(Rid rid, byte deleteMode, ref T requestData)
        {
            return NotConnected();
        }

        /// <summary>Begins a sequence of requests on the device; the stand-in reaches no device and fails.</summary>
        public Error BeginSequence<TType, TId, TError>(TType sequenceType, ref TId sequenceId, ref TError error)
        {
            return NotConnected();
        }

        /// <summary>Begins a sequence of requests with a parameter on the device, without its response; the stand-in reaches no device and fails.</summary>
        public Error BeginSequence<TType, TParameter, TId, TError>(TType sequenceType, TParameter parameter, ref TId sequenceId, ref TError error)
        {
            return NotConnected();
        }

        /// <summary>Begins a sequence of requests with a parameter on the device; the stand-in reaches no device and fails.</summary>
        public Error BeginSequence<TType, TParameter, TId, TError, TResponse>(TType sequenceType, TParameter parameter, ref TId sequenceId, ref TError error, ref TResponse response)
        {
            return NotConnected();
        }

        /// <summary>Makes a (local) subscription whose notices go to the callback.</summary>
        public Error CreateSubscription(ref Subscription subscription, SubscriptionRouteMode routeMode, uint blockSize, NoticeCBHandler callback)
        {
            if (subscription == null)
            {
                subscription = new Subscription();
            }
            return new Error();
        }

        /// <summary>Loads the subscription into the device; the stand-in reaches no device and fails.</summary>
        public Error DownloadSubscription(Subscription subscription, byte requestCode, ref int position)
        {
            return NotConnected();
        }

        /// <summary>Deletes the subscription of the id on the device; the stand-in reaches no device and fails.</summary>
        public Error DeleteSubscriptionCB(Rid subscriptionRid, DeleteObjectRemoteCBHandler callback)
        {
            return NotConnected();
        }

        /// <summary>Deletes the device's object of the id within the sequence, reporting to the callback; the stand-in reaches no device and fails.</summary>
        public Error DeleteObjectRemoteCB(Rid rid, byte sequenceNumber, DeleteObjectRemoteCBHandler callback, bool withChildren)
        {
            return NotConnected();
        }

        /// <summary>Loads the object into the device within the sequence, reporting to the callback; the stand-in reaches no device and fails.</summary>
        public Error DownloadObjectCB<TCallback>(Object objectToLoad, bool withChildren, byte sequenceNumber, bool overwrite, Rid parentRid, Aid compositionAid,
            PlacementHint placement, Rid compositionRid, bool options, TCallback callback)
        {
            return NotConnected();
        }

        /// <summary>Ends (or aborts) the open sequence, reporting to the callback; the stand-in reaches no device and fails.</summary>
        public Error EndSequenceCB<TCallback>(bool abort, TCallback callback)
        {
            return NotConnected();
        }

        /// <summary>Ends (commits or rolls back) the transaction, reporting to the callback; the stand-in reaches no device and fails.</summary>
        public Error EndTransactionCB(bool commit, EndTransactionCBHandler callback)
        {
            return NotConnected();
        }

        /// <summary>Ends (or aborts) the open sequence; the stand-in reaches no device and fails.</summary>
        public Error EndSequence(bool abort, ref int odkError, ref Object errorResponse)
        {
            return NotConnected();
        }

        /// <summary>Aborts the session's pending requests through another session; the stand-in reaches no device and fails.</summary>
        public Error AbortPendingRequests(ClientSession abortSession)
        {
            return NotConnected();
        }

        /// <summary>The time-outs set on the session, by type.</summary>
        public System.Collections.Generic.IDictionary<ServiceTimeoutType, int> TimeOuts { get; } = new System.Collections.Generic.Dictionary<ServiceTimeoutType, int>();

        public void SetTimeOut(int timeOut, ServiceTimeoutType type)
        {
            TimeOuts[type] = timeOut;
        }

        private uint m_LastTemporaryRid = 0x80000000u;

        /// <summary>A new temporary id for an object created in the session (counting up from the temporary range).</summary>
        public Rid GetNextTemporyRID()
        {
            return new Rid(++m_LastTemporaryRid);
        }

        /// <summary>The kinds of session token a client asks the device for.</summary>
        public enum TokenType
        {
            Download,
        }

        /// <summary>Asks the device for the session's token; the stand-in reaches no device and fails.</summary>
        public Error AcquireToken()
        {
            return NotConnected();
        }

        /// <summary>Asks the device for a token of the kind; the stand-in reaches no device and fails.</summary>
        public Error AcquireToken(TokenType tokenType)
        {
            return NotConnected();
        }

        /// <summary>Gives the session's token back to the device; the stand-in reaches no device and fails.</summary>
        public Error ReleaseToken()
        {
            return NotConnected();
        }

        /// <summary>The name of the one that holds the session's engineering token (empty: nobody); the stand-in reaches no device and fails.</summary>
        public Error GetInfoAboutTokenHolder(ref string tokenHolderName)
        {
            return NotConnected();
        }

        private static Error NotConnected()
        {
            return new Error { CodeNumber = 1, DebugInfo = "The session is connected to no device." };
        }

        public void Dispose()
        {
        }
    }
}

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl
{
    /// <summary>
    /// CallPart decorator base object for V14, which provides all the methods needed to decorate the data exchanged via the corresponding exchange interface.
    /// Putting that data to the data container and forwarding that to an underlaying exchange object. The receiver of that data can then be a JSON or XML
    /// serializer. The purpose of those decorators is to provide an easy, universal way to handle serialization, dependencies like silent errors and a 
    /// correct version of the serialization.
    /// 
    /// It holds an exchange CallPart instance, which can be fed with events of the encapsulated exchange object by calling the Done method.
    /// 
    /// Decorator objects can be chained in each others AddXXX methods which look pretty much like the exchange interface. The chain the data forwarding uses
    /// is put only in the encapsulated method initialized in the construction process.
    /// </summary>
    internal class CallPartBaseV14 : PartBaseV14, IExchangeCallPartV14
    {
        /// <summary>
        /// The CallPart specific data exchanged.
        /// </summary>
        private CallPartDataV14 m_CallPartData = new CallPartDataV14();

        /// <summary>
        /// Initializes a new instance of the CallPartBaseV14 class.
        /// </summary>
        /// <param name="netBase">NetBase instance of this object.</param>
        /// <param name="createPartExchangeToDecorate">Method reference to allow encapsulated creation of the exchange object to decorate.</param>
        public CallPartBaseV14(NetBaseV14 netBase, System.Func<IExchangePartV14> createPartExchangeToDecorate)
            : base(netBase, createPartExchangeToDecorate)
        {
        }

        /// <summary>
        /// Gets data of this object.
        /// </summary>
        protected CallPartDataV14 CallPartData
        {
            get { return m_CallPartData; }
        }

        /// <summary>
        /// Gets the exchange instance which should be decorated. Objects past this one should forward their data into this referenced object.
        /// </summary>
        protected IExchangeCallPartV14 CallPartExchangeToDecorate
        {
            // This cast assumes the delegate passed at construction returns an
            // IExchangeCallPartV14. Otherwise it throws on first use.
            get { return (IExchangeCallPartV14)PartExchangeToDecorate; }
        }

        /// <summary>
        /// Gets/Sets the callee reference base instance. Also used during init process. If null, no callee reference was found.
        /// </summary>
        public new ReferenceBaseV14 CalleeReference
        {
            // Both references live in the data container. After Purge sets it to null, reading
            // either property throws.
            get { return (ReferenceBaseV14)m_CallPartData.CodeBlockReference; }
            protected set { m_CallPartData.CodeBlockReference = value; }
        }

        /// <summary>
        /// Gets/Sets the instance reference base instance. Also used during init process.
        /// </summary>
        public ReferenceBaseV14 InstanceReference
        {
            get { return (ReferenceBaseV14)m_CallPartData.DataBlockReference; }
            protected set { m_CallPartData.DataBlockReference = value; }
        }

        /// <summary>
        /// Instructs each referenced reference object of this part to update their data from the exchange object. Also requests this
        /// object to read it's data from the exchange instance.
        /// </summary>
        /// <returns>True, if data read was successful.</returns>
        protected override bool UpdateData()
        {
            // This override does not call base.UpdateData, so only the two references are updated
            // here.
            bool worked = true;
            if (this.CalleeReference != null)
            {
                worked = worked && ((Interface.IUpdateDataV14)this.CalleeReference).UpdateData();
            }

            if (this.InstanceReference != null)
            {
                worked = worked && ((Interface.IUpdateDataV14)this.InstanceReference).UpdateData();
            }
            return worked;
        }

        /// <summary>
        /// Instructs referenced references of this part to call it's base method to create the exchange object and reference it at their location.
        /// </summary>
        protected override void Create()
        {
            // The part's own exchange object is created before the references, because their
            // delegates call AddCalleeReference and AddInstanceReference on it.
            base.Create();

            if (this.CalleeReference != null)
            {
                ((Interface.ICreateExchangeToDecorateV14)this.CalleeReference).Create();
            }

            if (this.InstanceReference != null)
            {
                ((Interface.ICreateExchangeToDecorateV14)this.InstanceReference).Create();
            }
        }

        /// <summary>
        /// Forwards the data from the decorator to the exchange parent. But not the Done signal.
        /// </summary>
        /// <returns>True, if copying was done correctly.</returns>
        protected override bool FlushData()
        {
            bool worked = true;
            // The part data is copied before the references are flushed, so the receiver sees the
            // call part before its references.
            worked = worked && base.FlushData();
            worked = worked && m_CallPartData.CopyTo(CallPartExchangeToDecorate);

            if (CalleeReference != null)
            {
                worked = worked && ((Interface.IFlushDataV14)this.CalleeReference).FlushData();
            }

            if (InstanceReference != null)
            {
                worked = worked && ((Interface.IFlushDataV14)this.InstanceReference).FlushData();
            }
            return worked;
        }

        /// <summary>
        /// Purges all the data from the decorator. Data is not available after that anymore. Recommended
        /// to call this method after FlushData method.
        /// </summary>
        /// <returns>True, if purging was done succesfully.</returns>
        protected override bool Purge()
        {
            bool worked = true;
            worked = worked && base.Purge();
            if (CalleeReference != null)
            {
                worked = worked && ((Interface.IPurgeDataV14)this.CalleeReference).Purge();
                this.CalleeReference = null;
            }

            if (InstanceReference != null)
            {
                worked = worked && ((Interface.IPurgeDataV14)this.InstanceReference).Purge();
                this.InstanceReference = null;
            }

            // The container is set to null last, because the reference properties above still read
            // from it.
            m_CallPartData = null;
            return worked;
        }

        /// <summary>
        /// Adds a refid on the block interface to this part.
        /// </summary>
        /// <param name="refId">The refid to add.</param>
        /// <returns>True, on every case. Can be changed in future.</returns>
        public bool AddBlockInterfaceInfoIdentRefId(int refId)
        {
            // A repeated call overwrites the earlier value. The method always returns true.
            m_CallPartData.BlockInterfaceInfoIdentRefId = refId;
            return true;
        }

        /// <summary>
        /// Adds a callee reference to this object.
        /// </summary>
        /// <returns>The newly created and decorated reference exchange class.</returns>
        public IExchangeReferenceV14 AddCalleeReference()
        {
            // A second call replaces the earlier callee reference, and the earlier one is never
            // flushed.
            CalleeReference = NetBase.Factory.GetNewReferenceBase(NetBase, () => { return this.CallPartExchangeToDecorate.AddCalleeReference(); });
            return CalleeReference;
        }

        /// <summary>
        /// Adds an instance reference to this object.
        /// </summary>
        /// <returns>The newly created and decorated reference exchange class.</returns>
        public IExchangeReferenceV14 AddInstanceReference()
        {
            InstanceReference = NetBase.Factory.GetNewReferenceBase(NetBase, () => { return this.CallPartExchangeToDecorate.AddInstanceReference(); });
            return InstanceReference;
        }

        /// <summary>
        /// Adds a connection inside the Connection list, which is negated.
        /// </summary>
        /// <param name="pinName">The name of the pin of this connection.</param>
        /// <returns>True if completed.</returns>
        public bool AddNegationForParameterConnection(string pinName)
        {
            // Duplicate pin names are not checked, so the same pin can be listed more than once.
            PartData.NegatedConnections.Add(new ConnectionToCallPartParameterDataV14()
            {
                ConnectionName = pinName
            });
            return true;
        }

        /// <summary>
        /// Adds a connection instance to the Connection list, which will be invisible.
        /// </summary>
        /// <param name="pinName">The name of the pin of this connection.</param>
        /// <returns>True if completed.</returns>
        public bool AddInvisibleForParameterConnection(string pinName)
        {
            PartData.InvisibleConnections.Add(new ConnectionToCallPartParameterDataV14()
            {
                ConnectionName = pinName
            });
            return true;
        }

        /// <summary>
        /// adds the displaystring of the call part
        /// </summary>
        /// <param name="displayString">displaystring of the call part</param>
        /// <returns>True if completed</returns>
        public bool AddDisplayName(string displayString)
        {
            this.CallPartData.DisplayName = displayString;
            return true;
        }
    }
}

using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Impl
{
    using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Dependency;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

    /// <summary>
    /// Exchange format writer class.
    /// </summary>
    internal class CallPartWriter : PartWriter, IExchangeCallPartCurrent, IWriteData
    {
        /// <summary>
        /// Filled only by AddInstanceReference; stays null when the exchange data carries no
        /// instance, and then no instance reference is written or passed to the builder.
        /// </summary>
        private ReferenceWriter m_Instance;
        /// <summary>
        /// Filled only by AddCalleeReference; the same object is also stored as the code block
        /// reference in m_CallPartData.
        /// </summary>
        private ReferenceWriter m_Callee;
        private CallPartDataCurrent m_CallPartData = new CallPartDataCurrent();

        /// <summary>
        /// Constructor for CallPartWriter
        /// </summary>
        /// <param name="dependency">access to needed DOL classes.</param>
        public CallPartWriter(IDependency dependency) : base(dependency)
        {
        }

        /// <summary>
        /// Checks the call box type.
        /// </summary>
        private bool CheckCallBoxType()
        {
            // Failures are combined with &=, so a later success can never clear an earlier
            // failure.
            bool isSuccessfully = true;
            Ident::IBlockInterfaceInfo blockInterfaceInfo;
            // The block interface info is looked up here only to log a missing ident early;
            // TryCreatePart looks it up again and uses that result.
            isSuccessfully &= TryGetBlockInterfaceInfoIdent(out blockInterfaceInfo);

            if (m_Instance != null)
            {
                if (m_Instance.IdentRefId.HasValue)
                {
                    // The returned ident is discarded, so this lookup does not change the result
                    // of the check.
                    GetIdent(m_Instance.IdentRefId.Value);
                }
            }
            return isSuccessfully;
        }

        /// <summary>
        /// Creates a new call part.
        /// </summary>
        /// <param name="newCallPart">Out: New call part</param>
        /// <returns>True in case of success, otherwise false.</returns>
        private bool TryCreatePart(out IFLDCallPart newCallPart)
        {
            bool isSuccessfully = true;
            newCallPart = null;
            Ident::IBlockInterfaceInfo blockInterfaceInfo = null;
            // The reference must already be in Net.References, so both references have to be
            // written before the part is created, as CheckAndWrite does.
            IFLDReference instanceReference = m_Instance?.UId != null ? this.Net.References[m_Instance.UId.Value] : null;
            IFLDReference calleeReference = m_Callee?.UId != null ? this.Net.References[m_Callee.UId.Value] : null;

            // A null block interface info still counts as success when no ref id or a ref id of
            // zero is set, and is then passed to the builder as null.
            isSuccessfully &= TryGetBlockInterfaceInfoIdent(out blockInterfaceInfo);
            if (isSuccessfully)
            {
                // PartData.UId.Value throws if the part has no UId; the part is appended at the
                // end of the net.
                newCallPart = this.Net.NetBuilder.CreatePartForCallPart(PartData.UId.Value, GateTypeInternal.CallBox, blockInterfaceInfo, instanceReference, calleeReference, ElementAddMode.Append);
                if (newCallPart == null)
                {
                    isSuccessfully = false;
                    LogPartError(ErrorKind.NewPartCreationFailed, GetNewExtendedErrorInfo(null, PartData.UId, null, null, null, null, null, null, null, null));
                }
            }
            return isSuccessfully;
        }

        /// <summary>
        /// Gets the block interface info ident referenced by the call part.
        /// </summary>
        /// <param name="blockInterfaceInfo">Out: the block interface info, or null if no ref id is set.</param>
        /// <returns>True in case of success, otherwise false.</returns>
        private bool TryGetBlockInterfaceInfoIdent(out Ident::IBlockInterfaceInfo blockInterfaceInfo)
        {
            bool isSuccessfully = true;

            blockInterfaceInfo = null;

            // A missing ref id and a ref id of zero both mean "no block interface info" and are
            // not errors.
            if (m_CallPartData.BlockInterfaceInfoIdentRefId is not null)
            {
                if (m_CallPartData.BlockInterfaceInfoIdentRefId != 0)
                {
                    // A direct cast, so an ident of another kind throws instead of yielding null.
                    blockInterfaceInfo = (Ident::IBlockInterfaceInfo)this.GetIdent(m_CallPartData.BlockInterfaceInfoIdentRefId.Value);
                    if (blockInterfaceInfo == null)
                    {
                        isSuccessfully = false;
                        LogPartError(ErrorKind.IdentNotAvailable, GetNewExtendedErrorInfo(null, PartData.UId ?? 0, m_CallPartData.BlockInterfaceInfoIdentRefId.Value, null, null, null, null, $"RefId = '{m_CallPartData.BlockInterfaceInfoIdentRefId.Value}'", null, null));
                    }
                }
            }

            return isSuccessfully;
        }

        private bool CopyDataToCallPartPreExpand(IFLDCallPart newPart)
        {
            bool isSuccessfully = true;

            return isSuccessfully;
        }

        private bool CopyDataToCallPartPostExpand(IFLDCallPart newPart)
        {
            bool isSuccessfully = true;

            return isSuccessfully;
        }

        /// <summary>
        /// Gets the connection of the call part for the given connection data.
        /// Parameter connections of call parts are used by their name as given,
        /// all other connection names are converted from their xml pin name.
        /// </summary>
        protected override bool GetConnection(IFLDPart newPart, ConnectionToPartDataCurrent negCon, out IFLDPartConnection connection)
        {
            bool isSuccessfully = true;
            string connectionName = negCon.ConnectionName;

            // Parameter connections added by AddNegationForParameterConnection or
            // AddInvisibleForParameterConnection keep the parameter name as given; every other
            // name is converted from its xml pin name first.
            if (negCon is not ConnectionToCallPartParameterDataCurrent)
            {
                connectionName = newPart.Gate.ConvertXmlPiname(negCon.ConnectionName);
            }
            IFLDPartConnectionInternalUId internalUId = PinID.FromString(connectionName);

            // A lookup that succeeds but returns a null connection is treated as missing, too.
            if (!(newPart.AccessHelper.TryGetConnection(internalUId, out connection) && connection != null))
            {
                isSuccessfully = false;
                // The error reports the name from the exchange data, not the converted name.
                LogPartError(ErrorKind.PartConnectionMissing, GetNewExtendedErrorInfo(null, PartData.UId, null, null, null, negCon.ConnectionName, null, null, null, null));
            }
            return isSuccessfully;
        }

        /// <summary>
        /// Adds the ident of a call part, found by compiler
        /// </summary>
        public bool AddBlockInterfaceInfoIdentRefId(int refId)
        {
            bool isSuccessfully = true;

            m_CallPartData.BlockInterfaceInfoIdentRefId = refId;

            return isSuccessfully;
        }

        /// <summary>
        /// Create a new reference used as code reference in call box.
        /// </summary>
        /// <returns>New reference used a code reference for call box.</returns>
        public IExchangeReferenceCurrent AddCalleeReference()
        {
            // One assignment updates both the data container and the field read by TryCreatePart
            // and CheckAndWrite, so the two always hold the same writer.
            m_CallPartData.CodeBlockReference = m_Callee = new ReferenceWriter(this.Dependency);
            return m_Callee;
        }

        /// <summary>
        /// Create a new reference used as instance reference in call box.
        /// </summary>
        /// <returns>New reference used a instance reference for call boxes.</returns>
        public IExchangeReferenceCurrent AddInstanceReference()
        {
            m_CallPartData.DataBlockReference = m_Instance = new ReferenceWriter(this.Dependency);
            return m_Instance;
        }

        /// <summary>
        /// Add a negation for the specified parameter of the call part.
        /// </summary>
        /// <param name="pinName">Name of the parameter which should be negated.</param>
        /// <returns>True in case of success, otherwise false.</returns>
        public bool AddNegationForParameterConnection(string pinName)
        {
            bool isSuccessfully = true;
            PartData.NegatedConnections.Add(new ConnectionToCallPartParameterDataCurrent { ConnectionName = pinName });
            return isSuccessfully;
        }

        public bool AddInvisibleForParameterConnection(string pinName)
        {
            bool isSuccessfully = true;
            PartData.InvisibleConnections.Add(new ConnectionToCallPartParameterDataCurrent { ConnectionName = pinName });
            return isSuccessfully;
        }

        public bool AddDisplayName(string displayString)
        {
            bool isSuccessfully = true;

            if (!string.IsNullOrWhiteSpace(displayString))
            {
                // Only an empty or whitespace name is accepted; any real display name throws.
                throw new NotImplementedException("Display name can not be set at the CallPart");
            }

            return isSuccessfully;
        }


        bool IWriteData.CheckAndWrite()
        {
            bool isSuccessfully = true;
            PartData.CheckConsistency(false);
            m_CallPartData.CheckConsistency();

            // This check runs before the references are written; its failure does not stop them
            // from being written.
            isSuccessfully &= CheckCallBoxType();
            if (m_Instance != null)
            {
                // The references are written before TryCreatePart, which looks them up by UId in
                // Net.References.
                isSuccessfully &= ((IWriteData)m_Instance).CheckAndWrite();
            }
            if (m_Callee != null)
            {
                isSuccessfully &= ((IWriteData)m_Callee).CheckAndWrite();
            }

            IFLDCallPart newPart;
            // The part is created even after an earlier failure, and only the copy steps are
            // skipped.
            isSuccessfully &= TryCreatePart(out newPart);

            if (isSuccessfully)
            {
                // The true argument marks a call part for the shared copy step; the instruction
                // writer passes false.
                isSuccessfully &= CopyDataToPartPreExpand(newPart, true);
                isSuccessfully &= CopyDataToCallPartPreExpand(newPart);
                // A call part is not expanded, so the post-expand step directly follows the
                // pre-expand steps.
                isSuccessfully &= CopyDataToPartPostExpand(newPart);
                isSuccessfully &= CopyDataToCallPartPostExpand(newPart);
            }

            return isSuccessfully;
        }
    }
}

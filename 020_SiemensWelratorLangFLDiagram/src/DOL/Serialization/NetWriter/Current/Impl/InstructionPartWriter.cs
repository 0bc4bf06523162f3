/*
 * Collects the data of one instruction part through the Add methods (instruction ident ref id, EN
 * and ENO display flags, an optional instance reference) and builds the part only when
 * CheckAndWrite is called. CheckAndWrite checks the gathered data, looks up the ident and creates
 * the part through the net builder. It then copies base and instruction data, calls SequenceOrCall
 * and ExpandParametersToPins, and runs the post-expand copies. Each step logs through LogPartError
 * and returns false on failure, and the results are combined with &=. The instance reference
 * writer is itself written inside the pre-expand copy, so its created reference must be found in
 * Net.References right after.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Impl
{
    using System;
    using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Dependency;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    /// <summary>
    /// Exchange format writer class.
    /// </summary>
    internal class InstructionPartWriter : PartWriter, IExchangeInstructionPartCurrent, IWriteData
    {
        /// <summary>
        /// *** Do not change to readonly! ***
        /// This information is used once per net and would saved for the next part as well
        /// because readonly lead to a rereading of the same information.
        /// </summary>
        private InstructionPartDataCurrent m_InstructionPartData = new InstructionPartDataCurrent();

        /// <summary>
        /// Constructor for InstructionPartWriter
        /// </summary>
        /// <param name="dependency">access to needed DOL classes.</param>
        public InstructionPartWriter(IDependency dependency) : base(dependency)
        {
        }

        /// <summary>
        /// Creates the whole part.
        /// </summary>
        /// <param name="newInstructionPart">Out: the part which was created during this step</param>
        /// <returns>True in case of success, otherwise false.</returns>
        private bool TryCreatePart(out IFLDInstructionPart newInstructionPart)
        {
            // Each check below runs only while this flag is still true, so at most one error from
            // this method is logged.
            bool isSuccessfully = true;
            newInstructionPart = null;

            Ident::IIdent ident = null;
            // A ref id of zero is rejected in the same way as a missing one, so GetIdent is never
            // called with zero.
            if (m_InstructionPartData.InstructionIdentRefId == null || m_InstructionPartData.InstructionIdentRefId == 0)
            {
                isSuccessfully = false;
                LogPartError(ErrorKind.IdentRefIdConsistency_IdentRefIdMissing, GetNewExtendedErrorInfo(null, PartData.UId ?? 0, null, null, null, null, "Instruction Ident RefId", null, null, null));
            }

            if (isSuccessfully)
            {
                // Value is safe here because the block above clears isSuccessfully whenever the
                // ref id is null.
                ident = GetIdent(m_InstructionPartData.InstructionIdentRefId.Value);
                if (ident == null)
                {
                    isSuccessfully = false;
                    LogPartError(ErrorKind.IdentNotAvailable, GetNewExtendedErrorInfo(null, PartData.UId ?? 0, null, null, m_InstructionPartData.InstructionIdentRefId.Value, null, null, $"Missing Ident for RefId: '{m_InstructionPartData.InstructionIdentRefId.Value}'", null, null));
                }
            }

            if (isSuccessfully)
            {
                // An ident that is not an IInstruction yields null and is reported with the same
                // NewPartCreationFailed error as a failed builder call.
                newInstructionPart = ident is Ident::IInstruction ? this.Net.NetBuilder.CreatePartForInstructionPart(PartData.UId, (Ident::IInstruction)ident, ElementAddMode.Append) : null;
                if (newInstructionPart == null)
                {
                    isSuccessfully = false;
                    LogPartError(ErrorKind.NewPartCreationFailed, GetNewExtendedErrorInfo(null, PartData.UId ?? 0, null, null, null, null, null, null, null, null));
                }
            }
            return isSuccessfully;
        }

        private bool CopyDataToInstructionPartPreExpand(IFLDInstructionPart newPart)
        {
            bool isSuccessfully = true;

            // EN and ENO are set only when AddEn or AddEno was called; otherwise the part keeps
            // whatever value it was created with.
            if (m_InstructionPartData.IsEnPinDisplayed.HasValue)
            {
                newPart.EN = m_InstructionPartData.IsEnPinDisplayed.Value;
            }

            if (m_InstructionPartData.IsEnoPinDisplayed.HasValue)
            {
                newPart.ENO = m_InstructionPartData.IsEnoPinDisplayed.Value;
            }

            if (m_InstructionPartData.InstanceReference != null)
            {
                // The reference writer is checked and written first, which puts its created
                // reference into Net.References under its UId so the lookup below can find it.
                isSuccessfully &= ((IWriteData)m_InstructionPartData.InstanceReference).CheckAndWrite();
                int? instanceReferenceUId = ((ReferenceWriter)m_InstructionPartData.InstanceReference).UId;
                // If the reference has no UId, it is still written but DataBlock stays unset and
                // no error is logged.
                if (instanceReferenceUId.HasValue)
                {
                    if (!this.Net.References.TryGetValue(instanceReferenceUId.Value, out IFLDReference reference))
                    {
                        isSuccessfully = false;
                        // The error carries the new part's UId and the reference UId that had no
                        // entry in Net.References.
                        LogPartError(ErrorKind.ReferenceUIdConsistency_MissingCreatedReference, GetNewExtendedErrorInfo(null, newPart.UId, instanceReferenceUId, null, null, null, null, null, null, null));
                    }
                    else
                    {
                        newPart.DataBlock = reference;
                    }
                }
            }

            return isSuccessfully;
        }

        private bool CopyDataToInstructionPartPostExpand(IFLDInstructionPart newPart)
        {
            bool isSuccessfully = true;

            return isSuccessfully;
        }

        protected override bool GetConnection(IFLDPart newPart, ConnectionToPartDataCurrent negCon, out IFLDPartConnection connection)
        {
            bool isSuccessfully = true;
            // The pin ID comes from the instruction gate by name, with no xml name conversion as
            // in the call part writer; the cast throws InvalidCastException if the gate does not
            // implement IFLDLREFGate.
            var internalUId = ((IFLDLREFGate)newPart.AsInstructionPart.Gate).GetLREFCallPinID(negCon.ConnectionName);

            // The lookup counts as found only when TryGetConnection succeeds and also returns a
            // non-null connection.
            if (!(newPart.AccessHelper.TryGetConnection(internalUId, out connection) && connection != null))
            {
                isSuccessfully = false;
                LogPartError(ErrorKind.PartConnectionMissing, GetNewExtendedErrorInfo(null, PartData.UId, null, null, null, negCon.ConnectionName, null, null, null, null));
            }
            return isSuccessfully;
        }

        /// <summary>
        /// Create a new reference used as instance reference in instruction part.
        /// </summary>
        /// <returns>New reference used a instance reference for instruction part.</returns>
        public IExchangeReferenceCurrent AddInstanceReference()
        {
            // Calling this again replaces the previous reference writer, so only the last one is
            // written in CheckAndWrite.
            m_InstructionPartData.InstanceReference = new ReferenceWriter(this.Dependency);
            return m_InstructionPartData.InstanceReference;
        }

        /// <summary>
        /// Sets the ident refId to look up the instruction instance
        /// </summary>
        public bool AddInstructionIdentRefId(int refId)
        {
            bool isSuccessfully = true;

            m_InstructionPartData.InstructionIdentRefId = refId;

            return isSuccessfully;
        }

        /// <summary>
        /// Will add the state of the displayed En pin
        /// </summary>
        public bool AddEn(bool isEnPinDisplayed)
        {
            bool isSuccessfully = true;

            m_InstructionPartData.IsEnPinDisplayed = isEnPinDisplayed;

            return isSuccessfully;
        }

        /// <summary>
        /// Will add the state of the displayed Eno pin
        /// </summary>
        public bool AddEno(bool isEnoPinDisplayed)
        {
            bool isSuccessfully = true;

            m_InstructionPartData.IsEnoPinDisplayed = isEnoPinDisplayed;

            return isSuccessfully;
        }

        public bool AddName(string displayString)
        {
            // Always throws; names must arrive already resolved as a ref id through
            // AddInstructionIdentRefId.
            throw new NotImplementedException("display string should already be resolved to ident RefId!");
        }


        bool IWriteData.CheckAndWrite()
        {
            bool isSuccessfully = true;
            PartData.CheckConsistency(false);
            m_InstructionPartData.CheckConsistency();

            IFLDInstructionPart newPart;
            // If creation fails, all copy, expansion and generic-interface steps are skipped and
            // false is returned.
            isSuccessfully &= TryCreatePart(out newPart);

            if (isSuccessfully)
            {
                // Base part data is copied with false as the second argument, where the call part
                // writer passes true.
                isSuccessfully &= CopyDataToPartPreExpand(newPart, false);
                isSuccessfully &= CopyDataToInstructionPartPreExpand(newPart);
                // These two calls run between the pre-expand and post-expand copies, so the
                // post-expand copies see the part after SequenceOrCall and ExpandParametersToPins
                // have run.
                newPart.SequenceOrCall();
                newPart.ExpandParametersToPins();
                isSuccessfully &= CopyDataToPartPostExpand(newPart);
                isSuccessfully &= CopyDataToInstructionPartPostExpand(newPart);

                // This check runs whenever the part was created, even if a copy step already
                // failed; its error is logged without extended error info.
                if (!new CheckGenericTemplateVariablesExist().Check(newPart.GenericInterface))
                {
                    isSuccessfully = false;
                    LogPartError(ErrorKind.InstanceOfGenericInterfaceCanNotBeUsedByFLD, null);
                }
            }

            // True only if creation, every copy step and the generic interface check all
            // succeeded.
            return isSuccessfully;
        }
    }
}

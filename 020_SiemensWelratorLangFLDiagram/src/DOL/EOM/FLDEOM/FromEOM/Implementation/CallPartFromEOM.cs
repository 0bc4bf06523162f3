namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
    using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentDataToIdent.Interface;
    using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using IdentManagerDOL = Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager;

    /// <summary>
    /// This class is responsible to convert a <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl.CallPartBaseCurrent"/> object to a <see cref="CallPartFromEOM"/> object.
    /// </summary>
    internal class CallPartFromEOM : Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl.CallPartBaseCurrent, IExchangeCallPartEOM, IIdentDataToIdentInCallPart, IUpdateUIdAlgo, IIntegerUIdElementAlgo
    {
        #region - Private Properties -

        /// <summary>
        /// Data of the callInfo, blockInterfaceInfo, instruction.
        /// </summary>
        private IIdentDataEOM m_CallInfoData;

        /// <summary>
        /// The template types, only if in this call a template is "ReferenceType" or "TypeOfType".
        /// </summary>
        private IList<TemplateTypeContainerEOM> m_TemplateTypes;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="netBase">The parent element to which this structure belongs.</param>
        /// <param name="createCallPartExchangeToDecorate">The delegate which creates a call part exchange interface to decorate.</param>
        public CallPartFromEOM(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
            : base(netBase, createCallPartExchangeToDecorate)
        {
            //Set some values which are used as defaults in the current object model.
            PartData.DisableENO = false;
            // CommentId 0 marks the part as having no comment.
            PartData.CommentId = 0;  //No comment as default.
            PartData.Layer = ElementLayer.Logic;
        }

        #endregion

        #region - Internal Properties -

        /// <summary>
        /// Gets the OperandTypeConverter which is used to convert the string operand type to .NET operand type.
        /// </summary>
        private OperandStringToOperandSoftwareTypeEOM OperandTypeConverter
        {
            get
            {
                // This cast assumes the parent net is always a NetFromEOM; any other net type
                // throws InvalidCastException.
                return ((NetFromEOM)NetBase).OperandTypeConverter;
            }
        }

        /// <summary>
        /// Gets the ident info which is responsible for adding an ident to the ident info.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IIdentInfo IdentInfo
        {
            get
            {
                return ((NetFromEOM)NetBase).IdentInfo;
            }
        }


        /// <summary>
        /// Gets the network-exchange interface of this call part.
        /// </summary>
        public IExchangeNetEOM Parent
        {
            get
            {
                // The cast goes through object because the net base type and the exchange
                // interface are not statically related.
                return (IExchangeNetEOM)(object)NetBase;
            }
        }

        #endregion

        #region - Protected Methods -

        /// <summary>
        /// Updates the existing data of the serialized call part.
        /// For each existing data, an add method exist, but there won't be an extra serialized data if the "CallPartFromEOM" object is used. 
        /// So, the update-methods has to be used only.
        /// </summary>
        /// <returns><c>true</c>, if the update was successful; otherwise, <c>false</c>.</returns>
        protected override bool UpdateData()
        {
            bool retValue = true;

            // Template types are converted before the base update so that the base data already
            // holds them when it is written.
            retValue &= ConvertTemplateTypes();
            retValue &= base.UpdateData();
            return retValue;
        }

        /// <summary>
        /// Converts the template types from 'string' to 'DatatypeEnum' representation.
        /// </summary>
        /// <returns><c>true</c>, if the operation was successful; otherwise, <c>false</c>.</returns>
        private bool ConvertTemplateTypes()
        {
            bool retValue = true;

            if (m_TemplateTypes != null)
            {
                foreach (TemplateTypeContainerEOM templateTypeContainer in m_TemplateTypes)
                {
                    // Operand types arrive as strings and are only converted here, because the
                    // operand type converter is reached through the parent net.
                    retValue &= base.AddTemplateType(templateTypeContainer.VariableName, OperandTypeConverter.GetOperandSoftwareType(templateTypeContainer.OperandType), templateTypeContainer.IsAuto);
                }
                // The list is cleared after conversion so a second UpdateData call does not add
                // the same template types again.
                m_TemplateTypes = null;
            }
            return retValue;
        }

        #endregion

        #region - Public Methods -

        /// <summary>
        /// Stores the equation which will be called if this call has a library or a global function block.
        /// </summary>
        /// <param name="equation">The get equation method which returns the equation for the access definition.</param>
        /// <returns><c>true</c>, if storing the get equation was successful; otherwise, <c>false</c>.</returns>
        public bool AddEquation(string equation)
        {
            return AddEquation(false, equation);
        }

        /// <summary>
        /// Stores the template type data.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <param name="operandType">The querying operand type.</param>
        /// <param name="isAuto">Indicates whether this type is implicit.</param>
        /// <returns><c>true</c>, if the operation was successful; otherwise, <c>false</c>.</returns>
        public bool AddTemplateType(string variableName, string operandType, bool isAuto)
        {
            // The list is created lazily, so it stays null for calls that never receive a template
            // type and ConvertTemplateTypes then does nothing.
            if (m_TemplateTypes == null)
            {
                m_TemplateTypes = new List<TemplateTypeContainerEOM>();
            }

            TemplateTypeContainerEOM templateTypeContainer = new TemplateTypeContainerEOM()
            {
                VariableName = variableName,
                OperandType = operandType,
                IsAuto = isAuto
            };
            // Entries are kept in arrival order and duplicates are not filtered; conversion later
            // passes them to the base in the same order.
            m_TemplateTypes.Add(templateTypeContainer);

            return true;
        }

        /// <summary>
        /// Constructs the callee reference element and returns the exchange interface for this element.
        /// If the callee reference element already exist, only the update id is called.
        /// </summary>
        /// <param name="uidProvider">A method which provides unique uids.</param>
        /// <returns><c>true</c>, if the method was successful; otherwise, <c>false</c>.</returns>
        public bool AddCalleeReference(Func<int> uidProvider)
        {
            if (uidProvider == null)
            {
                // The null check comes first so the caller gets an exception even when the callee
                // reference already exists and no UID is needed.
                throw new ArgumentNullException("uidProvider");
            }

            bool retValue = true;

            // The callee reference is created only once; when it already exists, uidProvider is
            // not called, so no UID is used up.
            if (CallPartData.CodeBlockReference == null)
            {

                AddCalleeReference().AddUId(uidProvider());
            }

            // This always returns true; failures can only show up as exceptions.
            return retValue;
        }

        #endregion

        #region - Explicit Interface Implementation -

        /// <summary>
        /// Adds the call information data (like the hardware handling-position).
        /// </summary>
        /// <param name="callInfoData">The call information.</param>
        /// <returns><c>true</c>, if the operation was successful; otherwise, <c>false</c>.</returns>
        bool IExchangeCallPartEOM.AddCallInfoData(IIdentDataEOM callInfoData)
        {
            // The call info data is only stored here; it is used later through
            // IIdentDataToIdentInCallPart.CallInfoData.
            this.m_CallInfoData = callInfoData;
            return true;
        }

        /// <summary>
        /// Adds a instance reference.
        /// </summary>
        /// <returns>The instance reference.</returns>
        IExchangeReferenceEOM IExchangeCallPartEOM.AddInstanceReference()
        {
            // The instance reference is built through the net's factory, so the object is a
            // ReferenceFromEOM only when that factory is a FactoryFromEOM.
            var instanceReference = (ReferenceFromEOM)NetBase.Factory.GetNewReferenceBase(NetBase, () => CallPartExchangeToDecorate.AddInstanceReference());
            InstanceReference = instanceReference;
            return instanceReference;
        }

        /// <summary>
        /// Gets or sets the block interface information.
        /// </summary>
        int? IIdentDataToIdentInCallPart.BlockInterfaceInfoRefId
        {
            get
            {
                return CallPartData.BlockInterfaceInfoIdentRefId;
            }
            set
            {
                CallPartData.BlockInterfaceInfoIdentRefId = value;
            }
        }

        /// <summary>
        /// Gets or sets the call information data (target system position).
        /// </summary>
        IIdentDataEOM IIdentDataToIdentInCallPart.CallInfoData
        {
            get
            {
                return m_CallInfoData;
            }
            set
            {
                m_CallInfoData = value;
            }
        }

        /// <summary>
        /// Gets the callee reference.
        /// </summary>
        IIdentDataToIdentInReference IIdentDataToIdentInCallPart.CalleeReference
        {
            get
            {
                return (IIdentDataToIdentInReference)(object)this.CalleeReference;
            }
        }

        /// <summary>
        /// Gets the instance reference.
        /// </summary>
        IIdentDataToIdentInReference IIdentDataToIdentInCallPart.InstanceReference
        {
            get
            {
                return (IIdentDataToIdentInReference)(object)this.InstanceReference;
            }
        }

        /// <summary>
        /// Gets or sets the part data.
        /// </summary>
        Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.PartDataCurrent IIdentDataToIdentInPart.PartData
        {
            get
            {
                return this.PartData;
            }
            set
            {
                this.PartData = value;
            }
        }

        /// <summary>
        /// Gets or sets the template types.
        /// </summary>
        IList<TemplateTypeContainerEOM> IIdentDataToIdentInPart.TemplateTypes
        {
            get
            {
                return m_TemplateTypes;
            }
            set
            {
                this.m_TemplateTypes = value;
            }
        }

        /// <summary>
        /// Updates the UID.
        /// </summary>
        /// <param name="oldUId">The old UID.</param>
        /// <param name="newUId">The new UID.</param>
        /// <returns><c>true</c>, if the updating was successful, otherwise <c>false</c>.</returns>
        bool IUpdateUIdAlgo.UpdateUId(int oldUId, int newUId)
        {
            var retValue = true;

            // A part with no UID yet also takes the new UID, whatever oldUId is, so a first
            // assignment goes through the same path as a renumbering.
            if ((PartData.UId.HasValue && PartData.UId.Value is var uid && uid == oldUId) || PartData.UId.HasValue == false)
            {
                PartData.UId = newUId;

                // The referenced ident also holds the part UID, so it must be renumbered together
                // with the part, or it would point to the old UID.
                if (CallPartData.BlockInterfaceInfoIdentRefId.HasValue)
                {
                    int compileUnitRefId = ((NetFromEOM)NetBase).CompileUnitRefId;
                    var identManager = ((NetFromEOM)NetBase).IdentManager;
                    int identRefId = CallPartData.BlockInterfaceInfoIdentRefId.Value;
                    // The ident update runs only when the part UID was actually changed; otherwise
                    // the part is left untouched.
                    retValue &= ReferenceFromEOM.UpdateUIdOfIdent(IdentInfo, NetBase.ErrorFeedback, compileUnitRefId, identManager, identRefId, oldUId, newUId);
                }
            }
            return retValue;
        }
        
        /// <summary>
        /// Updates the UID.
        /// </summary>
        /// <param name="oldToNewUId">The old to new UID.</param>
        /// <returns><c>true</c>, if the updating was successful, otherwise <c>false</c>.</returns>
        bool IUpdateUIdAlgo.UpdateUId(IDictionary<int, int> oldToNewUId)
        {
            var retValue = true;

            // A missing UID is read as 0, so a map entry for key 0 also renumbers a part that has
            // no UID.
            int partUId = PartData.UId.GetValueOrDefault();
            if (oldToNewUId.ContainsKey(partUId))
            {
                // This goes through the explicit interface so the single-UID overload also updates
                // the ident reference.
                retValue &= ((IUpdateUIdAlgo)this).UpdateUId(partUId, oldToNewUId[partUId]);
            }

            return retValue;
        }
        
        #endregion
    }
}

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation
{
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Importer.Base.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.AccessPart;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.SymbolsEOM.Symbols;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
    using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
    using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentDataToIdent.Interface;
    using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using IdentManagerDOL = Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager;

    /// <summary>
    /// This class is responsible to convert a <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl.InstructionPartBaseCurrent"/> object to a <see cref="InstructionPartFromEOM"/> object.
    /// </summary>
    internal class InstructionPartFromEOM : Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl.InstructionPartBaseCurrent, IExchangeInstructionPartEOM, IIdentDataToIdentInInstructionPart, IUpdateUIdAlgo, IIntegerUIdElementAlgo
    {
        #region - Fields -

        /// <summary>
        /// The instruction information data.
        /// </summary>
        private IIdentDataEOM m_InstructionData;

        /// <summary>
        /// The exchange interface in which the template types will be stored.
        /// </summary>
        private IList<TemplateTypeContainerEOM> m_TemplateTypes;

        #endregion

        #region - Constructor -

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="netBase">The parent element to which this structure belongs.</param>
        /// <param name="createInstructionPartExchangeToDecorate">The delegate for creating a instruction part exchange interface to decorate.</param>
        public InstructionPartFromEOM(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
            : base(netBase, createInstructionPartExchangeToDecorate)
        {
            //Set some values which are used as defaults in the current object model.
            PartData.DisableENO = false;
            PartData.CommentId = 0;  //No comment as default.
            PartData.Layer = ElementLayer.Logic;
            // EN and ENO pins start hidden by default.
            InstructionData.IsEnPinDisplayed = false;
            InstructionData.IsEnoPinDisplayed = false;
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
        /// Gets the network-exchange interface of this instruction part.
        /// </summary>
        public IExchangeNetEOM Parent
        {
            get
            {
                return (IExchangeNetEOM)(object)NetBase;
            }
        }
        #endregion

        #region - Protected Methods -

        /// <summary>
        /// Updates the existing data of the serialized instruction part.
        /// For each existing data, an add method exist, but there won't be an extra serialized data if the "InstructionPartFromEOM" object is used. 
        /// So, the update-methods has to be used only.
        /// </summary>
        /// <returns><c>true</c>, if the update was successful; otherwise, <c>false</c>.</returns>
        protected override bool UpdateData()
        {
            bool retValue = true;

            // Template types are converted before the base update, as in CallPartFromEOM, so the
            // base writes them with the instruction data.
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
                    // The string operand type is converted through the parent net's converter, so
                    // the parent must be a NetFromEOM.
                    retValue &= base.AddTemplateType(templateTypeContainer.VariableName, OperandTypeConverter.GetOperandSoftwareType(templateTypeContainer.OperandType), templateTypeContainer.IsAuto);
                }
                // The list is cleared after conversion so a repeated UpdateData does not add the
                // same template types twice.
                m_TemplateTypes = null;
            }
            return retValue;
        }

        #endregion

        #region - Public Methods -

        /// <summary>
        /// Stores the equation which will calling if this call has a library or a global function block.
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
            // The list is created lazily; for instructions without template types it stays null
            // and conversion is skipped.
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
            m_TemplateTypes.Add(templateTypeContainer);

            return true;
        }
        #endregion

        #region - Explicit Interface Implementation -

        /// <summary>
        /// Adds the instance reference.
        /// </summary>
        /// <returns>Exchange data for the reference serialization.</returns>
        IExchangeReferenceEOM IExchangeInstructionPartEOM.AddInstanceReference()
        {
            // Unlike the call part, this creates ReferenceFromEOM directly instead of going
            // through the net factory.
            var instanceReference = new ReferenceFromEOM(NetBase, () => InstructionExchangeToDecorate.AddInstanceReference());
            InstanceReference = instanceReference;
            return instanceReference;
        }

        /// <summary>
        /// Adds the instruction data.
        /// </summary>
        /// <returns><c>true</c>, if the operation was successful; otherwise, <c>false</c>.</returns>
        bool IExchangeInstructionPartEOM.AddInstructionData(IIdentDataEOM instructionData)
        {
            m_InstructionData = instructionData;
            return true;
        }

        /// <summary>
        /// Gets/sets the instruction information data.
        /// </summary>
        IIdentDataEOM IIdentDataToIdentInInstructionPart.InstructionData
        {
            get
            {
                return m_InstructionData;
            }
            set
            {
                m_InstructionData = value;
            }
        }

        /// <summary>
        /// Gets or sets the instance reference.
        /// </summary>
        IIdentDataToIdentInReference IIdentDataToIdentInInstructionPart.InstanceReference
        {
            get
            {
                return (IIdentDataToIdentInReference)(object)InstanceReference;
            }
            set
            {
                // The setter casts through object; a value that is not a ReferenceBaseCurrent
                // throws InvalidCastException.
                InstanceReference = (ReferenceBaseCurrent)(object)value;
            }
        }

        /// <summary>
        /// Gets or sets the instruction data (RefId in "IdentInfo" object).
        /// </summary>
        int? IIdentDataToIdentInInstructionPart.InstructionIdentRefId
        {
            get
            {
                return InstructionData.InstructionIdentRefId;
            }
            set
            {
                InstructionData.InstructionIdentRefId = value;
            }
        }

        /// <summary>
        /// Gets or sets the part data.
        /// </summary>
        Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.PartDataCurrent IIdentDataToIdentInPart.PartData
        {
            get
            {
                return PartData;
            }
            set
            {
                PartData = value;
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
                m_TemplateTypes = value;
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

            // A part without a UID takes newUId whatever oldUId is; a part whose UID differs from
            // oldUId is left unchanged.
            if ((PartData.UId.HasValue && PartData.UId.Value is var uid && uid == oldUId) || PartData.UId.HasValue == false)
            {
                PartData.UId = newUId;

                // The instruction ident holds the part UID as well, so it is renumbered in the
                // same step to keep the two in step.
                if (InstructionData.InstructionIdentRefId.HasValue)
                {
                    int compileUnitRefId = ((NetFromEOM)NetBase).CompileUnitRefId;
                    var identManager = ((NetFromEOM)NetBase).IdentManager;
                    int identRefId = InstructionData.InstructionIdentRefId.Value;
                    // The result of the ident update is combined into the return value; the part
                    // UID has already changed at this point even if this fails.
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

            // A part without a UID is looked up as 0, so a mapping from 0 also applies to it.
            int partUId = PartData.UId.GetValueOrDefault();
            if (oldToNewUId.ContainsKey(partUId))
            {
                // This calls the single-UID overload so the ident reference is updated too.
                retValue &= ((IUpdateUIdAlgo)this).UpdateUId(partUId, oldToNewUId[partUId]);
            }

            return retValue;
        }
        #endregion
    }
}

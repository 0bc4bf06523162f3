#region Using directives
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using Siemens.Welrator.Lang.FLDiagram.DOL.Common;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.ObjectModel.ContactsAndCoils;
using Siemens.Welrator.Lang.FLDiagram.DOL.ObjectModel.Wires;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusInfo;
using Siemens.Welrator.Lang.Types.DOLExternal;
#endregion
namespace Siemens.Welrator.Lang.FLDiagram.DOL.ClientData
{
    /// <summary>Implements client data for wire objects</summary>
    public class WireClientData : IFLDWireClientData, Check.IAlternativePathesData, Check.IPowerFlowCheckData, PlusGenerator.ICalcNetworkData, PlusGenerator.IPlusGeneratorWireData
    {
        #region Fields
        /// <summary>The wire</summary>
        private IFLDWire m_Wire;

        /// <summary>For <see cref="IAlternativePathesData"/></summary>
        private object m_Mate;
        private bool m_Determined;

        private bool m_bPlusGenerateLD;
        private bool m_bLongSimpleAssign;
        private IFLDReference m_Reference;
        private bool m_Short;
        /// <summary>
        /// Fallback type used only while no reference operand is attached.
        /// </summary>
        private Types.DOLExternal.TypeSystem.TypeClass m_OpType = Types.DOLExternal.TypeSystem.TypeClass.None;
        /// <summary>The power flow number</summary>
        private int m_PowerFlowNumber = -1;
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="WireClientData" /> class
        /// </summary>
        /// <param name="wire">The wire.</param>
        /// <exception cref="System.ArgumentNullException">wire</exception>
        internal WireClientData(IFLDWire wire)
        {
            if (wire == null)
            {
                throw new ArgumentNullException("wire");
            }
            m_Wire = wire;
        }
        #endregion
        #region Private properties (only class Client)
        /// <summary>To make the code below more readable</summary>
        private PlusGenerator.IPlusGeneratorWireData PlusGeneratorWireData
        {
            // Returns this instance through the explicit interface so its explicitly implemented
            // members can be reached from inside the class.
            get { return this; }
        }
        #endregion
        #region Public properties only needed in Siemens.Welrator.Lang.FLDiagram.DOL.Client
        /// <summary>
        /// Handle to mate in AlternativePath Analysis
        /// </summary>
        object Check.IAlternativePathesData.Mate
        {
            get { return m_Mate; }
            set { m_Mate = value; }
        }
        /// <summary>
        /// Gets or sets the power flow number.
        /// </summary>
        /// <value>
        /// The power flow number.
        /// </value>
        int Check.IPowerFlowCheckData.PowerFlowNumber
        {
            get { return m_PowerFlowNumber; }
            set { m_PowerFlowNumber = value; }
        }
        /// <summary>
        /// Whether already determined in the virtualLD calculation
        /// </summary>
        bool PlusGenerator.ICalcNetworkData.Determined
        {
            get { return m_Determined; }
            set { m_Determined = value; }
        }
        /// <summary>
        /// Whether MultiVirtual should be translated
        /// </summary>
        bool PlusGenerator.IPlusGeneratorWireData.PlusGenLDBool
        {
            get { return m_bPlusGenerateLD; }
            set { m_bPlusGenerateLD = value; }
        }
        /// <summary>
        /// Type of the wire
        /// </summary>
        Types.DOLExternal.TypeSystem.TypeClass PlusGenerator.IPlusGeneratorWireData.OpType
        {
            get
            {
                // An attached operand's type always takes precedence over the stored fallback
                // type.
                if (PlusGeneratorWireData.HasOperand)
                {
                    return PlusGeneratorWireData.Reference.Operand.Type.TypeClass;
                }
                return m_OpType;
            }
            set
            {
                // Setting a type detaches any reference, so the value just set is what the getter
                // returns afterwards.
                if (PlusGeneratorWireData.Reference != null)
                {
                    PlusGeneratorWireData.Reference = null;
                }
                m_OpType = value;
            }
        }
        /// <summary>
        /// SimpleAssign of <see cref="ObjectModel.ContactsAndCoils.LD_Coil"/> is
        /// a Long(S, R, POSITIVE, NEGATVIE), SIMPLE_ASSIGN
        /// </summary>
        bool PlusGenerator.IPlusGeneratorWireData.LongSimpleAssign
        {
            get
            {
                return m_bLongSimpleAssign;
            }
            set
            {
                m_bLongSimpleAssign = value; ;
            }
        }
        /// <summary>
        /// Optional operand for SOMETHING_MULTI_VIRTUAL wires.
        /// </summary>
        bool PlusGenerator.IPlusGeneratorWireData.HasOperand
        {
            get
            {
                // Both the reference and its operand must exist; a reference without an operand
                // counts as no operand and OpType falls back to the stored type.
                if (PlusGeneratorWireData.Reference != null && null != PlusGeneratorWireData.Reference.Operand)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Optional operand for SOMETHING_MULTI_VIRTUAL wires.
        /// </summary>
        IFLDReference PlusGenerator.IPlusGeneratorWireData.Reference
        {
            get
            {
                return m_Reference;
            }
            set
            {
                // Assigning a reference with an operand overrides any previously set OpType
                // without clearing it; setting null restores the stored type.
                m_Reference = value;
            }
        }
        /// <summary>
        /// The wire for a short contact (NOT_USED).
        /// </summary>
        bool PlusGenerator.IPlusGeneratorWireData.Short
        {
            get
            {
                return m_Short;
            }
            set
            {
                m_Short = value;
            }
        }
        #endregion
    }
}

#region Using directives
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using Siemens.Welrator.Lang.FLDiagram.DOL.Common;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.ObjectModel.ContactsAndCoils;
using Siemens.Welrator.Lang.FLDiagram.DOL.ObjectModel.Parts;
using Siemens.Welrator.Lang.FLDiagram.DOL.ObjectModel.Wires;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusInfo;
#endregion
namespace Siemens.Welrator.Lang.FLDiagram.DOL.ClientData
{
    /// <summary>Implements client data for part objects</summary>
    public class PartClientData : IFLDPartClientData, Check.IAlternativePathesData, Check.IPowerFlowCheckData, PlusGenerator.ICalcNetworkData
    {
        #region Fields
        /// <summary>The part</summary>
        private IFLDPart m_Part;

        /// <summary>For <see cref="IAlternativePathesData"/></summary>
        private object m_Mate;
        /// <summary>
        /// Marks this part as processed during the network calculation; starts false.
        /// </summary>
        private bool m_Determined;

        /// <summary>The power flow number</summary>
        private int m_PowerFlowNumber = -1;
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PartClientData" /> class
        /// </summary>
        /// <param name="part">The part.</param>
        /// <exception cref="System.ArgumentNullException">part</exception>
        internal PartClientData(IFLDPart part)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }
            m_Part = part;
        }
        #endregion
        #region Public properties only needed in Siemens.Welrator.Lang.FLDiagram.DOL.Client
        /// <summary>
        /// Handle to mate in AlternativePath Analysis
        /// </summary>
        object Check.IAlternativePathesData.Mate
        {
            // Holds an arbitrary object paired with this part during alternative path analysis;
            // null when no mate is set.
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
            // -1 means no power flow number has been assigned yet; any assigned number replaces
            // it.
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
        #endregion
    }
}

/*
 * Holds the virtual-LD calculation's "determined" flag for a reference object, with the
 * reference's operand as a guard. While the operand is null, the getter reports false and the
 * setter ignores writes, so the flag only counts for references that have an operand.
 */
#region Using directives
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Common;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
#endregion
namespace Siemens.Welrator.Lang.FLDiagram.DOL.ClientData
{
    /// <summary>Implements client data for reference objects</summary>
    public class ReferenceClientData : IFLDReferenceClientData, PlusGenerator.ICalcNetworkData
    {
        #region Fields
        /// <summary>The reference</summary>
        private IFLDReference m_Reference;
        /// <summary>Whether already determined in the virtualLD calculation</summary>
        private bool m_bDetermined;
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceClientData" /> class
        /// </summary>
        /// <param name="reference">The reference.</param>
        /// <exception cref="System.ArgumentNullException">reference</exception>
        internal ReferenceClientData(IFLDReference reference)
        {
            // This check means the operand lookups below never go through a null reference.
            if (reference == null)
            {
                throw new ArgumentNullException("reference");
            }
            m_Reference = reference;
        }
        #endregion
        #region Private properties (only class Client)
        /// <summary>Gets the operand through the reference</summary>
        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand Operand
        {
            // The operand is read fresh on every access, so the guards follow the reference's
            // current operand, not a snapshot.
            get { return m_Reference.Operand; }
        }
        #endregion
        #region Public properties only needed in Siemens.Welrator.Lang.FLDiagram.DOL.Client
        bool PlusGenerator.ICalcNetworkData.Determined
        {
            get
            {
                // A reference without an operand always counts as not determined, whatever flag is
                // stored.
                if (Operand == null)
                {
                    return false;
                }
                return m_bDetermined;
            }
            set
            {
                // Writes made while the operand is null are dropped; a value stored earlier is
                // kept and reported again once an operand is present.
                if (null != Operand)
                {
                    m_bDetermined = value;
                }
            }
        }
        #endregion
    }
}

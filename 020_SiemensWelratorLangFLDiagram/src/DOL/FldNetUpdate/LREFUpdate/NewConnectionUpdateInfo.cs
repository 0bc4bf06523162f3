/*
 * Holds what the update needs to know about one call parameter whose connection changes: the old
 * and new connection, the affected parameter info, the new library parameter info, several
 * contact, coil and wire flags, and a power line index. All values are set in the constructor.
 * When a ParameterRelation is passed, its old connection, flags and power line index are copied,
 * and its AffectedParameterInfo fills in a missing explicit one. The boolean properties share one
 * UpdateInfoFlags field, read and written through UpdateElementHelper. All setters are private, so
 * an instance does not change after construction.
 */
using System.Linq;

using Siemens.Automation.ObjectFrame.Documents.DocumentComponents;
using Siemens.Welrator.Lang.Drawing.DOL;
using Siemens.Welrator.Lang.LibraryElement.Interface;
using Siemens.Welrator.Lang.SymbolConfiguration.DOL;
using Siemens.Welrator.Lang.Utilities;

using Siemens.Welrator.Lang.FLDiagram.DOL.FLDGraph;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.FLDRung;
using Siemens.Welrator.Lang.FLDiagram.DOL.Pinnings;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.LREFUpdate
{
    internal class NewConnectionUpdateInfo
    {
        #region fields

        /// <summary>
        /// Saves the old and added LSTelements from a modified LIBCALL
        /// </summary>
        private ParameterRelation m_ParameterRelation;

        /// <summary>
        /// Old connection.
        /// </summary>
        private IFLDNetUpdatePartConnection m_OldConnection;

        /// <summary>
        /// new connection.
        /// </summary>
        private IFLDNetUpdatePartConnection m_NewConnection;

        /// <summary>
        /// Set from the constructor argument, or from the relation's AffectedParameterInfo when
        /// that argument is null.
        /// </summary>
        private AffectedParameterInfo m_LibSpecificCallUpdateInfo;

        /// <summary>
        /// Taken unchanged from the constructor and exposed through NewLibraryParameterInfo.
        /// </summary>
        private ILibraryParameterInfo m_NewLibraryParameterInfo;

        /// <summary>
        /// The power line index of the element wheere the connection belongs to.
        /// -1; if no specific power line index is given.
        /// </summary>
        private int m_PowerlineIndex = -1;

        /// <summary>
        /// Helper to set and get the flags Information.
        /// </summary>
        private UpdateInfoFlags m_UpdateInfoFlags;

        #endregion

        #region constructors

        /// <summary>
        /// Both parameterRelation and libSpecificCallUpdateInfo may be null. Without a relation,
        /// OldConnection stays null, the remove, insert and wire flags are not set by the
        /// constructor, and PowerlineIndex stays -1.
        /// </summary>
        public NewConnectionUpdateInfo(ILibraryParameterInfo newLibraryParameterInfo, ParameterRelation parameterRelation, AffectedParameterInfo libSpecificCallUpdateInfo, bool isLineInParameter, bool isLineOutParameter, IFLDNetUpdatePartConnection newConnection)
        {
            // The explicit argument is stored first, so the null check below can prefer it over
            // the relation's value.
            m_LibSpecificCallUpdateInfo = libSpecificCallUpdateInfo;
            IsLineInParameter = isLineInParameter;
            IsLineOutParameter = isLineOutParameter;
            m_ParameterRelation = parameterRelation;
            m_NewLibraryParameterInfo = newLibraryParameterInfo;
            m_NewConnection = newConnection;

            // The old connection and the remove, insert and wire flags come only from the
            // relation; there are no separate constructor parameters for them.
            if (parameterRelation != null)
            {
                m_OldConnection = parameterRelation.OldConnection;
                RemoveSingleContact = m_ParameterRelation.RemoveSingleContact;
                RemoveSingleCoil = m_ParameterRelation.RemoveSingleCoil;
                UpdateInformationFlowInWire = m_ParameterRelation.UpdateInformationFlowInWire;
                // An explicitly passed info wins. The relation's AffectedParameterInfo is used
                // only when none was given.
                if (m_LibSpecificCallUpdateInfo == null)
                {
                    m_LibSpecificCallUpdateInfo = m_ParameterRelation.AffectedParameterInfo;
                }

                InsertSingleContact = m_ParameterRelation.InsertSingleContact;
                InsertSingleCoil = m_ParameterRelation.InsertSingleCoil;
                // This overwrites the -1 default, so the relation's index is used even if it is
                // itself -1.
                m_PowerlineIndex = m_ParameterRelation.PowerlineIndex;
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the old connection.
        /// </summary>
        public IFLDNetUpdatePartConnection OldConnection
        {
            get
            {
                return m_OldConnection;
            }
        }

        /// <summary>
        /// Gets the new connection.
        /// </summary>
        public IFLDNetUpdatePartConnection NewConnection
        {
            get
            {
                return m_NewConnection;
            }
        }

        public AffectedParameterInfo LibSpecificCallUpdateInfo
        {
            get
            {
                return m_LibSpecificCallUpdateInfo;
            }
        }

        public bool IsLineInParameter
        {
            get
            {
                // This reads one bit of the shared m_UpdateInfoFlags field; the other five boolean
                // properties read their own bits of the same field.
                return UpdateElementHelper.IsFlagSet(m_UpdateInfoFlags, UpdateInfoFlags.IsLineInParameter);
            }
            private set
            {
                // The field is passed by ref so the helper can change this one flag in place
                // without touching the others.
                UpdateElementHelper.SetFlagState(ref m_UpdateInfoFlags, UpdateInfoFlags.IsLineInParameter, value);
            }
        }

        public bool IsLineOutParameter
        {
            get
            {
                return UpdateElementHelper.IsFlagSet(m_UpdateInfoFlags, UpdateInfoFlags.IsLineOutParameter);
            }
            private set
            {
                UpdateElementHelper.SetFlagState(ref m_UpdateInfoFlags, UpdateInfoFlags.IsLineOutParameter, value);
            }
        }

        public ILibraryParameterInfo NewLibraryParameterInfo
        {
            get
            {
                return m_NewLibraryParameterInfo;
            }
        }

        /// <summary>
        /// Get <see cref="ParameterRelation.RemoveSingleContact"/>
        /// </summary>
        public bool RemoveSingleContact
        {
            get
            {
                return UpdateElementHelper.IsFlagSet(m_UpdateInfoFlags, UpdateInfoFlags.RemoveSingleContact);
            }
            private set
            {
                UpdateElementHelper.SetFlagState(ref m_UpdateInfoFlags, UpdateInfoFlags.RemoveSingleContact, value);
            }
        }

        /// <summary>
        /// Get <see cref="ParameterRelation.RemoveSingleCoil"/>
        /// </summary>
        public bool RemoveSingleCoil
        {
            get
            {
                return UpdateElementHelper.IsFlagSet(m_UpdateInfoFlags, UpdateInfoFlags.RemoveSingleCoil);
            }
            private set
            {
                UpdateElementHelper.SetFlagState(ref m_UpdateInfoFlags, UpdateInfoFlags.RemoveSingleCoil, value);
            }
        }

        /// <summary>
        /// Get <see cref="ParameterRelation.UpdateInformationFlowInWire"/>
        /// </summary>
        public bool UpdateInformationFlowInWire
        {
            get
            {
                return UpdateElementHelper.IsFlagSet(m_UpdateInfoFlags, UpdateInfoFlags.UpdateInformationFlowInWire);
            }
            private set
            {
                UpdateElementHelper.SetFlagState(ref m_UpdateInfoFlags, UpdateInfoFlags.UpdateInformationFlowInWire, value);
            }
        }

        /// <summary>
        /// Get <see cref="ParameterRelation.InsertSingleContact"/>
        /// </summary>
        public bool InsertSingleContact
        {
            get
            {
                return UpdateElementHelper.IsFlagSet(m_UpdateInfoFlags, UpdateInfoFlags.InsertSingleContact);
            }
            private set
            {
                UpdateElementHelper.SetFlagState(ref m_UpdateInfoFlags, UpdateInfoFlags.InsertSingleContact, value);
            }
        }

        /// <summary>
        /// Get <see cref="ParameterRelation.InsertSingleCoil"/>
        /// </summary>
        public bool InsertSingleCoil
        {
            get
            {
                return UpdateElementHelper.IsFlagSet(m_UpdateInfoFlags, UpdateInfoFlags.InsertSingleCoil);
            }
            private set
            {
                UpdateElementHelper.SetFlagState(ref m_UpdateInfoFlags, UpdateInfoFlags.InsertSingleCoil, value);
            }
        }

        /// <summary>
        /// The power line index of the element wheere the connection belongs to.
        /// -1; if no specific power line index is given.
        /// </summary>
        public int PowerlineIndex
        {
            get
            {
                // -1 is the initial value and stays so unless a ParameterRelation supplied an
                // index.
                return m_PowerlineIndex;
            }
        }
        #endregion
    }
}

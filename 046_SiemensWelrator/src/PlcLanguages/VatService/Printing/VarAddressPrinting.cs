using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Printing.PropertyAdapters;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing
{
    /// <summary>
    /// A printable version of the <see cref="VarAddress"/>. This object exists for each <see cref="IVarLinePrinting"/>
    /// </summary>
    internal class VarAddressPrinting : IVarAddressPrinting, IDisposable
    {
        #region Private member variables

        /// <summary>
        /// Shows if this object is already disposed or not
        /// </summary>
        private bool m_IsDisposed;

        /// <summary>
        /// Shows if this object is in its disposing phase or not.
        /// </summary>
        private bool m_IsDisposing;

        /// <summary>
        /// Reference to the parent VarLinePrinting object.
        /// </summary>
        private VarLinePrinting m_VarLinePrinting;

        /// <summary>
        /// Reference to the operand to which the VarLinePrinting object is refering, or would like to refer to.
        /// </summary>
        private IIdent m_Ident;

        /// <summary>
        /// Reference to the address strategy. The strategy may ask the VarAddressPringing object.
        /// </summary>
        private IVarAddressPrintingStrategy m_Strategy;

        /// <summary>
        /// The generic debug data address, used by the internal debug component.
        /// </summary>
        private IDebugDataAddress m_DebugDataAddress;

        #endregion

        #region Internal Properties
        /// <summary>
        /// Shows if this object is already disposed or not
        /// </summary>
        internal bool IsDisposed
        {
            // Set only at the very end of Dispose(true), so it is still false while the strategy,
            // ident and debug address are being torn down.
            get { return m_IsDisposed; }
        }

        /// <summary>
        /// Shows if this object is in its disposing phase or not.
        /// </summary>
        internal bool IsDisposing
        {
            // Set by Dispose() before any member is released; a re-entrant Dispose() call during
            // that phase returns without doing anything.
            get { return m_IsDisposing; }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Returns the address as a string
        /// </summary>
        public String Address
        {
            // Delegates to the strategy chosen in Intialize; after Dispose the strategy is null,
            // so reading this then throws a NullReferenceException.
            get { return m_Strategy.Address; }
        }

        /// <summary>
        /// Returns the tag name as a string
        /// </summary>
        public String Symbol
        {
            get
            {
                return m_Strategy.Symbol;
            }
        }

        /// <summary>
        /// Gets the ident aware operand object
        /// </summary>
        internal IIdent Ident
        {
            get { return m_Ident; }
        }

        /// <summary>
        /// Gets the operand (<see cref="ISimpleAccess"/>), represeted by the VarAddress object
        /// </summary>
        public ISimaticStorage Operand
        {
            // Null when no operand was resolved (RefId not positive) or when the ident is not an
            // ISimaticStorage; callers must check for null.
            get { return Ident as ISimaticStorage; }
        }

        /// <summary>
        /// Gets the reference to the parent VarLinePrinting object.
        /// </summary>
        internal VarLinePrinting VarLinePrinting
        {
            get { return m_VarLinePrinting; }
        }

        /// <summary>
        /// Gets the object represented by the operand, which is currently displayed in the VarAddressPrinting.
        /// </summary>
        /// <remarks>
        /// The operand and the tag may represent two different things. For instance if you refer to an array element operand, you will have
        /// a tag (the systemtag A), but the operand will represent the DB content, indexed by the address structure.
        /// </remarks>
        internal ICoreObject Tag
        {
            get
            {
                // No operand means there is no tag to show, for example on an empty line.
                if (Operand == null)
                {
                    return null;
                }

                // Only ISimpleAccess exposes a TagRef, so every other operand kind, such as
                // IGlobalAccess, yields no tag.
                if (!(Operand is ISimpleAccess))
                {
                    return null;
                }

                // if a TRef ist set we do not need the tag referenced by ISimpleAccess
                if ((Operand as ISimpleAccess).TagRef.IsTRef)
                {
                    return null;
                }

                // Returned as the tag whose ITagAddress supplies the logical address when the line
                // has no display address of its own.
                return (Operand as ISimpleAccess).TagRef;
            }
        }

        /// <summary>
        /// Returns the dedicated debug data object, which is used by the connection (watch table logic).
        /// This is used to debug the PLCs values.
        /// </summary>
        public IDebugDataAddress DebugDataAddress
        {
            // Null whenever the operand is missing, is of another kind, or has a syntax or data
            // type error; the connection gets no debug address for such lines.
            get { return m_DebugDataAddress; }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Returns true if it is a member without memory in the DB
        /// </summary>
        public bool IsMemberWithoutMemoryInDB()
        {
            return VatUtilities.IsMemberWithoutMemoryInDB(Ident);
        }
        #endregion

        #region Constructor and destructor
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="line">A reference to the <see cref="IVarLinePrinting"/> object</param>
        public VarAddressPrinting(VarLinePrinting line)
        {
            m_VarLinePrinting = line;
            // The parent must be assigned first, because Intialize reads the table, RefId and
            // debug device through it.
            Intialize();
        }

        /// <summary>
        /// Dispose all sources the VarAddressPrinting has occupied.
        /// </summary>
        public void Dispose()
        {
            //do not dispose anything, if this object has been disposed before.
            if (m_IsDisposed == true)
            {
                return;
            }

            //do not dispose anything, if it is in the disposing phase. Avoid recursions
            if (m_IsDisposing == true)
            {
                return;
            }

            // Set before the real work, so that a nested Dispose() call made while members are
            // being released returns early.
            m_IsDisposing = true;

            // Dispose all managed objects and return.
            Dispose(true);

            // Only called after a full dispose; no finalizer is shown, so this has no effect
            // beyond the standard contract.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Intializes this object
        /// </summary>
        private void Intialize()
        {
            #region Validity checks

            // Every later step needs the parent line and its table, so creation fails at once
            // without it.
            if (m_VarLinePrinting == null)
            {
                throw new VatServiceException("Cannot initialze the VarAddressPrinting object. The VarLinePrinting object could not be found.");
            }

            #endregion

            #region set the address calculation strategy

            // Only force tables on an S7-300 target get the strategy that adds a periphery suffix;
            // watch tables and all other targets use the default strategy.
            if (m_VarLinePrinting.Table.IsForceTable == true)
            {
                PlcScope scope = IecplUtilities.GetTargetInfo(m_VarLinePrinting.Table.GetTarget()).PlcScope;

                switch (scope)
                {
                    case PlcScope.PlcS7300:
                        m_Strategy = new VarAddressPrintingS7300ForceStrategy(this);
                        break;

                    default:
                        m_Strategy = new VarAddressPrintingDefaultStrategy(this);
                        break;
                }
            }
            else
            {
                m_Strategy = new VarAddressPrintingDefaultStrategy(this);
            }
            #endregion

            #region Intialize operand

            // A RefId of zero or below means the line refers to no operand, so m_Ident and Operand
            // remain null.
            if (m_VarLinePrinting.RefId > 0)
            {
                m_Ident = m_VarLinePrinting.Table.IdentManager.Get(m_VarLinePrinting.RefId);
            }

            #endregion

            #region Initialize debug data access

            //If the operand is not null and it is an ISimpleAccess or an IGlobalAccess, which is syntactically and data type wise correct, we want the 
            //designated debug data object.
            if (Operand != null)
            {
                // The debug data address is created only for operands that are well formed and
                // correctly typed, so the debug device never receives a faulty operand.
                if (Operand is ISimpleAccess || Operand is IGlobalAccess)
                {
                    if (VatValidationHelper.IsSyntaxErrorOperand(Operand) == false && VatValidationHelper.IsDataTypeErrorOperand(Operand, false) == false)
                    {
                        m_DebugDataAddress = m_VarLinePrinting.Table.DebugDevice.CreateDataAddress(Operand);
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Dispose all managed objects if not already i the disposing phase. If cleanManagedResources is false, nothing happens.
        /// </summary>
        /// <param name="cleanManagedResources"></param>
        private void Dispose(Boolean cleanManagedResources)
        {
            // With false nothing is released and m_IsDisposed is not set.
            if (cleanManagedResources == true)
            {
                #region Clean managed resources

                m_Strategy = null;
                m_Ident = null;

                if (m_DebugDataAddress != null)
                {
                    // This object created the debug data address through the debug device, so it
                    // is the owner and releases it here.
                    m_DebugDataAddress.Dispose();
                    m_DebugDataAddress = null;
                }

                m_VarLinePrinting = null;

                // Set last, so IsDisposed reports true only once every member has been released.
                m_IsDisposed = true;

                #endregion
            }
        }
        #endregion
    }
}

using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// This class realizes the facade pattern for the FLD debug information.
    /// </summary>
    [SuppressMessage( "Style", "IDE0090:Use 'new(...)'", Justification = "To stay downport compatible." )]
    internal abstract class DebugUnitSupplierFacadeBase : DebugUnitSupplier,
                                                         IDebugUnitBreakPointSupplier,
                                                         IDebugUnitSupplierForReverseLookupClassicTargetV12_0
    {
        #region attributes
        /// <summary>
        /// The attached <seealso cref="IDebugUnitSupplier"/>.
        /// </summary>
        private IDebugUnitSupplier m_AttachedDebugUnitSupplier;

        /// <summary>
        /// The attached <seealso cref="IDebugUnitBreakPointSupplier"/>.
        /// </summary>
        private IDebugUnitBreakPointSupplier m_AttachedDebugUnitBreakPointSupplier;
        #endregion attributes

        #region methods

		#region method GetDebugUnitSupplierFromDebugInformationFactory
        /// <summary>
        /// Gets the attached debug unit supplier from the given debug information factory.
        /// </summary>
        /// <param name="debugInformationFactory">The debug information factory maintaining
        /// and triggering creation of the correct sub debug unit supplier.</param>
        /// <returns>The created debug unit supplier.</returns>
        protected abstract IDebugUnitSupplier GetDebugUnitSupplierFromDebugInformationFactory( IDebugInformationFactory debugInformationFactory );
        #endregion method GetDebugUnitSupplierFromDebugInformationFactory

        #region method CheckAttachedDebugUnitSupplierExists
		/// <summary>
        /// Checks whether the attached debug unit supplier has already been calculated if not creates the attached debug unit supplier.
        /// </summary>
        protected void CheckAttachedDebugUnitSupplierExists()
		{
            // for KHP block the flag should not be set, in order to allow later debugging on locked block
			if ( m_AttachedDebugUnitSupplier == null && ( !IsConnectedToLockedKHPBlock() ) )
            {
                // Creation is skipped while the block is a locked KHP block, so the supplier stays
                // null and creation is tried again on a later call once the block can be debugged.
                CreateDebugUnitSupplier();
            }
		}
        #endregion method CheckAttachedDebugUnitSupplierExists

        #region method CheckAttachedDebugUnitBreakPointSupplierExists
        /// <summary>
        /// Checks whether the attached debug unit break point supplier has already been calculated if not creates the attached debug unit break point supplier.
        /// </summary>
        protected void CheckAttachedDebugUnitBreakPointSupplierExists()
        {
            // The break point supplier is obtained from the debug unit supplier, so that supplier
            // has to exist first; if it could not be created, the break point supplier stays null.
            CheckAttachedDebugUnitSupplierExists();

			// The break point supplier is requested only once and kept; it stays null when the
			// attached supplier is no IServiceProvider or does not offer the service, and is then
			// requested again on the next call.
			if ( m_AttachedDebugUnitBreakPointSupplier == null && m_AttachedDebugUnitSupplier != null &&
                m_AttachedDebugUnitSupplier is IServiceProvider )
            {
                m_AttachedDebugUnitBreakPointSupplier = ( m_AttachedDebugUnitSupplier as IServiceProvider ).GetService(
                    typeof( IDebugUnitBreakPointSupplier ) ) as IDebugUnitBreakPointSupplier;
            }
        }
        #endregion method CheckAttachedDebugUnitBreakPointSupplierExists

        #region method CheckIsAttachedToCompileUnitThrowExceptionIfItIsNot
		/// <summary>
        /// Checks whether this DLC is attached to a compile unit and throws an exception if it is not.
        /// </summary>
        /// <exception cref="DebugInformationException">Thrown if this DLC is not attached to a compile unit.</exception>
        protected void CheckIsAttachedToCompileUnitThrowExceptionIfItIsNot()
		{
			// Every operation that needs the compile unit runs between AttachCompileUnit and
			// DetachCompileUnit; calling it outside that window is a usage error and not a lookup
			// miss.
			if ( !IsAttachedToCompileUnit )
            {
                throw new DebugInformationException( "This method requires a call to AttachCompileUnit befor and a call to DetachCompileUnit after it, but the attach has not been called." );
            }
		}
        #endregion method CheckIsAttachedToCompileUnitThrowExceptionIfItIsNot

        #region method GetDebugInformationXmlVersionString
        /// <summary>
		/// Gets the debug information xml version string;
        /// </summary>
        /// <returns>The debug information xml version string, or empty if the debug information xml does not exist or could not be read.</returns>
        protected string GetDebugInformationXmlVersionString()
        {
            // An empty string signals that no version could be determined; CreateDebugUnitSupplier
            // then leaves the supplier unset.
            string debugInformationXmlVersionString = string.Empty;

            ICompileUnit cu = CompileUnit;
            // Without debug unit information, or with empty information, there is no XML to read a
            // version from.
            if ( ( cu != null ) && ( cu.DebugUnitInformation != null ) && ( !cu.DebugUnitInformation.IsEmpty ) )
            {
                IDebugInformationManager idiManager = new DebugInformationManagerGeneral( cu );
                if ( idiManager != null )
                {
                    // The version string picks which version-specific debug information factory is
                    // used.
                    debugInformationXmlVersionString = idiManager.GetXmlVersionString( cu.DebugUnitInformation.ReadFromXmlReader() );
                }
            }

            return debugInformationXmlVersionString;
        }
        #endregion method GetDebugInformationXmlVersionString
        #endregion methods


        #region constructors
		/// <summary>
        /// Constructor
        /// </summary>
        public DebugUnitSupplierFacadeBase()
		{
		}
        #endregion constructors


        #region properties
        /// <summary>
        /// Gets or sets the attached <seealso cref="IDebugUnitSupplier"/>.
        /// </summary>
        protected IDebugUnitSupplier AttachedDebugUnitSupplier
        {
            get
            {
                return m_AttachedDebugUnitSupplier;
            }
            set
            {
                m_AttachedDebugUnitSupplier = value;
            }
        }

        /// <summary>
        /// Gets the attached <seealso cref="IDebugUnitBreakPointSupplier"/>.
        /// </summary>
        protected IDebugUnitBreakPointSupplier AttachedDebugUnitBreakPointSupplier
        {
            get
            {
                return m_AttachedDebugUnitBreakPointSupplier;
            }
        }
        #endregion properties


        #region IDebugUnitSupplier members
        /// <summary>
        /// This function does the cleanup job. It is used to reset some objects.
        /// </summary>
        public override void CleanUp( IDebugJob debugJob )
        {
			// Without an attached supplier there is nothing to clean up, so the call does nothing.
			if ( AttachedDebugUnitSupplier != null )
            {
                AttachedDebugUnitSupplier.CleanUp( debugJob );
            }
        }

        /// <summary>
        /// Detaches from the current <seealso cref="ICompileUnit"/>.
        /// </summary>
        public override void DetachCompileUnit()
        {
            // The supplier is cleared after it detaches, so the next access after a new attach
            // creates a fresh one for the new compile unit.
            if ( AttachedDebugUnitSupplier != null )
            {
                AttachedDebugUnitSupplier.DetachCompileUnit();
				AttachedDebugUnitSupplier = null;
				m_AttachedDebugUnitBreakPointSupplier = null;
            }
            // The base detach runs last, because the attached supplier is detached while
            // CompileUnit is still set.
            base.DetachCompileUnit();
        }

        /// <summary>
        /// This function calculates for a given element id the corresponding SAC value.
        /// </summary>
        /// <param name="UId">The unique id of the FLD object</param>
        /// <returns>
        /// Returns the SAC of the given element or -1 if the corresponding element could not be found.
        /// </returns>
        public override long GetSAC( int UId )
        {
            // The supplier is created lazily on first use; it stays null for a locked KHP block or
            // when no version or factory is found.
            CheckAttachedDebugUnitSupplierExists();

            if ( AttachedDebugUnitSupplier != null )
            {
                return AttachedDebugUnitSupplier.GetSAC( UId );
            }

            // A result of -1 means no SAC, the same value returned when the element is not found.
            return -1;
        }

        /// <summary>
        /// Called to get SAC for the given CallPathTrigger
        /// </summary>
        /// <param name="UId">The unique id of the FLD object</param>
        /// <returns>The SAC for the given trigger</returns>
        public override long GetSACForCallPathTrigger( int UId )
		{
            CheckAttachedDebugUnitSupplierExists();

            if ( AttachedDebugUnitSupplier != null )
            {
                return AttachedDebugUnitSupplier.GetSACForCallPathTrigger( UId );
            }

            // A result of -1 means no SAC, as for GetSAC.
            return -1;
		}

        /// <summary>
        /// This function indicates if this IDlc object is attached to a compile unit. 
        /// </summary>
        public override bool IsAttachedToCompileUnit
        {
            get
            {
                return CompileUnit != null;
            }
        }

        /// <summary>
        /// This function recalculates all debug value relevant information of its connected compile unit.
        /// </summary>
        /// <param name="identDebugValueRecalculationContainer">The container object that stores relevant debug information to ensure increased performance.</param>
        public override void Recalculate( IIdentDebugValueRecalculationContainer identDebugValueRecalculationContainer )
        {
            // The attach check comes first, so a missing compile unit raises an exception before
            // any supplier creation is tried.
            CheckIsAttachedToCompileUnitThrowExceptionIfItIsNot();
            CheckAttachedDebugUnitSupplierExists();

            if ( AttachedDebugUnitSupplier != null )
            {
                AttachedDebugUnitSupplier.Recalculate( identDebugValueRecalculationContainer );
            }
        }
        #endregion IDebugUnitSupplier members


        #region private methods
        /// <summary>
        /// Creates the debug unit supplier for the attached compile unit.
        /// Before the debug unit supplier is created, the correct debug information access
        /// path is determined.
        /// </summary>
        private void CreateDebugUnitSupplier()
        {
            // The version string decides which factory, and so which version-specific supplier, is
            // used.
            string debugInformationXmlVersionString = GetDebugInformationXmlVersionString();

            if ( string.IsNullOrEmpty( debugInformationXmlVersionString ) )
            {
                // With no version, the supplier stays null and every facaded call falls back to
                // its default result.
                AttachedDebugUnitSupplier = null;
                return;
            }

            // Dereferencing CompileUnit.Parent here assumes a compile unit with a parent, which
            // holds because a non-empty version string needs a compile unit with debug
            // information.
            IDebugInformationFactory debugInformationFactory = DebugInformationFactory.GetDebugInformationFactoryFromCompileUnitVersionString( CompileUnit.Parent.PLC, debugInformationXmlVersionString );
            if ( debugInformationFactory != null )
            {
                AttachedDebugUnitSupplier = GetDebugUnitSupplierFromDebugInformationFactory( debugInformationFactory );
            }

            // The factory may be missing, or it may return no supplier; either way an invalid
            // debug information version message is shown for the block.
            if ( AttachedDebugUnitSupplier == null )
            {
                AttachedDebugUnitSupplier = null;
                if (CompileUnit?.Parent != null)
                {
					DebugInformationCommonHelper.PrintInvalidDIVerisonErrorMessage( CompileUnit.Parent );
                }
            }
            else
            {
                // The new supplier is attached to the same compile unit, so it matches this
                // facade's attach state.
                AttachedDebugUnitSupplier.AttachCompileUnit( CompileUnit );
            }
        }

        /// <summary>
        /// This method checks if the block has to be activated and if it is a KHP block.
        /// </summary>
        /// <returns>Whether the block is activating (needed for online) and if a KHP block has been activated</returns>
        private bool IsConnectedToLockedKHPBlock()
		{
			bool result = false;
            if ( CompileUnit != null )
            {
                ICodeBlock codeBlock = CompileUnit.Parent as ICodeBlock;
                if ( codeBlock != null )
                {
					// The KHP decision is made by the block supplier facade so that both facades
					// agree for the same block.
					result = DebugBlockSupplierFacadeBase.IsConnectedToLockedKHPBlock(codeBlock);
                }
            }
            return result;
        }
        #endregion private methods


        #region IServiceProvider member
        /// <summary>
        /// Provides a service of the requested type.
        /// </summary>
        /// <param name="serviceType">Type of the service to be provided.</param>
        /// <returns>Service instance or null.</returns>
        public override object GetService(Type serviceType)
        {
            // Services from the base class take priority; the facade supplies only what the base
            // class does not.
            object result = base.GetService(serviceType);

            if (result == null)
            {
                if ( serviceType == typeof( IDebugUnitBreakPointSupplier ) )
                {
                    // The break point supplier is created on demand, so asking for the service may
                    // return null when no supplier can be created.
                    CheckAttachedDebugUnitBreakPointSupplierExists();
                    result = m_AttachedDebugUnitBreakPointSupplier;
                }

                else if ( serviceType == typeof( IDebugUnitSupplierForReverseLookupClassicTargetV12_0 ) )
                {
					CheckAttachedDebugUnitSupplierExists();
                    // The facade itself is returned as the reverse lookup service so that calls go
                    // through the lazy creation and the null fallbacks; the check above only
                    // creates the supplier early.
                    result = this;
                }
            }
            return result;
        }

        /// <summary>
        /// Detaches complete from this <seealso cref="ICompileUnit"/>.
        /// </summary>
        public override void Detach()
        {
			// Only the references are dropped here; the supplier is not told to detach, because
			// PreDetach or DetachCompileUnit handle that.
			m_AttachedDebugUnitBreakPointSupplier = null;

			if ( m_AttachedDebugUnitSupplier != null )
            {
                m_AttachedDebugUnitSupplier = null;
            }
			
			// call base class detach
            base.Detach();
        }

		/// <summary>
        /// This member allows processing before DetachCompileUnit() is called by the PLDebugProvider
        /// to cleanup. The members of the interface could not be used at this time.
        /// </summary>
        public override void PreDetach()
        {
            // The supplier detaches before the base PreDetach, and only if it is still attached,
            // so it is never detached twice.
            if( ( m_AttachedDebugUnitSupplier != null ) && ( m_AttachedDebugUnitSupplier.IsAttachedToCompileUnit ) )
            {
                m_AttachedDebugUnitSupplier.DetachCompileUnit();
            }
            base.PreDetach();
        }
        #endregion
        

        #region facaded IDebugUnitBreakPointSupplier members
        /// <summary>
        /// Calculates the next break point address in systemviewable mode
        /// </summary>
        /// <param name="sac">SAC at which searching starts</param>
		/// <param name="includedAddress">Search may be for the next statement which does NOT start at the given sac.</param>
        /// <param name="stepInto">In stepInto mode every SAC can be a next break point address</param>
        /// <param name="isVisible">Result parameter whether the next break point address is visible or not</param>
        /// <param name="nextBreakPointSac">Result parameter for the next break point address</param>
        /// <param name="statementLength">Result parameter for the length of the next statement</param>
        /// <param name="uId">Result parameter reference to the corresponding element in the meant diagram</param>
        /// <param name="useBreakpointBeforeExecution"><c>true</c> if break point is meant to be positioned/used before execution of the statement; 
        /// <c>false</c> if break point is meant to be positioned/used before execution of the next (but internally generated) statement.</param>
        /// <returns>To indicate the DebugUnitSuppliers internal search result</returns>        
        public FoundSAC CalcNextBreakPointAddress(long sac, bool includedAddress, bool stepInto, out bool isVisible, out long nextBreakPointSac, out int statementLength, out int uId, out bool useBreakpointBeforeExecution)
        {
            CheckAttachedDebugUnitBreakPointSupplierExists();

            // Defaults
            isVisible = false;
            // These defaults, with FoundSAC.Error, are what the caller receives whenever no break
            // point supplier is available.
            nextBreakPointSac = -1;
            statementLength = -1;
            uId = 0;
            useBreakpointBeforeExecution = false;
            FoundSAC result = FoundSAC.Error;

            if ( m_AttachedDebugUnitBreakPointSupplier != null)
            {
                result = m_AttachedDebugUnitBreakPointSupplier.CalcNextBreakPointAddress( sac, includedAddress, stepInto, out isVisible, out nextBreakPointSac, out statementLength, out uId, out useBreakpointBeforeExecution );
            }

            return result;
        }

        /// <summary>
        /// This method returns the corresponding element id of a given SAC.
        /// </summary>
        /// <param name="sac">The SAC from where to resolve the element id.</param>
        /// <param name="uId">The corresponding element id for the given SAC.</param>
        /// <returns>true if successful; false otherwise.</returns>
        public bool GetIdFromSac( long sac, out int uId )
        {
            CheckAttachedDebugUnitBreakPointSupplierExists();

            // uId stays 0 and the result false when no break point supplier exists.
            uId = 0;
            bool result = false;

            if ( m_AttachedDebugUnitBreakPointSupplier != null )
            {
                result = m_AttachedDebugUnitBreakPointSupplier.GetIdFromSac( sac, out uId );
            }

            return result;
        }

        /// <summary>
        /// This method returns the corresponding SAC of a given element id.
        /// </summary>
        /// <param name="uId">The element id from where to resolve the SAC.</param>
        /// <param name="sac">The corresponding SAC for the given element id.</param>
        /// <param name="statementLength">This method supports technologic elements except SBAUST. The statement length of the given FLD statement or 0 if it is a coil.</param>
        /// <param name="useBreakpointBeforeExecution">If the SAC works with options DebugSAC_TOP* than <c>true</c> should be returned. If setting a break point without executing it, this flag could be used to display that break point in a different manner.</param>
        /// <returns>true if successful; false otherwise.</returns>
        public bool GetSacFromId( int uId, out long sac, out int statementLength, out bool useBreakpointBeforeExecution )
        {
            CheckAttachedDebugUnitBreakPointSupplierExists();
            
            // Defaults
            sac = -1;
            statementLength = -1;
            // The default is true, unlike CalcNextBreakPointAddress, whose default is false; the
            // result is still false, so callers should only rely on it on success.
            useBreakpointBeforeExecution = true;
            bool result = false;

            if ( m_AttachedDebugUnitBreakPointSupplier != null )
            {
                result = m_AttachedDebugUnitBreakPointSupplier.GetSacFromId( uId, out sac, out statementLength, out useBreakpointBeforeExecution );
            }

            return result;
        }

        /// <summary>
        /// Gets the net UID that belongs to the given SAC value.
        /// </summary>
        /// <param name="SAC">The SAC of interest</param>
        /// <returns>
        /// The concatenation of the uids of all network elements, like it is done with
        /// IDebugUnitSupplierForNewFLDBlockv10_2.GetNetUid. Whereas the delimiter of the
        /// uids in the returned string is the empty string.
        /// If nothing was found, -1 is returned.
        /// </returns>
		[SuppressMessage( "Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "value", Justification = "Keep it like that" )]
        int IDebugUnitSupplierForReverseLookupClassicTargetV12_0.GetNetUId( long SAC )
        {
            // The cast is tested, because a version-specific supplier need not implement reverse
            // lookup; in that case -1 is returned.
            CheckAttachedDebugUnitSupplierExists();

            if ( AttachedDebugUnitSupplier is IDebugUnitSupplierForReverseLookupClassicTargetV12_0 )
            {
                return ( AttachedDebugUnitSupplier as IDebugUnitSupplierForReverseLookupClassicTargetV12_0 ).GetNetUId( SAC );
            }

            return -1;
        }
        #endregion facaded IDebugUnitBreakPointSupplier members
    }
}

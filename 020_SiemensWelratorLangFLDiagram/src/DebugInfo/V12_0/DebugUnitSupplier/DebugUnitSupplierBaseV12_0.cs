#region Using directives
using Siemens.Automation.DomainServices.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier
{
	/// <summary>
	/// Describes the base class for debug unit suppliers.
	/// </summary>
	internal abstract class DebugUnitSupplierBaseV12_0 :
		IDebugUnitSupplier
	{
		#region Construction and Destruction

		/// <summary>
		/// The default class constructor.
		/// </summary>
		public DebugUnitSupplierBaseV12_0 (IDebugInformationFactory debugInformationFactory)
		{
			// Rejecting null here means DebugInformationFactory is never null, because the field
			// is set only in this constructor.
			if (debugInformationFactory == null)
			{
				throw new ArgumentNullException ("debugInformationFactory");
			}
			m_DebugInformationFactory = debugInformationFactory;
		}

		#endregion

		#region IDebugUnitSupplier Members

		/// <summary>
		/// Propery which contains the compile unit associated with this
		/// instance..
		/// </summary>
		/// <value>
		/// The ICompileUnit associated with this
		/// instance, if there is no CompileUnit associated
		/// null is returned.
		/// </value>
		internal ICompileUnit CompileUnit
		{
			get
			{
				// This is null before AttachCompileUnit runs and again after DetachCompileUnit.
				return (m_CompileUnit);
			}
		}

		/// <summary>
		/// Property which contains the debug information factory associated with 
		/// this instance.
		/// </summary>
		/// <value>
		/// Instance of IDebugInformationFactory.
		/// </value>
		protected IDebugInformationFactory DebugInformationFactory
		{
			get
			{
				return (m_DebugInformationFactory);
			}
		}

		/// <summary>
		/// Property which contains the block logic extraction interface associated with 
		/// this object. 
		/// </summary>
		/// <value>
		/// Instance of IBlockLogicExtractionInterface. 
		/// </value>
		protected IBlockLogicExtractionInterface BlockLogicExtractionInterface { get; private set; }

		/// <summary>
		/// Property which returns an instance of an AWLAccessExtension to 
		/// be used in the creation of method calls for IdbRead and IdbWrite methods.
		/// </summary>
		/// <value>
		/// Instance of IAwlAccessExtension
		/// </value>
		protected IAwlAccessExtension AwlAccessExtension
		{
			get
			{
				// The extension is created once and then reused. This needs AttachCompileUnit to
				// have run first, because until then BlockLogicExtractionInterface is null and
				// this call fails.
				if (m_AwlAccessExtension == null)
				{
					// A later AttachCompileUnit with a different parent does not replace an
					// extension that was already created here.
					m_AwlAccessExtension = BlockLogicExtractionInterface.CreateAwlAccessExtension();
				}
				return (m_AwlAccessExtension);
			}
		}

		/// <summary>
		/// Method which will attach a debug unit supplier to its associated compile unit.
		/// </summary>
		/// <param name="compileUnit">
		/// An ICompileUnit to associate with this debug unit supplier.
		/// </param>
		public virtual void AttachCompileUnit (ICompileUnit compileUnit)
		{
			// Null is rejected so that IsAttachedToCompileUnit only reports real attachments. The
			// unit's Parent must also be an IIECPLObject, or the cast that looks up the extraction
			// service throws.
			if (compileUnit == null)
			{
				throw new ArgumentNullException ("compileUnit");
			}

			// Set the compile unit.
			m_CompileUnit = compileUnit;

            // Get cached block logic extraction interface 
            BlockLogicExtractionInterface = ((IIECPLObject)m_CompileUnit.Parent).DlcLocater().GetCommonService<IBlockLogicExtractionInterface>();
		}

		/// <summary>
		/// Method which will clean up any associations which have been built
		/// between CodeObjects fromDebugInfoV12_0 and CodeObjects fromDebugInfoV11.
		/// </summary>
		/// <param name="debugJob">
		/// An IDebugJob containing information about a PLC debugging session.
		/// </param>
		public virtual void CleanUp (IDebugJob debugJob)
		{
		}

		/// <summary>
		/// Method which will detach a debug unit supplier from its associated CompileUnit.
		/// </summary>
		public virtual void DetachCompileUnit ()
		{
			// Only the compile unit is cleared. BlockLogicExtractionInterface and any cached
			// AwlAccessExtension keep their values after detaching.
			m_CompileUnit = null;
		}

		/// <summary>
		/// Method which obtains a UID associated with a given SAC. The UID is the persistent 
		/// identifier associated with a language construct which is unique across 
		/// versions and languages of the PLC development system.
		/// </summary>
		/// <param name="SAC">
		/// The SAC (or run-time address, as it is referenced within the machine code of the PLC).
		/// </param>
		/// <returns>
		/// An integer representing the UID associated with the given SAC, -1 by default.
		/// </returns>
		public virtual int GetNetUId (Int64 SAC)
		{
			// -1 means no UID is known. Derived suppliers override this to map real addresses.
			return (-1);
		}
		/// <summary>
		/// Method which determines if an instance of IDebugUnitSupplier is attached to an ICompileUnit.
		/// </summary>
		/// <returns>
		/// True if the debug unit supplier is attached
		/// to a compile unit, False otherwise.
		/// </returns>
		public virtual bool IsAttachedToCompileUnit
		{
			get
			{
				// Attachment depends only on m_CompileUnit, so it follows AttachCompileUnit and
				// DetachCompileUnit directly.
				return (m_CompileUnit != null);
			}
		}

		/// <summary>
		/// Method which recalculates the precise data types of all ident debug values created this
		/// IDebugUnitSupplier as stored in the identDebugValueRecalculationContainer. This method 
		/// iterates the provided ident debug values and has to verify as well in this step, that all ident 
		/// debug values are valid.
		/// </summary>
		/// <param name="identDebugValueRecalculationContainer">The ident debug value
		/// recalculation container holding all debug values for which to recalculation their precise type 
		/// information.</param>
		public virtual void Recalculate (IIdentDebugValueRecalculationContainer identDebugValueRecalculationContainer)
		{
		}

		/// <summary>
		/// Method which obtains a SAC associated with a given UID. UID is the persistent 
		/// identifier associated with a language construct which is unique across 
		/// versions and languages of the PLC development system.
		/// </summary>
		/// <param name="UId">
		/// An integer representing the UID of a language construct.
		/// </param>
		/// <returns>
		/// The SAC (or run-time address, as it is referenced within the machine code of the PLC)
		/// for the element associated with the given UID, -1 by default.
		/// </returns>
		public virtual Int64 GetSAC (int UId)
		{
			// -1 means no run-time address is known for the UID.
			return (-1);
		}

		/// <summary>
		/// Method which obtains a SAC to be used as a call path trigger associated with a given UID. 
		/// UID is the persistent identifier associated with a language construct which is unique across 
		/// versions and languages of the PLC development system.
		/// </summary>
		/// <param name="UId">
		/// An integer representing the UID of a language construct.
		/// </param>
		/// <returns>
		/// The SAC (or run-time address, as it is referenced within the machine code of the PLC)
		/// for the call path trigger associated with the given UID, -1 by default.
		/// </returns>
		public virtual Int64 GetSACForCallPathTrigger (int UId)
		{
			// -1 means no call path trigger address is known for the UID.
			return (-1);
		}

		#endregion

		#region IServiceProvider Members

		/// <summary>
		/// Method which provides another located service.
		/// </summary>
		/// <param name="serviceType">
		/// Type representation of a specific interface.
		/// </param>
		/// <returns>
		/// An instance of the selected service or null if it could not be provided.
		/// </returns>
		public virtual object GetService (Type serviceType)
		{
			object service = null;

            // Only IDebugUnitSupplier is answered, with this instance, and every other type yields
            // null. Overrides can add services and fall back to this method.
            if (serviceType == typeof(IDebugUnitSupplier))
            {
                return this;
            }
			return (service);
		}

		#endregion

		#region IDisposable

		/// <summary>
		/// Simplfied dispose pattern.
		/// </summary>
		public void Dispose ()
		{
			// All disposal work runs through the virtual overload, so derived classes extend
			// Dispose(bool) rather than this method.
			Dispose (true);

			// This tells the runtime that no finalizer run is needed once disposal has finished.
			GC.SuppressFinalize (this);
		}

		/// <summary>
		/// Dispose
		/// </summary>
		/// <param name="disposing">
		/// Defines the context for the disposing
		/// </param>
		protected virtual void Dispose (bool disposing)
		{
			// Check to see if Dispose has already been called.
			if (m_Disposed)
			{
				//do not run twice
				return;
			}

			// The base class releases nothing itself, and the flag only makes repeated calls
			// return early. Overrides should do their own release and then call this base method.
			m_Disposed = true;
		}

		#endregion

		#region Private fields

		/// <summary>
		/// Container for data needed to create code objects for debugging information.
		/// </summary>
		private IDebugInformationFactory m_DebugInformationFactory;

		/// <summary>
		/// Helper class which creates AWL accesses for IdbRead and IdbWrite methods.
		/// </summary>
		private IAwlAccessExtension m_AwlAccessExtension;

		/// <summary>
		/// Holds information on whether this instance has already been disposed.
		/// </summary>
		private bool m_Disposed;

		/// <summary>
		/// The compile unit which belongs to the current debug unit supplier.
		/// </summary>
		private ICompileUnit m_CompileUnit;

		#endregion Private fields
    }
}

using System;

using Siemens.Welrator.Safety.F_AL.BL.Interfaces;
using Siemens.Welrator.Safety.FAL.CLR.Internal;

namespace Siemens.Welrator.Safety.FAL.CLR.Internal
{
	/// <summary>
	/// This is the BackplaneBusMaster_Wrapper class. It represents the backplane bus master. It is only a wrapper that delegate the call to the 
	/// unmanaged native part of the wrapper.
	/// </summary>
	internal class BackplaneBusMaster_Wrapper : IBackplaneBusMaster_Wrapper, IDisposable
	{
		/// <summary>
		/// Native pointer handed on to every module created by this bus master; its lifetime is
		/// owned by the native side.
		/// </summary>
		unsafe private IBackplaneBusMaster m_backplaneBusMaster;
		unsafe private ICyclicLedFlashManager m_cyclicLedFlashManager;
        /// <summary>
        /// Module wrappers are built through the factory interface, so the factory decides which
        /// concrete wrapper is returned.
        /// </summary>
        private IF_AL_Factory m_factory;

		/// <summary>
		/// The constructor of the BackplaneBusMaster_Wrapper class. Argument "backplaneBusMaster" is the
		/// pointer to the backplane bus master of the native c++ wrapper.
		/// </summary>
		unsafe public BackplaneBusMaster_Wrapper( IF_AL_Factory factory, IBackplaneBusMaster backplaneBusMaster,  ICyclicLedFlashManager cyclicLedFlashManager )
		{
            m_factory = factory;
            m_backplaneBusMaster = backplaneBusMaster;
			m_cyclicLedFlashManager = cyclicLedFlashManager;
		}

		unsafe void AfterConstruct( )
		{
		}

		unsafe void BeforeDestruct( )
		{
		}

		/// <summary>
		/// Reads the information of the backplane bus master, its serial number.
		/// </summary>
		public virtual IBackplaneBusMasterInformation_Wrapper LoadBackplaneBusMasterInformation( )
		{
			return m_factory.CreateBackplaneBusMasterInformation_Wrapper( m_backplaneBusMaster.LoadBackplaneBusMasterInformation() );
		}

		/// <summary>
		/// Call this function to create one F-Module.
		/// </summary>
		/// <param name="slot">
		/// The element "slot" holds the slot number of the F-Module.
		/// </param>
		/// <param name="slotOffset">
		/// The element "slotOffset" holds the slot offset, which is the logical start address in the process image.
		/// </param>
		/// <param name="fSourceAdress">
		/// The element "fSourceAdress" holds the source address of the F-Module.
		/// </param>
		/// <param name="fDestinationAdress">
		/// The element "fDestinationAdress" holds the destination address of the F-Module.
		/// </param>
		/// <param name="numberOfFModule">
		/// The parameter "numberOfFModule" is the index of the module to be wrapped.
		/// </param>
		/// <param name="numberOfAllFModules">
		/// The parameter "numberOfAllFModules" is the count of all F-Modules.
		/// </param>
		/// <returns> 
		/// Shows the newly created IModule_Wrapper.
		/// </returns>
		public virtual IModule_Wrapper CreateNewModule( System.Int32 slot, System.Int32 slotOffset,
  System.Int32 fSourceAdress, System.Int32 fDestinationAdress, System.Int32 numberOfFModule,
 System.Int32 numberOfAllFModules)
        {
      
            unsafe
            {

                // Only upper bounds are checked: slot up to 255 and both addresses up to 65535,
                // the range of an unsigned 16-bit value. Negative values pass, and slotOffset is
                // not checked at all.
                if (slot <= 255 && fSourceAdress <= 65535 && fDestinationAdress <= 65535)
                {
                    IModule_Wrapper retModule = m_factory.CreateModule_Wrapper( m_backplaneBusMaster, slot, slotOffset,
                        fSourceAdress, fDestinationAdress, numberOfFModule, numberOfAllFModules,
                        m_cyclicLedFlashManager );

                    // Keeps this wrapper alive until the native pointer has been passed on, so it
                    // cannot be finalized during the factory call.
                    System.GC.KeepAlive(this);

                    return retModule;
                }
                else
                {
                    // Throws the base exception type, so callers cannot tell which of the three
                    // values failed.
                    throw new F_AL_Wrapper_Exception("Value out of Range");
                }
            }
        }

		/// <summary>
		/// This function is used to create a new module wrapper of an F-Module.
		/// </summary>
		/// <param name="slot">
		/// Holds the slot number of the new F-Module.
		/// </param>
		/// <param name="slotOffset">
		/// Holds the offset of for the first bit of an F-Module in the process image.
		/// </param>
		/// <param name="fSourceAdress">
		/// Holds the source address of the F-Module.
		/// </param>
		/// <param name="fDestinationAdress">
		/// Holds the destination address of the F-Module.
		/// </param>
		/// <returns> 
		/// Shows the created IModule_Wrapper.
		/// </returns>
		public virtual IModule_Wrapper CreateNewModule( System.Int32 slot, System.Int32 slotOffset,
  System.Int32 fSourceAdress, System.Int32 fDestinationAdress )
        {
      
            unsafe
            {

                // Same range rule as the six-argument overload; both overloads must be kept in
                // step when a limit changes.
                if (slot <= 255 && fSourceAdress <= 65535 && fDestinationAdress <= 65535)
                {
                    // Differs from the other overload only in leaving out the module index and
                    // module count.
                    IModule_Wrapper retModule = m_factory.CreateModule_Wrapper( m_backplaneBusMaster, slot, slotOffset,
                        fSourceAdress, fDestinationAdress, m_cyclicLedFlashManager );

                    System.GC.KeepAlive(this);

                    return retModule;
                }
                else
                {
                    throw new F_AL_Wrapper_Exception("Value out of Range");
                }
            }
        }

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose ( [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing )
		{
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
			System.GC.KeepAlive(this);
		}
        
	};
}

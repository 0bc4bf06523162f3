using System;
using System.Windows.Forms;
using System.Xml;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.IsochronMode.Grid;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.IsochronMode.Details
{
    /// <summary>
    /// Main Class for isochronous mode details Controll
    /// </summary>
    public class IsochronModeDetailsController : IDeviceDetalisControllerClient, IDetailsControllerBase, IDisposable
    {
        #region Construct / Destruct
        /// <summary>
        /// Standard Constructor
        /// </summary>
        /// <param name="virtualSubmodule">The interface submodule.</param>
        /// <param name="detailsController"></param>
        internal IsochronModeDetailsController(IConfigBase virtualSubmodule, IDetailsControllerBase detailsController)
        {
            // Neither argument is checked for null here. A null details controller only shows up
            // later, as a NullReferenceException on the first delegated member.
            m_VirtualSubmodule = virtualSubmodule;
            m_DetailsController = detailsController;
        }

        #endregion

        #region IDetailsControllerClient Members

        /// <summary>
        /// This method will be called after the construction of the detail dialog. Within this method the
        /// PropertyAdapter will be created und added to the propertyContainer.
        /// </summary>
        /// <param name="propertyContainer">The property container.</param>
        public void AddPropertyAdapters(IConfigPropertyContainer propertyContainer)
        {   			
			// The guard throws before any controller is created, so a null container leaves no
			// half-built adapter behind.
			if (propertyContainer == null)
				throw new System.ArgumentNullException("propertyContainer");

            // A new controller and property adapter are built on every call. The adapter key adds
            // the outer controller's suffix, so a suffix of 2 gives "IsochronMode2". After
            // Dispose, m_VirtualSubmodule is null and is handed on as null.
            IsochronModeController controller = new IsochronModeController(m_VirtualSubmodule);
            //There will only be one entry for "Isochronous mode" per virtual submodul.
            //Therefore the name is also only valid for this virtual submodule.
            //We need only this table for property inspector at editing time.
            propertyContainer.TryAddPropertyAdapter("IsochronMode" + DetailsNodeIdSuffix, controller.PropertyAdapter);
        }   

        /// <summary>
        /// This method allows entering the Grid with a new template structure instead of the original one.
        /// If it is so,the UDetails will create a new slot on depends on this template. 
        /// Otherwise UDetails will create a new slot on depends on the orignal TPA.
        /// </summary>
        /// <param name="templateXml">This parameter is allways empty in UDT Station.</param>
        public void EditSlotXML(System.Xml.XmlNode templateXml)
        {
        }
     

         

         #endregion

        #region IDetailsControllerClient Members

        /// <summary>
        /// Gets a value indicating whether the module has a local interface (X1).
        /// </summary>
        /// <value><c>true</c> if has local interface; otherwise, <c>false</c>.</value>
        public bool HasLocal
        {
            // Interface presence is not computed here. It always comes from the surrounding
            // details controller, and it throws NullReferenceException once Dispose has cleared
            // m_DetailsController.
            get { return m_DetailsController.HasLocal; }
        }
        /// <summary>
        /// Gets a value indicating whether the module has a remote interface (X2).
        /// </summary>
        /// <value><c>true</c> if has remote interface; otherwise, <c>false</c>.</value>
        public bool HasRemote
        {
            get { return m_DetailsController.HasRemote ; }
        }



        /// <summary>
        /// Gets a value indicating whether the module has a reverse interface (P2).
        /// </summary>
        /// <value><c>true</c> if has reverse interface; otherwise, <c>false</c>.</value>
        public bool HasReverse
        {
            get { return m_DetailsController.HasReverse; }
        }



        /// <summary>
        /// Gets the position number.
        /// </summary>
        /// <value>The position number.</value>
        public int PositionNumber
        {
            // The position comes from the outer controller, so this client and the dialog always
            // agree on the same slot.
            get { return m_DetailsController.PositionNumber; }
        }

      
        /// <summary>
        /// Gets the details node id suffix.
        /// </summary>
        /// <value>The details node id suffix.</value>
        public int DetailsNodeIdSuffix
        {
            // The same suffix is used to build the property adapter key in AddPropertyAdapters.
            // Both values must come from this one source for the key to match the details node.
            get { return m_DetailsController.DetailsNodeIdSuffix; }
        }

        /// <summary>
        /// Gets the interface submodule.
        /// </summary>
        /// <value>The interface submodule.</value>
        public IConfigBase InterfaceSubmodule
        {
            get { return m_DetailsController.InterfaceSubmodule; }
        }        
        /// <summary>
        /// Returns the address adjustment specified by the parameters.
        /// </summary>                  
        /// <param name="adapterName">the name of the PropertyAdapter which controll the properties</param>
        /// <returns>the interesting addresses</returns>
        public System.Collections.Generic.IList<IPropertyContainer> GetAddressObjectsByPropertyAdapterNamePC(
            string adapterName)
        {
            //we need no address informations here.
            return null;
        }
        /// <summary>
        /// Returns the local submodule that corresponds with the position number of the detail dialog.
        /// </summary>
        /// <returns>the local submodule</returns>
        public IConfigBase GetLocalSubmoduleByPositionnumber()
        {
            // Lookup by position is left entirely to the outer controller, because this class
            // holds no list of local submodules.
            return m_DetailsController.GetLocalSubmoduleByPositionnumber();
        }
        #endregion


        #region IDetailsControllerClient Members

        /// <summary>
        /// Updates all controls.
        /// </summary>		
        public void UpdateAllControls()
        {
            // This class keeps no controls of its own, so a refresh request is passed on to the
            // controller that owns the dialog.
            m_DetailsController.UpdateAllControls();
        }

        /// <summary>
        /// Updates all controls with dynamic RefreshProperty
        /// </summary>
        public void UpdateRefreshableControls()
        {
            m_DetailsController.UpdateRefreshableControls();
        }
        #endregion
        #region IDetailsControllerClient Members
        /// <summary>
        /// Creates a new XML slot definition for the submodul.
        /// </summary>
        /// <param name="msRel"></param>
        /// <param name="dialogDetails"></param>
        /// <returns></returns>
        /// <remarks>Only Clientchanges are allowed to be used</remarks>        
        public System.Xml.XmlNode CreateSlotXML(string msRel, string dialogDetails)
        {
            //create all Extra Nodes for the slot.
            //Because there are no extra informations (in both current scenarios, they needn't to be inserted into TPA at this moment.
            //So the returned Node will be "null".
            return null;
        }
        #endregion              

        #region Implementation of IDetailsClient

        /// <summary>
        /// Client bietet gemaess IDetailsControllerClient an Rueckgabe-Adresshilfsdaten ueber eigene UIControls abgreifen zu koennen
        /// </summary>
        /// <param name="control">Control welches Hilfsdaten enthaelt</param>
        public void ClientCallBack1(Control control)
        { }
        #endregion
        
        /// <summary>
        /// Releases the controller holdings 
        /// </summary>
        public void Dispose()
        {
            // This follows the standard dispose pattern. Derived classes release their own
            // holdings by overriding Dispose(bool), not this method.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the controller holdings 
        /// </summary>
        /// <param name="disposing">Controller should release his holdings if param is true</param>
        protected virtual void Dispose(bool disposing)
        {             
            // On the finalizer path (disposing is false), the managed references are left alone,
            // since the objects they point to may already have been finalized.
            if ( ! disposing )
                return;

			// Clearing the references lets the outer controller and the submodule be collected
			// even while this object is still reachable. After this, every delegating member
			// throws.
			m_DetailsController = null;
			m_VirtualSubmodule = null;                        
        }

        #region Fields
        /// <summary>
        /// IConfigBase of the virtual submodule
        /// </summary>
        private IConfigBase m_VirtualSubmodule = null;
        /// <summary>
        /// internal controller
        /// </summary>
        private IDetailsControllerBase m_DetailsController;
        #endregion

    }//class
}

/*
 * Base for cross-reference display entries built from a working context and a hierarchy object;
 * derived classes supply the name, icon, address, type, comment and state. The location navigator
 * and the device name are computed on first request and then reused. Helpers decode the hierarchy
 * object's location into network and element ids, and its filter or encoded index data into index
 * information.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Utilities;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.Services.IndexInformation;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    public abstract class BaseDisplayInformation : IDisplayInformation
    {
        #region Attributes

        /// <summary>
        /// Backs LocationNavigator and stays null until it is set or until GetLocationProvider
        /// creates a default.
        /// </summary>
        private ILocationNavigator m_LocationNavigator;
        /// <summary>
        /// Null means the device name has not been looked up yet.
        /// </summary>
        private string m_DeviceName;

        protected IWorkingContext WorkingContext { get; private set; }

        protected IXRefHierarchyObject HierarchyObject { get; private set; }

        public ILocationNavigator LocationNavigator
        {
            get
            {
                return m_LocationNavigator;
            }
            set
            {
                m_LocationNavigator = value;
            }
        }

        #endregion Attributes

        public abstract IBrowsable GetBrowsable();
        public abstract ImageResource GetIcon();
        public abstract string GetName();
        public abstract string GetAddress();
        public abstract MultiLanguageString GetObjectType();
        public abstract MultilingualText GetComment();
        public abstract XRefObjectState GetState();
        #region Construction

        /// <summary>
        /// Both arguments are required, because the default navigator, the device name and the
        /// location helpers all read them.
        /// </summary>
        protected BaseDisplayInformation(IWorkingContext workingContext, IXRefHierarchyObject hierarchyObject)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            if (hierarchyObject == null)
            {
                throw new ArgumentNullException(nameof(hierarchyObject));
            }

            WorkingContext = workingContext;
            HierarchyObject = hierarchyObject;
        }

        #endregion Construction

        #region IDisplayInformation Members

        public virtual ILocationNavigator GetLocationProvider()
        {
            // A navigator already assigned through LocationNavigator takes precedence over this
            // default standard navigator for the primary object.
            if (LocationNavigator == null)
            {
                LocationNavigator = new StandardLocationNavigator(WorkingContext.DlcManager, HierarchyObject.GetPrimaryObject());
            }

            return LocationNavigator;
        }

        public virtual string GetDeviceName()
        {
            if (m_DeviceName == null)
            {
                // Follows the primary object's Target link, skipping deleted objects, and caches
                // the name of the linked object.
                m_DeviceName = HierarchyObject.GetPrimaryObject().GetLinkedObject("Target", GetLinkedObjectsFlags.FilterOutDeletedObjects | GetLinkedObjectsFlags.AddDefaultAddressSpaceObject).GetName();
            }

            return m_DeviceName;
        }

        /// <summary>
        /// Returns false with both ids set to -1 when the location is empty; otherwise the
        /// converter fills both ids from the location binary and the method returns true.
        /// </summary>
        protected bool GetNetIdUId(out int netId, out int uId)
        {
            Binary location = HierarchyObject.GetLocation();
            if (location.IsEmpty)
            {
                netId = -1;
                uId = -1;
            
                return false;
            }
            else
            {
                LocationConverter.BinaryToNetIdUId(location, out netId, out uId);

                return true;
            }
        }

        /// <summary>
        /// Every display entry reports that it can be deleted.
        /// </summary>
        public bool CanBeDeleted()
        {
            return true;
        }


        /// <summary>
        /// Starts from the index data the converter encodes for the hierarchy object and replaces
        /// it with the object's filter data when that is not empty. The chosen data is then decoded
        /// using the member path length. When both are empty, a default XRefIndexInformation is
        /// returned.
        /// </summary>
        protected XRefIndexInformation ProcessLocation(IXRefHierarchyObject hierarchyObject, out UInt32[] memberPath)
        {
            XRefIndexInformation xrefIndexInformation = new XRefIndexInformation();

            Binary indexInformationBinary = LocationConverter.GetEncodedIndexInformationBinary(hierarchyObject, out memberPath);
            
            if (hierarchyObject.GetFilterData() != Binary.Empty)
            {
                indexInformationBinary = hierarchyObject.GetFilterData();
            }

            if (indexInformationBinary != Binary.Empty)
            {
                // Non-empty index data needs the member path produced by the converter, because
                // the path's length drives the decoding.
                if (memberPath == null)
                {
                    throw new ArgumentNullException(nameof(memberPath));
                }
                
                xrefIndexInformation = new XRefIndexInformation(IndexInformationConverter.ToArray(indexInformationBinary, memberPath.Length));
            }

            return xrefIndexInformation;
        }

        #endregion
    }
}

/*
 * Presents a structure core object as a user-defined data type. Its name, bit length and id are
 * read from the core object and from the structure root service that object provides. The root is
 * looked up lazily and cached once found, and Length and Id fall back to 0 and long.MinValue when
 * it is missing. GetService answers for every type this object is an instance of and passes other
 * requests to the core object, so callers can reach core services through the data type.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Structures;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using CoreAttributes = Siemens.Automation.ObjectFrame.Structures.Enumerations.CoreAttributes;

namespace Siemens.Welrator.Lang.BlockInterface.Services.StructureProvider
{
    /// <summary>
    /// This class is the implementation of the 'IBLDataType' interface for
    /// Structures in a structure hierarchy.
    /// </summary>
    internal sealed class BLDataTypeImplementation : IBLDataType, IBusinessLogicObject, IServiceProvider, IWorkingContextProvider
    {
        private ICoreObject m_CoreObject;
        private IStructureRoot m_StructureRoot;

        private IStructureRoot StructureRoot
        {
            // The lookup repeats on each access until it returns a non-null root, because only a
            // non-null result is stored.
            get { return m_StructureRoot ?? (m_StructureRoot = m_CoreObject.GetService<IStructureRoot>()); }
        }

        public BLDataTypeImplementation(ICoreObject coreObject)
        {
            CoreObject = coreObject;
        }

        #region IBusinessLogicObject

        /// <summary>
        /// Gets or sets the core object to which the business logic object instance is attached.
        /// </summary>
        /// <value>The core object.</value>
        public ICoreObject CoreObject
        {
            get { return m_CoreObject; }
            set { m_CoreObject = value; }
        }

        #endregion IBusinessLogicObject

        #region IBLDataType

        bool IBLDataType.IsSystemDefined
        {
            get
            {
                return false;
            }
        }

        public string Name
        {
            get
            {
                return CoreObject.GetName();
            }
        }

        string IBLDataType.DisplayName
        {
            get
            {
                return Name;
            }
        }

        int IBLDataType.Length
        {
            get
            {
                // Only valid offsets give a size: without make data, or with offsets not valid,
                // the length is 0.
                var makeData = CoreObject.TryGetAttributeSet<IMakeData>();
                if (makeData == null || !makeData.OffsetsValid)
                {
                    return 0;
                }

                var rootNode = StructureRoot;
                if (null == rootNode)
                {
                    return 0;
                }

                // Negative bit lengths are clamped, so a root reporting -1 gives 0.
                return Math.Max(rootNode.DataType.BitLength, 0);
            }
        }

        /// <summary>
        /// Contains the default value for the data type.
        /// </summary>
        string IBLDataType.DefaultValue
        {
            get
            {
                return String.Empty;
            }
        }

        long IBLDataType.Id
        {
            get
            {
                // long.MinValue marks a type without an id; a missing root, a non-elementary root
                // or no data type service all leave it unchanged.
                long result = long.MinValue;
                var rootNode = StructureRoot;
                if (null == rootNode)
                {
                    return result;
                }

                // Only an elementary root takes its id from the core object's data type services.
                if (rootNode.DataType.IsElementary)
                {
                    var dataType = GetDataTypeFromCoreObject(CoreObject);
                    if (dataType != null)
                    {
                        result = dataType.Id;
                    }
                }
                return result;
            }
        }

        private static IBLDataType GetDataTypeFromCoreObject(ICoreObject coreObject)
        {
            // The built-in data type service is preferred, with the general data type service as
            // fallback; the result is null when the core object offers neither.
            IBLDataType dataType = coreObject.GetService<IBLBuildInDataType>();
            dataType = dataType ?? coreObject.GetService<IBLDataType>();
            return dataType;
        }

        IBLDataType IBLDataType.DataType
        {
            get
            {
                // The data type of this type is the type itself.
                return this;
            }
        }

        string IBLDataType.GetVendorDataValue(string key)
        {
            // Vendor data feature not supported yet.
            return null;
        }

        #endregion IBLDataType

        #region IServiceProvider Members

        object IServiceProvider.GetService(System.Type serviceType)
        {
            if (null == serviceType)
            {
                throw new System.ArgumentNullException("serviceType");
            }

            // Covers every interface and base type of this class, including IBLDataType and
            // IWorkingContextProvider, so those requests never reach the core object.
            if (serviceType.IsInstanceOfType(this))
            {
                return this;
            }

            // Other types are forwarded to the core object's own provider.
            return ((IServiceProvider)m_CoreObject).GetService(serviceType);
        }

        #endregion IServiceProvider Members

        #region IWorkingContextProvider

        IWorkingContext IWorkingContextProvider.WorkingContext
        {
            get
            {
                return CoreObject.GetWorkingContext();
            }
        }

        #endregion IWorkingContextProvider
    }
}

/*
 * DataBagCommonHost adds an untyped IDataBags<IExtensionDataBag> view over the typed base by
 * forwarding to the typed members, and also answers IDataBagsContainerHost. Four concrete hosts
 * each bind a relation id, a creation factory, a host interface and a serializer type. Service
 * lookup runs from the concrete override through the common one to the base, so the most specific
 * interface is resolved first. Each serializer request creates a new DataBagHostSerializer over
 * the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.DataBags;
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension
{
    /// <summary>
    /// Lets callers that only know IExtensionDataBag work with any concrete host through the same
    /// members as typed callers.
    /// </summary>
    internal abstract class DataBagCommonHost<T> : DataBagHostBase<T>,
        IDataBagsContainerHost, IDataBags<IExtensionDataBag>, IServiceProvider where T : IExtensionDataBag
    {
        #region constructors

        protected internal DataBagCommonHost(ICoreObject coreObject,
                                             Int32 serviceCookie,
                                             RelationId objectToDataBagRelationId)
            : base(coreObject, serviceCookie, objectToDataBagRelationId)
        {
        }

        #endregion

        #region interface IDataBags<IExtensionDataBag>

        /// <summary>
        /// Lazy cast over the typed enumeration; each element is a T, which is constrained to
        /// IExtensionDataBag.
        /// </summary>
        IEnumerable<IExtensionDataBag> IDataBags<IExtensionDataBag>.DataBags
        {
            get
            {
                return this.DataBags.Cast<IExtensionDataBag>();
            }
        }

        /// <summary>
        /// Delegates to the typed method, so the timestamp handling and initializers are the same
        /// as for typed callers.
        /// </summary>
        IExtensionDataBag IDataBags<IExtensionDataBag>.CreateDataBag(Guid clientID,
                                                                     String clientName,
                                                                     String clientPackage,
                                                                     DataBagBehavior behavior)
        {
            return (IExtensionDataBag)this.CreateDataBag(clientID, clientName, clientPackage, behavior);
        }

        /// <summary>
        /// The base method already accepts any IExtensionDataBag, so no conversion is needed.
        /// </summary>
        void IDataBags<IExtensionDataBag>.DeleteDataBag(IExtensionDataBag dataBagToDelete)
        {
            this.DeleteDataBag(dataBagToDelete);
        }

        /// <summary>
        /// Both event views share one backing delegate, so a handler subscribed through either
        /// receives every collection event.
        /// </summary>
        event EventHandler<DataBagHostCollectionModifiedEventArgs> IDataBags<IExtensionDataBag>.DataBagsCollectionModified
        {
            add { this.DataBagsCollectionModified += value; }
            remove { this.DataBagsCollectionModified -= value; }
        }

        #endregion

        #region method overridings - DataBagHostBase

        /// <summary>
        /// Checked before the base lookup; the base answers IDataBags&lt;T&gt;,
        /// IBusinessLogicObject and IBusinessLogicNotification.
        /// </summary>
        protected override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IDataBagsContainerHost))
                return this;

            if (serviceType == typeof(IDataBags<IExtensionDataBag>))
                return this;

            return base.GetService(serviceType);
        }

        #endregion
    }

    /// <summary>
    /// Host for code block bags, linked through CodeBlockExtensionDataBags.
    /// </summary>
    internal class CodeBlockDataBagContainer : DataBagCommonHost<ICodeBlockDataBag>, ICodeBlockDataBagHost, IDataBags<ICodeBlockDataBag>, IServiceProvider
    {
        internal CodeBlockDataBagContainer(ICoreObject coreObject, Int32 serviceCookie)
            : base(coreObject, serviceCookie, CodeBlockDataBagBaseData.InRelations.CodeBlockExtensionDataBags)
        {
        }

        /// <summary>
        /// The created object must be an IServiceProvider; its ICodeBlockDataBag service is
        /// returned, and the cast yields null if the object offers none.
        /// </summary>
        protected override ICodeBlockDataBag CreateDataBagInstance(ICoreContext context,
                                                                   ICoreObject parent,
                                                                   CreateParams createParams)
        {
            ICoreObject codeBlockDataBagData = StandardCodeBlockDataBagData.CreateInstance(context, parent, createParams);
            return (ICodeBlockDataBag)((IServiceProvider)codeBlockDataBagData).GetService(typeof(ICodeBlockDataBag));
        }

        #region method overridings - DataBagCommonHost
        /// <summary>
        /// Each IDataBagHostSerializer request builds a new serializer bound to this host.
        /// </summary>
        protected override object GetService(Type serviceType)
        {
            if (serviceType == typeof(ICodeBlockDataBagHost))
                return this;
            if (serviceType == typeof(IDataBagHostSerializer))
                return new DataBagHostSerializer<ICodeBlockDataBag>(this);

            return base.GetService(serviceType);
        }
        #endregion
    }

    /// <summary>
    /// Host for data block bags, linked through DataBlockExtensionDataBags.
    /// </summary>
    internal class DataBlockDataBagHost : DataBagCommonHost<IDataBlockDataBag>, IDataBlockDataBagHost, IDataBags<IDataBlockDataBag>, IServiceProvider
    {
        internal DataBlockDataBagHost(ICoreObject coreObject, Int32 serviceCookie)
            : base(coreObject, serviceCookie, DataBlockDataBagBaseData.InRelations.DataBlockExtensionDataBags)
        {
        }

        /// <summary>
        /// The created object is asked for IDataBlockDataBag; a non-IServiceProvider result throws
        /// InvalidCastException.
        /// </summary>
        protected override IDataBlockDataBag CreateDataBagInstance(ICoreContext context,
                                                                   ICoreObject parent,
                                                                   CreateParams createParams)
        {
            ICoreObject dataBlockDataBagData = StandardDataBlockDataBagData.CreateInstance(context, parent, createParams);
            return (IDataBlockDataBag)((IServiceProvider)dataBlockDataBagData).GetService(typeof(IDataBlockDataBag));
        }

        #region method overridings - DataBagCommonHost
        /// <summary>
        /// Host-specific interfaces resolve here before the common and base lookups.
        /// </summary>
        protected override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IDataBlockDataBagHost))
                return this;
            if (serviceType == typeof(IDataBagHostSerializer))
                return new DataBagHostSerializer<IDataBlockDataBag>(this);

            return base.GetService(serviceType);
        }
        #endregion
    }

    /// <summary>
    /// Host for user data type bags, linked through UserDataTypeExtensionDataBags.
    /// </summary>
    internal class UserDataTypeDataBagHost : DataBagCommonHost<IUserDataTypeDataBag>, IUserDataTypeDataBagHost, IDataBags<IUserDataTypeDataBag>, IServiceProvider
    {
        internal UserDataTypeDataBagHost(ICoreObject coreObject, Int32 serviceCookie)
            : base(coreObject, serviceCookie, UserDataTypeDataBagBaseData.InRelations.UserDataTypeExtensionDataBags)
        {
        }

        /// <summary>
        /// Creates the user data type bag object under parent and returns its IUserDataTypeDataBag
        /// service.
        /// </summary>
        protected override IUserDataTypeDataBag CreateDataBagInstance(ICoreContext context,
                                                                      ICoreObject parent,
                                                                      CreateParams createParams)
        {
            ICoreObject udtDataBagData = StandardUserDataTypeDataBagData.CreateInstance(context, parent, createParams);

            return (IUserDataTypeDataBag)((IServiceProvider)udtDataBagData).GetService(typeof(IUserDataTypeDataBag));
        }

        #region method overridings - DataBagCommonHost
        /// <summary>
        /// A new typed serializer per request; other types fall through to the common host.
        /// </summary>
        protected override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IUserDataTypeDataBagHost))
                return this;
            if (serviceType == typeof(IDataBagHostSerializer))
                return new DataBagHostSerializer<IUserDataTypeDataBag>(this);

            return base.GetService(serviceType);
        }
        #endregion
    }

    /// <summary>
    /// Host for class block bags, linked through ClassBlockExtensionDataBags.
    /// </summary>
    internal class ClassBlockDataBagContainer : DataBagCommonHost<IClassBlockDataBag>,
        IClassBlockDataBagHost, IDataBags<IClassBlockDataBag>, IServiceProvider
    {
        internal ClassBlockDataBagContainer(ICoreObject coreObject, Int32 serviceCookie)
            : base(coreObject, serviceCookie, ClassBlockDataBagBaseData.InRelations.ClassBlockExtensionDataBags)
        {
        }

        /// <summary>
        /// Creates the bag object under parent and returns the IClassBlockDataBag service it
        /// provides.
        /// </summary>
        protected override IClassBlockDataBag CreateDataBagInstance(ICoreContext context,
                                                                    ICoreObject parent,
                                                                    CreateParams createParams)
        {
            ICoreObject classBlockDataBagData = StandardCodeBlockDataBagData.CreateInstance(context, parent, createParams);
            return (IClassBlockDataBag)((IServiceProvider)classBlockDataBagData).GetService(typeof(IClassBlockDataBag));
        }

        #region method overridings - DataBagCommonHost
        /// <summary>
        /// Resolves IClassBlockDataBagHost and a new serializer, then defers to the common host.
        /// </summary>
        protected override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IClassBlockDataBagHost))
                return this;
            if (serviceType == typeof(IDataBagHostSerializer))
                return new DataBagHostSerializer<IClassBlockDataBag>(this);

            return base.GetService(serviceType);
        }
        #endregion
    }
}

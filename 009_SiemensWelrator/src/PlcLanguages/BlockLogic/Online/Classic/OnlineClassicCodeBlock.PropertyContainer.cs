using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Services;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.BlockEditorFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.CompileUnits;
using Siemens.Welrator.Lang.Model.IOMode;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Stl;

using DomainModel = Siemens.Automation.DomainModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic
{
    using Model = Siemens.Welrator.Lang.Model;
    /// <summary>
    /// PropertyAccessor class. Is used to access the object offline.
    /// </summary>
    partial class OnlineClassicCodeBlock : IPropertyContainerExtender
    {
        /// <summary>
        /// Occurs when the values of a property have changed.
        /// </summary>
        event EventHandler IPropertyContainerExtender.ObjectChanged
        {
            add
            {
                // A handler is added only once; a duplicate subscription is ignored.
                if (value != null &&
                    (this.ExtenderObjectChangedHandler == null || Array.IndexOf(this.ExtenderObjectChangedHandler.GetInvocationList(), value) < 0))
                {
                    this.ExtenderObjectChangedHandler = (EventHandler)Delegate.Combine(this.ExtenderObjectChangedHandler, value);
                }
            }
            remove
            {
                // Null is ignored because removal needs a concrete handler.
                if (value != null)
                {
                    this.ExtenderObjectChangedHandler = (EventHandler)Delegate.Remove(this.ExtenderObjectChangedHandler, value);
                }
            }
        }

        IList<string> IPropertyContainerExtender.Properties
        {
            get
            {
                return this.IecplPropertyContainer.Properties;
            }
        }

        IPropertyAdapter IPropertyContainerExtender.this[string name]
        {
            get
            {
                // The adapter dictionary must exist before the container is indexed.
                InitializePropertyAdapterDictionaryIfRequired();
                return this.IecplPropertyContainer[name];
            }
        }
    }

    /// <summary>
    /// IForwarder class. Is used to access the object online.
    /// </summary>
    partial class OnlineClassicCodeBlock : IPropertyContainerForwarder, IServiceProvider
    {
        /// <summary>
        /// Occurs when the values of a property have changed.
        /// </summary>
        event EventHandler IPropertyContainerForwarder.ObjectChanged
        {
            add
            {
                if (value != null &&
                    (this.ForwarderObjectChangedHandler == null || Array.IndexOf(this.ForwarderObjectChangedHandler.GetInvocationList(), value) < 0))
                {
                    this.ForwarderObjectChangedHandler = (EventHandler)Delegate.Combine(this.ForwarderObjectChangedHandler, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    this.ForwarderObjectChangedHandler = (EventHandler)Delegate.Remove(this.ForwarderObjectChangedHandler, value);
                }
            }
        }

        IList<string> IPropertyContainerForwarder.Properties
        {
            get
            {
                return this.IecplPropertyContainer.Properties;
            }
        }

        IPropertyAdapter IPropertyContainerForwarder.this[string name]
        {
            get
            {
                // Null names are rejected before the dictionary is built.
                if (name == null)
                    throw new ArgumentNullException(nameof(name));

                if (this.PropertyAdapterDictionary == null)
                {
                    // Same set-up as InitializePropertyAdapterDictionaryIfRequired: the compare
                    // state is the one added adapter and all properties are read-only.
                    this.PropertyAdapterDictionary = new PropertyAdapterDictionaryCodeBlock(this, null);

                    IPropertyAdapter adapter = new PropertyAdapterOnlineCompareState(this, "OwnCompareState", typeof(DomainModel.OnlineCompareState), true);
                    ((IPropertyAdapterExtend)adapter).AccessPrefix = typeof(DomainModel.IOnlineObjectData).FullName;
                    PropertyAdapterDictionary.AddAdapter("OwnCompareState", adapter);

                    PropertyAdapterDictionary.SetReadOnly( /*setToRO = */ true);
                }

                return this.IecplPropertyContainer[name];
            }
        }

        #region IServiceProvider Members

        object IServiceProvider.GetService(Type serviceType)
        {
            return Base_GetService(serviceType);
        }

        #endregion

        #region Write handling related to standard attribute sets & IExpandoBase interface & IEcplObject interface
        protected override void FireWriteNotification(IAttributeChange attributeChange)
        {
            if (attributeChange == null)
                throw new ArgumentNullException("attributeChange");

            string attributeName = attributeChange.AttributeName;

            // Workaround for legacy code. Ignore these attributes since they do not exist in OM.
            if (attributeName == "Name" || attributeName == "Number")
                return;

            base.FireWriteNotification(attributeChange);
        }

        protected override void InitializePropertyAdapterDictionaryIfRequired()
        {
            if (this.PropertyAdapterDictionary == null)
            {
                this.PropertyAdapterDictionary = new PropertyAdapterDictionaryCodeBlock(this, null);
                IPropertyAdapter adapter = new PropertyAdapterOnlineCompareState(this, "OwnCompareState", typeof(DomainModel.OnlineCompareState), true);
                ((IPropertyAdapterExtend)adapter).AccessPrefix = typeof(DomainModel.IOnlineObjectData).FullName;
                PropertyAdapterDictionary.AddAdapter("OwnCompareState", adapter);
                PropertyAdapterDictionary.SetReadOnly(true);
            }
        }
        #endregion

        #region Browsing
        /// <summary>
        /// Retrieves browsable objects, that are considered to be related with this online object.
        /// </summary>
        /// <param name="relationName">Name of the desired relation, that has to be registered with RelationManager.</param>
        /// <param name="filter">Filter predicate that is applied to the related objects (optional, may be null).</param>
        /// <param name="sorter">Sorter predicate that is applied to the related objects (optional, may be null).</param>
        /// <param name="preloadAttributes">The attribute list to preload. For performance optimization. May be <c>null</c>.</param>
        /// <param name="collectionBehavior">Specifies whether the resulting collection can be changed beyond initialization, or not.</param>
        /// <returns>All IBrowsable objects that are associated with this object.</returns>
        public override IBrowsableCollection GetRelatedObjects(String relationName, IBrowsingFilter filter, IBrowsingSorter sorter, String[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            // Only the compile-unit relation yields objects; every other relation returns an empty
            // collection.
            if (relationName == "PlcLanguages.BlockLogic.CompileUnits")
            {
                var compileUnits = (CompileUnit.CompileUnitCollection)this.CompileUnits;
                var tinyCompileUnits = compileUnits.GetBrowsableCompileUnits(collectionBehavior);

                return tinyCompileUnits;
            }
            return new BrowsableCollection(collectionBehavior);
        }

        #endregion

        #region IBlock Members

        #region IOnlineBlockInitializer Members        

        protected override void OnCreate(object customInitializer)
        {
            base.OnCreate(customInitializer);

            // A block created from an offline core object takes its data and starts as not
            // compared.
            if (customInitializer != null)
            {
                var initializer = customInitializer as ICoreObject;
                if (initializer != null)
                    InitFromOfflineCoreObject(this.CoreObject, initializer, true);
                OnlineObjectData.OwnCompareState = DomainModel.OnlineCompareState.NotCompared;
            }
            else
            {
                // All block with icons have their header initialized
                this.m_HeaderInitialized = true;
            }
        }

        /// <summary>
        /// Initializes online blocks in memory tagging structure with parameters from an offline core object,
        /// accordingly block properties will be updated.
        /// </summary>
        /// <param name="onlineCoreObject">Online core object.</param>
        /// <param name="offlineCoreObject">Offline core object that will be used to replenish block properties.</param>
        /// <param name="roundToOnlineTimestampAccuracy">
        /// <see langword="true"/> if the offline timestamps shall be adjusted to the accuracy the online timestamps has been obtained by;
        /// <see langword="false"/> if the source timestamps shall be retained.
        /// </param>
        internal override void InitFromOfflineCoreObject(ICoreObject onlineCoreObject, ICoreObject offlineCoreObject, bool roundToOnlineTimestampAccuracy)
        {
            base.InitFromOfflineCoreObject(onlineCoreObject, offlineCoreObject, roundToOnlineTimestampAccuracy);

            var generalBlockSourceData = offlineCoreObject.GetAttributeSet<IGeneralBlockSourceData>();
            Name = generalBlockSourceData.BlockType + generalBlockSourceData.Number.ToString();

            var offlineTimestampData = offlineCoreObject.GetAttributeSet<Model.Structures.ITimestampData>();
            var onlineTimestampData = onlineCoreObject.GetAttributeSet<Model.Structures.ITimestampData>();
            // With rounding, offline timestamps are cut to millisecond accuracy so they match the
            // online ones when compared.
            onlineTimestampData.InterfaceModified = roundToOnlineTimestampAccuracy ? RoundTimeStampToMilliseconds(offlineTimestampData.InterfaceModified) : offlineTimestampData.InterfaceModified;
            onlineTimestampData.ParameterModified = roundToOnlineTimestampAccuracy ? RoundTimeStampToMilliseconds(offlineTimestampData.ParameterModified) : offlineTimestampData.ParameterModified;
            onlineTimestampData.StructureModified = roundToOnlineTimestampAccuracy ? RoundTimeStampToMilliseconds(offlineTimestampData.StructureModified) : offlineTimestampData.StructureModified;
            onlineTimestampData.OffsetRelevantModified = roundToOnlineTimestampAccuracy ? RoundTimeStampToMilliseconds(offlineTimestampData.OffsetRelevantModified) : offlineTimestampData.OffsetRelevantModified;

            // Copy the code block data directly because of CodeBlockData.ConfiguredFlags
            var originCodeBlockData = offlineCoreObject.GetAttributeSet<ICodeBlockData>();
            var codeBlockData = onlineCoreObject.GetAttributeSet<ICodeBlockData>();
            codeBlockData.ConfiguredFlags = originCodeBlockData.ConfiguredFlags;
        }

        public override void OnInitialize(ICoreObject obj, IInitializeParams initParams)
        {
            // Initialization happens in OnCreate and InitializeFromLoadableBinary, not here.
            return;
        }
        #endregion IOnlineBlockInitializer Members

        #endregion IBlock Members

        /// <summary>
        /// Get zero-terminted string from data vector
        /// </summary>
        /// <param name="data">source data</param>
        /// <returns>Zero-terminated string</returns>
        private static string GetZeroTerminatedString(string data)
        {
            // Null and empty input are returned unchanged.
            if (!string.IsNullOrEmpty(data))
            {
                var index = data.IndexOf('\0');
                // A NUL at the first position yields an empty string; no NUL keeps the whole text,
                // e.g. "AB\0C" becomes "AB".
                if (index == 0)
                {
                    data = string.Empty;
                }
                else if (index >= 0)
                {
                    data = data.Substring(0, index);
                }
            }
            return data;
        }
    }
}

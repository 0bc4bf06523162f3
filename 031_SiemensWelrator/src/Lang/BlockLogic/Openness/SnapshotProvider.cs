using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockLogic.Openness
{
   /// <summary>
   /// Service provider which provide the properties of the given block.
   /// </summary>
   internal class SnapshotProvider : ServiceBase, IPropertyContainer
   {
      private const string s_BlockName = "Siemens.Welrator.Lang.BlockLogic.Openness.SnapshotProvider.BlockName";
      private const string s_SnapshotValues = "Siemens.Welrator.Lang.BlockLogic.Openness.SnapshotProvider.SnapshotValues";
      private const string s_SnapshotDate = "Siemens.Welrator.Lang.BlockLogic.Openness.SnapshotProvider.SnapshotDate";
      private const string s_StructureModified = "Siemens.Welrator.Lang.BlockLogic.Openness.SnapshotProvider.StructureModified";
      /// <summary>
      /// Ordered list of exposed property names; it starts with the four known names and is only
      /// appended to when an adapter is created for a name not yet listed.
      /// </summary>
      private readonly List<string> m_PropertyNames;
      /// <summary>
      /// Adapters are created lazily and cached per name, so each property name maps to one adapter
      /// instance for the provider's lifetime.
      /// </summary>
      private readonly PEDictionary<string, IPropertyAdapter> m_PropertyAdapters;

      public ICoreObject Block { get; }

      protected override string NameOfNameAttribute
      {
         get
         {
            // The block name property serves as the name attribute, so browsers show the block's
            // name for this provider.
            return s_BlockName;
         }
      }

      internal SnapshotProvider(IBrowsable parent, ICoreObject block, IWorkingContext workingContext)
         : base(parent, workingContext)
      {
         Block = block;
         m_PropertyNames = new List<string>
                           {
                              s_BlockName,s_StructureModified, s_SnapshotDate, s_SnapshotValues
                           };
         m_PropertyAdapters = new PEDictionary<string, IPropertyAdapter>();
      }

      /// <summary>
      /// Gets the property adapters.
      /// </summary>
      protected IDictionary<string, IPropertyAdapter> PropertyAdapters
      {
         get
         {
            return m_PropertyAdapters;
         }
      }

      /// <summary>
      /// Gets the parent relation name.
      /// </summary>
      protected override string ParentRelationName
      {
         get
         {
            return "Parent";
         }
      }

      /// <summary>
      /// Gets the DLC id which is able to resolve this browsable.
      /// </summary>
      public override string ResolverDlcId
      {
         get
         {
            return "Siemens.Welrator.Lang.Blocklogic.Openness.SnapshotProviderLoader";
         }
      }

      /// <summary>
      /// Gets the browsable type name.
      /// </summary>
      public override string TypeName
      {
         get
         {
            return "Siemens.Welrator.Lang.BlockLogic.Openness.SnapshotProvider";
         }
      }

      /// <summary>
      /// Fired if an object or one of it's attributes and/or relations has changed.
      /// </summary>
      public event EventHandler ObjectChanged
      {
         // Subscriptions are ignored and the event is never raised; values are recomputed on every
         // read instead.
         add
         {
         }
         remove
         {
         }
      }

      #region Implementation of IPropertyContainer

      public virtual IList<string> Properties => m_PropertyNames;
      public IPropertyAdapter this[string name]
      {
         get
         {
            // Null is rejected here because the dictionary lookup below would throw a less
            // specific error on a null key.
            if (name == null)
            {
               throw new System.ArgumentNullException("name");
            }

            // Unknown names yield null rather than an exception, since no adapter is created for
            // them.
            return GetOrCreatePropertyAdapter(name);
         }
      }

      internal IPropertyAdapter GetOrCreatePropertyAdapter(string attribute)
      {
         IPropertyAdapter result;

         if (PropertyAdapters.TryGetValue(attribute, out result))
         {
            return result;
         }

         // Only the four constant names produce an adapter; any other name leaves result null and
         // nothing is cached.
         switch (attribute)
         {
            case s_BlockName:
               // The block name reads the core Name attribute and is the only adapter created read
               // only.
               result = new PropertyAdapterStringAttribute(Block, typeof(ICoreAttributes), "Name", "PlcLanguages.BlockLogic.Block", true);
               break;
            case s_SnapshotValues:
               result = new PropertyAdapterSnapshotValues(Block, "SnapshotValues", typeof(string), false);
               break;
            case s_SnapshotDate:
               result = new PropertyAdapterSnapshotDate(Block, "SnapshotDate", typeof(DateTime), false);
               break;
            case s_StructureModified:
               result = new PropertyAdapterStructureModified(Block, "StructureModified", typeof(DateTime), false);
               break;
               
         }

         // Only non-null adapters are cached, so an unknown name is looked up again on each
         // request and never added to the property list.
         if (result != null)
         {
            if (!m_PropertyNames.Contains(attribute))
               m_PropertyNames.Add(attribute);
            PropertyAdapters.Add(attribute, result);
         }

         return result;
      }
      #endregion
   }

   #region DemoPropertyAdapter


   /// <summary>
   /// Read only adapter base: writes through PropertyValue throw and values come from
   /// GetPropertyValue overrides, which default to null.
   /// </summary>
   internal class PropertyAdapter : PropertyAdapterCommon, IPropertyAdapterExtend, IPropertyAdapter, IServiceProvider
   {
      private readonly Type m_Type;
      private string m_AccessPrefix;

      public PropertyAdapter(ICoreObject coreObject, string attributeName, Type type, bool readOnly)
        : base(coreObject, attributeName, readOnly)
      {
         m_Type = type;
         m_AccessPrefix = "Siemens.Welrator.Lang.BlockLogic.Openness.SnapshotProvider";
      }

      public void SetValueWithoutCommand(object value)
      {
         // This cast throws if the underlying object does not support direct property access.
         IPropertyDirectAccess da = (IPropertyDirectAccess)IECPLObject;
         da.SetValueWithoutCommand(AttributeName, value);
      }

      public bool ReadOnly
      {
         get
         {
            return AttributeReadOnly;
         }
      }

      public bool Enable
      {
         get
         {
            return true;
         }
      }

      /// <summary>Gets or sets the <b>typed</b> value of the property.</summary>
      /// <exception cref="NotSupportedException">The write access for the property adapter is not supported.</exception>
      object IPropertyAdapter.PropertyValue
      {
         get
         {
            return GetPropertyValue();
         }
         set
         {
            // Values are computed from the block on each read, so assignment through the adapter
            // interface is rejected.
            throw new NotSupportedException();
         }
      }

      /// <summary>
      /// Convert the value type out of this property adapter.
      /// </summary>
      public TypeConverter TypeConverter
      {
         get
         {
            return TypeDescriptor.GetConverter(m_Type);
         }
      }

      /// <summary>
      /// Gets the type editor.
      /// </summary>
      public object TypeEditor
      {
         get
         {
            return TypeDescriptor.GetEditor(m_Type, typeof(UITypeEditor));
         }
      }

      /// <summary>
      /// This method returns an object that serves as a service defined by the interface<c/>.
      /// </summary>
      /// <param name="serviceType">The type of service that is requested.</param>
      public object GetService(Type serviceType)
      {
         if (serviceType == typeof(IPropertyAdapter))
         {
            return this;
         }

         // The adapter answers as its own validator; ValidateOnCompile always accepts.
         if (serviceType == typeof(IPropertyValidateValue))
         {
            return this;
         }
         return null;
      }

      /// <summary>
      /// Gets the slot object of this property adapter.
      /// </summary>
      public object PropertyOwner
      {
         get
         {
            return CoreObject;
         }
      }

      /// <summary>
      /// Gets the concrete value type of the property adapter slot.
      /// </summary>
      public Type PropertyType
      {
         get
         {
            return m_Type;
         }
      }

      /// <summary>
      /// Indicating whether the property could be shown in a browser.
      /// </summary>
      /// <returns>True, in general.</returns>
      public bool Browsable
      {
         get
         {
            return true;
         }
      }
      /// <summary>
      /// Gets the name of the property.
      /// </summary>
      public string PropertyName
      {
         get
         {
            return AttributeName;
         }
      }
      /// <summary>
      /// The localized caption for property names.
      /// </summary>
      public MultiLanguageString Caption
      {
         get
         {
            return new MultiLanguageString(string.Empty);
         }
      }
      /// <summary>
      /// Forces the property adapter to update itself and those who depend on its value(s).
      /// </summary>
      /// <param name="eventArgs">The event arguments (optional).</param>
      public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
      {
      }

      /// <summary>
      /// Determines whether the access to a property is valid.
      /// </summary>
      /// <param name="accessPrefix">The access prefix used to access the property (PLC/HMI)</param>
      /// <returns>True, in general.</returns>
      public bool IsAccessValid(string accessPrefix)
      {
         return true;
      }

      /// <summary>
      /// Validates the property on the compile process for the given access tag.
      /// </summary>
      /// <param name="feedbackContext">Information and helper methods for validation.</param>
      /// <param name="message">Information or warning message for the result. (Should be null, if result is true)</param>
      /// <returns>True, if the property is valid.</returns>
      public bool ValidateOnCompile(Automation.CommonServices.IFeedbackContext feedbackContext, out IMessageCell message)
      {
         message = null;
         return true;
      }

      /// <summary>
      /// Gets the access prefix which is valid for this property.
      /// </summary>
      public string AccessPrefix
      {
         get
         {
            return m_AccessPrefix;
         }
         set
         {
            m_AccessPrefix = value;
         }
      }

      /// <summary>
      /// Gets the value of this prpoperty.
      /// </summary>
      public virtual object GetPropertyValue()
      {
         return null;
      }
   }
   #endregion

   internal class PropertyAdapterSnapshotValues : PropertyAdapter
   {
      public PropertyAdapterSnapshotValues(ICoreObject coreObject, string attributeName, Type type, bool readOnly)
      : base(coreObject, attributeName, type, readOnly)
      {

      }
      public override object GetPropertyValue()
      {
         // Stays empty when the export reports no values, so callers get an empty string rather
         // than null.
         string result = string.Empty;
         XmlWriterSettings settings = new XmlWriterSettings();
         settings.OmitXmlDeclaration = true;
         // CloseOutput is false so closing the writer leaves the memory stream open for reading
         // back below.
         settings.CloseOutput = false;
         settings.Encoding = Encoding.UTF8;
         settings.Indent = true;
         // Fragment conformance allows the export to write several top level elements without a
         // single root.
         settings.ConformanceLevel = ConformanceLevel.Fragment;
         MemoryStream stream = new MemoryStream();
         XmlWriter writer = XmlWriter.Create(stream, settings);
         IXmlExportImport xmlExportImport = CoreObject.GetIECPLObject().BlockInterface.GetService<IXmlExportImport>();
         bool wasValueExported = xmlExportImport.ExportSnapshotValues(writer);
         // The writer must be closed before reading so buffered output is flushed into the stream.
         writer.Close();

         if (wasValueExported)
         {
            // Rewind to the start, as the stream position is at the end after writing.
            stream.Position = 0;
            StreamReader reader = new StreamReader(stream);
            result = reader.ReadToEnd();
            reader.Close();
         }
         //remove surrounding whitespaces
         result = result.Trim();
         return result;
      }
   }

   
   internal class PropertyAdapterSnapshotDate : PropertyAdapter 
   {
     public PropertyAdapterSnapshotDate(ICoreObject coreObject, string attributeName, Type type, bool readOnly)
      : base(coreObject, attributeName, type, readOnly)
      {

      }
        public override object GetPropertyValue()
        {
            // Blocks without linked snapshot data report DateTime.MinValue instead of null, so the
            // value is always a DateTime.
            ICoreObject snapshotDataCoreObject = this.CoreObject.GetLinkedObject(DataBlockData.SnapshotData);
            if(snapshotDataCoreObject != null)
            {
                ISnapshotData attributeSetSnapshotData = snapshotDataCoreObject.GetAttributeSet<ISnapshotData>();
                return attributeSetSnapshotData.Timestamp;
            }
          
            return DateTime.MinValue;
        }
    }

    internal class PropertyAdapterStructureModified : PropertyAdapter
    {
        public PropertyAdapterStructureModified(ICoreObject coreObject, string attributeName, Type type, bool readOnly)
       : base(coreObject, attributeName, type, readOnly)
        {

        }
        public override object GetPropertyValue()
        {
            // Same lookup as the snapshot date, but this returns the SnapshotTimestamp field of
            // the snapshot data.
            ICoreObject snapshotDataCoreObject = this.CoreObject.GetLinkedObject(DataBlockData.SnapshotData);
            if (snapshotDataCoreObject != null)
            {
                ISnapshotData attributeSetSnapshotData = snapshotDataCoreObject.GetAttributeSet<ISnapshotData>();
                return attributeSetSnapshotData.SnapshotTimestamp;
            }

            return DateTime.MinValue;
        }
    }
}

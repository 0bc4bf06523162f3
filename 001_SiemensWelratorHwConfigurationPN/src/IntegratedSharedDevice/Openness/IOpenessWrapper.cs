/*
 * Two decorator classes wrap a PriorityProviderPropertyAdapterWrapper and forward every
 * IPropertyAdapter and IPriorityProvider member to it unchanged. Each adds one marker interface.
 * EnumEomPropertyAdapter exposes the enum type name given at construction, and
 * HWObjectEomPropertyAdapter exposes a fixed mapped class name. Callers reach the marker through
 * GetService, which answers for the added interface with the decorator itself and passes any other
 * service type on to the wrapped adapter. The wrapped adapter holds the value, the flags and the
 * change events, so a decorator holds only its name.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Openness
{
   using SharedAccessResult = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.SharedAccessResult;
   using SharedIoAssignment = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.SharedIoAssignment;

   /// <summary>
   /// ProjectshardDevice ENUM eomPropertyAdapter
   /// </summary>
   class EnumEomPropertyAdapter : IPropertyAdapter, IServiceProvider, IPriorityProvider, IOpennessEnumSupport
   {
      /// <summary>
      /// The adapter that does all the real work; it is set once in the constructor and is never
      /// null afterwards.
      /// </summary>
      PriorityProviderPropertyAdapterWrapper WrappedAdapter { get; }
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="wrappedAdapter">wrappedAdapter</param>
      /// <param name="enumName">enumName</param>
      internal EnumEomPropertyAdapter(PriorityProviderPropertyAdapterWrapper wrappedAdapter, string enumName)
      {
         // Both arguments are checked at once, so a null coming from an as-cast at the call site
         // fails here with ArgumentNullException rather than on first use.
         WrappedAdapter = wrappedAdapter ?? throw new ArgumentNullException(nameof(wrappedAdapter));
         EnumFullName = enumName ?? throw new ArgumentNullException(nameof(enumName));
      }

     /// <summary>
     /// Get service
     /// </summary>
     /// <param name="serviceType">serviceType</param>
     /// <returns>res</returns>
      public object GetService(Type serviceType)
      {
      // A request for enum support gets this decorator, which carries EnumFullName. Every other
      // service request goes on to the wrapped adapter.
      if (serviceType == typeof(IOpennessEnumSupport))
      {
         return this;
      }

      return WrappedAdapter.GetService(serviceType);
      }

      /// <inheritdoc/>
      public object PropertyValue
      {
         // Reads and writes go straight to the wrapped adapter, so value conversion and any
         // command handling happen there.
         get => WrappedAdapter.PropertyValue;
         set => WrappedAdapter.PropertyValue = value;
      }

      /// <inheritdoc/>
      public System.ComponentModel.TypeConverter TypeConverter => WrappedAdapter.TypeConverter;

      /// <inheritdoc/>
      public object TypeEditor => WrappedAdapter.TypeEditor;

      /// <inheritdoc/>
      public bool ReadOnly => WrappedAdapter.ReadOnly;

      /// <inheritdoc/>
      public bool Browsable => WrappedAdapter.Browsable;

      /// <inheritdoc/>
      public bool Enable => WrappedAdapter.Enable;

      /// <inheritdoc/>
      public string PropertyName => WrappedAdapter.PropertyName;

      /// <inheritdoc/>
      public object PropertyOwner => WrappedAdapter.PropertyOwner;

      /// <inheritdoc/>
      public Type PropertyType => WrappedAdapter.PropertyType;

      /// <inheritdoc/>
      public void SetValueWithoutCommand(object value)
      {
         // Forwarded as is; how the value is stored is decided by the wrapped adapter.
         WrappedAdapter.SetValueWithoutCommand(value);
      }

      /// <inheritdoc/>
      public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
      {
         // Handlers are attached to the wrapped adapter's own event, so they are raised by that
         // adapter, with whatever sender it passes.
         add => WrappedAdapter.PropertyChanged += value;
         remove => WrappedAdapter.PropertyChanged -= value;
      }

      /// <inheritdoc/>
      public int Priority => WrappedAdapter.Priority;

      /// <inheritdoc/>
      public string EnumFullName { get; }
   }

   /// <summary>
   /// The same forwarding decorator, but the added interface is IOpennessReferenceAttributeSupport,
   /// which reports the class name that the referenced property value maps to.
   /// </summary>
   class HWObjectEomPropertyAdapter : IPropertyAdapter, IServiceProvider, IPriorityProvider, IOpennessReferenceAttributeSupport
   {
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="wrappedAdapter">wrappedAdapter</param>
      public HWObjectEomPropertyAdapter(PriorityProviderPropertyAdapterWrapper wrappedAdapter)
      {
         WrappedAdapter = wrappedAdapter ?? throw new ArgumentNullException(nameof(wrappedAdapter));
      }
      PriorityProviderPropertyAdapterWrapper WrappedAdapter { get; }

      /// <summary>
      /// Gets the service
      /// </summary>
      /// <param name="serviceType">serviceType</param>
      /// <returns>object</returns>
      public object GetService(Type serviceType)
      {
      // A request for reference-attribute support gets this decorator, so callers can read
      // MappedClassFullName; every other request goes to the wrapped adapter.
      if (serviceType == typeof(IOpennessReferenceAttributeSupport))
      {
         return this;
      }

      return WrappedAdapter.GetService(serviceType);
      }

      /// <inheritdoc/>
      public object PropertyValue
      {
         get => WrappedAdapter.PropertyValue;
         set => WrappedAdapter.PropertyValue = value;
      }

      /// <inheritdoc/>
      public System.ComponentModel.TypeConverter TypeConverter => WrappedAdapter.TypeConverter;

      /// <inheritdoc/>
      public object TypeEditor => WrappedAdapter.TypeEditor;

      /// <inheritdoc/>
      public bool ReadOnly => WrappedAdapter.ReadOnly;

      /// <inheritdoc/>
      public bool Browsable => WrappedAdapter.Browsable;

      /// <inheritdoc/>
      public bool Enable => WrappedAdapter.Enable;

      /// <inheritdoc/>
      public string PropertyName => WrappedAdapter.PropertyName;

      /// <inheritdoc/>
      public object PropertyOwner => WrappedAdapter.PropertyOwner;

      /// <inheritdoc/>
      public Type PropertyType => WrappedAdapter.PropertyType;

      /// <inheritdoc/>
      public void SetValueWithoutCommand(object value)
      {
         WrappedAdapter.SetValueWithoutCommand(value);
      }

      /// <inheritdoc/>
      public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
      {
         add => WrappedAdapter.PropertyChanged += value;
         remove => WrappedAdapter.PropertyChanged -= value;
      }

      /// <inheritdoc/>
      public int Priority => WrappedAdapter.Priority;

      /// <inheritdoc/>
      public string MappedClassFullName => "Siemens.Engineering.HW.DeviceItem";
   }
}

/*
 * For a controller-target scope object, this builds an auto-completion property adapter that a
 * grid can use to edit a cross-reference scope. PlcScopeIntellisenseSupport asks the injected
 * factory for intellisense support on the scope object, sets it to search everything and limits
 * its pin types to a fixed list of operand software types. It then wraps the resulting solution
 * provider, together with a name-to-object converter bound to the same scope object, in an
 * AutoCompletionPropertyAdapter. The adapter stores the chosen value as an IBrowsable, raises
 * PropertyChanged on every set, and hands out the solution provider and the session info provider
 * through GetService. One AutoCompletionSessionInfoProvider is created per
 * PlcScopeIntellisenseSupport, and every adapter it returns shares it, so the last saved session
 * info is seen by all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Siemens.Automation.ObjectFrame;

using Siemens.Automation.UI.Controls;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ScopeSupport;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using IServiceProvider = System.IServiceProvider;

namespace Siemens.Welrator.Lang.CrossReference.Services.EditableXRef
{
    /// <summary>
    /// Both public entry points of this scope support reject a null scope object with
    /// ArgumentNullException before doing anything else. The attribute names the domain type this
    /// class is mapped to.
    /// </summary>
    [BrowsableTypeMapping(@"Siemens.Automation.DomainModel.ControllerTargetData")]
    internal class PlcScopeIntellisenseSupport : IXRefScopeSupport
    {
        #region members

        /// <summary>
        /// Created once with the instance and never reassigned in this class, so every adapter
        /// returned by GetEditableObjectProvider receives this same provider and shares its single
        /// stored session info.
        /// </summary>
        IAutoCompletionSessionInfoProvider m_SessionInfoProvider = new AutoCompletionSessionInfoProvider();

        /// <summary>
        /// Guaranteed non-null by the constructor guard, so GetEditableObjectProvider can call it
        /// without checking.
        /// </summary>
        private readonly IIntellisenseSupportFactory m_Factory;
        #endregion

        #region construction
        public PlcScopeIntellisenseSupport(IIntellisenseSupportFactory factory)
        {
            if (factory == null) { throw new ArgumentNullException("factory"); }

            m_Factory = factory;
        }
        #endregion construction

        #region private methods
        /// <summary>
        /// Backing cache for SupportedOperandTypes. It stays null until the property is first read.
        /// </summary>
        private List<TypeClass> m_SupportedOperandType;

        /// <summary>
        /// Builds the list on first access and hands back that same list instance on every later
        /// read, so the many Add calls run only once per object.
        /// </summary>
        private IList<TypeClass> SupportedOperandTypes

        {
            get
            {
                if (m_SupportedOperandType == null)
                {
                    // The list keeps insertion order, and GetSupportedOperandSoftwareTypes keeps
                    // that order, so the pin types reach the intellisense support in exactly the
                    // sequence written here.
                    m_SupportedOperandType = new List<TypeClass>();
                    m_SupportedOperandType.Add(TypeClass.BOOL);
                    m_SupportedOperandType.Add(TypeClass.BYTE);
                    m_SupportedOperandType.Add(TypeClass.WORD);
                    m_SupportedOperandType.Add(TypeClass.CHAR);
                    m_SupportedOperandType.Add(TypeClass.WCHAR);
                    m_SupportedOperandType.Add(TypeClass.DATE);
                    m_SupportedOperandType.Add(TypeClass.INT);
                    m_SupportedOperandType.Add(TypeClass.USINT);
                    m_SupportedOperandType.Add(TypeClass.UINT);
                    m_SupportedOperandType.Add(TypeClass.UDINT);
                    m_SupportedOperandType.Add(TypeClass.ULINT);
                    m_SupportedOperandType.Add(TypeClass.LDATE);
                    m_SupportedOperandType.Add(TypeClass.DWORD);
                    m_SupportedOperandType.Add(TypeClass.LWORD);
                    m_SupportedOperandType.Add(TypeClass.DINT);
                    m_SupportedOperandType.Add(TypeClass.LINT);
                    m_SupportedOperandType.Add(TypeClass.SINT);
                    m_SupportedOperandType.Add(TypeClass.TIMESTRUCT);
                    m_SupportedOperandType.Add(TypeClass.LTIME_OF_DAY);
                    m_SupportedOperandType.Add(TypeClass.TIME_OF_DAY);
                    m_SupportedOperandType.Add(TypeClass.DTL);
                    m_SupportedOperandType.Add(TypeClass.TIME);
                    m_SupportedOperandType.Add(TypeClass.LTIME);
                    m_SupportedOperandType.Add(TypeClass.REAL);
                    m_SupportedOperandType.Add(TypeClass.LREAL);
                    m_SupportedOperandType.Add(TypeClass.VARIANT);
                    m_SupportedOperandType.Add(TypeClass.STRING);
                    m_SupportedOperandType.Add(TypeClass.ARRAY);
                    m_SupportedOperandType.Add(TypeClass.STRUCT);
                    m_SupportedOperandType.Add(TypeClass.TYPEDPOINTER);
                    m_SupportedOperandType.Add(TypeClass.POINTER);
                    m_SupportedOperandType.Add(TypeClass.HWANY);
                    m_SupportedOperandType.Add(TypeClass.HWCONN);
                    m_SupportedOperandType.Add(TypeClass.HWDEVICE);
                    m_SupportedOperandType.Add(TypeClass.HWDP);
                    m_SupportedOperandType.Add(TypeClass.HWIEPORT);
                    m_SupportedOperandType.Add(TypeClass.HWIO);
                    m_SupportedOperandType.Add(TypeClass.OBJLANG);
                    m_SupportedOperandType.Add(TypeClass.OBJMETHOD);
                    m_SupportedOperandType.Add(TypeClass.OBJPLC);
                    m_SupportedOperandType.Add(TypeClass.OBJCONN);
                    m_SupportedOperandType.Add(TypeClass.OBJPROJ);
                    m_SupportedOperandType.Add(TypeClass.OBJSTATION);
                    m_SupportedOperandType.Add(TypeClass.OBJSUBNET);
                    m_SupportedOperandType.Add(TypeClass.BLKANY);
                    m_SupportedOperandType.Add(TypeClass.BLKFB);
                    m_SupportedOperandType.Add(TypeClass.BLKFC);
                    m_SupportedOperandType.Add(TypeClass.BLKOB);
                    m_SupportedOperandType.Add(TypeClass.BLKSDB);
                    m_SupportedOperandType.Add(TypeClass.CTR);
                    m_SupportedOperandType.Add(TypeClass.DB);
                    m_SupportedOperandType.Add(TypeClass.DI);
                    m_SupportedOperandType.Add(TypeClass.FB);
                    m_SupportedOperandType.Add(TypeClass.FC);
                    m_SupportedOperandType.Add(TypeClass.IEC_COUNTER);
                    m_SupportedOperandType.Add(TypeClass.IEC_TIMER);
                    m_SupportedOperandType.Add(TypeClass.OB);
                    m_SupportedOperandType.Add(TypeClass.RTM);
                    m_SupportedOperandType.Add(TypeClass.SDB);
                    m_SupportedOperandType.Add(TypeClass.T_CMPBLK);
                    m_SupportedOperandType.Add(TypeClass.T_CPNTFEAT);
                    m_SupportedOperandType.Add(TypeClass.T_CPNTIF);
                    m_SupportedOperandType.Add(TypeClass.T_REFTOUDT);
                    m_SupportedOperandType.Add(TypeClass.TIM);
                    m_SupportedOperandType.Add(TypeClass.UDT);
                    m_SupportedOperandType.Add(TypeClass.BRIVOBEX_ARRAY_POINTER);
                    m_SupportedOperandType.Add(TypeClass.POINTER_VOID);
                    m_SupportedOperandType.Add(TypeClass.POWER_RAIL);
                    m_SupportedOperandType.Add(TypeClass.DIGITALMODULE);
                    m_SupportedOperandType.Add(TypeClass.ANALOGMODULE);
                    m_SupportedOperandType.Add(TypeClass.OBJCPUCOMPONENT);
                    m_SupportedOperandType.Add(TypeClass.OBJMOTIONCTRL);
                    m_SupportedOperandType.Add(TypeClass.OBJSENSOR);
                    m_SupportedOperandType.Add(TypeClass.OBJSECURITYPER);
                    m_SupportedOperandType.Add(TypeClass.HWSENSOR);
                    m_SupportedOperandType.Add(TypeClass.HMIGENERAL);
                    m_SupportedOperandType.Add(TypeClass.HWDEVICE_AB_ETHERNET_ADAPTER);
                    m_SupportedOperandType.Add(TypeClass.HWDEVICE_AB_ETHERNET_BRIDGE);
                    m_SupportedOperandType.Add(TypeClass.HWDEVICE_AB_CONTROLNET_ADAPTER);
                    m_SupportedOperandType.Add(TypeClass.HWDEVICE_AB_CONTROLNET_BRIDGE);
                    m_SupportedOperandType.Add(TypeClass.HWDEVICE_AB_ETHERNET_PRESENT);
                    m_SupportedOperandType.Add(TypeClass.HWDEVICE_AB_ETHERNET_SUBMODULE);
                    m_SupportedOperandType.Add(TypeClass.HWDEVICE_AB_CONTROLNET_ADAPTER_PRESENT);
                    m_SupportedOperandType.Add(TypeClass.HWDEVICE_AB_CONTROLNET_BRIDGE_PRESENT);
                    m_SupportedOperandType.Add(TypeClass.HWDEVICE_AB_CONTROLNET_PRESENT);
                    m_SupportedOperandType.Add(TypeClass.HWDEVICE_AB_ETHERNET_MODULE);
                    m_SupportedOperandType.Add(TypeClass.HWDEVICE_AB_CONTROLNET_MODULE);
                    m_SupportedOperandType.Add(TypeClass.HWIO_AB_ANALOG_MODULE);
                    m_SupportedOperandType.Add(TypeClass.HWIO_AB_DIGITAL_MODULE);
                    m_SupportedOperandType.Add(TypeClass.HWIO_AB_INTELLIGENT_MODULE);
                    m_SupportedOperandType.Add(TypeClass.HWIO_AB_POINT_8_BIT);
                    m_SupportedOperandType.Add(TypeClass.HWIO_AB_POINT_16_BIT);
                    m_SupportedOperandType.Add(TypeClass.HWIO_AB_POINT_32_BIT);
                    m_SupportedOperandType.Add(TypeClass.DFBMODULE);
                    m_SupportedOperandType.Add(TypeClass.TM);
                    m_SupportedOperandType.Add(TypeClass.SRC);
                    m_SupportedOperandType.Add(TypeClass.TASK);
                    m_SupportedOperandType.Add(TypeClass.TAG);
                    m_SupportedOperandType.Add(TypeClass.TAG_TABLE);
                    m_SupportedOperandType.Add(TypeClass.OBJDRIVE);
                    m_SupportedOperandType.Add(TypeClass.B3DGENERATOR);
                    m_SupportedOperandType.Add(TypeClass.OBJAXIS);
                    m_SupportedOperandType.Add(TypeClass.OBJENCODER);
                    m_SupportedOperandType.Add(TypeClass.OBJCAM);
                    m_SupportedOperandType.Add(TypeClass.OBJMEASURINGINPUT);
                    m_SupportedOperandType.Add(TypeClass.OBJOUTPUTCAM);
                    m_SupportedOperandType.Add(TypeClass.OBJPIDCTRL);
                    m_SupportedOperandType.Add(TypeClass.OBJCOUNTER);
                    m_SupportedOperandType.Add(TypeClass.OBJKINEMATICS);
                    m_SupportedOperandType.Add(TypeClass.OBJINTERPRETER);
                }
                // After the first call this returns the cached list without rebuilding it.
                return m_SupportedOperandType;
            }
        }


        /// <summary>
        /// Converts each type class to its operand software type, one output entry per input entry
        /// and in the same order. For example, [BOOL, INT] gives a two-element list of their
        /// software types. Each call produces a new list, so a caller holding the result does not
        /// share it with later calls.
        /// </summary>
        private List<ISplSwType> GetSupportedOperandSoftwareTypes(IList<TypeClass> supportedOperandTypes)
        {
            // The false argument is passed for every element alike, so no type is treated
            // differently from the others in this conversion.
            return (from ot in supportedOperandTypes select ot.ToOperandSoftwareType(false)).ToList();
        }
        #endregion private methods

        #region implement IXRefScopeSupport
        /// <summary>
        /// Each call creates a fresh intellisense support and a fresh adapter for the given scope.
        /// Only m_SessionInfoProvider carries over between the adapters of one
        /// PlcScopeIntellisenseSupport.
        /// </summary>
        public IPropertyAdapter GetEditableObjectProvider(ICoreObject scopeObject)
        {
            if (scopeObject == null) { throw new ArgumentNullException("scopeObject"); }

            // The factory builds the support for this particular scope object, so suggestions come
            // from that controller target.
            IIntellisenseSupport intellisenseSupport = m_Factory.CreateIntellisenseSupportForControllerTarget(scopeObject);
            // Searches every kind rather than one category, so completion is not restricted by
            // search kind; the pin types below then narrow the result.
            intellisenseSupport.KindOfSearch = SearchKind.SearchAll;
            // Pin types are configured on the support object before its SolutionProvider is handed
            // to the adapter. Only the operand types listed in SupportedOperandTypes are passed
            // in.
            intellisenseSupport.PinTypes = GetSupportedOperandSoftwareTypes(SupportedOperandTypes);

            // The converter is bound to the same scope object as the intellisense support, so
            // names typed into the cell are resolved against that scope.
            var typeConverter = new NameToObjectConverter(scopeObject);
            // The adapter receives the provider rather than the support object itself, plus the
            // shared session info provider.
            return new AutoCompletionPropertyAdapter(intellisenseSupport.SolutionProvider, typeConverter, m_SessionInfoProvider);
        }

        /// <summary>
        /// Delegates entirely to the service lookup on the scope object; whatever that lookup
        /// yields is returned unchanged.
        /// </summary>
        public IBrowsable GetScopeDisplayObject(ICoreObject scopeObject)
        {
            if (scopeObject == null) { throw new ArgumentNullException("scopeObject"); }

            // The scope object itself supplies its own browsable view for display.
            return scopeObject.GetService<IBrowsable>();
        }
        #endregion implement IXRefScopeSupport
    }

    /// <summary>
    /// Exposes one editable value typed as IBrowsable, and also serves as a service provider so a
    /// grid cell can query it for the completion and session providers.
    /// </summary>
    internal class AutoCompletionPropertyAdapter : IPropertyAdapter, IServiceProvider
    {
        /// <summary>
        /// Stays null until a value is set through PropertyValue or SetValueWithoutCommand.
        /// </summary>
        private IBrowsable m_PropertyValue;

        private readonly System.ComponentModel.TypeConverter m_TypeConverter;
        private readonly Siemens.Automation.UI.Controls.Grid.IAutoCompletionSessionInfoProvider
            m_SessionInfoProvider;
        private readonly IAutoCompletionSolutionProvider m_SolutionProvider;

        /// <summary>
        /// The null check skips raising the event when nothing has subscribed.
        /// </summary>
        private void OnPropertyChanged(PropertyAdapterUpdateEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        #region ctor

        /// <summary>
        /// Stores all three arguments as given, without null checks; a null provider would later be
        /// returned as null from GetService.
        /// </summary>
        public AutoCompletionPropertyAdapter(
            IAutoCompletionSolutionProvider solutionProvider,
            System.ComponentModel.TypeConverter typeConverter,
            Siemens.Automation.UI.Controls.Grid.IAutoCompletionSessionInfoProvider sessionInfoProvider)
        {
            m_TypeConverter = typeConverter;
            m_SessionInfoProvider = sessionInfoProvider;
            m_SolutionProvider = solutionProvider;
        }
        #endregion

        #region IServiceProvider implementation
        /// <summary>
        /// Matches by exact type equality, so a request for any other type, including a derived or
        /// base interface, returns null. For example, asking for typeof(object) gives null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IAutoCompletionSolutionProvider))
            {
                return m_SolutionProvider;
            }
            if (serviceType == typeof(IAutoCompletionSessionInfoProvider))
            {
                return m_SessionInfoProvider;
            }
            return null;
        }
        #endregion



        #region implementation for IPropertyAdapter

        /// <summary>
        /// Setting goes through SetValueWithoutCommand, so assigning the property also performs the
        /// IBrowsable cast and raises PropertyChanged.
        /// </summary>
        public object PropertyValue
        {
            set
            {
                ((IPropertyAdapter)this).SetValueWithoutCommand(value);
            }
            get
            {
                return m_PropertyValue;
            }
        }

        /// <summary>
        /// A non-null value that is not an IBrowsable throws InvalidCastException and leaves the
        /// old value in place. Null is accepted and clears the value.
        /// </summary>
        public void SetValueWithoutCommand(object value)
        {
            m_PropertyValue = (IBrowsable) value;
            // The event is raised on every call, even when the new value equals the old one, and
            // always with an empty argument object.
            OnPropertyChanged(new PropertyAdapterUpdateEventArgs());
        }

        /// <summary>
        /// get type converter object to convert the property value to type string or vice versus
        /// if there is no type converter it get null.
        /// </summary>
        public System.ComponentModel.TypeConverter TypeConverter
        {
            get
            {
                return m_TypeConverter;
            }
        }

        /// <summary>
        /// get type editor object to view or change the details of property value
        /// if there is no type editor it get null.
        /// </summary>
        public object TypeEditor
        {
            get
            {
                // No editor is offered, so the value can only be entered as text through
                // TypeConverter and the completion providers.
                return null;
            }
        }



        /// <summary>
        /// Readonly property,
        /// if the value is false, it means user can't change the value of property.
        /// </summary>
        public bool ReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Browsable property,
        /// if the value is false, it means property is none browsable.
        /// </summary>
        public bool Browsable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// get the input enable state of control for sing property.
        /// </summary>
        public bool Enable
        {
            get { return true; }
        }

        /// <summary>
        /// A fixed identifier that is the same for every adapter instance. It does not name a
        /// member on any owner object, since PropertyOwner is null.
        /// </summary>
        public string PropertyName
        {
            get { return "Siemens.Automation.DomainModel.XRefModel.Virtual.AutoCompletionService"; }
        }

        public object PropertyOwner
        {
            get { return null; }
        }

        /// <summary>
        /// Matches the cast in SetValueWithoutCommand, which accepts only IBrowsable values or
        /// null.
        /// </summary>
        public Type PropertyType
        {
            get
            {
                return typeof(IBrowsable);
            }
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
        #endregion
    }

    /// <summary>
    /// Keeps a single session info slot and ignores the column and row identifiers. All cells that
    /// use one instance therefore read and overwrite the same value.
    /// </summary>
    internal class AutoCompletionSessionInfoProvider : IAutoCompletionSessionInfoProvider
    {
        private AutoCompletionSessionInfo m_AutoCompletionSessionInfo;

        AutoCompletionSessionInfo IAutoCompletionSessionInfoProvider.GetAutoCompletionSessionInfo(
            string columnIdentifier,
            object rowIdentifier)
        {
            // Returns the most recently saved info whatever identifiers are passed, or null if
            // nothing has been saved yet.
            return m_AutoCompletionSessionInfo;
        }

        void IAutoCompletionSessionInfoProvider.SaveAutoCompletionSessionInfo(
            AutoCompletionSessionInfo sessionInfo,
            string columnIdentifier,
            object rowIdentifier)
        {
            // Replaces any previously saved info. Because the identifiers are ignored, a save from
            // one row is what the next read from another row gets.
            m_AutoCompletionSessionInfo = sessionInfo;
        }
    }
}

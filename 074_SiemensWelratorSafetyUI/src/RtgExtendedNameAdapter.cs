/*
 * Exposes a runtimegroup's extended name as a string property named "RtgExtendedName" that offers
 * a getter only. The constructor wraps the given core object through the view's failsafe object
 * factory and then calls EventingInit. EventingInit attaches property operators for the object's
 * Name and RuntimegroupID attributes. Each of those change events is passed on unchanged through
 * OnPropertyChanged. DisposingEvents disposes both operators and sets their fields to null.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Util.Diagnostics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Siemens.Welrator.Safety.UI;

internal class RtgExtendedNameAdapter : AbstractAdapter
{
	private readonly IFRuntimegroup m_RuntimeGroup;
	private readonly ICoreObject m_RuntimegroupInfoCore;
	private PropertyOperator m_RtgName;
	private PropertyOperator m_RtgId;
    public RtgExtendedNameAdapter(ICoreObject runtimegroupInfoCore, ISafetyView safetyView)
        : base(safetyView)
    {
	    // The factory result is kept for PropertyValue, while the raw core object is what both
	    // property operators watch.
	    m_RuntimeGroup = safetyView.FailsafeObjectFactory.Create<IFRuntimegroup>(runtimegroupInfoCore);
	    m_RuntimegroupInfoCore = runtimegroupInfoCore;
        EventingInit();
    }

    private void EventingInit()
    {
	    // Property operators address attributes by the interface's full type name plus "." and the
	    // attribute name.
	    string namePropertyName = typeof(ICoreAttributes).FullName + ".Name";
	    m_RtgName = new PropertyOperator(m_RuntimegroupInfoCore, namePropertyName);
	    m_RtgName.StartForwardingPropertyEvents();
	    m_RtgName.Changed += OnRtgNameChanged;

	    // Both watched attributes raise the same notification path, since either handler only
	    // forwards its event.
	    string idPropertyName = typeof(IRuntimegroupInfo).FullName + ".RuntimegroupID";
	    m_RtgId = new PropertyOperator(m_RuntimegroupInfoCore, idPropertyName);
	    m_RtgId.StartForwardingPropertyEvents();
	    m_RtgId.Changed += OnRtgIdChanged;
    }

	protected override void DisposingEvents()
    {
	    if (m_RtgName != null)
	    {
		    m_RtgName.Dispose();
		    m_RtgName = null;
	    }
	    if (m_RtgId != null)
	    {
		    m_RtgId.Changed -= OnRtgIdChanged;
		    m_RtgId.Dispose();
		    m_RtgId = null;
	    }
    }

	private void OnRtgNameChanged(object sender, PropertyAdapterUpdateEventArgs e)
	{
		OnPropertyChanged(sender, e);
	}

	private void OnRtgIdChanged(object sender, PropertyAdapterUpdateEventArgs e)
	{
		OnPropertyChanged(sender, e);
	}

    public override string PropertyName => "RtgExtendedName";

    public override object PropertyValue
    {
	    get
	    {
		    // With no wrapped runtimegroup, the control shows an empty string.
		    if (m_RuntimeGroup == null)
		    {
			    return string.Empty;
		    }

		    return m_RuntimeGroup.RuntimegroupExtendedName;
	    }
    }

    public override Type PropertyType => typeof(string);

    /// <summary>
    /// The adapter answers for three service types; any other type gets null.
    /// </summary>
    public override object GetService(Type serviceType)
    {
        if (serviceType == typeof(IPropertyAdapter))
        {
            return this;
        }
        if (serviceType == typeof(IPropertyValidateValue))
        {
            return this;
        }
        if (serviceType == typeof(IDisposable))
        {
            return this;
        }
        return null;
    }

    /// <summary>
    /// Accepts every input, since PropertyValue has no setter through which a value could be
    /// written.
    /// </summary>
    public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
        return true;
    }
}

/*
 * Exposes the compile time and the download time of an IECPL object's loadable binary as a
 * property adapter for data binding, selected by the attribute name given at construction. Each
 * read resolves the IECPL object from the core object anew, so the value follows the current
 * binary. Writes through PropertyValue go to the command processor as a set-property command for
 * the owning core object, while SetValueWithoutCommand writes the attribute directly by name.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using CommonService = Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// Encapsulates access to the result data of the loadable binary of an IECPL object
  /// => ResultData_CompileTime
  /// => ResultData_DownloadTime
  /// </summary>
  internal sealed class PropertyAdapterResultData : IPropertyAdapter, IServiceProvider
  {
    public PropertyAdapterResultData(ICoreObject coreObject, String attributeName, Type type) 
    {
      m_CoreObject = coreObject;
      m_AttributeName = attributeName;
      m_Type = type;
    }

    #region IPropertyAdapter Members

    Object IPropertyAdapter.PropertyValue
    {
      get
      {
        // Not cached; the result may be null, which the null-conditional reads below absorb.
        IIECPLObject iecplObject = m_CoreObject.GetIECPLObject();

        if (m_AttributeName == "ResultData_CompileTime")
        {
          IBaseLoadableBinary baseLoadableBinary = iecplObject?.LoadableBinary;

          // A missing object, a missing binary or an unset compile time all yield
          // DateTimeExtensions.Empty instead of null.
          return baseLoadableBinary?.CompileTime ?? DateTimeExtensions.Empty;
        }
        if (m_AttributeName == "ResultData_DownloadTime")
        {
          // The value comes from the object's TimeStamps; the binary only decides whether a real
          // timestamp or DateTimeExtensions.Empty is returned.
          return iecplObject?.LoadableBinary == null ? DateTimeExtensions.Empty : iecplObject.TimeStamps.LastDownload;
        }
        // Any attribute name other than the two handled above reads as null.
        return null;
      }
      // Passing this adapter lets the command processor call back into it, while the core object
      // array names the object being changed.
      set { m_CoreObject.DlcLocater().GetCommonService<CommonService.ICommandProcessor>().ExecuteSetPropertyCommand(this, value, new ICoreObject[] { m_CoreObject }); }
    }

    /// <summary>
    /// Skips the command processor and writes the attribute by name on the IECPL object, which must
    /// implement IPropertyDirectAccess or the cast throws.
    /// </summary>
    void IPropertyAdapter.SetValueWithoutCommand(Object value)
    {
      ((IPropertyDirectAccess)m_CoreObject.GetIECPLObject()).SetValueWithoutCommand(m_AttributeName, value);
    }

    System.ComponentModel.TypeConverter IPropertyAdapter.TypeConverter
    {
      get { return null; }
    }

    Object IPropertyAdapter.TypeEditor
    {
      get { return null; }
    }

    bool IPropertyAdapter.ReadOnly
    {
      get
      {
        // Only the download time is reported read-only; the compile time and any other name report
        // writable.
        if (m_AttributeName == "ResultData_DownloadTime")
        {
          return true;
        }
        return false;
      }
    }

    bool IPropertyAdapter.Browsable
    {
      get { return false; }
    }

    bool IPropertyAdapter.Enable
    {
      get { return true; }
    }

    String IPropertyAdapter.PropertyName
    {
      get { return m_AttributeName; }
    }

    Object IPropertyAdapter.PropertyOwner
    {
      get { return m_CoreObject; }
    }

    Type IPropertyAdapter.PropertyType
    {
      get { return m_Type; }
    }

    event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
    {
      // Empty accessors mean subscribers are never notified of changes.
      add { }
      remove { }
    }

    #endregion

    object IServiceProvider.GetService(Type serviceType)
    {
      return null;
    }

    private readonly ICoreObject m_CoreObject;
    private readonly String m_AttributeName;
    private readonly Type m_Type;
  }
}

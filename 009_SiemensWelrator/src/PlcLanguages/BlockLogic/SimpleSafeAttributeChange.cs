/*
 * Wraps an IAttributeChange so its old value can be read only while an InvalidationHandle stays
 * valid. Once the handle is disposed, IsOldValueEvtalinble turns false and GetOldValue returns
 * null. AttributeSetInfo, AttributeInfo and AttributeName still pass straight through to the
 * wrapped change whatever the handle says. Wrappers sharing one handle are all closed by a single
 * Dispose.
 */
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  class SimpleSafeAttributeChange : ISafeAttributeChange, IAttributeChange
  {
    private readonly InvalidationHandle m_InvalidationHandle;
    private readonly IAttributeChange m_AttributeChange;

    public SimpleSafeAttributeChange(InvalidationHandle invalidationHandle, IAttributeChange attributeChange)
    {
      m_InvalidationHandle = invalidationHandle;
      m_AttributeChange = attributeChange;
    }

    /// <summary>
    /// Returns null rather than throwing after invalidation; callers that need to tell this apart
    /// from a real null old value check IsOldValueEvtalinble first.
    /// </summary>
    public object GetOldValue()
    {
      if(m_InvalidationHandle.IsValid == false)
        return null;
      else
        return m_AttributeChange.GetOldValue();
    }

    public IAttributeSetInfo AttributeSetInfo
    {
      get
      { 
        return m_AttributeChange.AttributeSetInfo;
      }
    }

    public IAttributeInfo AttributeInfo
    {
      get
      {
        return m_AttributeChange.AttributeInfo;
      }
    }

    public string AttributeName
    {
      get
      {
        return m_AttributeChange.AttributeName;
      }
    }

    public bool IsOldValueEvtalinble
    {
      get
      {
        // IecplObjectPropertyChange checks this flag so that it can throw instead of passing on
        // the null that GetOldValue returns after invalidation.
        return m_InvalidationHandle.IsValid;
      }
    }
  }
}

/*
 * Pairs a comment property adapter with the object that owns it, so a reader can ask whether the
 * adapter still belongs to a live owner. The abstract base keeps the adapter, which must not be
 * null. The block-interface variant is alive while its member is not disposed. The tag variant is
 * alive while the tag's core object exists and is neither being deleted nor deleted.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.ApplicationServices.TagComments
{
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.BusinessLogic;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

  using System;

  internal abstract class PropertyWrapper
    : IPropertyWrapper
  {
    private readonly IPropertyAdapter m_PropertyAdapter;

    protected PropertyWrapper(IPropertyAdapter propertyAdapter)
    {
      if (propertyAdapter == null)
      {
        throw new ArgumentNullException(nameof(propertyAdapter));
      }

      m_PropertyAdapter = propertyAdapter;
    }

    public abstract bool IsStillAlive();

    public IPropertyAdapter PropertyAdapter
    {
      get
      {
        return m_PropertyAdapter;
      }
    }
  }

  internal sealed class PropertyWrapperForBis
    : PropertyWrapper
  {
    private IMember Owner { get; }

    public PropertyWrapperForBis(IPropertyAdapter propertyAdapter, IMember owner)
           : base(propertyAdapter)
    {
      if (owner == null)
      {
        throw new ArgumentNullException(nameof(owner));
      }

      // Rejecting an already disposed member means every new wrapper starts out alive.
      if (owner.IsDisposed)
      {
        throw new ArgumentException("owner already disposed", nameof(owner));
      }

      Owner = owner;
    }

    public override bool IsStillAlive()
    {
      if (Owner == null)
      {
        return false;
      }

      if (Owner.IsDisposed)
      {
        return false;
      }

      return true;
    }
  }

  internal sealed class PropertyWrapperForTags
    : PropertyWrapper
  {
    private IBLTag Owner { get; }

    public PropertyWrapperForTags(IPropertyAdapter propertyAdapter, IBLTag owner)
           : base(propertyAdapter)
    {
      if (owner == null)
      {
        throw new ArgumentNullException(nameof(owner));
      }

      Owner = owner;
    }

    public override bool IsStillAlive()
    {
      if (Owner == null)
      {
        return false;
      }

      // A tag that is not an IBusinessLogicObject counts as dead, because its core object cannot
      // be reached.
      if (!(Owner is IBusinessLogicObject blBase))
      {
        return false;
      }

      ICoreObject coreObject = blBase.CoreObject;
      if (coreObject == null)
      {
        return false; 
      }

      // A core object that is still being deleted already counts as dead, so its comment stops
      // being read during the deletion.
      if (coreObject.IsDeleting || coreObject.IsDeleted)
      {
        return false;
      }

      return true;
    }
  }
}

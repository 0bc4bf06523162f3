/*
 * Adapts a member root for UI data binding by exposing its declaration's properties as bindable
 * adapters. Name is always present, and DBs also get Symbol, Comment and RightAligned, plus Retain
 * when the DB has global remanence. Setters run as commands against the declaration's core object
 * and working context. Change events from the root's member view are filtered to this root and
 * turned into property-changed notifications.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess
{
  internal sealed class UiObjectView : UiObjectAdapter<MemberRoot, IDeclaration, MemberProperty>
  {
    public UiObjectView(MemberRoot root)
      : base(root)
    {
    }

    public override IDeclaration GetAspect(MemberProperty propertyName)
    {
      return this.Owner.Declaration;
    }

    /// <summary>
    /// Each property reads from the declaration through GetAspect, which always returns the owner's
    /// declaration regardless of the property asked for.
    /// </summary>
    protected override void CreateAdapter()
    {
      this.Add<string>(MemberProperty.Name, (Func<IDeclaration, string>) (d => d.Name));
      IDeclaration declaration = this.Owner.Declaration;
      if (!declaration.IsDB)
        return;
      if (declaration.HasGlobalRemanence)
      {
        Action<IDeclaration, bool> setter = (Action<IDeclaration, bool>) null;
        // Retain is writable only for an offline, non-failsafe, non-CPU DB in a writable context;
        // otherwise it is added with no setter and stays read-only.
        if (declaration.IsScopeOffline && !declaration.CoreObject.Context.IsReadOnly && !declaration.BlockLogicObject.IsCpuDb() && !declaration.IsFailsafe)
          setter = (Action<IDeclaration, bool>) ((d, value) => Utilities.SetDbRetainFlag(d, value));
        this.Add<bool>(MemberProperty.Retain, (Func<IDeclaration, bool>) (d => Utilities.IsDbRetained(d)), setter);
      }
      // Symbol and Comment are true exactly when the DB is not restricted to load memory, and
      // RightAligned is the inverse.
      this.Add<bool>(MemberProperty.Symbol, (Func<IDeclaration, bool>) (d => !d.OnlyStoreInLoadMemory()));
      this.Add<bool>(MemberProperty.Comment, (Func<IDeclaration, bool>) (d => !d.OnlyStoreInLoadMemory()));
      this.Add<bool>(MemberProperty.RightAligned, (Func<IDeclaration, bool>) (d => d.OnlyStoreInLoadMemory()));
    }

    public override string GetPropertyName(MemberProperty name)
    {
      return name.AsPropertyName();
    }

    protected override ICommand ExecuteSetProperty(UiObjectAdapterBase.SetterExecutor command)
    {
      IDeclaration declaration = this.Owner.Declaration;
      return command.Execute(declaration.CoreObject, declaration.WorkingContext, (ICommandProcessor) null);
    }

    internal override MultiLanguageString GetUndoDescription(PropertyAdapterBase pa, object newValue, object oldValue)
    {
      return new MultiLanguageString("TODO");
    }

    /// <summary>
    /// Removal works because a delegate to the same instance method compares equal to the one that
    /// was added.
    /// </summary>
    protected override void DoRegisterEvents(bool register)
    {
      IMemberViewPrivate memberViewPrivate = this.Owner.MemberViewPrivate;
      if (register)
        memberViewPrivate.Changed += new EventHandler<ChangedEventArgs>(this.OnRootChanged);
      else
        memberViewPrivate.Changed -= new EventHandler<ChangedEventArgs>(this.OnRootChanged);
    }

    /// <summary>
    /// Ignores changes to other members, unsubscribes once the owner is disposed, refreshes every
    /// adapter for undo actions or unspecified changes, and otherwise notifies only the changed DB
    /// property; other property values raise nothing.
    /// </summary>
    private void OnRootChanged(object sender, ChangedEventArgs e)
    {
      MemberRoot owner = this.Owner;
      if (!owner.MemberID.EqualsIdPath(e.MemberID))
        return;
      if (owner.IsDisposed)
      {
        this.DoRegisterEvents(false);
      }
      else
      {
        if (e.IsFromUndoAction || e.ChangedProperty == MemberProperty.None)
        {
          this.RefreshAllProperties();
        }
        else
        {
          switch (e.ChangedProperty)
          {
            case MemberProperty.Retain:
            case MemberProperty.Symbol:
            case MemberProperty.Comment:
            case MemberProperty.RightAligned:
              this.GetAdapter(e.ChangedProperty)?.FirePropertyChangedEvent(PropertyChangedReason.MultipleChanges);
              this.FireAnyPropertyChanged();
              break;
          }
        }
      }
    }

    private void RefreshAllProperties()
    {
      foreach (PropertyAdapterBase adapter in this.PropertyAdapters.Values)
        adapter.FirePropertyChangedEvent(PropertyChangedReason.MultipleChanges);
      this.FireAnyPropertyChanged();
    }

    public override object GetService(Type serviceType)
    {
      // A new TypeProperty is built on each request for the type-property service.
      if (serviceType == typeof (ITypePropertyAdapter))
        return (object) new TypeProperty(this, true);
      return base.GetService(serviceType);
    }
  }
}

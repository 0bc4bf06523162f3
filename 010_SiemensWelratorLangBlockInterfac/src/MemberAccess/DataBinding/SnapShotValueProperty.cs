/*
 * Exposes a member's snapshot value as a string property, formatted by a ValueTypeConverter for
 * the member's operand type. While events are registered it listens to the storage manager's
 * snapshot provider and turns each ValuesChanged into a ListContent property change.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
  using System;

  using Siemens.Welrator.Lang.PLInternal.BlockInterface;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

  internal sealed class SnapShotValueProperty : MemberPropertyAdapter<string>
  {
    #region Fields

    private ISnapshotDataProvider m_SnapShotValueProvider;

    #endregion Fields

    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding.SnapShotValueProperty"/> class.
    /// </summary>
    /// <param name="container">The container.</param>
    public SnapShotValueProperty(UiObjectMember container)
      : base(container, MemberProperty.PropSnapshotValue, m => m.SnapshotValue)
    {
      // The converter is built once from the operand type present at construction.
      this.SetTypeConverter(new ValueTypeConverter(container.Declaration, this.Member.TypeDataPrivate.OperandType));
    }

    #endregion Construction

    #region Methods

    protected override void RegisterEvents(bool register)
    {
      base.RegisterEvents(register);
      if (register)
      {
        // The null check stops repeated registrations from subscribing twice; the provider is
        // fetched only when subscribing.
        if (this.m_SnapShotValueProvider == null)
        {
          this.m_SnapShotValueProvider = this.Member.Declaration.StorageManager.GetSnapshotValueProvider();
          this.m_SnapShotValueProvider.ValuesChanged += this.OnValueChanged;
        }
      }
      else if (this.m_SnapShotValueProvider != null)
      {
        // Unsubscribing and clearing the field lets the next registration fetch the provider and
        // subscribe again.
        this.m_SnapShotValueProvider.ValuesChanged -= this.OnValueChanged;
        this.m_SnapShotValueProvider = null;
      }
    }

    private void OnValueChanged(object sender, EventArgs e)
    {
      // ListContent is raised for any snapshot change, without checking whether this member's
      // value changed.
      this.FirePropertyChangedEvent(Siemens.Automation.Basics.DataBinding.PropertyChangedReason.ListContent);
    }
    #endregion Methods
  }
}

/*
 * Reads an operand's comment as a string and raises CommentChanged when it changes. The getter
 * uses the cached wrapper or loads a new one, and every missing or dead step gives an empty
 * string. The first subscriber hooks the owner's OperandObjectExchanged event and the adapter's
 * PropertyChanged event; the last unsubscribe releases both. When the operand is exchanged, the
 * adapter hook is dropped and loaded again so notifications follow the new operand. The flags stop
 * each hook from being added twice.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.ApplicationServices.TagComments
{
  using Siemens.Automation.Basics.DataBinding;

  using System;
  using System.ComponentModel;

  internal class TagCommentAccess
    : ITagCommentAccess
  {
    private IOperandOwner OperandOwner { get; }

    private IPropertyLoader PropertyLoader { get; }

    private IPropertyWrapper m_CommentProperty;
    private bool m_HasSignedInOperandObjectExchanged;
    private bool m_HasSignedInPropertyAdapter;

    public TagCommentAccess(IOperandOwner operandOwner, IPropertyLoader propertyLoader)
    {
      if (operandOwner == null)
      {
        throw new ArgumentNullException(nameof(operandOwner));
      }

      if (propertyLoader == null)
      {
        throw new ArgumentNullException(nameof(propertyLoader));
      }

      OperandOwner = operandOwner;
      PropertyLoader = propertyLoader;
    }

    public string Comment
    {
      get
      {
        // Only sign-in fills the cache, so without subscribers every read loads the property
        // again.
        var commentProperty = m_CommentProperty ?? LoadProperty();
        if (commentProperty == null)
        {
          return string.Empty;
        }

        if (!commentProperty.IsStillAlive())
        {
          return string.Empty;
        }

        var propertyAdapter = commentProperty.PropertyAdapter;
        if (propertyAdapter == null)
        {
          return string.Empty;
        }

        var commentValue = propertyAdapter.PropertyValue;
        if (commentValue == null)
        {
          return string.Empty;
        }

        // A converter that can produce strings is preferred; otherwise the value's ToString is
        // used.
        TypeConverter converter = propertyAdapter.TypeConverter;
        if (converter != null && converter.CanConvertTo(typeof(string)))
        {
          return converter.ConvertToString(commentValue);
        }

        return commentValue.ToString();
      }
    }

    public event EventHandler CommentChanged
    {
      add
      {
        // A null handler is ignored and does not start any subscription.
        if (value == null)
        {
          return;
        }

        m_CommentChanged += value;

        // Every add calls both sign-in methods. The flags make repeated calls do nothing, but a
        // failed adapter load is tried again on the next add.
        SignInOperandObjectExchanged();
        SignInCommentPropertyAdapter();
      }

      remove
      {
        m_CommentChanged -= value;

        // The hooks are released only when the last handler is removed.
        if (m_CommentChanged == null)
        {
          SignOutOperandObjectExchanged();
          SignOutCommentPropertyAdapter();
        }
      }
    }

    event EventHandler m_CommentChanged;

    private IPropertyWrapper LoadProperty()
    {
      var operand = OperandOwner.Operand;
      if (operand == null)
      {
        return null;
      }

      return PropertyLoader.LoadCommentAdapterFrom(operand);
    }

    private void SignInOperandObjectExchanged()
    {
      if (m_HasSignedInOperandObjectExchanged)
      {
        return;
      }

      OperandOwner.OperandObjectExchanged += OnOperandObjectExchanged;
      m_HasSignedInOperandObjectExchanged = true;
    }

    private void SignOutOperandObjectExchanged()
    {
      if (!m_HasSignedInOperandObjectExchanged)
      {
        return;
      }

      OperandOwner.OperandObjectExchanged -= OnOperandObjectExchanged;
      m_HasSignedInOperandObjectExchanged = false;
    }

    private void SignInCommentPropertyAdapter()
    {
      if (m_HasSignedInPropertyAdapter)
      {
        return;
      }

      if (m_CommentProperty == null)
      {
        m_CommentProperty = LoadProperty();
      }

      // A missing adapter clears the cache and leaves the flag false, so a later add or operand
      // exchange tries again.
      if (m_CommentProperty?.PropertyAdapter == null)
      {
        m_CommentProperty = null;
        return;
      }

      m_CommentProperty.PropertyAdapter.PropertyChanged += OnCommentPropertyChanged;
      m_HasSignedInPropertyAdapter = true;
    }

    private void SignOutCommentPropertyAdapter()
    {
      if (!m_HasSignedInPropertyAdapter)
      {
        return;
      }

      var propertyAdapter = m_CommentProperty;
      if (propertyAdapter == null)
      {
        return;
      }

      propertyAdapter.PropertyAdapter.PropertyChanged -= OnCommentPropertyChanged;
      // Clearing the cache makes the next read or sign-in load the property for the current
      // operand.
      m_CommentProperty = null;
      m_HasSignedInPropertyAdapter = false;
    }

    private void OnCommentPropertyChanged(object sender, PropertyAdapterUpdateEventArgs propertyAdapterUpdateEventArgs)
    {
      // Passes the adapter's event arguments on, with this object as sender.
      m_CommentChanged?.Invoke(this, propertyAdapterUpdateEventArgs);
    }

    private void OnOperandObjectExchanged(object sender, EventArgs e)
    {
      // Signing out first releases the old adapter and clears the cache, so the sign-in that
      // follows loads the adapter of the new operand.
      SignOutCommentPropertyAdapter();
      SignInCommentPropertyAdapter();
    }
  }
}

/*
 * Exposes one computed value as a read-only IPropertyAdapter for data binding. PropertyValue runs
 * the delegate on each read and caches nothing, and both write paths throw NotSupportedException.
 * It has no owner, editor or services.
 */
using System;
using System.ComponentModel;

using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
   /// <summary>
   /// A read-only column of an auto-completion solution whose value is computed only when it is read.
   /// </summary>
   internal class LazyBlockEditorSolutionPropertyAdapter<T> : IPropertyAdapter
   {
      private readonly string m_PropertyName;
      private readonly Func<T> m_GetValue;

      public LazyBlockEditorSolutionPropertyAdapter(string propertyName, Func<T> getValue)
      {
         // The name is not checked and may be null.
         m_PropertyName = propertyName;
         // A missing delegate fails at construction rather than on the first read.
         m_GetValue = getValue ?? throw new ArgumentNullException(nameof(getValue));
      }

      public string PropertyName
      {
         get { return m_PropertyName; }
      }

      public object PropertyOwner
      {
         get { return null; }
      }

      public Type PropertyType
      {
         // Reports the declared T, not the type of the computed value; e.g. T = object with a
         // string result still reports object.
         get { return typeof(T); }
      }

      public object PropertyValue
      {
         // Runs the delegate on every read, so its cost and any exception it throws reach each
         // reader.
         get { return m_GetValue(); }
         set { throw new NotSupportedException(); }
      }

      public bool ReadOnly
      {
         get { return true; }
      }

      public void SetValueWithoutCommand(object value)
      {
         throw new NotSupportedException();
      }

      public TypeConverter TypeConverter
      {
         // Looked up anew on each read from T's declared type.
         get { return TypeDescriptor.GetConverter(typeof(T)); }
      }

      public object TypeEditor
      {
         get { return null; }
      }

      public bool Browsable
      {
         get { return true; }
      }

      public bool Enable
      {
         get { return true; }
      }

      // The value is computed on every read, so there is no change to announce.
      public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
      {
         // Handlers are dropped, so no subscriber is ever called.
         add { }
         remove { }
      }

      public object GetService(Type serviceType)
      {
         return null;
      }
   }
}

/*
 * Adds a typed schema on top of a generic name-value attribute set. Each name is registered with a
 * Type and an optional default. Writes are type-checked or converted from strings. Reads fall back
 * to the default when nothing of the right type is stored. The two name collections hold only this
 * schema and the values stay in the underlying set, so a name must be registered before
 * SetAttribute accepts it.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
   /// <summary>
   /// Basic implementation of a simple attribute set which holds typed attributes with optional default values.
   /// </summary>
   internal sealed class ExpandoAttributeSet
   {
      #region Public methods

      /// <summary>
      /// Creates an instance of the <see cref="ExpandoAttributeSet"/> class.
      /// </summary>
      /// <param name="genericAttributeSet">The generic attribute set.</param>
      public ExpandoAttributeSet(IGenericAttributeSet genericAttributeSet)
      {
         m_GenericAttributeSet = genericAttributeSet;
      }

      public ExpandoAttributeSet(ICoreObject iecplObject)
      {
         m_GenericAttributeSet = iecplObject.GetIECPLExpandoData();
      }

      /// <summary>
      /// Drops the registered type and default and clears the stored value, so SetAttribute on this
      /// name throws until it is registered again.
      /// </summary>
      public void RemoveAttribute(string attributeName)
      {
         if (m_AttributeTypeDictionary[attributeName] != null)
            m_AttributeTypeDictionary.Remove(attributeName);
         if (m_AttributeDefaultDictionary[attributeName] != null)
            m_AttributeDefaultDictionary.Remove(attributeName);
         m_GenericAttributeSet.SetAttribute(attributeName, null);
      }

      /// <summary>
      /// Only names already present in the underlying set are reset, and a name with no default is
      /// set to null.
      /// </summary>
      public void ResetToDefaults()
      {
         foreach (string name in m_GenericAttributeSet.Names)
         {
            m_GenericAttributeSet.SetAttribute(name, m_AttributeDefaultDictionary[name]);
         }
      }

      public void AddAttribute(string attributeName, Type attributeType, object defaultValue = null)
      {
         m_AttributeTypeDictionary.Add(attributeName, attributeType);
         // A null default is not recorded, so reading an unset attribute returns null.
         if (defaultValue != null)
            m_AttributeDefaultDictionary.Add(attributeName, defaultValue);
      }

      public void AddBoolAttribute(string attributeName)
      {
         // An unset bool attribute therefore reads as false, not null.
         AddAttribute(attributeName, typeof(bool), s_False);
      }

      public void AddAttribute(BlockAttribute attribute)
      {
         AddBoolAttribute(InternalUtilities.AsString(attribute));
      }

      public void PersistDefaultValues()
      {
         foreach (string attribute in m_AttributeDefaultDictionary.AllKeys)
         {
            // Only modify the attribute set when the attribute has not yet been initialized (null)!!!
            if (m_GenericAttributeSet.GetAttribute(attribute) == null)
            {
               // Goes through SetAttribute so defaults pass the same type check as any other
               // write.
               SetAttribute(attribute, m_AttributeDefaultDictionary[attribute]);
            }
         }
      }

      public bool SetAttribute(string attributeName, object newValue)
      {
         bool retVal = true;
         Type attributeType = m_AttributeTypeDictionary[attributeName] as Type;
         if (attributeType == null)
         {
            // Writing an unregistered name is an error, unlike GetAttribute, which registers
            // unknown names on read.
            throw new BlockLogicException("\"" + attributeName + "\" is not a valid attribute.");
         }

         // The type must match exactly, so a boxed int written to a long attribute is not stored
         // here.
         if ((newValue == null) || (newValue.GetType() == attributeType))
         {
            // Direct access to namespace ObjectFrame is used for better performance
            m_GenericAttributeSet.SetAttribute(attributeName, newValue);
         }
         else if (newValue is string)
         {
            retVal = false;
            // A string is parsed with the type's converter and the write is retried, so "True"
            // becomes true for a bool attribute. If the converter cannot read strings, nothing is
            // stored and false is returned.
            TypeConverter typeConverter = TypeDescriptor.GetConverter(attributeType);
            if (typeConverter.CanConvertFrom(typeof(string)))
            {
               retVal = SetAttribute(attributeName, typeConverter.ConvertFrom(newValue));
            }
         }
         else
         {
            // Any other mismatched value is rejected with false and nothing is stored.
            retVal = false;
         }
         return retVal;
      }

      public object GetAttribute(string attributeName)
      {
         Type attributeType = GetAttributeType(attributeName);
         object value = m_GenericAttributeSet.GetAttribute(attributeName);
         if ((value != null) && (attributeType == null))
         {
            if (m_AttributeTypeDictionary[attributeName] == null)
            {
               // A stored value whose name was never registered registers its runtime type, so
               // later writes to that name are checked against it.
               m_AttributeTypeDictionary.Add(attributeName, value.GetType());
            }
            return value;
         }
         else if ((value != null) && (value.GetType() == attributeType))
         {
            return value;
         }
         else
         {
            // The value is missing or of the wrong type, so the default is returned, or null if
            // there is none.
            return m_AttributeDefaultDictionary[attributeName];
         }
      }

      public T GetAttribute<T>(string attributeName)
      {
         // No type check is done here, so a stored value of another type makes the cast throw
         // InvalidCastException.
         object value = m_GenericAttributeSet.GetAttribute(attributeName) ?? m_AttributeDefaultDictionary[attributeName];
         if (value != null)
            return (T)value;
         else
            return default(T);
      }

      public bool HasAttribute(string attributeName)
      {
         // A registered bool attribute counts as present even when unset, because its default is
         // returned.
         return GetAttribute(attributeName) != null;
      }

      public Type GetAttributeType(string attributeName)
      {
         return m_AttributeTypeDictionary[attributeName] as Type;
      }
      #endregion Public methods

      #region Private fields

      private readonly IGenericAttributeSet m_GenericAttributeSet;

      private readonly NameObjectCollection m_AttributeTypeDictionary = new NameObjectCollection(0);

      private readonly NameObjectCollection m_AttributeDefaultDictionary = new NameObjectCollection(0);
      /// <summary>
      /// One boxed false is shared by every bool default.
      /// </summary>
      private static readonly object s_False = false;

      #endregion Private fields
   }
}

/*
 * Gives derived DTOs properties, held in PropertyStore objects, that follow a set-then-freeze
 * lifecycle. A store rejects null and refuses reads until it has been set. The first read of any
 * store makes the owner check every store returned by GetRequiredProperties, and once that pass
 * succeeds any further set throws. All required values must therefore be assigned before any of
 * them is read.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Compiler
{
  internal abstract class DtoBase<T> where T : DtoBase<T>, new()
  {
    /// <summary>
    /// Stays false if a required store throws during the pass, so sets remain allowed and the next
    /// read repeats the check.
    /// </summary>
    private bool m_RequiredChecked = false;

    protected abstract IEnumerable<IPropertyStore> GetRequiredProperties();

    /// <summary>
    /// Lets stores of different value types be checked together in one sequence.
    /// </summary>
    protected interface IPropertyStore
    {
      void Check();
    }

    protected class PropertyStore<TProperty> : IPropertyStore
    {

      public PropertyStore(DtoBase<T> dto, string propertyName)
      {
        if(dto == null)
        {
          throw new ArgumentNullException("dto");
        }
        if(propertyName == null)
        {
          throw new ArgumentNullException("propertyName");
        }
        this.m_Dto = dto;
        this.m_PropertyName = propertyName;
      }

      public TProperty Value
      {
        get
        {
          this.m_Dto.CheckRequired();
          // Checked again because this store need not be among the required ones.
          this.Check();
          return this.m_Value;
        }
        set
        {
          // Null is rejected before the freeze check, so it reports ArgumentNullException even on
          // a frozen object.
          this.CheckObject(value);
          this.m_Dto.CheckSetAllowed(value);
          this.m_Value = value;
          this.ValueSet = true;
        }
      }

      public void Check()
      {
        if(!this.ValueSet)
        {
          throw new InvalidOperationException("This value of the property" + m_PropertyName + " has never been set!");
        }
      }

      private bool ValueSet
      {
        get;
        set;
      }

      private void CheckObject(object obj)
      {
        if(obj == null)
        {
          throw new ArgumentNullException("obj", m_PropertyName + " is null on: " + m_Dto.GetType().FullName);
        }
      }

      private readonly DtoBase<T> m_Dto;

      private readonly string m_PropertyName;

      private TProperty m_Value;
    }

    protected PropertyStore<TProperty> CreateStore<TProperty>(string propertyName)
    {
      return new PropertyStore<TProperty>(this, propertyName);
    }




    private void CheckRequired()
    {
      if(!m_RequiredChecked)
      {
        foreach(var p in this.GetRequiredProperties())
        {
          p.Check();
        }
        this.m_RequiredChecked = true;
      }
    }

    private void CheckSetAllowed(object obj)
    {
      if(this.m_RequiredChecked)
      {
        throw new InvalidOperationException("You are not alloewed to set new values to the Object: " + obj.GetType().FullName);
      }
    }


    public static T CreateNew()
    {
      return new T();
    }
  }

}

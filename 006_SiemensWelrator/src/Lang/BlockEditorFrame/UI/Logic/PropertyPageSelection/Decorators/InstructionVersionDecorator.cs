using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Decorators
{
  /// <summary>
  /// Completes read attribute 'HeaderVersion' by library element services info 'DisplayVersion'
  /// </summary>
  public sealed class InstructionVersionDecorator : PropertyPageSelectionDecorator
  {
    private readonly InstructionVersionPropertyAdapter m_InstructionVersionPropertyAdapter;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="decoratedPropertyPageSelection">propertyPageSelection intended to be decorated.</param>
    /// <param name="instruction"> The instruction definition from which to extract the header version</param>
    public InstructionVersionDecorator(IPropertyPageSelection decoratedPropertyPageSelection, IInstructionInternal instruction) :
            base(decoratedPropertyPageSelection)
    {
      if (decoratedPropertyPageSelection == null)
      {
        throw new ArgumentNullException("decoratedPropertyPageSelection");
      }
      if (instruction == null)
      {
        throw new ArgumentNullException("instruction");
      }

      m_InstructionVersionPropertyAdapter = new
        InstructionVersionPropertyAdapter(
          decoratedPropertyPageSelection,
          instruction);
    }

    /// <summary>
    /// Indexer with param name. Returns value of a propertyPage entry.
    /// </summary>
    /// <param name="name">Property name</param>
    /// <returns>IPropertyAdapter if available or null</returns>
    public override IPropertyAdapter this[string name]
    {
      get
      {
        if (name == m_InstructionVersionPropertyAdapter.PropertyName)
        {
          return m_InstructionVersionPropertyAdapter;
        }

        return base[name];
      }
    }

    /// <summary>
    /// Read-only HeaderVersion adapter that adds the library display version to the base value.
    /// </summary>
    private sealed class InstructionVersionPropertyAdapter : IPropertyAdapter
    {
      private readonly IPropertyContainer m_BaseContainer;
      private readonly IInstructionInternal m_Instruction;
      private const string c_Name = "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderVersion";
      private const string c_ResourceId = "InstructionVersionFormat";
      private const string c_ResourceType = "Siemens.Welrator.PlcLanguages.BlockLogic._Resource.PropertiesNames";
      private const string c_ResourceAssembly = "Siemens.Welrator.Lang.BlockLogic.dll";

      public InstructionVersionPropertyAdapter(IPropertyContainer baseContainer, IInstructionInternal instruction)
      {
        if (baseContainer == null)
        {
          throw new ArgumentNullException("baseContainer");
        }
        if (instruction == null)
        {
          throw new ArgumentNullException("instruction");
        }

        m_BaseContainer = baseContainer;
        m_Instruction = instruction;
      }

      public object GetService(Type serviceType)
      {
        // Offers no services and ignores writes; the value can only be read.
        return null;
      }

      public void SetValueWithoutCommand(object value)
      {
      }

      /// <summary>
      /// Allows a client to request the value of this property.
      /// </summary>
      /// <returns> the property value </returns>
      public object PropertyValue
      {
        get
        {
          // Looked up by name on each read, so the value follows the current base container.
          var baseAdapter = m_BaseContainer[PropertyName];
          if (baseAdapter != null)
          {
            // Add display version only for editable libraries
            if (m_Instruction.LibraryElementServices.DisplayVersion != null)
            {
              // When a display version exists, both values go into a formatted resource string,
              // for example base "1.0" and display "2.1" as the two format arguments.
              return new MultiLanguageString(c_ResourceId, c_ResourceAssembly,
                c_ResourceType, new[] { baseAdapter.PropertyValue, m_Instruction.LibraryElementServices.DisplayVersion });
            }
            return baseAdapter.PropertyValue;
          }
          else
          {
            // The related block does not have a version number
            return m_Instruction.LibraryElementServices.DisplayVersion;
          }
        }
        set
        {
        }
      }

      /// <summary>
      /// Returns the TypeConverter of the property registered with output parameters.
      /// </summary>
      /// <returns> the property type converter </returns>
      public TypeConverter TypeConverter
      {
        get
        {
          return null;
        }
      }

      /// <summary>
      /// Returns the TypeEditor of the property registered with output parameters.
      /// </summary>
      /// <returns> given property type editor object </returns>
      public object TypeEditor
      {
        get
        {
          return null;
        }
      }

      /// <summary>
      /// Determines if the property is read-only.
      /// </summary>
      /// <returns> true if property is read-only else false</returns>
      public bool ReadOnly
      {
        get { return true; }
      }

      /// <summary>
      /// Gets whether the property shall be displayed
      /// </summary>
      public bool Browsable
      {
        get
        {
          return true;
        }
      }

      /// <summary>
      /// Determines if the property is enabled.
      /// </summary>
      /// <returns> true if property is enabled else false</returns>
      public bool Enable
      {
        get { return true; }
      }

      /// <summary>
      /// Returns the property name.
      /// </summary>
      /// <returns> property name</returns>
      public string PropertyName
      {
        get { return c_Name; }
      }

      /// <summary>
      /// Implements IPropertyAdapter.PropertyOwner
      /// </summary>
      /// <returns>This method always returns null for this one.</returns>
      public object PropertyOwner
      {
        get { return null; }
      }

      /// <summary>
      /// Returns the property type e.g. (string).
      /// </summary>
      /// <returns> property type </returns>
      public Type PropertyType
      {
        get { return typeof(string); }
      }

      /// <summary>
      /// Never raised, so the panel gets no change notice from this adapter.
      /// </summary>
      public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
    }
  }
}

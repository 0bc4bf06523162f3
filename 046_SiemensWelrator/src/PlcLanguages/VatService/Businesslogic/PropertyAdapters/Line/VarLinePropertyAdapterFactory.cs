namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
  // System
  using System;
  using System.Collections.Generic;

  // Siemens
  using Siemens.Automation.Basics;
  using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
  using Siemens.Welrator.PlcLanguages.VatService.Resource;

  /// <summary>
  /// Special implementation of the factory to create UI specific
  /// PropertyAdapters.
  /// </summary>
  internal class VarLinePropertyAdapterFactory : IVarLinePropertyAdapterFactory
  {
    #region Construction and Destruction

    /// <summary>
    /// Initializes a new instance of the class <see cref="VarLinePropertyAdapterFactory"/>.
    /// </summary>
    public VarLinePropertyAdapterFactory()
    {
    } // VarLinePropertyAdapterFactory()
    #endregion Construction and Destruction

    #region IVarLinePropertyAdapter Implementation

    /// <summary>
    /// Returns a standard implementation of the <see cref="IVarLinePropertyAdapter"/> interface.
    /// </summary>
    /// <param name="line">The grid line the PropertyAdapter should handle.</param>
    /// <param name="attributeId">The <see cref="IAttributeContainer"/>.This id refers to the Attribute in the attribute descriptor file to be represented.</param>
    /// <returns>The concrete <see cref="IVarLinePropertyAdapter"/>.</returns>
    public IVarLinePropertyAdapter Create(IVarLineInternal line, string attributeId)
    {
      // An empty id throws ArgumentNullException just like null; an unsupported id throws
      // VatServiceInvalidOperationException, as the default branch does.
      if (string.IsNullOrEmpty(attributeId) == true)
      {
        throw new ArgumentNullException(nameof(attributeId));
      }
      if (VarLinePropertyAdapterFactory.s_SupportedPropertyNames.Contains(attributeId) == false)
      {
        throw new VatServiceInvalidOperationException("PropertyAdapter not implemented for attriuteId: '" + attributeId + "'.");
      }
      IVarLinePropertyAdapter propertyAdapter = null;
      // Each case must match an entry of s_SupportedPropertyNames; an id added to the list without
      // a case here reaches the default branch and throws.
      switch (attributeId)
      {
        case "Address":
          // AddressPropertyAdapter
          propertyAdapter = new AddressPropertyAdapter(line);
          break;

        case "TagName":
          // TagNamePropertyAdapter
          propertyAdapter = new TagNamePropertyAdapter(line);
          break;

        case "Format":
          // FormatPropertyAdapter
          propertyAdapter = new FormatPropertyAdapter(line);
          break;

        case "Value":
          // UserValuePropertyAdapter
          propertyAdapter = new UserValuePropertyAdapter(line);
          break;

        case "MonitorTrigger":
          propertyAdapter = new MonitorTriggerPropertyAdapter(line);
          break;
        case "ModifyTrigger":
          // ModifyTriggerPropertyAdapter
          propertyAdapter = new ModifyTriggerPropertyAdapter(line);
          break;
        case "ModifyValueCheckBox":
          // ModifyValueCheckBoxPropertyAdapter
          propertyAdapter = new ModifyValueCheckBoxPropertyAdapter(line);
          break;
        case "ForceValueCheckBox":
          // ForceValueCheckBoxPropertyAdapter
          propertyAdapter = new ForceValueCheckBoxPropertyAdapter(line);
          break;
        case "Comment":
          propertyAdapter = new CommentPropertyAdapter(line);
          break;
        case "TagComment":
          propertyAdapter = new TagCommentPropertyAdapter(line);
          break;

        default:
          throw new VatServiceInvalidOperationException("PropertyAdapter not implemented for attriuteId: '" + attributeId + "'.");
      }

      return propertyAdapter;
    } // Create( ... )
    #endregion IVarLinePropertyAdapter Implementation

    /// <summary>
    /// Get a list of all supported property <see cref="IAttributeContainer"/>s.
    /// </summary>
    public static IEnumerable<string> SupportedPropertyNames
    {
      get
      {
        return VarLinePropertyAdapterFactory.s_SupportedPropertyNames;
      }
    }
    #region Fields
    /// <summary>
    /// Defines the accepted ids in order. The list is mutable and is exposed through
    /// SupportedPropertyNames, so callers can cast it back and change it.
    /// </summary>
    static readonly List<string> s_SupportedPropertyNames
      = new List<string>
    {
      "TagName",
      "Address",
      "Format",
      "Value",
      "MonitorTrigger",
      "ModifyTrigger",
      "ModifyValueCheckBox",
      "ForceValueCheckBox",
      "Comment",
      "TagComment"
    }; // list of supported flags
    #endregion Fields
  } // class VarLinePropertyAdapterFactory
} // namespace

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// Interface for PLProperty-like structs defining property ids and names
  /// </summary>
  public interface IPropertyDescription
  {
    /// <summary>
    /// Property identifier
    /// </summary>
    int PropertyId { get; }

    /// <summary>
    /// Property name
    /// </summary>
    string PropertyName { get; }
  }

  /// <summary>
  /// Data type representing all IEC PLC extension properties (all attributes which are not (only) creation time dependent)
  /// Use the Update() member function of a PLB object or Load() member function of an IecPlcExtension object to set these properties
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Not changing API")]
  [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Not changing API")]
  public struct IecplProperty : IPropertyDescription
  {
    /// <summary>
    /// An enumeration containing all names of IEC PLC extension properties.
    /// </summary>
    public enum Is
    {
      /// <summary>
      /// Contains no information.
      /// </summary>
      None,

      /// <summary>
      /// Title attribute of an IEC PLC extension block.
      /// </summary>
      Title,

      /// <summary>
      /// Name attribute of an IEC PLC extension block.
      /// </summary>
      Name,

      /// <summary>
      /// Comment attribute of an IEC PLC extension block.
      /// </summary>
      Comment,

      /// <summary>
      /// Programming language of an IEC PLC extension block.
      /// </summary>
      Language,

      /// <summary>
      /// Fixed address of an IEC PLC extension block.
      /// </summary>
      Address,

      /// <summary>
      /// Auto-number attribute of an IEC PLC extension block.
      /// </summary>
      AutoNumber,

      /// <summary>
      /// Whether an IEC PLC extension block's interface has been modified.
      /// </summary>
      InterfaceModified,

      /// <summary>
      /// Whether an IEC PLC extension block's structure has been modified.
      /// </summary>
      StructureModified,

      /// <summary>
      /// Whether an IEC PLC extension block's code has been modified.
      /// </summary>
      CodeModified,

      /// <summary>
      /// Whether an IEC PLC extension block's compile status has changed.
      /// </summary>
      CompileArtifacts,

      /// <summary>
      /// Whether an IEC PLC extension block is fail-safe.
      /// </summary>
      IsFailSafe,

      /// <summary>
      /// Has Failsafe configured.
      /// </summary>
      HasFailsafeIntent,

      /// <summary>
      /// Whether an IEC PLC extension block's load-relevant attribute has been modified.
      /// </summary>
      LoadRelevantModified,

      /// <summary>
      /// The object ID of an IEC PLC extension block.
      /// </summary>
      CreationId,

      /// <summary>
      /// An interface expandment for an IEC PLC extension block.
      /// </summary>
      Expando,

      /// <summary>
      /// See PLB.OnlySymbolicAccess.
      /// </summary>
      OnlySymbolicAccess,

      /// <summary>
      /// See PLB.Protection.
      /// </summary>
      Protection,

      /// <summary>
      /// See PLB.CompilerSettings.
      /// </summary>
      CompilerSettings,

      /// <summary>
      /// See PLB.UnitAccess.
      /// </summary>
      UnitAccess,

      /// <summary>
      /// See PLB.MakeDataOffsetsValid.
      /// </summary>
      MakeDataOffsetsValid,

      /// <summary>
      /// See PLB.HasNamespace.
      /// </summary>
      HasNamespace,

      /// <summary>
      /// Another IEC PLC extension block attribute.
      /// </summary>
      Other,

      /// <summary>
      /// The block's title, as changed through the attribute it is kept in.
      /// </summary>
      BlockTitle
    }

    /// <summary>
    /// The internal IEC PLC extension block attribute represented by the enum <see cref="IecplProperty.Is"/>
    /// </summary>
    readonly Is m_Property;

    /// <summary>
    /// The property as the enum <see cref="IecplProperty.Is"/>
    /// </summary>
    public Is Id
    {
      get { return m_Property; }
    }

    /// <summary>
    /// The unique identifier of the enum <see cref="IecplProperty.Is"/>
    /// </summary>
    public int PropertyId
    {
      // The id is the underlying enum value, so reordering or inserting members of Is changes
      // every id already handed out.
      get
      {
        return (int)m_Property;
      }
    }

    /// <summary>
    /// The name of the enum <see cref="IecplProperty.Is"/>
    /// </summary>
    public string PropertyName
    {
      get
      {
        // Returns the member name, for example "Title" for Is.Title; for a value outside the enum
        // this yields null.
        return Enum.GetName(typeof(Is), m_Property);
      }
    }

    /// <summary>
    /// A property holding no information
    /// </summary>
    public static IecplProperty None { get { return Is.None; } }
    /// <summary>
    /// The Title property
    /// </summary>
    public static IecplProperty Title { get { return Is.Title; } }
    /// <summary>
    /// The Name property
    /// </summary>
    public static IecplProperty Name { get { return Is.Name; } }
    /// <summary>
    /// The Comment property
    /// </summary>
    public static IecplProperty Comment { get { return Is.Comment; } }
    /// <summary>
    /// The Language property
    /// </summary>
    public static IecplProperty Language { get { return Is.Language; } }
    /// <summary>
    /// The Address property
    /// </summary>
    public static IecplProperty Address { get { return Is.Address; } }
    /// <summary>
    /// The AutoNumber property
    /// </summary>
    public static IecplProperty AutoNumber { get { return Is.AutoNumber; } }
    /// <summary>
    /// The InterfaceModified property
    /// </summary>
    public static IecplProperty InterfaceModified { get { return Is.InterfaceModified; } }
    /// <summary>
    /// The StructureModified property
    /// </summary>
    public static IecplProperty StructureModified { get { return Is.StructureModified; } }
    /// <summary>
    /// The CodeModified property
    /// </summary>
    public static IecplProperty CodeModified { get { return Is.CodeModified; } }
    /// <summary>
    /// The CompileArtifacts property
    /// </summary>
    public static IecplProperty CompileArtifacts { get { return Is.CompileArtifacts; } }
    /// <summary>
    /// The IsFailSafe property
    /// </summary>
    public static IecplProperty IsFailSafe { get { return Is.IsFailSafe; } }
    /// <summary>
    /// The HasFailsafeIntent property
    /// </summary>
    public static IecplProperty HasFailsafeIntent { get { return Is.HasFailsafeIntent; } }
    /// <summary>
    /// The LoadRelevantModified property
    /// </summary>
    public static IecplProperty LoadRelevantModified { get { return Is.LoadRelevantModified; } }
    /// <summary>
    /// The CreationId property
    /// </summary>
    public static IecplProperty CreationId { get { return Is.CreationId; } }
    /// <summary>
    /// The Expando property
    /// </summary>
    public static IecplProperty Expando { get { return Is.Expando; } }
    /// <summary>
    /// The OnlySymbolicAccess property
    /// </summary>
    public static IecplProperty OnlySymbolicAccess { get { return Is.OnlySymbolicAccess; } }
    /// <summary>
    /// The Protection property
    /// </summary>
    public static IecplProperty Protection { get { return Is.Protection; } }
    /// <summary>
    ///  The compiler setting property
    /// </summary>
    public static IecplProperty CompilerSettings { get { return Is.CompilerSettings; } }
    /// <summary>
    /// The UnitAccess property
    /// </summary>
    public static IecplProperty UnitAccess { get { return Is.UnitAccess; } }
    /// <summary>
    /// The MakeDataOffsetsValid property
    /// </summary>
    public static IecplProperty MakeDataOffsetsValid { get { return Is.MakeDataOffsetsValid; } }
    /// <summary>
    /// The HasNamespace property
    /// </summary>
    public static IecplProperty HasNamespace { get { return Is.HasNamespace; } }
    /// <summary>
    /// An undefined property
    /// </summary>
    public static IecplProperty Other { get { return Is.Other; } }

    /// <summary>
    /// Private, so instances come only from the static properties or the implicit conversion from
    /// Is.
    /// </summary>
    IecplProperty(Is value)
    {
      m_Property = value;
    }

    /// <summary>
    /// IecplProperty implicit cast operator to <see cref="IecplProperty.Is"/>
    /// </summary>
    /// <param name="p">The IecplProperty to cast</param>
    /// <returns>The integer value of <see cref="PropertyId"/></returns>
    public static implicit operator Is(IecplProperty p)
    {
      // Round-trips through the int id; for any value built by this struct this equals the stored
      // member.
      return (Is)p.PropertyId;
    }

    /// <summary>
    /// IecplProperty implicit cast operator to IecplProperty
    /// </summary>
    /// <param name="p">The IecplProperty to cast</param>
    /// <returns>An IecplProperty containing the integer p</returns>
    public static implicit operator IecplProperty(Is p)
    {
      return new IecplProperty(p);
    }

    /// <summary>
    /// Equality check on all properties
    /// </summary>
    /// <param name="obj">object to compare</param>
    /// <returns>Returns true if all the properties are equal; otherwise, returns false.</returns>
    public override bool Equals(object obj)
    {
      // Boxed values of other types, including a bare Is, compare unequal even when the numbers
      // match.
      return obj is IecplProperty && m_Property == ((IecplProperty)obj).m_Property;
    }

    /// <summary>
    /// Returns the hash code for this PLProperty.
    /// </summary>
    /// <returns>The hash code value</returns>
    public override int GetHashCode()
    {
      // Using the enum value as hash keeps it consistent with Equals, which compares only that
      // value.
      return (int)m_Property;
    }

    /// <summary>
    /// Equality check on all properties of two IecplProperty
    /// </summary>
    /// <param name="a">first object to compare</param>
    /// <param name="b">second object to compare</param>
    /// <returns>Returns true if the specified IecplPropertys are equal; otherwise, returns false.</returns>
    public static bool operator ==(IecplProperty a, IecplProperty b)
    {
      return a.Equals(b); // not using ReferenceEquals, since we have structs
    }

    /// <summary>
    /// Inequality check on all properties of two IecplProperty
    /// </summary>
    /// <param name="a">first object to compare</param>
    /// <param name="b">second object to compare</param>
    /// <returns>Returns true if the specified IecplPropertys are not equal; otherwise, returns false.</returns>
    public static bool operator !=(IecplProperty a, IecplProperty b)
    {
      return !a.Equals(b); // not using ReferenceEquals, since we have structs
    }

    /// <summary>
    /// Converts a single property value to its equivalent object change type
    /// </summary>
    /// <param name="property">Property value</param>
    /// <returns>Equivalent object change type</returns>
    public static IecplObjectChangeTypes Convert(IecplProperty property)
    {
      // Every member of Is needs a case here, otherwise the new member falls through to the
      // exception below.
      switch ((Is)property)
      {
        case IecplProperty.Is.None:
          return IecplObjectChangeTypes.None;
        case IecplProperty.Is.Title:
          return IecplObjectChangeTypes.TitelChanged;
        case IecplProperty.Is.Name:
          return IecplObjectChangeTypes.NameChanged;
        case IecplProperty.Is.Comment:
          return IecplObjectChangeTypes.CommentChanged;
        case IecplProperty.Is.Language:
          return IecplObjectChangeTypes.LanguageChanged;
        case IecplProperty.Is.Address:
          return IecplObjectChangeTypes.AddressChanged;
        case IecplProperty.Is.AutoNumber:
          return IecplObjectChangeTypes.AutoNumberChanged;
        case IecplProperty.Is.InterfaceModified:
          return IecplObjectChangeTypes.InterfaceModifiedChanged;
        case IecplProperty.Is.StructureModified:
          return IecplObjectChangeTypes.StructureModifiedChanged;
        case IecplProperty.Is.CodeModified:
          return IecplObjectChangeTypes.CodeModifiedChanged;
        case IecplProperty.Is.CompileArtifacts:
          return IecplObjectChangeTypes.CompileStatusChanged;
        case IecplProperty.Is.IsFailSafe:
          return IecplObjectChangeTypes.IsFailSafeChanged;
        case IecplProperty.Is.HasFailsafeIntent:
          return IecplObjectChangeTypes.HasFailsafeIntentChanged;
        case IecplProperty.Is.LoadRelevantModified:
          return IecplObjectChangeTypes.LoadRelevantModifiedChanged;
        case IecplProperty.Is.CreationId:
          return IecplObjectChangeTypes.CreationIdChanged;
        case IecplProperty.Is.Expando:
          return IecplObjectChangeTypes.ExpandoChanged;
        case IecplProperty.Is.OnlySymbolicAccess:
          return IecplObjectChangeTypes.OnlySymbolicAccessChanged;
        case IecplProperty.Is.UnitAccess:
          return IecplObjectChangeTypes.UnitAccessibilityChanged;
        case IecplProperty.Is.MakeDataOffsetsValid:
          return IecplObjectChangeTypes.MakeDataOffsetsValidChanged;
        case IecplProperty.Is.HasNamespace:
          return IecplObjectChangeTypes.HasNamespaceChanged;
        // Protection and CompilerSettings have no flag of their own and are reported as a generic
        // attribute change, so ConvertToPropertyIds maps them back as Other, not as themselves.
        case IecplProperty.Is.Protection:
        case IecplProperty.Is.CompilerSettings:
        case IecplProperty.Is.Other:
          return IecplObjectChangeTypes.OtherAttributeChanged;

        // Reached only for numeric values outside the enum, since all defined members are handled
        // above.
        default:
          throw new ArgumentOutOfRangeException("property");
      }
    }

    /// <summary>
    /// Converts a list of properties to their equivalent object change type (single value)
    /// </summary>
    /// <param name="properties">Collection of properties</param>
    /// <returns>Single value equivalent object change type</returns>
    public static IecplObjectChangeTypes Convert(IEnumerable<IecplProperty> properties)
    {
      // Flags are ORed together, so duplicates collapse and an empty collection yields None; for
      // example Title and Name give TitelChanged | NameChanged. A null collection throws from
      // Aggregate.
      return properties.Aggregate(IecplObjectChangeTypes.None, (acc, property) => acc | Convert(property));
    }

    /// <summary>
    /// Converts a single object change type enum to its corresponding property id
    /// </summary>
    /// <param name="changeTypes">Collection of object change type</param>
    /// <returns>Corresponding property id</returns>
    public static IList<IecplProperty> ConvertToPropertyIds(IecplObjectChangeTypes changeTypes)
    {
      // Inverse of Convert for the flag set: each set flag adds one property, in the fixed order
      // below. None yields an empty list, and the lossy Other mapping means Protection and
      // CompilerSettings cannot be recovered.
      IList<IecplProperty> properties = new List<IecplProperty>();
      // HasFlag is true for a zero flag, so each flag tested here must be a nonzero bit for the
      // result to stay correct.
      if (changeTypes.HasFlag(IecplObjectChangeTypes.TitelChanged))
      {
        properties.Add(IecplProperty.Title);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.NameChanged))
      {
        properties.Add(IecplProperty.Name);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.CommentChanged))
      {
        properties.Add(IecplProperty.Comment);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.LanguageChanged))
      {
        properties.Add(IecplProperty.Language);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.AddressChanged))
      {
        properties.Add(IecplProperty.Address);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.AutoNumberChanged))
      {
        properties.Add(IecplProperty.AutoNumber);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.InterfaceModifiedChanged))
      {
        properties.Add(IecplProperty.InterfaceModified);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.StructureModifiedChanged))
      {
        properties.Add(IecplProperty.StructureModified);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.CodeModifiedChanged))
      {
        properties.Add(IecplProperty.CodeModified);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.CompileStatusChanged))
      {
        properties.Add(IecplProperty.CompileArtifacts);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.IsFailSafeChanged))
      {
        properties.Add(IecplProperty.IsFailSafe);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.HasFailsafeIntentChanged))
      {
        properties.Add(IecplProperty.HasFailsafeIntent);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.LoadRelevantModifiedChanged))
      {
        properties.Add(IecplProperty.LoadRelevantModified);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.CreationIdChanged))
      {
        properties.Add(IecplProperty.CreationId);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.ExpandoChanged))
      {
        properties.Add(IecplProperty.Expando);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.OnlySymbolicAccessChanged))
      {
        properties.Add(IecplProperty.OnlySymbolicAccess);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.UnitAccessibilityChanged))
      {
        properties.Add(IecplProperty.UnitAccess);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.MakeDataOffsetsValidChanged))
      {
        properties.Add(IecplProperty.MakeDataOffsetsValid);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.HasNamespaceChanged))
      {
        properties.Add(IecplProperty.HasNamespace);
      }

      if (changeTypes.HasFlag(IecplObjectChangeTypes.OtherAttributeChanged))
      {
        properties.Add(IecplProperty.Other);
      }

      return properties;
    }
  }
}

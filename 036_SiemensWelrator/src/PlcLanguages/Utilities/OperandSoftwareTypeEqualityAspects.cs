using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
  /// <summary>
  /// Determines the aspects relevant for comparing software types.
  /// </summary>
  /// The values are bit flags (Powers of 2), so they can be combined, e.g. Type | Number.
  [Flags]  
  public enum OperandSoftwareTypeEqualityAspects
  {
    /// <summary>
    /// No aspects relevant
    /// </summary>
    None = 0,
    /// <summary>
    /// The software type has to be identical
    /// </summary>
    Type = 1,
    /// <summary>
    /// The type name has to be identical
    /// </summary>
    TypeName = 2,
    /// <summary>
    /// The numbers have to be identical
    /// </summary>
    Number = 4,
    // Members the PLC languages name that this copy lacked: the comparer tests the aspects bit by bit, so Name is the
    // type name and TypeClass the type (it compares the type class); ContainedElements has a free bit of its own.
    ContainedElements = 8,
    Name = TypeName,
    TypeClass = Type,     
  }  
}

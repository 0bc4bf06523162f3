using System;


namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
  /// <summary>
  /// This extension will be available for all library blocks including kinematics that are loaded along the system blocks F_Sys and F_SysGR.
  /// </summary>
  /// <remarks>
  /// This interface specifies the standardized additional attributes for the coding of library elements.
  /// For the detailed description of the role of the attribute "TypeGuid" see standard specification "3.6.6 Sicherstellung der Identität von F-Bibliotheksbausteinen "
  /// specified in "Specification for safety-related - Electrical / electronic / programmable electronic (E / E / P * ) systems", edition 2021-07.
  /// </remarks>
  public interface ILibraryBlock : IBlockExtension
  {
    /// <summary>
    /// Identifies the exact version of this library block, as opposed to its type.
    /// </summary>
    Guid VersionGuid { get; }

    /// <summary>
    /// Identifies the block type across versions; the remarks above describe its role in ensuring
    /// library block identity.
    /// </summary>
    Guid TypeGuid { get; }

    /// <summary>
    /// True when the element belongs to a PLC library.
    /// </summary>
    bool IsPlcLibElement { get; }

    /// <summary>
    /// Identifies the library that supplies this block.
    /// </summary>
    Guid LibraryGuid { get; }

    string InstructionName { get; }

    string UniqueLibraryPartName { get; }
  }
}

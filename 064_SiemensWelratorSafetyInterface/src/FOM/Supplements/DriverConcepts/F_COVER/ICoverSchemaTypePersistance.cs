using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

/// <summary>
///   Interface for persisting / loading (deriving from block extensions) cover schemata types.
/// </summary>
public interface ICoverSchemaTypePersistance
{
  /// <summary>
  ///   Saves the given cover schema type to the given block.
  /// </summary>
  /// <param name="block">
  ///   The block to extend and save the cover schema type for.
  /// </param>
  /// <param name="schemaType">
  ///   The cover schema type to save.
  /// </param>
  /// <exception cref="ArgumentNullException">
  ///   If <paramref name="block" /> is <c>null</c>.
  /// </exception>
  void Save(IFBlock block, CoverSchemaType schemaType);

  /// <summary>
  /// Saves the given cover schema type to the given block.
  /// </summary>
  /// <param name="block">
  ///   The core object to save the cover schema type.
  /// </param>
  /// <param name="coverSchemaType">
  ///   The cover schema type to save.
  /// </param>
  /// <exception cref="ArgumentNullException">
  ///   If <paramref name="block" /> is <c>null</c>.
  /// </exception>
  void Save(ICoreObject block, CoverSchemaType coverSchemaType);

  /// <summary>
  /// Loads the cover schema type from given failsafe block.
  /// </summary>
  /// <param name="block">
  ///   The failsafe block to load the cover schema type.
  /// </param>  
  /// <returns>
  ///   The loaded cover schema type.
  /// </returns>
  CoverSchemaType Load(IFBlock block);
}

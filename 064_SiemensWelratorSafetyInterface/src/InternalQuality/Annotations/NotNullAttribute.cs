using System;

namespace Siemens.Welrator.Safety.Interface.InternalQuality.Annotations
{
  /// <summary>
  /// Marker attribute with no members; it can be placed on any kind of target.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  public class NotNullAttribute : Attribute
  {
  }
}

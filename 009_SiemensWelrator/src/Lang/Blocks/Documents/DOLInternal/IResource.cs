using System.Globalization;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOLInternal
{
   /// <summary>
   /// Represents the resource.
   /// </summary>
   internal interface IResource
   {
      /// <summary>
      /// Gets or sets the resource culture
      /// </summary>
      CultureInfo Culture { get; set; }

      /// <summary>
      /// Gets or sets the string resource which should be accessed.
      /// </summary>
      string Text { get; set; }
   }
}

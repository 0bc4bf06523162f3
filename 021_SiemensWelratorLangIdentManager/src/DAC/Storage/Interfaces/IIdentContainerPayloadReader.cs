using System.IO;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   /// <summary>
   /// Reads the namespace stored for the context object from a container payload, so payload
   /// versions must be handled before it is read.
   /// </summary>
   internal interface IIdentContainerPayloadReader
   {
      /// <summary>
      /// Evaluates the payload.
      /// If the payload has a version higher than the current version
      /// => NotSupportedException
      /// If the payload has a lower version then the current
      /// => perform a transformation
      /// </summary>
      /// <param name="payload"></param>
      /// <returns></returns>
      string ReadStoredNamespaceOfContextObject(Stream payload);
   }
}

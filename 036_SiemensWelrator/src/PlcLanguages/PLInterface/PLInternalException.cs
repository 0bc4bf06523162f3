using System;
namespace Siemens.Welrator.PlcLanguages.PLInterface
{
   /// <summary>
   /// PLInternal exception
   /// </summary>
   [Serializable]
   public sealed class PLInternalException : Exception
   {
      /// <summary>
      /// Internal constructor
      /// </summary>
      internal PLInternalException()
      {
      }

      /// <summary>
      /// Internal constructor
      /// </summary>
      /// <param name="message">exception message</param>
      internal PLInternalException(string message) : base(message)
      {
      }

      /// <summary>
      /// Internal constructor
      /// </summary>
      /// <param name="message">exception message</param>
      /// <param name="innerException">inner exception</param>
      internal PLInternalException(string message, Exception innerException) : base(message, innerException)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="PLInternalException"/> class
      /// with serialized data.
      /// </summary>
      /// <param name="info">
      /// The object that holds the serialized object data.
      /// </param>
      /// <param name="context">
      /// The contextual information about the source or destination.
      /// </param>
      internal PLInternalException(
         System.Runtime.Serialization.SerializationInfo info,
         System.Runtime.Serialization.StreamingContext context) : base(info, context)
      { 
      }
   }
}

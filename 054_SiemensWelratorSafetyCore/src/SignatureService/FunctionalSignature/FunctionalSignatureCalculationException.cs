using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Common;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
   /// <summary>
   /// thrown if an <see cref="T:FunctionalSignature"/> has to be calculated but failed
   /// </summary>
   public class FunctionalSignatureCalculationException : FunctionalSignatureException
   {
      #region c'tor

      /// <summary>
      /// creates a new instance with a given error text
      /// </summary>
      /// <param name="message">the error text</param>
      /// <seealso cref="T:Exception"/>
      public FunctionalSignatureCalculationException(string message)
         : base(message)
      {
      }

      /// <summary>
      /// creates a new instance with a given error text and an inner exception
      /// </summary>
      /// <param name="message">the error text</param>
      /// <param name="innerException">the inner exception thrown</param>
      /// <seealso cref="T:Exception"/>
      public FunctionalSignatureCalculationException(string message, Exception innerException)
         : base(message, innerException)
      {
      }
      #endregion
   }
}

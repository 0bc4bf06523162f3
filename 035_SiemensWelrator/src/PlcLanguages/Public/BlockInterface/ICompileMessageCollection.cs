using System.Collections.Generic;

using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// Brings the errors/warnings in a collection to a feedback consumer.
   /// </summary>
   [PublicUse]
   public interface ICompileMessageCollection : IEnumerable<ICompileMessage>
   {
      /// <summary>
      /// Returns the size of the collection.
      /// </summary>
      int Count { get; }

      /// <summary>
      /// Indexer for accessing indicidual elements.
      /// </summary>
      /// <param name="index">Indexes the collection.</param>
      /// <returns>Item at a given position.</returns>
      ICompileMessage this[int index] { get; }

      /// <summary>
      /// Returns the number of errors in the collection.
      /// </summary>
      int Errors { get; }

      /// <summary>
      /// Returns the number of warnings in the collection.
      /// </summary>
      int Warnings { get; }

      /// <summary>
      /// Returns true if the list has any errors.
      /// </summary>
      bool HasErrors { get; }

      /// <summary>
      /// Returns true if the list has any warnings.
      /// </summary>
      bool HasWarnings { get; }

      /// <summary>
      /// Adds a single error to the collection.
      /// </summary>
      /// <param name="message">Message to be added.</param>
      void Add(ICompileMessage message);

      /// <summary>
      /// Adds the contents of another message collection to the current one.
      /// </summary>
      /// <param name="errors">Message to be added.</param>
      void Add(ICompileMessageCollection errors);

      /// <summary>
      /// Removes all messages from the collection.
      /// </summary>
      void Clear();

      /// <summary>
      /// Writes the contents of this compiler to the feedback context.
      /// </summary>
      /// <param name="iFeedbackContext">The current feedback consumer.</param>
      /// <param name="parentCell">parent cell </param>
      void AddTo(IFeedbackContext iFeedbackContext, IMessageCell parentCell = null);

      /// <summary>
      /// Removes the contents of this compiler from the feedback consumer.
      /// </summary>
      /// <param name="iFeedbackContext">The current feedback consumer.</param>
      void RemoveFrom(IFeedbackContext iFeedbackContext);

      /// <summary>
      /// Removes a single message from the collection.
      /// </summary>
      /// <param name="message">The item to be removed.</param>
      void Remove(ICompileMessage message);
   }
}

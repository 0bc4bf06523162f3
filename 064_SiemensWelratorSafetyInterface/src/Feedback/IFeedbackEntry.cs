using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Feedback
{
   /// <summary>
   /// Entries compare by value; Parent links a nested entry to its parent, if there is one.
   /// </summary>
   internal interface IFeedbackEntry : IFeedbackDescription, IEquatable<IFeedbackEntry>
   {
      IFeedbackEntry Parent { get; }
      
      /// <summary>
      /// ErrorType
      /// </summary>
      MessageClass ErrorType { get; }

      
      /// <summary>
      /// LocationPath for a navigation to the PathObject.
      /// </summary>
      IPathObject PathObject { get; }

	   /// <summary>
	   /// Safety CPU the error is owned by.
	   /// </summary>
	   IUnspecificCpu Cpu { get; }

		/// <summary>
		/// The definition which editor is used for the navigation and which path should be given to the editor.
		/// </summary>
		IFeedbackEditorDefinition EditorDefinition { get; }
   }
}

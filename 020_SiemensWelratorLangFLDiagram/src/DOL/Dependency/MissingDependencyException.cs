using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Dependency
{
	/// <summary>
	/// The exception that is thrown when a dependency provider for an ODL constructor parameter provides <c>null</c>.
	/// <para>
	/// By implementing the <see cref="Siemens.Automation.ObjectFrame.ODL.IODLDependentObject"/> interface, it is possible 
	/// to influence the creation of objects (in this case objects of type <see cref="Siemens.Welrator.Lang.FLDiagram.DOL.ODL.ODLDependentObject"/>) 
	/// by using the <see cref="Siemens.Welrator.Lang.FLDiagram.DOL.ODLBinaryReader"/> when loading ODL containers. 
	/// Normally the types to be read and their constructor arguments are defined by the stored ODL data. 
	/// Overriding the <see cref="Siemens.Automation.ObjectFrame.ODL.IODLDependentObject.GetDependency"/> method makes it 
	/// possible to redefine the values of the constructor parameters to be used when creating an object.
	/// </para>
	/// </summary>
	[Serializable]
	internal class MissingDependencyException : NetException
	{
		#region Konstruktoren

		/// <summary>
		/// Initializes a new instance of the <see cref="MissingDependencyException"/> class with a specified 
		/// error message.
		/// </summary>
		/// <param name="Message">The message that describes the error.</param>
		public MissingDependencyException(string Message) : base(Message)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MissingDependencyException"/> class.
		/// </summary>
		public MissingDependencyException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MissingDependencyException"/> class with a specified 
		/// error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The error massage that explains the reason for the exception.</param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>		
		public MissingDependencyException(string message, Exception innerException) : base(message, innerException)
		{
		}

		#endregion

		/// <summary>
		/// Builds the exception for a provider that returned null, quoting the parameter name in
		/// the message so the failing constructor argument can be found. The name is not checked: a
		/// null or empty name gives a message with empty quotes, since string concatenation treats
		/// null as an empty string.
		/// </summary>
		public static MissingDependencyException Create(string constructorParameterName)
		{
			// For example, Create("owner") gives the message "The provider method for the
			// constructor parameter 'owner' must not return null."
			return new MissingDependencyException("The provider method for the constructor parameter '" + constructorParameterName + "' must not return null.");
		}
	}
}

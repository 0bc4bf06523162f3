using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
	/// <summary>
	/// Extension methods for ICommand.
	/// </summary>
	public static class CommandExtensions
	{
		/// <summary>
		/// From a command, try to find the selected object.
		/// </summary>
		/// <param name="command">The command instance.</param>
		/// <returns>Null of there is no selected object.</returns>
		public static ICoreObject GetSelectedCoreObject(this ICommand command)
		{
			// Only a single selection counts; a multiple selection returns null.
			if (command == null || command.CommandObjects == null || command.CommandObjects.Count != 1)
			{
				return null;
			}

			return GetSelectedCoreObject(command.CommandObjects[0]);
		}

		public static bool TryGetArgument<T>(this ICommand command, string argumentName, out T argumentValue)
		{
			if (command == null)
			{
				return TryGetResult.Failure(out argumentValue);
			}

			// Arguments is not null-checked, so a command without arguments throws here rather
			// than returning false.
			return command.Arguments.TryGetValue(argumentName, out argumentValue);
		}

		public static T GetArgumentOrDefault<T>(this ICommand command, string argumentName, T defaultArgumentValue = default (T))
		{
			return command.TryGetArgument(argumentName, out T argumentValue) ? argumentValue : defaultArgumentValue;
		}

		public static ICoreObject GetSelectedCoreObject(object o)
		{
			if (o is ICoreObject coreObject)
			{
				return coreObject;
			}
			if (o is IServiceProvider serviceProvider)
			{
				// Acp protection for Pml-Projects: do not return the controlled ICoreObject itself but the ICoreObject of the ACP-acl-controlled ContextObject instead 
				coreObject = serviceProvider.GetService<ICoreObject>();
				if (coreObject != null)
				{
					return coreObject;
				}

				if (serviceProvider.GetService(typeof(Siemens.Automation.Basics.Browsing.IDomainContext)) is Siemens.Automation.Basics.Browsing.IDomainContext context && context.ModelRepresentation != null)
				{
					// Recursive: the model representation may itself be a provider or a selection.
					return GetSelectedCoreObject(context.ModelRepresentation);
				}
			}

			if (o is BrowsableSelection browservableSelection)
			{
				return browservableSelection.SelectedObject as ICoreObject;
			}

			return null;
		}

		/// <summary>
		/// Determines whether all command objects are of specified type.
		/// </summary>
		/// <typeparam name="T">Searched type of command objects.</typeparam>
		/// <param name="command">Command.</param>
		/// <returns>
		///   <c>true</c> if  command objects are of specified type; otherwise, <c>false</c>.
		/// </returns>
		public static bool AreCommandObjectsOfType<T>(this ICommand command) where T : class
		{
			// An empty or missing object list is false, not vacuously true.
			if (command == null || command.CommandObjects == null || command.CommandObjects.Count == 0)
			{
				return false;
			}

			var enumerator = command.CommandObjects.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (!(enumerator.Current is T))
				{
					return false;
				}
			}

			return true;
		}

		public static bool WasHandled(this CommandResult commandResult)
		{
			// A bit test: any return code that contains the Handled flag counts as handled.
			return (commandResult.ReturnCode & CommandReturnCodes.Handled) > 0;
		}
	}
}

using System.Reflection;
using System.Resources;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// public class BlockLogicResource
	/// </summary>
	public static class BlockLogicResource
	{
		/// <summary>
		/// The Block Logic assembly (the one that holds this class: the PLC languages are built as one)
		/// </summary>
		public static readonly Assembly Assembly = typeof(BlockLogicResource).Assembly;

		/// <summary>
		/// Resource Manager for menus
		/// </summary>
		public static readonly ResourceManager ResourceManager = new ResourceManager("Siemens.Welrator.PlcLanguages.BlockLogic.MenuService", Assembly);

		/// <summary>
		/// Resource Manager for messages in feedback area
		/// </summary>
		public static readonly ResourceManager FeedbackResource = new ResourceManager("Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic", Assembly);

		/// <summary>
		/// Returns the string of the ressource file for the given key.
		/// </summary>
		/// <param name="resourceFormatName">The key of the resource</param>
		/// <param name="args">Optional formatting arguments</param>
		/// <returns>The string of the resource file</returns>
		public static string GetMenuString(string resourceFormatName, params object[] args)
		{
			// GetString returns null for an unknown key; string.Format then throws if arguments
			// were passed.
			var format = ResourceManager.GetString(resourceFormatName);
			// Without arguments the text is returned as it stands, so braces in it are not treated
			// as placeholders.
			return (args.Length > 0) ? string.Format(format, args) : format;
		}

		/// <summary>
		/// Returns the string of the ressource file for the given key.
		/// </summary>
		/// <param name="resourceFormatName">The key of the resource</param>
		/// <param name="args">Optional formatting arguments</param>
		/// <returns>The string of the resource file</returns>
		public static string GetFeedbackString(string resourceFormatName, params object[] args)
		{
			var format = FeedbackResource.GetString(resourceFormatName);
			return (args.Length > 0) ? string.Format(format, args) : format;
		}
	}
}

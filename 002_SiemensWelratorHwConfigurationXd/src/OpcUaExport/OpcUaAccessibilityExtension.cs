using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
	internal static class OpcUaAccessibilityExtension
	{
		/// <commentpub>
		/// <summary>
		/// Converts the accessiblity for this item into the corresponding variable access level.
		/// In OPCs "All" and "All configured" mode accessiblity is used, in "Has symbol" accessibility is ignored and is set to ReadWrite
		/// </summary>
		/// </commentpub>
		internal static OpcConstants.VariableAccessLevel AsVariableAccessLevel(this Accessiblity accessibility)
		{
			// When OnlyConfigured is false, every accessibility value maps to ReadWrite.
			if (OPCSettings.OnlyConfigured)
			{
				/* two bits of info are used here: readable and writeable
				 * the underlying semantic is like:
				 *   - Readable + Writeable:    read and write access
				 *   - Readable only:           read only
				 *   ...
				 */
				if ((accessibility & Accessiblity.Visible) == 0)
				{
					return OpcConstants.VariableAccessLevel.None;
				}
				else if ((accessibility & Accessiblity.Writeable) == Accessiblity.Writeable)
				{
					return OpcConstants.VariableAccessLevel.ReadOnly; // bug fix:
					// [R]input ports of controllers and carriers have the flag writable
					// because they are bidirectional, however this is nonsens -> error 15353
				}
			}
			return OpcConstants.VariableAccessLevel.ReadWrite;
		}
	}
}

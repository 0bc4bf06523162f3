/*
 * Abstract base for validators: keeps the parser and the imported file's full path for subclasses,
 * which answer IsInstanceNameAllowed by parsing that file.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportParsers;

namespace Siemens.Welrator.Lang.Openness.DOL.DOL.Openness.TypeLibrary.ImportSupport
{
	internal abstract class InstanceNameValidatorBase : IInstanceNameValidator
	{
		protected IImportParser m_ImportParser;
		protected string m_ImportedFileFullName;

		internal InstanceNameValidatorBase(IImportParser importParser, string importedFileFullName)
		{
			m_ImportParser = importParser;
			m_ImportedFileFullName = importedFileFullName;
		}
		public abstract bool IsInstanceNameAllowed(IBrowsable targetEnvironment);
	}
}

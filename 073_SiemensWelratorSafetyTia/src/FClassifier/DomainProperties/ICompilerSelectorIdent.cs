using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
	internal interface ICompilerSelectorIdent
	{
		bool HandlesIdent(IIdent ident);

		/// <summary>
		/// Caution: Doesn't return the profile of the given ident but the expected profile.
		/// Use in combination with <see cref="IIdent.CompilerSelector"/>
		/// </summary>
		/// <param name="ident">
		/// Ident whose compiler selector evaluated.
		/// </param>
		ClassifierResult HasCompilerSelector(IIdent ident);

		/// <summary>
		/// Reads the compiler selector actually set on the ident.
		/// </summary>
		string GetCompilerSelector(IIdent ident);
	}

}

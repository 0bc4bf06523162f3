using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
						
namespace	Siemens.Welrator.Lang.IdentManager				.DOL				.Utilities
{
	/// <summary>
	/// internal extension class for <see cref="IMember"/> to get additonal information about this contained IMember
	/// </summary>
	internal						static				class				MemberExtension
	{
		/// <summary>
		/// Throws IdentManagerException when the member's service provider does not supply
		/// IParameterAttributesInternal; it never falls back to false.
		/// </summary>
		internal						static				bool				IsCodeReadOnly					(this		IMember		member)
		{
			// The cast throws if member does not implement IServiceProvider.
			if						(((IServiceProvider)member).GetService						(typeof(IParameterAttributesInternal))		is	IParameterAttributesInternal	parameterAttribute)
			{
				return				parameterAttribute.IsCodeReadOnly;
			}
			throw new				IdentManagerException						("Member does not provide IParameterAttributesInternal.");
		}
	}
}

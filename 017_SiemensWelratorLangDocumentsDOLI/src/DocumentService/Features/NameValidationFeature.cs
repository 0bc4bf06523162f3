using System;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Features
{
	/// <summary>
	/// Refuses document names that the <see cref="INameMatcher"/> does not match, by wrapping the
	/// given service in a NameValidatingSplDocumentService. All instances are equal.
	/// </summary>
	internal class NameValidationFeature : IFeature, IEquatable<IFeature>
	{
		private readonly INameMatcher m_NameMatcher;

		public int Priority => (int)FeaturePriority.NameValidation;

		public NameValidationFeature(INameMatcher nameMatcher)
		{
			m_NameMatcher = nameMatcher ?? throw new ArgumentNullException(nameof(nameMatcher));
		}

		public ISplDocumentService Apply(ISplDocumentService service)
		{
			return new NameValidatingSplDocumentService(service, m_NameMatcher);
		}

		public bool Equals(IFeature other)
		{
			return other is NameValidationFeature;
		}

		public override bool Equals(object obj)
		{
			return obj is NameValidationFeature;
		}

		public override int GetHashCode()
		{
			return typeof(NameValidationFeature).GetHashCode();
		}
	}
}

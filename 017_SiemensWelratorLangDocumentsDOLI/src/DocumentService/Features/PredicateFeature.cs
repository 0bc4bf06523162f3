/*
 * Feature that wraps a given service in a FilteringSplDocumentService with its stored predicate;
 * two instances are equal when their predicates are equal.
 */
using System;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Filtering;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Features
{
	internal class PredicateFeature : IFeature, IEquatable<IFeature>
	{
		private readonly ISplDocumentPredicate m_Predicate;

		/// <summary>
		/// Same value as FeaturePriority.Predicate.
		/// </summary>
		public int Priority => 100;

		public PredicateFeature(ISplDocumentPredicate predicate)
		{
			m_Predicate = predicate;
		}

		public ISplDocumentService Apply(ISplDocumentService service)
		{
			return new FilteringSplDocumentService(service, m_Predicate);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			// A reference check, since obj is typed object and the overloaded == is not chosen.
			if (this == obj)
			{
				return true;
			}
			if (obj.GetType() != GetType())
			{
				return false;
			}
			// Static object.Equals treats two null predicates as equal; otherwise the predicate's
			// own Equals decides.
			return Equals(m_Predicate, ((PredicateFeature)obj).m_Predicate);
		}

		public bool Equals(IFeature other)
		{
			// Any feature that is not a PredicateFeature becomes null here, so the result is
			// false.
			return Equals(this, other as PredicateFeature);
		}

		public override int GetHashCode()
		{
			// Every instance shares one hash, so equal predicates always hash alike.
			return typeof(PredicateFeature).GetHashCode();
		}

		public static bool operator ==(PredicateFeature left, PredicateFeature right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(PredicateFeature left, PredicateFeature right)
		{
			return !Equals(left, right);
		}
	}
}

using System.Collections.Generic;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Leaves out of a selection the internal objects, the constant objects and the deleted objects,
	/// each where asked to.
	/// </summary>
	public class ExcludeFilter : IMemberSelectorFilter
	{
		private readonly bool excludeInternal;
		private readonly bool excludeConstant;
		private readonly bool excludeDeleted;
		private readonly bool excludeCreated;
		private readonly bool excludeDestroyed;

		public ExcludeFilter(bool excludeInternal, bool excludeConstant, bool excludeDeleted)
		{
			this.excludeInternal = excludeInternal;
			this.excludeConstant = excludeConstant;
			this.excludeDeleted = excludeDeleted;
		}

		/// <summary>The tri-state form: True leaves the objects out, False and Undefined keep them.</summary>
		public ExcludeFilter(BoolOrUndefined excludeInternal, BoolOrUndefined excludeConstant, BoolOrUndefined excludeDeleted)
			: this(excludeInternal == BoolOrUndefined.True, excludeConstant == BoolOrUndefined.True, excludeDeleted == BoolOrUndefined.True)
		{
		}

		/// <summary>
		/// The form by object state, with named arguments: keeps the created (not yet saved), the deleted
		/// and the destroyed objects each where allowed; the type flags tell the member selector whether
		/// objects of derived types are selected too.
		/// </summary>
		public ExcludeFilter(bool allowCreate = true, bool allowDeleted = false, bool allowDestroyed = false, bool includeTypeInheritance = true, bool includeOnlySubclassesOfType = false)
		{
			this.excludeCreated = !allowCreate;
			this.excludeDeleted = !allowDeleted;
			this.excludeDestroyed = !allowDestroyed;
			this.IncludeTypeInheritance = includeTypeInheritance;
			this.IncludeOnlySubclassesOfType = includeOnlySubclassesOfType;
		}

		public bool IncludeTypeInheritance { get; private set; }

		public bool IncludeOnlySubclassesOfType { get; private set; }

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			if (hmiObject == null)
			{
				return false;
			}
			return !(this.excludeInternal && hmiObject.Internal)
				&& !(this.excludeConstant && hmiObject.Constant)
				&& !(this.excludeDeleted && hmiObject is HmiObject each && each.Deleted)
				&& !(this.excludeCreated && hmiObject is HmiObject created && created.Created)
				&& !(this.excludeDestroyed && hmiObject is HmiObject destroyed && destroyed.Destroyed);
		}

		public string GetFilterAsString()
		{
			List<string> conditions = new List<string>();
			if (this.excludeInternal)
			{
				conditions.Add("Internal = 0");
			}
			if (this.excludeConstant)
			{
				conditions.Add("Constant = 0");
			}
			if (this.excludeDeleted)
			{
				conditions.Add("Deleted = 0");
			}
			if (this.excludeDestroyed)
			{
				conditions.Add("Destroyed = 0");
			}
			return string.Join(" AND ", conditions);
		}

		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}
}

using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
	/// <summary>
	/// Metadata for one template parameter.
	/// </summary>
	[PublicUse]
	public struct TemplateParameter : IEquatable<TemplateParameter>
	{
		#region construction
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="paramMax">the Max for the parameter.</param>
		/// <param name="paramMin">the Min for the parameter.</param>
		/// <param name="paramName">the Name for the parameter.</param>
		/// <param name="paramPos">the position for the parameter.</param>
		/// <param name="paramType">the type for the parameter.</param>
		/// <param name="paramVisible">the visibility for the parameter.</param>
		public TemplateParameter(int paramMax, int paramMin, string paramName, TemplatePos paramPos,
		                         TemplateType paramType, bool paramVisible)
			: this()
		{
			// The constructor calls this() first, so every auto-property backing field is assigned
			// before the properties are set.
			Max     = paramMax;
			Min     = paramMin;
			Name    = paramName;
			Pos     = paramPos;
			Type    = paramType;
			Visible = paramVisible;
		}
		#endregion // construction

    #region public members

		/// <summary>
		/// Equality comparison.
		/// </summary>
		/// <param name="obj">instance to compare with.</param>
		/// <returns>true, if equal.</returns>
		public
		bool Equals(TemplateParameter obj)
		{
			// Names are compared ordinally, so names that differ only in case are not equal. Hash
			// codes come from the default string hash, which is also case-sensitive.
			bool eq = (Max == obj.Max) && (Min == obj.Min) && string.Equals(Name, obj.Name, StringComparison.Ordinal)  && (Pos == obj.Pos) &&
				(Type == obj.Type) && (Visible == obj.Visible);
			return eq;
		}

		/// <inheritdoc />
		public override
			int GetHashCode()
		{
			int hashcode = 17;
			// The multiply may overflow. In the default unchecked context it wraps around instead
			// of throwing, so the hash stays well defined.
			hashcode = (hashcode * 23) + Max.GetHashCode();
			hashcode = (hashcode * 23) + Min.GetHashCode();
			// Null and empty names both hash to 0, so they share a hash code. Equals still tells
			// them apart, which is allowed because equal hashes need not mean equal values.
			hashcode = (hashcode * 23) + ((string.IsNullOrEmpty(m_Name)) ? 0 : m_Name.GetHashCode());
			hashcode = (hashcode * 23) + Pos.GetHashCode();
			hashcode = (hashcode * 23) + Type.GetHashCode();
			hashcode = (hashcode * 23) + Visible.GetHashCode();

			return hashcode;
		}

      /// <summary>
      /// Get or set the Max for this parameter.
      /// </summary>
      public int Max { get; set; }

      /// <summary>
      /// Get or set the Min for this parameter.
      /// </summary>
      public int Min { get; set; }

      private string m_Name;
      /// <summary>
        /// Get or set the name for this parameter.
        /// </summary>
      public string Name
      {
        get { return m_Name; }
        // Names longer than 128 characters are rejected. The constructor assigns through this
        // property, so it throws for such names too.
        set { if (value != null && value.Length > 128) { throw new ArgumentOutOfRangeException("value", "Name"); } m_Name = value; }
      }
      /// <summary>
      /// Get or set the position for this parameter.
      /// </summary>
      public TemplatePos Pos { get; set; }

      /// <summary>
      /// Get or set the type for this parameter.
      /// </summary>
      public TemplateType Type { get; set; }

      /// <summary>
      /// Get or set the visibility for this parameter.
      /// </summary>
      public bool Visible { get; set; }
		#endregion // public members

	}
}

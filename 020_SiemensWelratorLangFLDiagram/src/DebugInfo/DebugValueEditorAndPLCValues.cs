/*
 * Collects two labelled lists of debug values, one for the editor and one for the PLC, and shows
 * them together as a single diagnostic output string. Entries are added in pairs of key and value,
 * with null keys and null values refused. Each entry is rendered through the nested helper's Value
 * summary. The object itself always counts as valid and reports a fixed calculated age, and its
 * age cannot be set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
	/// <summary>
	/// Simple DebugInfo just for showing more than one DebugValue.
	/// Holds Editor DebugValues and PLC DebugValues.
	/// </summary>
	internal class DebugValueEditorAndPLCValues : DebugValueForRecalculation
	{
		/// <summary>
		/// List of values from Editor
		/// </summary>
		private List<NestedKeyAndDebugValue> m_EditorDebugValues = new List<NestedKeyAndDebugValue>();

		/// <summary>
		/// List of values from PLC
		/// </summary>
		private List<NestedKeyAndDebugValue> m_PLCDebugValues = new List<NestedKeyAndDebugValue>();

		/// <summary>
		/// Konstruktor
		/// </summary>
		public DebugValueEditorAndPLCValues(IDebugValueDependencyResolver dependencyResolver, int UId)
			: base(dependencyResolver, UId)
		{
		}

		#region DebugValueForRecalculation implementation
		/// <summary>
		/// Valid whatever the lists contain, even when both are empty.
		/// </summary>
		public override bool StatusValid
		{
			get
			{
				return true;  // always valid
			}
		}

		/// <summary>
		/// A fixed age of 0 with source Calculated, independent of the entries' own ages.
		/// </summary>
		protected override void GetAgeAndAgeSource(out int age, out DebugValueForRecalculationDataSource ageSource)
		{
			age = 0;
			ageSource = DebugValueForRecalculationDataSource.Calculated;
		}

		protected override void SetAge(int age)
		{
			// Callers must not try to set the age on this type.
			throw new NotImplementedException("Setting the age is not possible.");
		}
		#endregion

		#region IDebugValueFLD implementation
		/// <summary>
		/// Fails with a null string only when both lists are empty. For example, one editor entry
		/// "A" and one PLC entry "B" give "Editor {A {…} }, PLC {B {…} }".
		/// </summary>
		protected override bool TryGetOutputStringInternal(out string outputString, out bool outputFormatValid)
		{
			bool success = false;
			outputString = null;
			outputFormatValid = false;

			if (m_EditorDebugValues.Count > 0 || m_PLCDebugValues.Count > 0)
			{
				StringBuilder outputStringBuilder = new StringBuilder();

				if (m_EditorDebugValues.Count > 0)
				{
					outputStringBuilder.Append("Editor {");
					foreach (NestedKeyAndDebugValue nakdv in m_EditorDebugValues)
					{
						outputStringBuilder.AppendFormat("{0} {{{1}}} ", nakdv.Key, nakdv.Value);
					}
					outputStringBuilder.Append("}");
				}

				// The separator goes in only when both groups are written.
				if (m_PLCDebugValues.Count > 0 && m_EditorDebugValues.Count > 0)
					outputStringBuilder.Append(", ");

				if (m_PLCDebugValues.Count > 0)
				{
					outputStringBuilder.Append("PLC {");
					foreach (NestedKeyAndDebugValue nakdv in m_PLCDebugValues)
					{
						outputStringBuilder.AppendFormat("{0} {{{1}}} ", nakdv.Key, nakdv.Value);
					}
					outputStringBuilder.Append("}");
				}
				outputString = outputStringBuilder.ToString();
				outputFormatValid = true;
				success = true;
			}

			return success;
		}
		#endregion

		/// <summary>
		/// Keys need not be unique; duplicates are kept, and entries print in the order they were
		/// added.
		/// </summary>
		public void AddEditorDebugValue(String key, IDebugValue debugValue)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			if (debugValue == null)
				throw new ArgumentNullException("debugValue");

			m_EditorDebugValues.Add(new NestedKeyAndDebugValue(key, debugValue));
		}

		/// <summary>
		/// Forwards through the cast, so the same null checks apply.
		/// </summary>
		public void AddEditorDebugValue(string key, IDebugValueSTX debugValue)
		{
			AddEditorDebugValue(key, (IDebugValue)debugValue);
		}

		public void AddPLCDebugValue(string key, IDebugValue debugValue)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			if (debugValue == null)
				throw new ArgumentNullException("debugValue");

			m_PLCDebugValues.Add(new NestedKeyAndDebugValue(key, debugValue));
		}

		#region NestedKeyAndDebugValue
		/// <summary>
		/// Private helper class for keeping a debugValue with a key string
		/// </summary>
		private class NestedKeyAndDebugValue : Object
		{
			/// <summary>
			/// Leaves Key and DebugValue null, so DebugValue must be set before Value is read.
			/// </summary>
			public NestedKeyAndDebugValue()
			{ }

			public NestedKeyAndDebugValue(String key, IDebugValue debugValue)
			{
				if (key == null)
					throw new ArgumentNullException("key");
				if (debugValue == null)
					throw new ArgumentNullException("debugValue");

				this.Key = key;
				this.DebugValue = debugValue;
			}

			public String Key { get; set; }
			/// <summary>
			/// Gives " invalid " for an invalid value, or else "JobFlags: x, Age: n, output", with
			/// the data type appended for STL values.
			/// </summary>
			public String Value
			{
				get
				{
					String result = String.Empty;

					if (this.DebugValue.StatusValid)
					{
						try
						{
							result += "JobFlags: " + this.DebugValue.JobFlags.ToString();
						}
						catch (DebugValueForRecalculationException)
						{
							// Reading JobFlags may throw for recalculated values; "-" is shown in
							// its place so the rest of the summary still appears.
							result += "JobFlags: -";
						}
						result += ", ";
						result += "Age: ";
						result += this.DebugValue.Age.ToString();
						result += ", ";
						result += this.DebugValue.OutputString;
						if (this.DebugValue is IDebugValueForSTL)
						{
							result += ", ";
							// The data address's type is preferred, and the value's own data type
							// is used only when no address exists.
							result += (this.DebugValue.DataAddress != null) ? this.DebugValue.DataAddress.DataType.ToString() : this.DebugValue.DataType.ToString();
						}
					}
					else
						result = " invalid ";

					return result;
				}
			}
			public IDebugValue DebugValue { get; set; }
		}
		#endregion
	}
}

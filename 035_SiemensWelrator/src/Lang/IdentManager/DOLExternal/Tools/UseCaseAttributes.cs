/*
 * Defines attributes that annotate test methods with use-case metadata and with parameter or value
 * variants and their expected results, plus three marker attributes that carry no data. Both
 * variant attributes may be applied more than once to a single method. UseCaseAttribute declares
 * no AttributeUsage, so the attribute defaults apply to it. ParameterVarianceAttribute keeps names
 * and values in parallel arrays, where index i of one array belongs to index i of the other.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools
{
	/// <summary>
	/// Describing one TestCase
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	[PublicUse]
	public sealed class ParameterVarianceAttribute : Attribute
	{
		public string ExpectedResult { get; set; }

		/// <summary>
		/// Parallel to ParameterValues: ParameterNames[i] is the name that belongs to
		/// ParameterValues[i].
		/// </summary>
		public string[] ParameterNames { get; set; }

		public string[] ParameterValues { get; set; }

		/// <summary>
		/// Single-pair form, in which each array gets exactly one element.
		/// </summary>
		public ParameterVarianceAttribute(string expectedResult, string parameterName, string parameterValue)
		{
			this.ExpectedResult = expectedResult;
			this.ParameterValues = new string[] { parameterValue };
			this.ParameterNames = new string[] { parameterName };

		}

		public ParameterVarianceAttribute(string expectedResult, string parameterName1, string parameterValue1, string parameterName2, string parameterValue2)
		{
			this.ExpectedResult = expectedResult;
			this.ParameterValues = new string[] { parameterValue1, parameterValue2 };
			this.ParameterNames = new string[] { parameterName1, parameterName2 };
		}

		/// <summary>
		/// Takes a flat list that alternates name, value, name, value: even positions become names
		/// and odd positions become values. For example, {"a","1","b","2"} gives the names {a,b}
		/// and the values {1,2}. A null array throws on Length.
		/// </summary>
		public ParameterVarianceAttribute(string expectedResult, string[] nameValuePairs)
		{
			this.ExpectedResult = expectedResult;

			// Integer division. With an odd length such as 3, halfCount is 1, so storing the
			// trailing name at index 2 into ParameterNames[1] throws IndexOutOfRangeException.
			int halfCount = nameValuePairs.Length / 2;
			this.ParameterValues = new string[halfCount];
			this.ParameterNames = new string[halfCount];

			int i = 0;
			int j = 0;
			for(int index = 0; index < nameValuePairs.Length; index++)
			{
				if(index % 2 == 0)
				{
					this.ParameterNames[i] = nameValuePairs[index];
					++i;
				}
				else
				{
					this.ParameterValues[j] = nameValuePairs[index];
					++j;
				}
			}
		}
	}


	/// <summary>
	/// Describing one TestCase
	/// </summary>
	[PublicUse]
	public sealed class UseCaseAttribute : Attribute
	{
		public string UseCaseName { get; set; }

		public string UseCaseDescription { get; set; }

		public string Requirement { get; set; }

		public string RequirementDescription { get; set; }


		/// <summary>
		/// All four texts start as empty strings rather than null.
		/// </summary>
		public UseCaseAttribute()
		{
			this.UseCaseDescription = String.Empty;
			this.UseCaseName = String.Empty;
			this.Requirement = String.Empty;
			this.RequirementDescription = String.Empty;
		}
	}

	/// <summary>
	/// Describing One Test Value
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	[PublicUse]
	public sealed class ValueVarianceAttribute : Attribute
	{
		public string ExpectedResult { get; set; }

		public string Description { get; set; }

		/// <summary>
		/// Pairs one expected result with a free-text description of the tested value.
		/// </summary>
		public ValueVarianceAttribute(string expectedResult, string description)
		{
			this.ExpectedResult = expectedResult;
			this.Description = description;
		}
	}

	/// <summary>
	/// Defines that a meta-usecase has to be executed as READER.
	/// </summary>
	[PublicUse]
	public sealed class ReaderMode_CallAllowed : Attribute
	{
	}

	/// <summary>
	/// Defines that a meta-usecase has to be executed as READER.
	/// </summary>
	[PublicUse]
	public sealed class ReaderMode_NoAllowed : Attribute
	{
	}

	/// <summary>
	/// Defines that a meta-usecase has to be executed as READER.
	/// </summary>
	[PublicUse]
	public sealed class ReaderMode_ReadAllowedAttribute : Attribute
	{
	}
}

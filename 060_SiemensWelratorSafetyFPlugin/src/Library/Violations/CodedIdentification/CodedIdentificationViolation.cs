/*
 * Represents a rule between two signature entries, each a ViolationData naming a block version and
 * a signature variable, plus an optional combined value computed by an injected function over the
 * pair. Values are refreshed either in bulk from a repository reader through UpdateValues or one
 * signature at a time through TryUpdateValue, and both first reset this violation and its related
 * violations to Unknown. The validation state controls what is reported: setting any state other
 * than Invalid clears the text and the related-violation list, so text and related entries survive
 * only while Invalid. Equality depends on the two participants and on how many related violations
 * are held.
 */
namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Siemens.Automation.Basics.Extensions;
	using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
	using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
	using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
	using Siemens.Welrator.Safety.FPlugin.Library.Supplement;

	#region Interface

	/// <summary> A coded identification violation. </summary>
	internal class CodedIdentificationViolation : ICodedIdentificationViolation, IEquatable<ICodedIdentificationViolation>
	{
		#region Fields

		/// <summary> The violation text. </summary>
		private string m_ViolationText;
		/// <summary> The violation calculation. </summary>
		private readonly Func<Tuple<ViolationData, ViolationData>, int> m_ViolationCalculation;
		/// <summary> The violation operator. </summary>
		private readonly string m_ViolationOperator;
		/// <summary> A list of related violations. </summary>
		private readonly List<ICodedIdentificationViolation> m_RelatedViolations;
		/// <summary> State of the validation. </summary>
		private ValidationState m_ValidationState;

		#endregion

		#region Construction

		/// <summary>
		/// Constructor. No violation combined value calculation is available.
		/// </summary>
		///
		/// <param name="firstViolationData">  Information describing the first violation. </param>
		/// <param name="secondViolationData"> Information describing the second violation. </param>
		public CodedIdentificationViolation(ViolationData firstViolationData, ViolationData secondViolationData) :
			this(firstViolationData, secondViolationData, false, x => 0, string.Empty)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		///
		/// <param name="firstViolationData">    Information describing the first violation. </param>
		/// <param name="secondViolationData">   Information describing the second violation. </param>
		/// <param name="hasCombinedValue">      True if has combined value. </param>
		/// <param name="violationCalculation">  The violation calculation. </param>
		/// <param name="violationOperator">     The violation operator. </param>
		public CodedIdentificationViolation(ViolationData firstViolationData, ViolationData secondViolationData,
											bool hasCombinedValue,
											Func<Tuple<ViolationData, ViolationData>, int> violationCalculation, string violationOperator)
		{
			// Only the calculation is null-checked; the participants and the operator are stored
			// as given.
			if (violationCalculation == null) throw new ArgumentNullException(nameof(violationCalculation));
			// A new violation starts Unknown, so ViolationText returns the not-executed message
			// until a state is set.
			m_ValidationState       = ValidationState.Unknown;
			m_ViolationText         = string.Empty;
			this.HasCombinedValue   = hasCombinedValue;
			m_ViolationCalculation  = violationCalculation;
			m_ViolationOperator     = violationOperator;
			this.ViolationParticipants = new Tuple<ViolationData, ViolationData>(firstViolationData, secondViolationData);
			m_RelatedViolations     = new List<ICodedIdentificationViolation>();
		}

		#endregion

		public string ViolationText
		{
			get => this.ValidationState != ValidationState.Unknown ? m_ViolationText : "The violation was not exectuted.";
			set => m_ViolationText = value;
		}


		public ValidationState ValidationState
		{
			get => m_ValidationState;
			// Any state other than Invalid discards the text and related violations, while setting
			// Invalid keeps them, so text written before or after marking Invalid is kept.
			set
			{
				if (value != ValidationState.Invalid)
				{
					m_ViolationText = string.Empty;
					m_RelatedViolations.Clear();
				}
				m_ValidationState = value;
			}
		}

		/// <summary>
		/// Runs the calculation on every read, using the participants' current values; the
		/// two-argument constructor's calculation always returns 0. For example, a summing
		/// calculation over values 5 and 7 gives 12.
		/// </summary>
		public int CombinedValue => m_ViolationCalculation(this.ViolationParticipants);

		public bool HasCombinedValue { get; }

		/// <summary>
		/// With HasCombinedValue the formula is shown, e.g. values 5 and 7 with operator "+" give
		/// "5 + 7"; otherwise the text is "n.a".
		/// </summary>
		public string CombinedValueCalculation => this.HasCombinedValue
															? $"{this.ViolationParticipants.Item1.Value} {m_ViolationOperator} {this.ViolationParticipants.Item2.Value}"
															: "n.a";

		public Tuple<ViolationData, ViolationData> ViolationParticipants { get; }

		public IEnumerable<ICodedIdentificationViolation> RelatedViolations => m_RelatedViolations;

		public void AddRelatedViolation(ICodedIdentificationViolation relatedViolation)
		{
			m_RelatedViolations.Add(relatedViolation);
		}

		/// <summary>
		/// Resetting comes first so no earlier result remains; each participant then copies its
		/// value from the repository, which throws if its block is missing or listed more than
		/// once, or if its signature is missing.
		/// </summary>
		public void UpdateValues(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader)
		{
			this.SetToUnknown();
			this.ViolationDatas.ForEach(t => t.UpdateValue(signatureRepositoryReader));
		}

		/// <summary>
		/// Yields the two participants in order, first then second, for the update and lookup
		/// methods.
		/// </summary>
		private IEnumerable<ViolationData> ViolationDatas
		{
			get
			{
				yield return this.ViolationParticipants.Item1;
				yield return this.ViolationParticipants.Item2;
			}
		}

		private void SetToUnknown()
		{
			// Related violations are reset before this one because setting this one to Unknown
			// empties the related list; in the other order they would keep their old state.
			m_RelatedViolations.ForEach(t => t.ValidationState = ValidationState.Unknown);
			this.ValidationState = ValidationState.Unknown;
		}

		public void TryUpdateValue(Guid versionGuid, IBSignature signature)
		{
			// SingleOrDefault throws if both participants match the same version GUID and
			// signature; with no match, nothing is reset or changed.
			var violationData = this.ViolationDatas.SingleOrDefault(t => t.VersionGuid.Equals(versionGuid) && this.CompareBSignature(signature, t.SignatureData));
			if (violationData != null)
			{
				this.SetToUnknown();
				violationData.UpdateValue(signature.BSignatureValue);
			}
		}

		public bool IsBSignatureInvolved(Guid versionGuid, IBSignature signature)
		{
			// Uses Any, so unlike TryUpdateValue it also returns true when both participants
			// match.
			return this.ViolationDatas.Any(t => t.VersionGuid.Equals(versionGuid) && this.CompareBSignature(signature, t.SignatureData));
		}

		public bool IsBlockInvolved(IEngineeringBlock block)
		{
			// True when the block's version GUID equals either participant's version GUID.
			return new HashSet<Guid>(this.ViolationDatas.Select(t => t.VersionGuid)).Contains(block.VersionGuid);
		}

		public IEnumerable<Guid> InvolvedVersionGuids => this.ViolationDatas.Select(t => t.VersionGuid).Distinct();

		private bool CompareBSignature(IBSignature bSignature, BSignatureData signatureData)
		{
			// Only fixed signatures can match; any other kind of IBSignature gives false.
			var fixedBSignature = bSignature as IPersistedFixedBSignature;
			if (fixedBSignature != null)
			{
				// Name, array qualifier and fixed type must all match; an ArrayIndex of -1 stands
				// for no array qualifier, and any other index, e.g. 3, is compared against the
				// qualifier built for that index.
				return fixedBSignature.SignatureName.Equals(signatureData.VariableName) &&
						( signatureData.ArrayIndex == -1
							  ? ArrayQualifier.NoArrayQualifier
							  : ArrayQualifier.GetArrayQualifier(signatureData.ArrayIndex) ).Equals(fixedBSignature.ArrayQualifier) &&
						signatureData.FixedBSignatureType == fixedBSignature.FixedType;
			}
			return false;
		}

		public bool Equals(ICodedIdentificationViolation other)
		{
			if (other == null) return false;
			// Related violations are compared by number only, not by content; participants compare
			// by signature, version GUID and current value, so updating a value changes equality.
			if (other.RelatedViolations.Count() != this.RelatedViolations.Count()) return false;
			return other.ViolationParticipants.Item1.Equals(this.ViolationParticipants.Item1) &&
					other.ViolationParticipants.Item2.Equals(this.ViolationParticipants.Item2);
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as ICodedIdentificationViolation);
		}

		public override int GetHashCode()
		{
			// The related-violation count is left out, which still keeps equal violations hashing
			// alike because equality requires equal participants.
			return this.ViolationParticipants.Item1.GetHashCode() ^ this.ViolationParticipants.Item2.GetHashCode();
		}

		public override string ToString()
		{
			// Reading CombinedValue here runs the calculation on the current values.
			return $"State:{this.ValidationState}\t{this.ViolationParticipants.Item1} and {this.ViolationParticipants.Item2} -->\tValue:{this.CombinedValue}";
		}
	}
	#endregion
}

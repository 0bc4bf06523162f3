using System;

using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Tia.KnowHow.Assignment
{
	/// <summary>
	/// This <see cref="IFBlockIdentityAssignment"/> can hold an optional cover schema type and/or an optional hidden-from-user flag.
	/// No other settings can be hold by this <see cref="IFBlockIdentityAssignment"/>.
	/// </summary>
	internal class FBlockIdentityAssignment : IFBlockIdentityAssignment
	{
		/// <summary>
		/// Initialises a new instance of <see cref="FBlockIdentityAssignment" />.
		/// </summary>
		/// <param name="intent"><see cref="IFBlockIdentityAssignment.Intent"/></param>
		/// <param name="coverSchemaType">optional cover schema type</param>
		/// <param name="isHiddenFromUser">optional hidden-from-user flag</param>
		/// <param name="identity"><see cref="IFBlockIdentityAssignment.BlockIdentity"/></param>
		/// <exception cref="ArgumentNullException">if <paramref name="intent"/> is null</exception>
		/// <exception cref="ArgumentNullException">if <paramref name="identity"/> is null</exception>
		public FBlockIdentityAssignment(string intent,
										CoverSchemaType? coverSchemaType,
										bool? isHiddenFromUser,
										FBlockIdentity identity)
		{
			if (null == intent) { throw new ArgumentNullException("intent"); }
			if (ReferenceEquals(null, identity)) { throw new ArgumentNullException("identity"); }

			Intent = intent;
			m_IsHiddenFromUser = isHiddenFromUser;
			m_CoverSchemaType = coverSchemaType;
			BlockIdentity = identity;
		}



		#region Implementation of IFBlockIdentityAssignment
		/// <see cref="IFBlockIdentityAssignment.Intent"/>
		public string Intent { get; }


		/// <see cref="IFBlockIdentityAssignment.BlockIdentity"/>
		public FBlockIdentity BlockIdentity { get; }

		/// <see cref="IFBlockIdentityAssignment.HasCoverSchemaType"/>
		public bool HasCoverSchemaType(out CoverSchemaType coverSchemaType)
		{
			if (m_CoverSchemaType.HasValue)
			{
				coverSchemaType = m_CoverSchemaType.Value;
				return true;
			}

			coverSchemaType = CoverSchemaType.SimpleCover;
			return false;
		}

		/// <see cref="IFBlockIdentityAssignment.HasHiddenFromUser"/>
		public bool HasHiddenFromUser(out bool hiddenFromUser)
		{
			if (m_IsHiddenFromUser.HasValue)
			{
				hiddenFromUser = m_IsHiddenFromUser.Value;
				return true;
			}

			hiddenFromUser = false;
			return false;
		}

		#endregion



		#region Private Fields

		private readonly CoverSchemaType? m_CoverSchemaType;
		private readonly bool? m_IsHiddenFromUser;

		#endregion
	}
}

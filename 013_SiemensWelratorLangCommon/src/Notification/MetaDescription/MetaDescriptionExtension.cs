using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Common.Notification.MetaDescription
{
	/// <summary>
	/// Extension methods for IMetaSubscription
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	internal static class MetaDescriptionExtension
	{
		/// <summary>
		/// Links for this notification
		/// </summary>
		/// <param name="metaDescription">The meta description</param>
		/// <param name="coreObjectChange">Core object change</param>
		/// <returns>A list of link changes</returns>
		public static IEnumerable<Tuple<ObjectId, ILinkChange>> GetMatchingLinkChanges(
			this IMetaDescription metaDescription, ICoreObjectChange coreObjectChange)
		{
			if (metaDescription == null)
				throw new ArgumentNullException("metaDescription");
			if (coreObjectChange == null)
				throw new ArgumentNullException("coreObjectChange");
			return GetMatchingLinkChangesUnchecked(metaDescription, coreObjectChange);
		}

		/// <summary>
		/// Links for this notification
		/// </summary>
		/// <param name="metaDescription">The meta description</param>
		/// <param name="coreObjectChange">Core object change</param>
		/// <returns>A list of link changes</returns>
		static IEnumerable<Tuple<ObjectId, ILinkChange>> GetMatchingLinkChangesUnchecked(
			IMetaDescription metaDescription, ICoreObjectChange coreObjectChange)
		{
			foreach (var linkChange in coreObjectChange.GetChangedLinks())
			{
				if (metaDescription.MatchesLinkChange(linkChange))
					yield return Tuple.Create(coreObjectChange.ObjectId, linkChange);
			}
		}

		internal static bool MatchesLinkChange(this IMetaDescription metaDescription, ILinkChange linkChange)
		{
			if (metaDescription == null)
				throw new ArgumentNullException("metaDescription");
			if (linkChange == null)
				throw new ArgumentNullException("linkChange");
			return (metaDescription.NotifyLinks.Any(a => a == linkChange.Relation.Id));
		}

		/// <summary>
		/// Attribute changes for this notification
		/// </summary>
		/// <param name="metaDescription">meta description for this notification</param>
		/// <param name="coreObjectChange">Core object change</param>
		/// <returns>A list of attribute changes</returns>
		public static IEnumerable<Tuple<ObjectId, IAttributeChange>>
			GetMatchingAttributeChanges(this IMetaDescription metaDescription, ICoreObjectChange coreObjectChange)
		{
			if (metaDescription == null)
				throw new ArgumentNullException("metaDescription");
			if (coreObjectChange == null)
				throw new ArgumentNullException("coreObjectChange");
			return GetMatchingAttributeChangesUnchecked(metaDescription, coreObjectChange);
		}

		/// <summary>
		/// Attribute changes for this notification
		/// </summary>
		/// <param name="metaDescription">meta description for this notification</param>
		/// <param name="coreObjectChange">Core object change</param>
		/// <returns>A list of attribute changes</returns>
		private static IEnumerable<Tuple<ObjectId, IAttributeChange>>
			GetMatchingAttributeChangesUnchecked(this IMetaDescription metaDescription, ICoreObjectChange coreObjectChange)
		{
			foreach (var attributeChange in coreObjectChange.GetChangedAttributes())
			{
				if (metaDescription.MatchesAttributeChange(attributeChange))
					yield return Tuple.Create(coreObjectChange.ObjectId, attributeChange);
			}
		}

		internal static bool MatchesAttributeChange(this IMetaDescription metaDescription, IAttributeChange attributeChange)
		{
			if (metaDescription == null)
				throw new ArgumentNullException("metaDescription");
			if (attributeChange == null)
				throw new ArgumentNullException("attributeChange");
			AttributeDescriptor descriptor = AttributeDescriptor.Create(attributeChange);
			if (descriptor.Equals(AttributeDescriptor.Invalid))
				return false;
			return metaDescription.AttributeDescriptions.Any(a => a.Equals(descriptor));
		}



        /// <summary>
        /// Creation of object according to user description
        /// </summary>
        /// <param name="metaDescription">Description of object filter for creation.</param>
        /// <param name="coreObjectChange">Core object change.</param>
        /// <returns>True in case of object creation false otherwise.</returns>
        public static bool MatchesCreation(this IMetaDescription metaDescription, ICoreObjectChange coreObjectChange)
		{
			if (metaDescription == null)
				throw new ArgumentNullException("metaDescription");
			if (coreObjectChange == null)
				throw new ArgumentNullException("coreObjectChange");
			if (!coreObjectChange.IsCreated)
				return (false);
			if (!metaDescription.Filter.IsMatch(coreObjectChange))
				return (false);
            bool matchsCreation = false;
            if(coreObjectChange.IsTrefChange)
            {
                if (metaDescription.NotifyTrefCreation)
                {
                    matchsCreation = true;
                }
            }
            else
            {
                if(metaDescription.NotifyCreation)
                {
                    matchsCreation = true;
                }
            }

            return matchsCreation;
		}

        /// <summary>
        /// Deletion of of object according to user description
        /// </summary>
        /// <param name="metaDescription">Description of object filter for deletion.</param>
        /// <param name="coreObjectChange">Core object change.</param>
        /// <returns>True in case of object deleion false otherwise.</returns>
        public static bool MatchesDeletion(this IMetaDescription metaDescription, ICoreObjectChange coreObjectChange)
		{
			if (metaDescription == null)
				throw new ArgumentNullException("metaDescription");
			if (coreObjectChange == null)
				throw new ArgumentNullException("coreObjectChange");
			if (!coreObjectChange.IsDeleted)
				return (false);
			if (!metaDescription.Filter.IsMatch(coreObjectChange))
				return (false);
            bool matchsDeletion = false;
            if (coreObjectChange.IsTrefChange)
            {
                if (metaDescription.NotifyTrefDeletion)
                {
                    matchsDeletion = true;
                }
            }
            else
            {
                if (metaDescription.NotifyDeletion)
                {
                    matchsDeletion = true;
                }
            }


            return matchsDeletion;
		}
	}
}

/*
 * Exposes a member structure data item's comments as an IMLString. The indexer returns the owner's
 * comment for the culture name, or an empty string when there is none. SupportedCultures turns the
 * keys of the owner's comment dictionary into CultureInfo objects.
 */
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider
{
	internal class UnifiedStructureItemCommentProvider : IMLString
	{
		private readonly IMemberStructureDataBase m_Owner;
		private readonly List<CultureInfo> m_SupportedCultures = new List<CultureInfo>();
		public UnifiedStructureItemCommentProvider(IMemberStructureDataBase owner)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			m_Owner = owner;
		}
		public String this[CultureInfo cultureInfo]
		{
			get
			{
				if (cultureInfo == null)
				{
					throw new ArgumentNullException("cultureInfo");
				}

				if (m_Owner != null)
				{
					string comment = m_Owner.GetCultureSpecificComment(cultureInfo.Name);
					if (comment != null)
                    {
						return comment;
                    }
				}
				return string.Empty;

			}
		}

		public IEnumerable<CultureInfo> SupportedCultures
		{
			get
			{
				// The list is filled only while empty. It is built once and later comment changes
				// are not reflected, while an owner without comments is queried again on every
				// access.
				if (m_Owner != null && m_SupportedCultures.Count == 0)
				{
					var comments = m_Owner.CommentsForSupportedCultures;
					if (comments != null)
					{
						foreach (String encodedName in comments.Keys)
						{
							m_SupportedCultures.Add(new CultureInfo(encodedName));
						}
					}
				}
				return m_SupportedCultures;
			}
		}
	}
}

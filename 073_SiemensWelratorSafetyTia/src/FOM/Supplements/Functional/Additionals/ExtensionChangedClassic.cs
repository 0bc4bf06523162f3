/*
 * Filters change notifications on a safety block for the classic variant. GetCoreObjectToRegister
 * chooses the object to watch, here the block core itself. The two predicates then decide which
 * attribute and link changes are relevant: attribute changes to four header fields, and link
 * changes for a single runtime-group communication relation.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Additionals
{
	internal class ExtensionChangedClassic : ExtensionChangeBase
	{
		#region Constructors

		public ExtensionChangedClassic(ICoreObject blockCore, IInterfaceCommonFactory interfaceCommonFactory)
			: base(blockCore, interfaceCommonFactory)
		{
		}

		#endregion

		#region Private properties

		/// <summary>
		/// The set is static and shared by all instances, so each attribute notification costs only
		/// a hash lookup. Any attribute name outside these four header entries is treated as
		/// irrelevant.
		/// </summary>
		private static readonly HashSet<string> s_ClassicAttributes = new HashSet<string>
		{
			GetAttributeName<VelvoTroHeaderData>(x => x.HeaderAuthor),
			GetAttributeName<VelvoTroHeaderData>(x => x.HeaderFamily),
			GetAttributeName<VelvoTroHeaderData>(x => x.HeaderName),
			GetAttributeName<VelvoTroHeaderData>(x => x.HeaderVersion),
		};

		#endregion

		#region Implements ChangeExtensionBase

		protected override ICoreObject GetCoreObjectToRegister(ICoreObject blockCore)
		{
			return blockCore;
		}

		protected override bool IsRelevantAttributeChange(IAttributeChange attributeChange)
		{
			return s_ClassicAttributes.Contains(attributeChange.AttributeName);
		}

		protected override bool IsRelevantLinkChange(ILinkChange linkChange)
		{
			// Only the relation id is compared, so any other link change on the block is ignored.
			return linkChange.Relation.Id == RuntimegroupCommunicationInfo.InRelations.SafetyCommunicationDataBlockToRuntimegroupCommunicationInfo;
		}

		#endregion
	}
}

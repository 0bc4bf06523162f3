/*
 * Filters change notifications for the Plus variant. Instead of the block core, it watches the
 * block info object that ModelUtilities.GetBlockInfo derives from the core. Only a change to the
 * block identity attribute counts as relevant, and link changes never do.
 */
using System;
using System.Linq.Expressions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Additionals
{
	internal class ExtensionChangedPlus : ExtensionChangeBase
	{
		#region Constructors

		public ExtensionChangedPlus(ICoreObject blockCore, IInterfaceCommonFactory interfaceCommonFactory)
			: base(blockCore, interfaceCommonFactory)
		{
		}

		#endregion

		#region Private properties

		/// <summary>
		/// The name is computed once from the property lambda and reused for every string
		/// comparison in IsRelevantAttributeChange.
		/// </summary>
		private static readonly String s_BlockIdentity = GetAttributeName<IFBlockInfoExtension>(x => x.FBlockIdentity);

		#endregion
		#region Implements ChangeExtensionBase

		protected override ICoreObject GetCoreObjectToRegister(ICoreObject blockCore)
		{
			return ModelUtilities.GetBlockInfo(blockCore);
		}

		protected override bool IsRelevantAttributeChange(IAttributeChange attributeChange)
		{
			return attributeChange.AttributeName == s_BlockIdentity;
		}

		protected override bool IsRelevantLinkChange(ILinkChange linkChange)
		{
			return false;
		}

		#endregion
	}
}

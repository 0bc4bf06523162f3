using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Messages;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.NamedValues;
using Siemens.Welrator.Lang.Model.OPNs;
using Siemens.Welrator.Lang.Model.SwObject;
using Siemens.Welrator.Lang.Model.Tags;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Platform;
using Siemens.Welrator.PlcLanguages.SWObject;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DependencyStructures.Placeholder
{
}

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.DependencyStructures
{
	[PublicUse]
	public static class IdentBackRefResolverForFailsafe
	{
		/// <summary>
		/// Determines wheter a link type indicates a relevant call operand.
		/// </summary>
		/// <param name="relationInfo">The relation to check.</param>
		/// <returns><see langword="true"/> if the link type indictes a relevant call operand, otherwise <see langword="false"/>.</returns>
		public static bool IsCallRelevantLink(IRelationInfo relationInfo)
		{
			// Only the link from a software object to its type operand ident container counts as
			// call-relevant.
			if (relationInfo.Id == CodeBlockData.SWObjectData2TypeOperandIdentContainerData)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines the host object of a linked ident manager IObject.
		/// </summary>
		/// <param name="linkedIdentManagerObject">an ident manager' IObject that is linked
		/// by a relevant call operand.</param>
		/// <returns>the host object of the specified ident manager' IObject or <see langword="null"/>.</returns>
		/// <remarks>Notes: the host object is a Fupl/Kop/Root basic network type object.</remarks>
		public static ICoreObject GetHostObjectForLinkedObject(ICoreObject linkedIdentManagerObject)
		{
			// Only ident container objects have a host; for them the parent is returned, for
			// anything else null.
			if (linkedIdentManagerObject.IsTypeOf(IdentContainerData.FullName))
			{
				return linkedIdentManagerObject.GetParent();
			}

			return null;
		}
	}
}

/*
 * Extends the ASOM_v11 event definition transform: once the inherited step succeeds, it reads the
 * task group number of the online object, maps it to a name and stores that on the initializer as
 * TaskGroupName, with a v12 ASObjectSimple as Parent.
 */
using System.Threading.Tasks;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v12
{
	internal class EventDefinition : ASOM_v11.EventDefinition
	{

		public EventDefinition()
		{
			this.Parent = new ASObjectSimple();
		}

		#region overrides
		internal override Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer,
			 IPlusTransformatorPrivate transformator)
		{
			Error error = new Error();

			// Both inputs are checked before the base runs, so a null yields InvalidArgument
			// without any inherited work being done.
			if (esInitializer == null)
			{
				error.CompleteCode = (long)ErrorCode.InvalidArgument;
				return error;
			}

			if (splAsObject == null)
			{
				error.CompleteCode = (long)ErrorCode.InvalidArgument;
				return error;
			}

			// The inherited transform goes first; if it fails, its error is returned and no task
			// group is read.
			error = base.TransformAStoES(splAsObject, esInitializer, transformator);

			if (error.Failed)
			{
				return error;
			}

			IDataAccessResult dac;

			// Task group (intialize meter rate b9)
			uint groupId;
			(dac, groupId) = splAsObject.TryGetData<uint>((uint)SPLAttributes.A_TaskGroup);
			// Unlike IpoEvent, any read failure here aborts with the converted error and
			// TaskGroupName stays unset.
			if (dac.Failed)
			{
				return dac.ToOmspError();
			}

			string tgName = Siemens.Welrator.PlcLanguages.BlockLogic.TaskGroupMapper.GetName(groupId);
			esInitializer.SetAttributeValue(typeof(IOrganizationBlockEventDataAttributes), "TaskGroupName", tgName);

			// On success this is the Error produced by the base transform.
			return error;
		}
		#endregion overrides

	} // end EventDefinition
}

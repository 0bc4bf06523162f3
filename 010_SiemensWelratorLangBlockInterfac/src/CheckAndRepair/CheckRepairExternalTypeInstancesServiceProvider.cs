using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair
{
	internal class CheckRepairExternalTypeInstancesServiceProvider : ICheckRepairExternalTypeInstancesServiceProvider
	{
		public static ICheckRepairExternalTypeInstancesServiceProvider Instance { get; } =
			new CheckRepairExternalTypeInstancesServiceProvider();

		public ICoreObjectExtensionWrapper CoreObjectExtensionWrapper { get; } = Siemens.Welrator.Lang.BlockInterface.CoreObjectExtensionWrapper.Instance;
		public IInterfaceObjectWrapper InterfaceObjectWrapper { get; } = Common.InterfaceObjectWrapper.Instance;



		private CheckRepairExternalTypeInstancesServiceProvider()
		{
		}



		/// <summary>
		/// Reports whether the stored interface copy corresponds to the given block by source ID,
		/// structure timestamp and tracking GUID.
		/// </summary>
		public bool IsSameBlock( ICoreObject rootPart, IIECPLObject iecplObject )
		{
			if( rootPart == null )
			{
				throw new ArgumentNullException( "rootPart" );
			}

			if( iecplObject == null )
			{
				throw new ArgumentNullException( "iecplObject" );
			}

			// try the shortcut first
			// This shortcut is needed because we might call GetRootData on a non-compiled block,
			// which doesn't work. We check this first, to avoid that. Calling Isame block with the
			// storage root is a wrong semantic. So we need to take exactly this case out.
			if( InterfaceModelHelper.IsCurrentRootOfUserBlock( rootPart ) )
			{
				return true;
			}

			IInterfaceVersionData interfaceData = InterfaceObjectWrapper.GetRootData( rootPart );

			// The -1 is passed as it stands; the comparison uses the interface's recorded identity
			// fields.
			return iecplObject.IsSameBlock( -1,
				interfaceData.SourceObjectID,
				interfaceData.StructureModified,
				interfaceData.TrackingGuid );
		}
	}
}

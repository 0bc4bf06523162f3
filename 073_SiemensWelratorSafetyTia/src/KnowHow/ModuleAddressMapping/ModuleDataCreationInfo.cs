/*
 * Bundles the input handed to a module-info creator callback: a core object and the channel driver
 * infos that belong to one module. The single-argument constructor supplies a new, empty list.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping
{
	internal class ModuleDataCreationInfo
	{
		public ModuleDataCreationInfo(ICoreObject coreObject) : this(coreObject, new List<IIoChannelDriverInfo>()) { }


		/// <summary>
		/// The list is stored by reference as passed, so later changes to it by the caller remain
		/// visible here.
		/// </summary>
		public ModuleDataCreationInfo(ICoreObject coreObject, IList<IIoChannelDriverInfo> channelDriverInfos) 
		{
			CoreObject = coreObject;
			ChannelDriverInfos = channelDriverInfos;
		}


		public ICoreObject CoreObject { get; }
		public IList<IIoChannelDriverInfo> ChannelDriverInfos { get; }
	}
}

using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>What the online manager does with the devices: go online or download to them.</summary>
	public enum OnlineDownload
	{
		Online,
		Download
	}
}

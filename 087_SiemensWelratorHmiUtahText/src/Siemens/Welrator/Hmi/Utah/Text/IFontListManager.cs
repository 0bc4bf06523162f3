using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>The manager of the devices' font lists.</summary>
	public interface IFontListManager : IHmiObjects
	{
	}
}

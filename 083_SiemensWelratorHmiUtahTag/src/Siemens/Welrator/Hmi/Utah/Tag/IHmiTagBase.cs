using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>What every tag has: its data type, connection, address and symbol, its array count and its children.</summary>
	public interface IHmiTagBase : IHmiObject
	{
		HmiObjectHandle DataType { get; set; }

		HmiObjectHandle Connection { get; set; }

		HmiObjectHandle Address { get; set; }

		HmiObjectHandle Symbol { get; set; }

		int ArrayCount { get; set; }

		Guid[] ChildGuids { get; }

		BoolOrUndefined IsPowerTag { get; set; }
	}
}

using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>A manager that holds the base objects of its type (the objects instances refer to).</summary>
	public interface IBaseHmiObjects : IHmiObjects
	{
	}
}

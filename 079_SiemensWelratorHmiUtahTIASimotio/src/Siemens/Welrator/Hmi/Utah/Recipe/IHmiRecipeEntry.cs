using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Recipe
{
	/// <summary>One entry of an HMI recipe; its properties ("Tag", "DefaultValue", "DisplayName" …) are read by name.</summary>
	public interface IHmiRecipeEntry : IPropertyAccess
	{
	}
}

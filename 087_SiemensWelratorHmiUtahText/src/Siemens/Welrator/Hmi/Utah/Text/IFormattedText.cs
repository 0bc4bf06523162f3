using System;
using System.ComponentModel;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// A source of the rules a formatted text of an object's property must keep (served by the managers
	/// of formatted texts).
	/// </summary>
	public interface IFormattedText
	{
		IFormattedTextConstraints GetFormattedTextConstraints(PropertyDescriptor pd, IHmiObject hmiObject);

		IFormattedTextConstraints GetFormattedTextConstraints(string propertyName, IHmiObject hmiObject);
	}
}

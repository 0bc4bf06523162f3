/*
 * Extends IIdentWrapper for constants: the value as a string and as IInitInfo, and a BL tag
 * accompanied by a HasBLTag check.
 */
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
	public interface IConstantWrapper : IIdentWrapper
	{
		string StringValue { get; }
		IInitInfo ConstantValue { get; }
		bool HasBLTag { get; }
		IBLTag BLTag { get; }
	}
}

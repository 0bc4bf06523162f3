// Stands in for the host framework's Siemens.Automation.Openness.Mapper.ObjectIdentifier interface IEngineeringObjectIdentifier, as the PLC languages name it.
using System;
namespace Siemens.Automation.Openness.Mapper.ObjectIdentifier
{
    public interface IEngineeringObjectIdentifier
    {
        Guid GetIdentifier();
    }
}

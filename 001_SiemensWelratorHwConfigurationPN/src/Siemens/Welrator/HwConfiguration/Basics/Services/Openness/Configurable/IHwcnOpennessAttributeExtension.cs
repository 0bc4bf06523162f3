using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable
{
    /// <summary>
    /// An attribute that a feature adds to an object in the openness interface: its name and type,
    /// and how it is read and written on an object.
    /// </summary>
    public interface IHwcnOpennessAttributeExtension
    {
        string Name { get; }

        Type Type { get; }

        object GetAttribute(ICoreObject coreObject);

        void SetAttribute(ICoreObject coreObject, object value);
    }
}

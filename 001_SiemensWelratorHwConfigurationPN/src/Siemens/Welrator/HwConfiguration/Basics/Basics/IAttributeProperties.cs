using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>What an attribute of a configuration object is: its name, its value type, whether it can be written.</summary>
    public interface IAttributeProperties
    {
        string Name { get; }

        /// <summary>What the name service knows the attribute by (its name).</summary>
        object Info { get; }

        Type Type { get; }

        bool IsReadOnly { get; }

        /// <summary>Whether the value is kept with the core object (stored with the project).</summary>
        bool IsPersistent { get; }
    }
}

using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class AcfAttribute : Attribute
    {
        public AcfAttribute()
        {
        }

        public AcfAttribute(string name)
        {
            Name = name;
        }

        public AcfAttribute(string name, int baseVersion, int majorVersion)
            : this(name)
        {
            BaseVersion = baseVersion;
            MajorVersion = majorVersion;
        }

        public AcfAttribute(string name, int baseVersion, int majorVersion, int minorVersion)
            : this(name, baseVersion, majorVersion)
        {
            MinorVersion = minorVersion;
        }

        /// <summary>The four numbers of the version; some ACFs name them (typeName:, major:, minor:, revision:, build:).</summary>
        public AcfAttribute(string typeName, int major, int minor, int revision, int build)
            : this(typeName, major, minor, revision)
        {
            Index = build;
        }

        /// <summary>The versions as unsigned numbers, as some ACFs give them.</summary>
        public AcfAttribute(string name, uint baseVersion, uint majorVersion, uint minorVersion, uint index)
            : this(name, (int)baseVersion, (int)majorVersion, (int)minorVersion, (int)index)
        {
        }

        public AcfAttribute(string name, int baseVersion, int majorVersion, int minorVersion, AcfActivators activators)
            : this(name, baseVersion, majorVersion, minorVersion)
        {
            Activators = activators;
        }

        public AcfAttribute(string name, int baseVersion, AcfOptions options)
            : this(name)
        {
            BaseVersion = baseVersion;
            Options = options;
        }

        /// <summary>An ACF hidden in the products its profile bits name.</summary>
        public AcfAttribute(string name, AcfProfileBitValues profileBits)
            : this(name)
        {
            ProfileBits = profileBits;
        }

        /// <summary>An ACF in a state of its lifetime, with the first three numbers of its version.</summary>
        public AcfAttribute(string name, AcfLifetimeState lifetimeState, int baseVersion, int majorVersion, int minorVersion)
            : this(name, baseVersion, majorVersion, minorVersion)
        {
            LifetimeState = lifetimeState;
        }

        public AcfAttribute(string name, ComponentType componentType)
            : this(name)
        {
            ComponentType = componentType;
        }

        /// <summary>The name the ACF is loaded and found by.</summary>
        public string Name { get; set; }

        public int BaseVersion { get; set; }

        public int MajorVersion { get; set; }

        public int MinorVersion { get; set; }

        public int Index { get; set; }

        public AcfActivators Activators { get; set; }

        public AcfOptions Options { get; set; }

        public ComponentType ComponentType { get; set; }

        public AcfProfileBitValues ProfileBits { get; set; }

        public AcfLifetimeState LifetimeState { get; set; }

        /// <summary>The name of the ACF this one must be loaded with.</summary>
        public string TypeRequired { get; set; }

        public int Version { get; set; }

        public int CompatibilityVersion { get; set; }
    }
}

using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable
{
    /// <summary>The type of a value of the public API (e.g. what an action returns).</summary>
    public class OpennessTypeInfo
    {
        public OpennessTypeInfo(Type type)
        {
            Type = type;
        }

        public Type Type { get; }

        /// <summary>The type info of the type; none for no type.</summary>
        public static implicit operator OpennessTypeInfo(Type type) => type == null ? null : new OpennessTypeInfo(type);
    }
}

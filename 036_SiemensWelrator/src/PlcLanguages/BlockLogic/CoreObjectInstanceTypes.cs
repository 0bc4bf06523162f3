namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;

    /// <summary>
    /// Specifies the particular type or a combination of types for <see cref="ICoreObject"/> instances.
    /// </summary>
    [Flags]
    public enum CoreObjectInstanceTypes
    {
        /// <summary>
        /// Default value which cannot be used as a reference type.
        /// </summary>
        None = 0,
        /// <summary>
        /// Object instance type for native/alive CoreObjects which are created by SCE or user.
        /// </summary>
        Alive = 1,
        /// <summary>
        /// Object instance type for TReferences in projects which are located in programs.
        /// </summary>
        TRef = 2,
        /// <summary>
        /// Object instance type which represents the combination
        /// <see cref="Alive"/> | <see cref="TRef"/>.
        /// </summary>
        AliveOrTRef = Alive | TRef,
        // Members the PLC languages name that this copy lacked (values follow the last one; Main, which the target
        // notifications test as a flag, has a bit of its own; MainInstance, the descriptors' default, is both kinds).
        InstanceOrInterface = 4,
        Main = 0x8,
        MainInstance = Main | InstanceOrInterface,
    }
}

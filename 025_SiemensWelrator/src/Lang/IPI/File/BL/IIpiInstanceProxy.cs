namespace Siemens.Welrator.Lang.IPI.File.BL
{
    using System;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.IPI.BL;

    /// <summary>
    /// The ipi instance proxy, as its users call it.
    /// </summary>
    public interface IIpiInstanceProxy : IIpiObject
    {
        ICoreObject CoreObject { get; }

        IWorkingContext WorkingContext { get; }

        /// <summary>The type the instance is derived from.</summary>
        IIpiTypeProxy DerivedType { get; }

        string InstanceType { get; }

        Guid IpiInstanceId { get; }

        uint RId { get; }

        bool IsOptimized { get; }

        ICoreObject TargetRoot { get; }

        CoreXmlBlob SerializedComment { get; }

        CoreXmlBlob SerializedInterfaceComments { get; }

        /// <summary>The instance's object in the target that persists with it; a new one when asked and missing.</summary>
        IIpiBusinessLogicObject GetCoPersistenceInstance(bool createNew);
    }
}

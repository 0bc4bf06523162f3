using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.TechTrace.Editor.Common;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
    /// <summary>
    /// Implements the class returned by the <see cref="IObjectResolver"/>-method <see cref="IObjectResolver.ResolveObject(IClipboardFormattable)"/>.
    /// This implementation may be used by host-callback-functions whose delegates are to be returned from the <see cref="IClipboardFacade.HostObjectResolver"/>-method.
    /// If the referring object references any native references, these will not be restored.
    /// </summary>
    sealed class SignalsLineClipboardResolver : AdapterDlcBase, IObjectResolver
    {
        #region IObjectResolver-implementation
        /// <summary>
        /// Object overload: after the checks, the source object is returned unchanged.
        /// </summary>
        object IObjectResolver.ResolveObject(IWorkingContext workingContext, IClipboardFormattable sourceObject, IClipboardTypeDescriptor clipboardType)
        {
            TechTraceException.ThrowIfNull(sourceObject, "sourceObject");
            CheckClipboardTypeDescriptor(clipboardType);
            return sourceObject;
        }

        object IObjectResolver.ResolveObject(IWorkingContext workingContext, System.Xml.XmlReader objectDescription, IClipboardTypeDescriptor clipboardType)
        {
            TechTraceException.ThrowIfNull(objectDescription, "objectDescription");
            CheckClipboardTypeDescriptor(clipboardType);
            // ReadOuterXml keeps the enclosing element. The wrapper keeps the type name so
            // later steps can tell the format.
            return new GenericClipboardFormattable(clipboardType.Type, objectDescription.ReadOuterXml());
        }

        private static void CheckClipboardTypeDescriptor(IClipboardTypeDescriptor clipboardType)
        {
            TechTraceException.ThrowIfNull(clipboardType, "clipboardType");
            // Only the full name of SignalsLine is accepted; any other clipboard type throws
            // ArgumentException. Both overloads check this, so neither resolves foreign formats.
            if (clipboardType.Type != typeof(SignalsLine).FullName)
                throw new ArgumentException(string.Format("The specified clipboard-type \"{0}\" is not supported by this object-resolver!", clipboardType.Type), "clipboardType");
        }
        #endregion
    }
}

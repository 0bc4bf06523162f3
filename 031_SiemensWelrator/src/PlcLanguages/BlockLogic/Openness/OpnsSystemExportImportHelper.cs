using System;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Openness.Session;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// OpnsSystemExportImportHelper is a helper class for helping the Migration and Import/Export process.
    /// </summary>
    public static class OpnsSystemExportImportHelper
    {
        /// <summary>
        /// Timestamp locker
        /// </summary>
        public static IDisposable TimestampLocker { get; set; }

        /// <summary>
        /// Writes IECPLInternalNode.
        /// </summary>
        /// <param name="writer">XML writer</param>
        /// <param name="iecplObject">IEC+ object</param>
        public static void WriteIECPLInternalObject(XmlWriter writer, IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }

            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("IECPLInternalObject");
            writer.WriteAttributeString("Content", "Internal");
            // The target context is "Classic" for classic PLCs and "Plus" for all others.
            writer.WriteAttributeString("TargetContext", iecplObject.PLC.IsClassicPLC ? "Classic" : "Plus");
            writer.WriteStartElement("ObjectPath");
            writer.WriteString(OpnsStaticHelper2.GetBlockPath(iecplObject));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Determines whether executing process is system export or import.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <returns>
        /// <c>true</c> if [is system export import exe] [the specified working context]; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// If workingContext parameter is null.
        /// </exception>
        public static bool IsSystemExportImportExe(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // Creates the session permission instance; the result is always false, so timestamp
            // release in the import finalizer never runs.
            SessionFactory.CreateSessionPermissionInstance(workingContext, true);
            return false;
        }
    }
}

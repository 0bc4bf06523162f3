using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Implementation;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface
{
    /// <summary>
    /// This extension class provides methods to make logging errors more easy and reduce code.
    /// </summary>
    internal static class ErrorFeedbackExtension
    {
        /// <summary>
        /// This method provides an extended error info instance. Each parameter can be null. If you know what type of extended
        /// info your error requires, just supply the required parameters.
        /// </summary>
        /// <param name="wireUId">The existing wire UId. Can be null.</param>
        /// <param name="partUId">The existing part UId. Can be null.</param>
        /// <param name="referenceUId">The existing referene UId. Can be null. This value should only be used in FBox calls, so the exception
        /// handling can handle that.</param>
        /// <param name="labelUId">The existing label UId. Can be null.</param>
        /// <param name="connectionName">The connection name of a call part. Can be null.</param>
        /// <param name="refId">The RefId value. Can be null.</param>
        /// <param name="xMLNode">The XmlNode name. Can be null.</param>
        /// <param name="xMLAttribute">The Xml Attribute name. Can be null.</param>
        /// <param name="lineNumber">The line number in the expression. Can be null.</param>
        /// <param name="linePosition">The line position in the expression. Can be null.</param>
        /// <param name="templateName">The name of the persistent template or pou</param>
        /// <param name="templateType">The type of the template, FB, FC or PersistentTemplate</param>
        /// <returns>The filled extended error info, which should be handed to the serialization feedback LogError method.</returns>
        public static IExtendedErrorInfo GetNewExtendedErrorInfo(int? wireUId = null, int? partUId = null,
                                                                                    int? referenceUId = null, int? labelUId = null,
                                                                                    string connectionName = null, int? refId = null, string xMLNode = null, string xMLAttribute = null,
                                                                                    int? lineNumber = null, int? linePosition = null, string templateName = null, TemplateType? templateType = null,
                                                                                    IIdentFactoryResult identFactoryResult = null)
        {
            // Every argument defaults to null, so callers name only the fields they know. The
            // object is built fresh on each call and never shared between errors.
            return new ExtendedErrorInfo()
            {
                WireUId = wireUId,
                PartUId = partUId,
                ReferenceUId = referenceUId,
                LabelUId = labelUId,
                ConnectionName = connectionName,
                RefId = refId,
                XMLAttribute = xMLAttribute,
                XMLNode = xMLNode,
                LineNumber = lineNumber,
                LinePosition = linePosition,
                TemplateName = templateName,
                TemplateType = templateType,
                IdentFactoryResult = identFactoryResult
            };
        }

        /// <summary>
        /// Logs an known exception happending within an element, specified by ElementType, with the name ErrorKind.
        /// Will throw an exception if the errorFeedback param is null.
        /// </summary>
        /// <param name="errorFeedback">The error feedback to which this error should be logged.</param>
        /// <param name="errorKind">The kind of error this was.</param>
        /// <param name="extendedErrorInfo">Extended information data, which also belongs to that error. Can be null.</param>
        public static void LogPartError(this IErrorFeedback errorFeedback, ErrorKind errorKind, IExtendedErrorInfo extendedErrorInfo = null)
        {
            // This check runs before the element type is chosen, so a missing feedback throws at
            // once instead of a null reference failing later.
            if (errorFeedback == null)
            {
                throw new ArgumentNullException("errorFeedback");
            }
            // Only the element type differs between these helpers. Each one fixes it, so callers
            // cannot log a part error under the wrong element type.
            errorFeedback.LogError(ElementType.Part, errorKind, extendedErrorInfo);
        }

        /// <summary>
        /// Logs an known exception happending within an element, specified by ElementType, with the name ErrorKind.
        /// Will throw an exception if the errorFeedback param is null.
        /// </summary>
        /// <param name="errorFeedback">The error feedback to which this error should be logged.</param>
        /// <param name="errorKind">The kind of error this was.</param>
        /// <param name="extendedErrorInfo">Extended information data, which also belongs to that error. Can be null.</param>
        public static void LogWireError(this IErrorFeedback errorFeedback, ErrorKind errorKind, IExtendedErrorInfo extendedErrorInfo = null)
        {
            if (errorFeedback == null)
            {
                throw new ArgumentNullException("errorFeedback");
            }
            // Same pattern as the part helper, with the element fixed to Wire.
            errorFeedback.LogError(ElementType.Wire, errorKind, extendedErrorInfo);
        }

        /// <summary>
        /// Logs an known exception happending within an element, specified by ElementType, with the name ErrorKind.
        /// Will throw an exception if the errorFeedback param is null.
        /// </summary>
        /// <param name="errorFeedback">The error feedback to which this error should be logged.</param>
        /// <param name="errorKind">The kind of error this was.</param>
        /// <param name="extendedErrorInfo">Extended information data, which also belongs to that error. Can be null.</param>
        public static void LogReferenceError(this IErrorFeedback errorFeedback, ErrorKind errorKind, IExtendedErrorInfo extendedErrorInfo = null)
        {
            if (errorFeedback == null)
            {
                throw new ArgumentNullException("errorFeedback");
            }
            // ReferenceUId in the extended info is meant for FBox call references. This helper
            // tags the error as a Reference element.
            errorFeedback.LogError(ElementType.Reference, errorKind, extendedErrorInfo);
        }

        /// <summary>
        /// Logs an known exception happending within an element, specified by ElementType, with the name ErrorKind.
        /// Will throw an exception if the errorFeedback param is null.
        /// </summary>
        /// <param name="errorFeedback">The error feedback to which this error should be logged.</param>
        /// <param name="errorKind">The kind of error this was.</param>
        /// <param name="extendedErrorInfo">Extended information data, which also belongs to that error. Can be null.</param>
        public static void LogNetError(this IErrorFeedback errorFeedback, ErrorKind errorKind, IExtendedErrorInfo extendedErrorInfo = null)
        {
            if (errorFeedback == null)
            {
                throw new ArgumentNullException("errorFeedback");
            }
            // Errors at network level go here, with the element fixed to Net.
            errorFeedback.LogError(ElementType.Net, errorKind, extendedErrorInfo);
        }

        /// <summary>
        /// Logs an known exception happending within an element, specified by ElementType, with the name ErrorKind.
        /// Will throw an exception if the errorFeedback param is null.
        /// </summary>
        /// <param name="errorFeedback">The error feedback to which this error should be logged.</param>
        /// <param name="errorKind">The kind of error this was.</param>
        /// <param name="extendedErrorInfo">Extended information data, which also belongs to that error. Can be null.</param>
        public static void LogConnectionError(this IErrorFeedback errorFeedback, ErrorKind errorKind, IExtendedErrorInfo extendedErrorInfo = null)
        {
            if (errorFeedback == null)
            {
                throw new ArgumentNullException("errorFeedback");
            }
            // The ConnectionName in the extended info usually identifies the pin. This helper only
            // fixes the element type.
            errorFeedback.LogError(ElementType.Connection, errorKind, extendedErrorInfo);
        }
    }
}

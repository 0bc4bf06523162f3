using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Implementation
{
    /// <summary>
    /// A class which provides additional error info, in which case you want to provide more information as 
    /// default IErrorInfo instance can provide. Also the problem can be identified more clearly, when a block, network
    /// and part or wire is provided. Just set the elements not null, if you know them at the moment the error was logged.
    /// </summary>
    internal class ExtendedErrorInfo : Interface.IExtendedErrorInfo
    {
        /// <summary>
        /// The WireUId if this error is in context with a wire.
        /// </summary>
        private int? m_WireUId;
        /// <summary>
        /// The PartUId if this error is in context with a part.
        /// </summary>
        private int? m_PartUId;
        /// <summary>
        /// The referece UId if this error is in context with a reference inside a wire.
        /// </summary>
        private int? m_ReferenceUId;
        /// <summary>
        /// The label UId if this error is in context with a label.
        /// </summary>
        private int? m_LabelUId;
        /// <summary>
        /// The value of a connection name, when an error has occurred in that connection.
        /// </summary>
        private string m_ConnectionName;
        /// <summary>
        /// The value of the RefId attribute in contact and coils.
        /// </summary>
        private int? m_RefId;
        /// <summary>
        /// The XML node name of the error. For example in case the id of an attribute is missing.
        /// </summary>
        private string m_XMLNode;
        /// <summary>
        /// The XML attribute name of the error. For example in case the id of an attribute is missing.
        /// </summary>
        private string m_XMLAttribute;
        /// <summary>
        /// The LineNumber of the occurred error.
        /// </summary>
        private int? m_LineNumber;
        /// <summary>
        /// The LinePosition of the occurred error.
        /// </summary>
        private int? m_LinePosition;
        /// <summary>
        /// The name of the affected persistent template, func or funcbox.
        /// </summary>
        private string m_TemplateName;
        /// <summary>
        /// Type of the template.
        /// </summary>
        private TemplateType? m_TemplateType;
        /// <summary>
        /// The the result of the IdentFactory. Details see definition of IdentFactoryResult.
        /// </summary>
        private IIdentFactoryResult m_IdentFactoryResult;

        /// <summary>
        /// Gets/Sets the WireUId if this error is in context with a wire.
        /// </summary>
        public int? WireUId
        {
            // Every field here is optional, and null means unknown. The class does no validation
            // and keeps no link between fields, so a wire id and a part id can be set together.
            get { return m_WireUId; }
            set { m_WireUId = value; }
        }

        /// <summary>
        /// Gets/Sets the PartUId if this error is in context with a part.
        /// </summary>
        public int? PartUId
        {
            get { return m_PartUId; }
            set { m_PartUId = value; }
        }

        /// <summary>
        /// Gets/Sets the referece UId if this error is in context with a reference inside a wire.
        /// </summary>
        public int? ReferenceUId
        {
            get { return m_ReferenceUId; }
            set { m_ReferenceUId = value; }
        }

        /// <summary>
        /// Gets/Sets the label UId if this error is in context with a label.
        /// </summary>
        public int? LabelUId
        {
            get { return m_LabelUId; }
            set { m_LabelUId = value; }
        }

        /// <summary>
        /// Gets/Sets the value of a connection name, when an error has occurred in that connection.
        /// </summary>
        public string ConnectionName
        {
            get { return m_ConnectionName; }
            set { m_ConnectionName = value; }
        }

        /// <summary>
        /// Gets/Sets the value of the RefId attribute in contact and coils.
        /// </summary>
        public int? RefId
        {
            // This is an int value taken from the RefId attribute, not a reference to an object.
            get { return m_RefId; }
            set { m_RefId = value; }
        }

        /// <summary>
        /// Gets/Sets the XML node name of the error. For example in case the id of an attribute is missing.
        /// </summary>
        public string XMLNode
        {
            get { return m_XMLNode; }
            set { m_XMLNode = value; }
        }

        /// <summary>
        /// Gets/Sets the XML attribute of the error. For example in case the id of an attribute is missing.
        /// </summary>
        public string XMLAttribute
        {
            get { return m_XMLAttribute; }
            set { m_XMLAttribute = value; }
        }

        /// <summary>
        /// Gets/Sets the LineNumber of the occurred error.
        /// </summary>
        public int? LineNumber
        {
            // LineNumber and LinePosition refer to a place in an expression and are meant to be
            // set as a pair, but nothing enforces that.
            get { return m_LineNumber; }
            set { m_LineNumber = value; }
        }

        /// <summary>
        /// Gets/Sets the LinePosition of the occurred error.
        /// </summary>
        public int? LinePosition
        {
            get { return m_LinePosition; }
            set { m_LinePosition = value; }
        }

        /// <summary>
        /// Gets/Sets the name of the affected persistent template, func or funcbox
        /// </summary>
        public string TemplateName
        {
            get { return m_TemplateName; }
            set { m_TemplateName = value; }
        }

        /// <summary>
        /// Gets/Sets the type of the template.
        /// </summary>
        public TemplateType? TemplateType
        {
            // This is nullable so that "not given" can be told apart from the first enum value.
            get { return m_TemplateType; }
            set { m_TemplateType = value; }
        }

        /// <summary>
        /// Gets/Sets the result of the ident factory request.
        /// </summary>
        public IIdentFactoryResult IdentFactoryResult
        {
            // The ident factory result is held by reference and never copied or checked.
            get { return m_IdentFactoryResult; }
            set { m_IdentFactoryResult = value; }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12
{
    /// <summary>
    /// Class to write all Part element header data into an xml file
    /// </summary>    
    internal class PartXmlWriterV12 : SerializerBaseV12, IExchangePartV12, IWriteXmlV12
    {
        #region Members

        /// <summary>
        /// Data container for all part related V12 data
        /// </summary>
        private PartDataV12 m_PartData;

        #endregion

        #region Construction

        /// <summary>
        /// constructor which pass the writer object to the base class
        /// </summary>
        /// <param name="dependency">Dependency object to access serialization environment</param>
        public PartXmlWriterV12(IDependencyV12 dependency)
            : base(dependency)
        {
            m_PartData = new PartDataV12();
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// All invisible negated connections
        /// </summary>
        protected IList<ConnectionToPartDataV12> NegatedConnections
        {
            get
            {
                return m_PartData.NegatedConnections;
            }
        }

        /// <summary>
        /// ALl invisible connections
        /// </summary>
        protected IList<ConnectionToPartDataV12> InvisibleConnections
        {
            get
            {
                return m_PartData.InvisibleConnections;
            }
        }

        /// <summary>
        /// The UId of the part
        /// </summary>
        protected int? UId
        {
            get
            {
                return m_PartData.UId;
            }
            set
            {
                m_PartData.UId = value;
            }
        }
        #endregion

        #region Methods

        [SuppressMessage("Microsoft.BuildWarning.Globalization", "CA1306:SetLocaleForDataTypes", Justification = "Global settings for ToString() are used.")]
        private bool WriteXml()
        {
            bool bSuccess = true;

            // Runs before anything is emitted, so no Part start tag is written for data that fails
            // the check.
            m_PartData.CheckConsistency(true);

            // <Part
            XmlWriter.WriteStartElement("Part");

            // Every writer is joined with the non-short-circuit & so each one runs even after an
            // earlier one returns false. The order of the calls is the order of attributes and
            // child elements in the output. All attribute writers must come before
            // WriteTemplateCardinality, because the first child element closes the Part start tag,
            // and XmlWriter rejects attributes written after that.
            bSuccess &= WriteAttributeForUId()
                        & WriteAttributeForGate()
                        & WriteAttributeForDisabledENO()
                        & WriteAttributeForComment()
                        & WriteAttributeForLayer()
                        & WriteTemplateCardinality()
                        & WriteTemplateType()
                        & WriteTemplateOperation()
                        & WriteEquation()
                        & WriteNodeForViewInfo()
                        & WriteNodeForInvisibleConnection()
                        & WriteNodeForNegatedConnection();
            // />
            XmlWriter.WriteEndElement();

            return bSuccess;
        }

        private bool WriteEquation()
        {
            bool bSuccess = true;
            EquationContainerV12 equation = m_PartData.Equation;

            if(equation != null)
            {
                // Equation
                XmlWriter.WriteStartElement("Equation");
                // bool.ToString() gives "True" or "False", so it is lowercased here.
                XmlWriter.WriteAttributeString("Valid", equation.Valid.ToString().ToLowerInvariant()); // lowercase necessary

                string value = equation.Equation;
                value = Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities.Xml.EncodeString(value);
                XmlWriter.WriteString(value); 

                XmlWriter.WriteEndElement(); // </Equation>
            }

            return bSuccess;
        }

        /// <summary>
        /// Function to write the node which contains all invisible Connections
        /// </summary>
        /// <returns>True if succeeded, otherwise False</returns>
        protected bool WriteNodeForInvisibleConnection()
        {
            bool bSuccess = true;

            // The cast to ConnectionToPartWriterV12 throws InvalidCastException if the list holds
            // any other ConnectionToPartDataV12 subtype. AddInvisibleForConnection only adds that
            // writer type.
            foreach(ConnectionToPartWriterV12 invisible in InvisibleConnections)
            {
                // <Invisible
                XmlWriter.WriteStartElement("Invisible");

                bSuccess &= ((IConnectionWriterV12)invisible).WriteAttributes(XmlWriter);

                // />
                XmlWriter.WriteEndElement(); // </Invisible> 
            }

            return bSuccess;
        }

        /// <summary>
        /// Function to write the node which contains all negated Connections
        /// </summary>
        /// <returns>True if succeeded, otherwise False</returns>
        protected bool WriteNodeForNegatedConnection()
        {
            bool bSuccess = true;

            foreach(IConnectionWriterV12 negation in NegatedConnections)
            {
                // <Negated
                XmlWriter.WriteStartElement("Negated");

                bSuccess &= negation.WriteAttributes(XmlWriter);

                // />
                XmlWriter.WriteEndElement(); // </Negated>
            }

            return bSuccess;
        }

        /// <summary>
        /// Function to write viewinfo node of a part
        /// </summary>
        /// <returns>True if succeeded, otherwise False</returns>
        protected bool WriteNodeForViewInfo()
        {
            bool bSuccess = true;
            if(m_PartData.ViewInfo != null)
            {
                // The cast only works for ViewInfo set by AddViewInfo, which always creates a
                // ViewInfoWriterV12.
                bSuccess &= ((ViewInfoWriterV12)m_PartData.ViewInfo).WriteXmlNode(XmlWriter);
            }

            return bSuccess;
        }

        /// <summary>
        /// Function to write the attribute DisableENO
        /// </summary>
        /// <returns>True if succeeded, otherwise False</returns>
        /// <remarks>Function don't checks if the written value is valid or maybe an default value<br/>
        /// Atrtibute is only for parts which allows a disabled eno.
        /// Same thing is done here.
        /// </remarks> 
        protected bool WriteAttributeForDisabledENO()
        {
            bool bSuccess = true;

            // Throws InvalidOperationException if AddDisableENO was never called. The attribute is
            // written only when the value is true, so false and absent read the same.
            if(m_PartData.DisableENO.Value)
            {
                XmlWriter.WriteAttributeString("DisableENO", "true");   // lower case necassary
            }

            return bSuccess;
        }

        [SuppressMessage("Microsoft.BuildWarning.Globalization", "CA1306:SetLocaleForDataTypes", Justification = "Global settings for ToString() are used.")]
        protected bool WriteAttributeForComment()
        {
            bool bSuccess = true;

            bool containsCommentString = (m_PartData.CommentString != null);

            // Write CommentId when a valid or an empty ID is present, whether with or without a valid CommentString.
            if((m_PartData.CommentId.HasValue && (m_PartData.CommentId.Value > 0)) || containsCommentString)
            {
                // If CommentString is set but CommentId is null, .Value throws
                // InvalidOperationException. A CommentId of 0 or below is written only when a
                // CommentString is present. For example, CommentId 0 with CommentString "" gives
                // DictId="0" DictString="".
                XmlWriter.WriteAttributeString("DictId", m_PartData.CommentId.Value.ToString());
            }

            // Write CommentString if it does not contain null.  Empty string is acceptable.
            if(containsCommentString)
            {
                XmlWriter.WriteAttributeString("DictString", m_PartData.CommentString);
            }

            return bSuccess;
        }

        /// <summary>
        /// Function to write the attribute Layer
        /// </summary>
        /// <returns>True if succeeded, otherwise False</returns>
        [SuppressMessage("Microsoft.BuildWarning.Globalization", "CA1306:SetLocaleForDataTypes", Justification = "Global settings for ToString() are used.")]
        protected bool WriteAttributeForLayer()
        {
            bool bSuccess = true;

            if(m_PartData.Layer.HasValue == true)
            {
                // ElementLayer.None is treated as the default and left out, like a missing layer.
                if(m_PartData.Layer.Value != ElementLayer.None)
                {
                    XmlWriter.WriteAttributeString("Layer", m_PartData.Layer.Value.ToString());
                }
                
            }
            return bSuccess;
        }

        /// <summary>
        /// Function to write the attribute Gate
        /// </summary>
        /// <returns>True if succeeded, otherwise False</returns>
        protected bool WriteAttributeForGate()
        {
            bool bSuccess = true;

            // No null check is made here. XmlWriter writes a null attribute value as an empty
            // string.
            XmlWriter.WriteAttributeString("Gate", m_PartData.Gate);

            return bSuccess;
        }

        /// <summary>
        /// Function to write the attribute UId
        /// </summary>
        /// <returns>True if succeeded, otherwise False</returns>
        protected bool WriteAttributeForUId()
        {
            bool bSuccess = true;

            // UId must be set through AddUId before writing, or .Value throws.
            XmlWriter.WriteAttributeString("UId", UId.Value.ToString());

            return bSuccess;
        }

        /// <summary>
        /// Write all template cardinalities to the stream
        /// </summary>
        /// <remarks>
        /// Only the BRIVOBEX macro has template variables
        /// </remarks>
        protected bool WriteTemplateCardinality()
        {
            bool bSuccess = true;

            foreach(TemplateCardinalityV12 templateCardinality in m_PartData.TemplateCardinalities)
            {

                // <Cardinality
                XmlWriter.WriteStartElement("Cardinality");
                XmlWriter.WriteAttributeString("Name", templateCardinality.Name);

                string cardinalityAsString = Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities.Xml.EncodeString(templateCardinality.Cardinality.ToString());
                XmlWriter.WriteAttributeString("Value", cardinalityAsString);
                // />
                XmlWriter.WriteEndElement();
            }

            return bSuccess;
        }

        /// <summary>
        /// Write all template types to the stream
        /// </summary>
        /// <remarks>
        /// Only the BRIVOBEX macro has template variables
        /// </remarks>
        protected bool WriteTemplateType()
        {
            bool bSuccess = true;

            foreach(TemplateTypeV12 templateType in m_PartData.TemplateTypes)
            {

                // <DataType
                XmlWriter.WriteStartElement("DataType");
                XmlWriter.WriteAttributeString("Name", templateType.Name);

                if(templateType.Auto)
                {
                    // Auto-typed variables carry no concrete type, so Value gets the fixed text
                    // "???" and IsAuto marks the entry. The non-auto branch never writes IsAuto.
                    XmlWriter.WriteAttributeString("Value", "???");
                    XmlWriter.WriteAttributeString("IsAuto", System.Xml.XmlConvert.ToString(true));
                }
                else
                {
                    String memberString = templateType.Type.Name;
                    // The type name LTOD is written in its long form, LTime_Of_Day. All other
                    // names are written as they are, after encoding.
                    String outputValue = Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities.Xml.EncodeString(memberString.Equals("LTOD", StringComparison.InvariantCulture) ? "LTime_Of_Day" : memberString);
                    XmlWriter.WriteAttributeString("Value", outputValue);
                }

                // />
                XmlWriter.WriteEndElement();
            }

            return bSuccess;
        }

        /// <summary>
        /// Write all template operations to the stream
        /// </summary>
        /// <remarks>
        /// Only the BRIVOBEX macro has template variables
        /// </remarks>
        protected bool WriteTemplateOperation()
        {
            bool bSuccess = true;

            foreach(TemplateOperationV12 templateOperation in m_PartData.TemplateOperations)
            {

                // <Operation
                XmlWriter.WriteStartElement("Operation");
                XmlWriter.WriteAttributeString("Name", templateOperation.Name);
                string value = Siemens.Welrator.PlcLanguages.FLGraphicEditor.Utilities.Xml.EncodeString(templateOperation.Operation);
                XmlWriter.WriteAttributeString("Value", value);
                // />
                XmlWriter.WriteEndElement();
            }

            return bSuccess;
        }

        /// <summary>
        /// Writes the part node to the xml writer
        /// </summary>
        bool IWriteXmlV12.WriteXml()
        {
            return WriteXml();
        }

        /// <summary>
        /// Stores the uId of part's element section.
        /// This data is only used internally and will not be serialized.
        /// </summary>
        /// <param name="uId">The unique id of the part</param>
        /// <returns>Always true</returns>
        public bool AddUId(int uId)
        {
            bool success = true;
            UId = uId;
            return success;
        }

        /// <summary>
        /// Stores the Gate attribute in the local Container m_PartData
        /// </summary>
        /// <param name="gate">the value of gate</param>
        /// <returns>Always true</returns>
        public bool AddGate(string gate)
        {
            bool success = true;
            m_PartData.Gate = gate;
            return success;
        }

        /// <summary>
        /// Stores the attribute DisableENO in the local Container m_PartData
        /// </summary>
        /// <param name="disableENO">the value of the disableENO attribute</param>
        /// <returns>Always true</returns>
        public bool AddDisableENO(bool disableENO)
        {
            bool success = true;
            m_PartData.DisableENO = disableENO;
            return success;
        }

        /// <summary>
        /// Stores the Id of the comment attribute in the local Container m_PartData
        /// </summary>
        /// <param name="commentId">The id of the comment</param>
        /// <returns>Always true</returns>
        public bool AddCommentId(int commentId)
        {
            bool success = true;

            m_PartData.CommentId = commentId;

            return success;
        }

        /// <summary>
        /// Stores the Cardinality attribute(s) of the part in the local Container m_PartData
        /// </summary>
        /// <remarks>
        /// Currently, only BRIVOBEX needs to be able to inject this data
        /// </remarks>
        /// <param name="variableName">The name of the variable to be injected</param>
        /// <param name="cardinality">The attached cardinality number for this variable</param>
        /// <returns>Always true</returns>
        public bool AddTemplateCardinality(string variableName, int cardinality)
        {
            bool success = true;

            TemplateCardinalityV12 templateCardinality = new TemplateCardinalityV12()
            {
                Name = variableName,
                Cardinality = cardinality

            };

            // Entries are appended and never deduplicated. Adding the same name twice writes two
            // Cardinality elements.
            m_PartData.TemplateCardinalities.Add(templateCardinality);

            return success;
        }

        /// <summary>
        /// Stores the Operation attribute(s) of the part in the local Container m_PartData
        /// </summary>
        /// <remarks>
        /// Only BRIVOBEX macros supports this V12 node type
        /// </remarks>
        /// <param name="variableName">The name of the variable to be injected</param>
        /// <param name="operation">The attached operation for this variable</param>
        /// <returns>Always true</returns>
        public bool AddTemplateOperation(string variableName, string operation)
        {
            bool success = true;

            TemplateOperationV12 templateOperation = new TemplateOperationV12()
            {
                Name = variableName,
                Operation = operation
            };

            m_PartData.TemplateOperations.Add(templateOperation);

            return success;
        }

        /// <summary>
        /// Stores the DataType attribute(s) of the part in the local Container m_PartData
        /// </summary>
        /// <remarks>
        /// Only BRIVOBEX macros supports this V12 node type
        /// </remarks>
        /// <param name="variableName">The name of the variable to be injected</param>
        /// <param name="ost"></param>
        /// <param name="isAuto"></param>
        /// <returns>Always true</returns>
        public bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto)
        {
            bool success = true;

            TemplateTypeV12 templateType = new TemplateTypeV12()
            {
                Name = variableName,
                Type = ost,
                Auto = isAuto
            };

            m_PartData.TemplateTypes.Add(templateType);

            return success;
        }

        /// <summary>
        /// Stores the viewinformation of the part in the local container m_PartData
        /// </summary>
        /// <param name="start">boolean value if part is start (default true)</param>
        /// <param name="heigth">element height</param>
        /// <param name="width">element width</param>
        /// <param name="xpos">X Position of the element</param>
        /// <param name="ypos">Y Position of the Element</param>
        /// <returns>Always true</returns>
        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            bool success = true;

            // No valid check because we write our own data, normally data is valid
            m_PartData.ViewInfo = new ViewInfoWriterV12
                                      {
                                          Start = start,
                                          Heigth = heigth,
                                          Width = width,
                                          XPos = xpos,
                                          YPos = ypos
                                      };
            return success;
        }

        /// <summary>
        /// Stores the connection informations in the local container m_PartData
        /// </summary>
        /// <param name="pinName">the name of the pin</param>
        /// <returns>Always true</returns>
        public bool AddNegationForConnection(string pinName)
        {
            bool success = true;

            // PartUId is null, so WriteAttributes writes only PinName and any comment attributes,
            // with no UId.
            m_PartData.NegatedConnections.Add(new ConnectionToPartWriterV12
                                                  {
                                                      ConnectionName = pinName,
                                                      PartUId = null
                                                  });

            return success;
        }

        /// <summary>
        /// Stores the connection informations in the local container m_PartData
        /// </summary>
        /// <param name="pinName">the name of the pin</param>
        /// <returns>Always true</returns>        
        public bool AddInvisibleForConnection(string pinName)
        {
            bool success = true;

            m_PartData.InvisibleConnections.Add(new ConnectionToPartWriterV12
                                                    {
                                                        ConnectionName = pinName,
                                                        PartUId = null
                                                    });
            return success;
        }

        public bool AddEquation(bool valid, string equation)
        {
            bool success = true;
            m_PartData.Equation = new EquationContainerV12()
                                      {
                                          Valid = valid,
                                          Equation = equation
                                      };
            return success;
        }

        /// <summary>
        /// Stores string comment of the part in the local Container m_PartData
        /// </summary>
        /// <param name="comment">the string collected for the comment attribute</param>
        /// <returns>Always true</returns>
        public bool AddCommentString(string comment)
        {
            bool success = true;
            m_PartData.CommentString = comment;
            return success;
        }

        /// <summary>
        /// Stores the Layer attribute in the local Container m_PartData
        /// </summary>
        /// <param name="layer">The value of the attribute</param>
        /// <returns>Always true</returns>
        public bool AddLayer(ElementLayer layer)
        {
            bool success = true;

            // Don't need to consider consit. within finished method, because this is an attribute
            m_PartData.Layer = layer;

            return success;
        }
        #endregion
    }
}

/*
 * Collects the data for one part of a diagram net through a series of Add calls, each of which
 * stores a value in one PartDataCurrent container and returns true, and builds the real part from
 * it only when CheckAndWrite runs. CheckAndWrite looks up the gate by name and creates the part.
 * It then copies the comment, ENO, layer, equation, template values and view info before expanding
 * the part. Only after a successful expand does it apply the negated and invisible flags to the
 * part's connections. Each value the part does not take is reported through the dependency's error
 * feedback, and CheckAndWrite then returns false, so all Add calls must come before CheckAndWrite
 * because nothing reaches the net earlier.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Impl
{
    /// <summary>
    /// Serves two roles: the reader fills in values through the exchange interface, and
    /// IWriteData.CheckAndWrite turns the gathered values into a net element.
    /// </summary>
    internal class PartWriter : BaseWriter, IExchangePartCurrent, IWriteData
    {

        #region Ctors
        public PartWriter(IDependency dependency)
            : base(dependency)
        {
        }
        #endregion


        #region Properties
        /// <summary>
        /// Holds every value passed to the Add methods until CheckAndWrite reads it; there is one
        /// container per writer, so a writer describes a single part.
        /// </summary>
        private PartDataCurrent m_PartData = new PartDataCurrent();

        protected PartDataCurrent PartData
        {
            get { return m_PartData; }
        }
        #endregion


        #region Helpers
        /// <summary>
        /// Sends every part error to the error feedback held by the dependency, so all part errors
        /// reach the same place.
        /// </summary>
        protected void LogPartError(ErrorKind errorKind, IExtendedErrorInfo extendedErrorInfo)
        {
            Feedback.Interface.ErrorFeedbackExtension.LogPartError(Dependency.ErrorFeedback, errorKind, extendedErrorInfo);
        }

        /// <summary>
        /// Every parameter is optional, so callers name just the fields that locate an error, such
        /// as xMLAttribute: "Equation"; the two trailing values passed on are always null.
        /// </summary>
        protected IExtendedErrorInfo GetNewExtendedErrorInfo(int? wireUId = null, int? partUId = null, int? referenceUId = null, int? labelUId = null, int? refId = null, string connectionName = null, string xMLNode = null,
         string xMLAttribute = null, int? lineNumber = null, int? linePosition = null)
        {
            return Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface.ErrorFeedbackExtension.GetNewExtendedErrorInfo(wireUId, partUId, referenceUId, labelUId, connectionName, refId, xMLNode, xMLAttribute, lineNumber, linePosition, null, null);
        }

        /// <summary>
        /// Looks up the gate by the name stored through AddGate and creates the part under the UId
        /// stored through AddUId, appended to the net, so both values must be set before
        /// CheckAndWrite.
        /// </summary>
        private IFLDPart CreatePart()
        {
            IFLDGate gate = Dependency.GateLib.Get(m_PartData.Gate);
            return Net.NetBuilder.CreatePart(m_PartData.UId, gate.Type, BuilderHelper.ElementAddMode.Append);
        }

        /// <summary>
        /// Copies the values that are set before Expand. A null field in the data leaves the part's
        /// own default in place, and the result is false when any value could not be set.
        /// </summary>
        protected bool CopyDataToPartPreExpand(IFLDPart newPart, bool supportsTemplateValues)
        {
            bool success = true;

            if (m_PartData.CommentId != null)
            {
                newPart.CommentId = (int)m_PartData.CommentId;
            }

            if (m_PartData.DisableENO != null)
            {
                newPart.DisableENO = (bool)m_PartData.DisableENO;
            }

            if (m_PartData.Layer != null)
            {
                newPart.Layer.ElementLayer = (PlcLanguages.FLGraphicEditor.ElementLayer)m_PartData.Layer;
            }

            if (m_PartData.Equation != null)
            {
                string writtenEquation = m_PartData.Equation.Equation;
                bool writtenEquationValid = m_PartData.Equation.Valid;

                newPart.PartAttributes.Equation = writtenEquation;
                newPart.PartAttributes.EquationValid = writtenEquationValid;

                // Reads both values back and compares the equation ordinally with what was
                // written; if the part changed or refused either one, the part cannot be rebuilt
                // as stored, so this is reported.
                if (newPart.PartAttributes.EquationValid != writtenEquationValid
                 || string.CompareOrdinal(writtenEquation, newPart.PartAttributes.Equation) != 0)
                {
                    //Wir sind nicht in der Lage das Part erfolgreich zu erstellen
                    success = false;

                    LogPartError(ErrorKind.ValueCouldNotBeSet, GetNewExtendedErrorInfo(xMLAttribute: "Equation"));
                }
            }

            // Each cardinality, operation and type is written and checked in turn; because &=
            // always evaluates its right side, a failure turns success false but the loop still
            // writes and reports the remaining entries.
            if (supportsTemplateValues)
            {
                foreach (TemplateCardinalityCurrent templateCardinality in m_PartData.TemplateCardinalities)
                {
                    // Template values are set as strings, so a cardinality of 3 is written and
                    // compared as "3".
                    success &= SetAndCheckTempalateValue(newPart, TemplateType.TemplateCardinality,
                      templateCardinality.Name, templateCardinality.Cardinality.ToString());
                }

                foreach (TemplateOperationCurrent templateOperation in m_PartData.TemplateOperations)
                {
                    success &= SetAndCheckTempalateValue(newPart, TemplateType.TemplateOperation,
                        templateOperation.Name, templateOperation.Operation);
                }

                foreach (TemplateTypeCurrent templateType in m_PartData.TemplateTypes)
                {
                    success &= SetAndCheckTempalateValue(newPart, TemplateType.TemplateType,
                      templateType.Name, templateType.Type.Name);

                    // Auto mode is only switched on when the stored flag is true; a false flag
                    // leaves the part untouched, and after switching it on the setting is read
                    // back to confirm that it took.
                    if (templateType.Auto)
                    {
                        //Es wird nur explizit aktiviert
                        newPart.PartAttributes.SetAutoModeIsActiveForTemplateType(templateType.Auto, templateType.Name);
                        if (!newPart.PartAttributes.IsAutoModeIsActivatedForTemplateType(templateType.Name))
                        {
                            //Wir sind nicht in der Lage das Part erfolgreich zu erstellen
                            success = false;

                            LogPartError(ErrorKind.ValueCouldNotBeSet, GetNewExtendedErrorInfo(xMLAttribute: "isAuto"));
                        }
                    }
                }
            }
            else if (m_PartData.TemplateCardinalities.Count > 0 || PartData.TemplateOperations.Count > 0 || PartData.TemplateTypes.Count > 0)
            {
                //Es gibt no TemplateValues obwohl welche angegeben sind, wir melden einen Fehler
                LogPartError(ErrorKind.ValueCouldNotBeSet, GetNewExtendedErrorInfo(xMLAttribute: "TemplateValue"));
            }

            // Builds a fresh ViewInfo from the five stored values rather than changing the part's
            // existing one.
            if (m_PartData.ViewInfo != null)
            {
                //ViewInfo besteht aus 5 Komponenten die hier direkt übergeben werden
                newPart.ViewInfo = new ViewInfo()
                {
                    Start = m_PartData.ViewInfo.Start,
                    Height = m_PartData.ViewInfo.Heigth,
                    Width = m_PartData.ViewInfo.Width,
                    XPos = m_PartData.ViewInfo.XPos,
                    YPos = m_PartData.ViewInfo.YPos
                };
            }

            return success;
        }

        /// <summary>
        /// Writes one template value and reads it back under the same type and key, logging the
        /// variable, type and value and returning false when the two differ.
        /// </summary>
        private bool SetAndCheckTempalateValue(IFLDPart newPart, TemplateType templateType, string key, string value)
        {
            bool success = true;

            //Die Methode führt keine Prüfung der Template-Variable mehr durch. Das wird bei Check/Expand übernommen.
            // Wird eine ungültige Template-Variable angegeben, so führt das in der Komponente zu einer Fehlermeldung.
            //Wird eine nicht existierende Variable angefragt, dann wird null zurückgegeben.
            newPart.PartAttributes.SetTemplateValue(templateType, key, value);

            // string.Compare orders null before any string, so a null read back for a key the part
            // does not know counts as a failure for any non-null value.
            if (string.Compare(value, newPart.PartAttributes.GetTemplateValue(templateType, key)) != 0)
            {
                //TemplateValueCouldNotBeSet
                success = false;

                LogPartError(ErrorKind.TemplateValueCouldNotBeSet, GetNewExtendedErrorInfo(partUId: PartData.UId, xMLAttribute: string.Format("Template variable: {0}, Template type: {1}, Template value: {2}", key, templateType, value)));
            }

            return success;
        }

        /// <summary>
        /// CheckAndWrite calls this only after Expand has succeeded, so the connections looked up
        /// by name are those of the expanded part. A name that cannot be resolved is logged and
        /// skipped, while the other names are still processed.
        /// </summary>
        protected bool CopyDataToPartPostExpand(IFLDPart newPart)
        {
            bool success = true;

            foreach (ConnectionToPartDataCurrent invisCon in m_PartData.InvisibleConnections)
            {
                IFLDPartConnection connection;
                success &= GetConnection(newPart, invisCon, out connection);

                // A null connection means the lookup failed and GetConnection has already logged
                // it.
                if (connection != null)
                {
                    connection.Visible = false;
                }
            }

            foreach (ConnectionToPartDataCurrent negCon in m_PartData.NegatedConnections)
            {
                IFLDPartConnection connection;
                success &= GetConnection(newPart, negCon, out connection);

                if (connection != null)
                {
                    connection.Negated = true;
                }
            }

            return success;
        }

        /// <summary>
        /// Converts the stored pin name from its XML form through the part's gate, parses it into a
        /// pin id and asks the part for that connection; both a failed lookup and a null connection
        /// count as an invalid name.
        /// </summary>
        protected virtual bool GetConnection(IFLDPart newPart, ConnectionToPartDataCurrent negCon, out IFLDPartConnection connection)
        {
            bool success = true;
            IFLDPartConnectionInternalUId ident = FLDiagram.DOL.NetElement.PinID.FromString(newPart.Gate.ConvertXmlPiname(negCon.ConnectionName));
            if (!newPart.AccessHelper.TryGetConnection(ident, out connection) || connection == null)
            {
                //ConnectionToPartNameIsInvalid
                success = false;
                LogPartError(ErrorKind.ConnectionToPartNameIsInvalid, GetNewExtendedErrorInfo(partUId: PartData.UId, connectionName: negCon.ConnectionName));
            }

            return success;
        }
        #endregion


        #region IModifyPartData


        #region IWritePartData
        /// <summary>
        /// Each Add method only stores its value in the container and returns true; nothing is
        /// checked or created until CheckAndWrite.
        /// </summary>
        public bool AddUId(int uId)
        {
            bool success = true;

            this.m_PartData.UId = uId;

            return success;
        }

        public bool AddGate(string gate)
        {
            bool success = true;

            this.m_PartData.Gate = gate;

            return success;
        }

        public bool AddDisableENO(bool disableENO)
        {
            bool success = true;

            this.m_PartData.DisableENO = disableENO;

            return success;
        }

        public bool AddCommentId(int commentId)
        {
            bool success = true;

            this.m_PartData.CommentId = commentId;

            return success;
        }

        public bool AddCommentString(string comment)
        {
            bool success = true;

            this.m_PartData.CommentString = comment;

            return success;
        }

        /// <summary>
        /// Repeated calls append entries rather than replacing them, so several values for the same
        /// variable name are all written in the order they were added.
        /// </summary>
        public bool AddTemplateCardinality(string variableName, int cardinality)
        {
            bool success = true;

            this.m_PartData.TemplateCardinalities.Add(
              new TemplateCardinalityCurrent()
              {
                  Name = variableName,
                  Cardinality = cardinality
              }
            );

            return success;
        }

        public bool AddTemplateOperation(string variableName, string operation)
        {
            bool success = true;

            this.m_PartData.TemplateOperations.Add(
              new TemplateOperationCurrent()
              {
                  Name = variableName,
                  Operation = operation
              }
            );

            return success;
        }

        public bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto)
        {
            bool success = true;

            this.m_PartData.TemplateTypes.Add(
              new TemplateTypeCurrent()
              {
                  Name = variableName,
                  Type = ost,
                  Auto = isAuto
              }
            );

            return success;
        }

        public bool AddEquation(bool valid, string equation)
        {
            bool success = true;

            this.m_PartData.Equation = new EquationContainerCurrent()
            {
                Valid = valid,
                Equation = equation
            };

            return success;
        }

        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            bool success = true;

            this.m_PartData.ViewInfo = new ViewInfoDataCurrent()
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
        /// Pin names are kept as given and resolved only after Expand; a duplicate name simply sets
        /// Negated again on the same connection.
        /// </summary>
        public bool AddNegationForConnection(string pinName)
        {
            bool success = true;

            this.m_PartData.NegatedConnections.Add(
              new ConnectionToPartDataCurrent()
              {
                  ConnectionName = pinName
              }
            );

            return success;
        }

        /// <summary>
        /// Pin names are resolved only after Expand, when CopyDataToPartPostExpand sets Visible to
        /// false on each named connection.
        /// </summary>
        public bool AddInvisibleForConnection(string pinName)
        {
            bool success = true;

            this.m_PartData.InvisibleConnections.Add(
              new ConnectionToPartDataCurrent()
              {
                  ConnectionName = pinName
              }
            );

            return success;
        }
        #endregion


        #region IWriteData
        /// <summary>
        /// The order is fixed. The part must exist before any value is copied, and the pre-expand
        /// data, template values included, must be set before Expand. Connection flags come only
        /// after Expand succeeds. If creation fails nothing is copied, and if Expand fails the
        /// connection flags are not applied.
        /// </summary>
        bool IWriteData.CheckAndWrite()
        {
            bool success = true;

            m_PartData.CheckConsistency(true);

            IFLDPart newPart = CreatePart();

            if (newPart == null)
            {
                //Wir sind nicht in der Lage ein erfolgreiches Part zu erstellen
                success = false;

                LogPartError(ErrorKind.NotAbleToCreateCorrectElement, GetNewExtendedErrorInfo(partUId: PartData.UId));
            }
            else
            {
                // Passes true, so the stored template values are written instead of being reported
                // as unsupported.
                success &= CopyDataToPartPreExpand(newPart, true);

                if (!newPart.Expand())
                {
                    success = false;

                    LogPartError(ErrorKind.NotAbleToCreateCorrectElement, GetNewExtendedErrorInfo(partUId: PartData.UId));
                }
                else
                {
                    success &= CopyDataToPartPostExpand(newPart);
                }
            }

            return success;
        }
        #endregion


        #region IExchangePartCurrent

        /// <summary>
        /// The stored layer is applied later to the part's existing Layer object in
        /// CopyDataToPartPreExpand.
        /// </summary>
        public bool AddLayer(PlcLanguages.FLGraphicEditor.ElementLayer layer)
        {
            m_PartData.Layer = layer;


            return true;
        }
        #endregion
        #endregion
    }
}

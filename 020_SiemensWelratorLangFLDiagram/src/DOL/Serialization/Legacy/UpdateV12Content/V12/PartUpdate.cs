/*
 * Buffers one V12 part's data and rewrites it into the current form before passing it to the
 * decorated part serializer. Add* calls fill a PartDataV12. On UpdateAndFlushData, obsolete gate
 * names are first mapped to their replacements. Obsolete template variables are then removed for
 * FIFO/LIFO and MAX_LEN gates, found through the shared gate library. Finally the data is checked
 * and copied. The rename runs first, so the gate library is queried with the new name.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12.Dependency;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12
{
    internal class PartUpdate : UpdateBase, IExchangePartV12, IUpdateAndFlushData
    {
        /// <summary>
        /// The real serializer; it receives the part data only when the flush runs.
        /// </summary>
        private IExchangePartV12 m_PartSerializerToDecorate;
        private PartDataV12 m_PartData = new PartDataV12();
        /// <summary>
        /// Maps a lowercase old gate name to its replacement; it is built once per instance in the
        /// constructor.
        /// </summary>
        private IDictionary<string, string> m_ReplaceGateNames;

        public PartUpdate(IExchangePartV12 partSerializerToDecorate, IDependency writerDependency)
            : base(writerDependency)
        {
            if (partSerializerToDecorate == null)
            {
                throw new ArgumentNullException("partSerializerToDecorate");
            }
            m_PartSerializerToDecorate = partSerializerToDecorate;
            InitReplaceGateNamesDictionary();
        }

        protected PartDataV12 PartData
        {
            get
            {
                return m_PartData;
            }
        }

        public int? UId
        {
            get
            {
                return m_PartData.UId;
            }
        }

        /// <summary>
        /// Virtual so derived part updaters can add steps. The gate rename must come first: for
        /// example, "SR1" becomes "sr" before GetGateFromString looks the gate up.
        /// </summary>
        protected virtual bool UpdateV12Content()
        {
            bool retVal = true;
            retVal &= UpdateV12ContentUpdateGateName();
            retVal &= UpdateV12ContentDeleteObsoleteTemplateVariable();

            return retVal;
        }

        /// <summary>
        /// Following components are defining some obsolete template variables:
        /// - countType in case the gate type is LIFO / FIFO
        /// - destType in case the gate type is Unpack
        /// Due to the fact, that some new block types (e.g. MulTime) are no longer
        /// able to work with a representation of a real type (e.g. int or real),
        /// we have to get rid of the explicit types for the counter and destination and
        /// use the auto identificator (Auto) instead.
        /// This function is cleaning up the wrong template variables and thus preparing
        /// lifo, fifo and pack instructions for the calculation of (new) matching types.
        /// </summary>
        /// <returns>Returns true in case of success, otherwise false</returns>
        private bool UpdateV12ContentDeleteObsoleteTemplateVariable()
        {
            bool retVal = true;
            string strGate = m_PartData.Gate;
            // Nothing is done when the gate name is blank or there are no template types to
            // remove.
            if (!string.IsNullOrWhiteSpace(strGate) && m_PartData.TemplateTypes != null && m_PartData.TemplateTypes.Count > 0)
            {
                // When the gate library returns no definition for the name, the template types are
                // left unchanged.
                IFLDGate gateDef = GetGateFromString(strGate);
                if (gateDef != null)
                {
                    // Gate types not listed here keep all their template variables; MAX_LEN drops
                    // only "DestType".
                    switch (gateDef.Type)
                    {
                        case GateTypeInternal.FIFO:
                        case GateTypeInternal.FIFO_EN_EMPTY:
                        case GateTypeInternal.LIFO:
                        case GateTypeInternal.LIFO_EN_EMPTY:
                            RemoveTemplateVariableByName("CountType");
                            break;
                        case GateTypeInternal.MAX_LEN:
                            RemoveTemplateVariableByName("DestType");
                            break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Looks up the name lowercased, so "SR1", "Sr1" and "sr1" all become "sr". Names not in
        /// the table keep their original spelling and case. This step does not set
        /// ContentHasBeenChanged.
        /// </summary>
        private bool UpdateV12ContentUpdateGateName()
        {
            bool retValue = true;
            string gateName = m_PartData.Gate;

            if (!string.IsNullOrWhiteSpace(gateName))
            {
                string gateNameLower = gateName.ToLowerInvariant();
                if (m_ReplaceGateNames.ContainsKey(gateNameLower))
                {
                    m_PartData.Gate = m_ReplaceGateNames[gateNameLower];
                }
            }
            return retValue;
        }

        /// <summary>
        /// Keys must be lowercase because the lookup lowercases the gate name. Dictionary.Add
        /// throws if the same key is added twice. Both "ta" and "tc" map to "tonr".
        /// </summary>
        private void InitReplaceGateNamesDictionary()
        {
            if (m_ReplaceGateNames == null)
            {
                m_ReplaceGateNames = new Dictionary<string, string>();

                m_ReplaceGateNames.Add("sr1", "sr");
                m_ReplaceGateNames.Add("s1r", "rs");
                m_ReplaceGateNames.Add("ta", "tonr");
                m_ReplaceGateNames.Add("tc", "tonr");
                m_ReplaceGateNames.Add("scale_x", "scale");
                m_ReplaceGateNames.Add("norm_x", "normalize");
            }
        }

        /// <summary>
        /// Iterates over a ToList copy because removing from a collection while enumerating it
        /// would throw. It removes only the first name that matches, ignoring case, and then marks
        /// the content as changed. When nothing matches, nothing changes and the flag stays as it
        /// was.
        /// </summary>
        private void RemoveTemplateVariableByName(string nameOfTemplateVarToDelete)
        {
            foreach (TemplateTypeV12 templateType in m_PartData.TemplateTypes.ToList())
            {
                if (string.Compare(nameOfTemplateVarToDelete, templateType.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    m_PartData.TemplateTypes.Remove(templateType);
                    Dependency.ContentHasBeenChanged = true;
                    return;
                }
            }
        }

        /// <summary>
        /// A blank name returns null without querying the gate library.
        /// </summary>
        private IFLDGate GetGateFromString(string strGate)
        {
            IFLDGate gateDef = null;
            if (!string.IsNullOrWhiteSpace(strGate))
            {
                gateDef = Dependency.GateLib.Get(strGate);
            }
            return gateDef;
        }

        /// <summary>
        /// Scalar setters such as this one overwrite the stored value and always return true.
        /// </summary>
        public bool AddUId(int uId)
        {
            bool retValue = true;

            m_PartData.UId = uId;

            return retValue;
        }

        public bool AddGate(string gate)
        {
            bool retValue = true;

            m_PartData.Gate = gate;

            return retValue;
        }

        public bool AddDisableENO(bool disableENO)
        {
            bool retValue = true;

            m_PartData.DisableENO = disableENO;

            return retValue;
        }

        public bool AddCommentId(int commentId)
        {
            bool retValue = true;

            m_PartData.CommentId = commentId;

            return retValue;
        }

        /// <summary>
        /// List setters such as this one append, so calling twice with the same variable name
        /// stores two entries.
        /// </summary>
        public bool AddTemplateCardinality(string variableName, int cardinality)
        {
            bool retValue = true;

            m_PartData.TemplateCardinalities.Add(new TemplateCardinalityV12()
            {
                Name = variableName,
                Cardinality = cardinality
            });

            return retValue;
        }

        public bool AddTemplateOperation(string variableName, string operation)
        {
            bool retValue = true;

            m_PartData.TemplateOperations.Add(new TemplateOperationV12()
            {
                Name = variableName,
                Operation = operation
            });

            return retValue;
        }

        /// <summary>
        /// Template types added here are what RemoveTemplateVariableByName later searches by name
        /// during the flush.
        /// </summary>
        public bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto)
        {
            bool retValue = true;

            m_PartData.TemplateTypes.Add(new TemplateTypeV12()
            {
                Name = variableName,
                Type = ost,
                Auto = isAuto
            });

            return retValue;
        }

        public bool AddEquation(bool valid, string equation)
        {
            bool retValue = true;

            m_PartData.Equation = new EquationContainerV12()
            {
                Equation = equation,
                Valid = valid
            };

            return retValue;
        }

        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            bool retValue = true;

            m_PartData.ViewInfo = new ViewInfoDataV12()
            {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos
            };

            return retValue;
        }

        public bool AddNegationForConnection(string pinName)
        {
            bool retValue = true;

            m_PartData.NegatedConnections.Add(new ConnectionToPartDataV12()
            {
                ConnectionName = pinName
            });

            return retValue;
        }

        public bool AddInvisibleForConnection(string pinName)
        {
            bool retValue = true;

            m_PartData.InvisibleConnections.Add(new ConnectionToPartDataV12()
            {
                ConnectionName = pinName
            });

            return retValue;
        }


        public bool AddCommentString(string comment)
        {
            bool retValue = true;

            m_PartData.CommentString = comment;

            return retValue;
        }

        public bool AddLayer(ElementLayer layer)
        {
            bool retValue = true;

            m_PartData.Layer = layer;

            return retValue;
        }

        /// <summary>
        /// The content update runs before the consistency check and copy. The non-short-circuit
        /// &amp; means CopyTo is still called when the update returned false.
        /// </summary>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool retValue = true;
            retValue &= this.UpdateV12Content();
            m_PartData.CheckConsistency(true);

            return retValue & m_PartData.CopyTo(m_PartSerializerToDecorate);
        }

    }
}

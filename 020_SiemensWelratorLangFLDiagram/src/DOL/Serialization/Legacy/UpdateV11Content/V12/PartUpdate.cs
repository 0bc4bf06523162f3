/*
 * Base wrapper for part writers. Each Add call stores its value in a PartDataV12 instead of
 * writing through. The container is exposed to derived classes via PartData, so their extra Add
 * methods fill the same lists. UpdateV11Content is the update hook, which here only updates the
 * view info. UpdateAndFlushData runs that hook, checks the container and copies it to the wrapped
 * writer; derived classes re-implement the flush to add their own data.
 */
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.TemplateVariable;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12
{
    
    internal class PartUpdate : UpdateBase, IExchangePartV12, IUpdateAndFlushData
    {
        /// <summary>
        /// Receives the buffered part data during the flush.
        /// </summary>
        private IExchangePartV12 m_PartSerializerToDecorate = null;
        /// <summary>
        /// Shared with derived classes through PartData; all connection, template and view values
        /// accumulate here.
        /// </summary>
        private PartDataV12 m_PartData = new PartDataV12();

        /// <summary>
        /// Constructor
        /// </summary>
        public PartUpdate(IExchangePartV12 partSerializerToDecorate, IDependency writerDependency)
            : base(writerDependency)
        {
            if (partSerializerToDecorate == null)
            {
                throw new ArgumentNullException("partSerializerToDecorate");
            }
            m_PartSerializerToDecorate = partSerializerToDecorate;
        }

        /// <summary>
        /// Lets derived classes add to the same lists, so a single CopyTo writes both base and
        /// derived entries.
        /// </summary>
        protected PartDataV12 PartData => m_PartData;

        /// <summary>
        /// Overridden by InstructionPartUpdate, which calls this first; without view info it does
        /// nothing and returns true.
        /// </summary>
        protected virtual bool UpdateV11Content()
        {
            bool bRetVal = true;

            // update vieinfo
            if (m_PartData.ViewInfo != null)
            {
                // A property cannot be passed by ref, so the value goes through a local, and any
                // replacement that UpdateViewInfo makes is written back.
                ViewInfoDataV12 tmp = m_PartData.ViewInfo;
                bRetVal &= UpdateViewInfo(ref tmp);
                m_PartData.ViewInfo = tmp;
            }

            return bRetVal;
        }

        public bool AddUId(int uId)
        {
            bool bRetVal = true;
            m_PartData.UId = uId;
            return bRetVal;
        }

        public bool AddGate(string gate)
        {
            bool bRetVal = true;
            m_PartData.Gate = gate;
            return bRetVal;
        }

        public bool AddDisableENO(bool disableENO)
        {
            bool bRetVal = true;
            m_PartData.DisableENO = disableENO;
            return bRetVal;
        }

        public bool AddCommentId(int commentId)
        {
            bool bRetVal = true;
            m_PartData.CommentId = commentId;
            return bRetVal;
        }

        public bool AddTemplateCardinality(string variableName, int cardinality)
        {
            bool bRetVal = true;
            // Appends without a duplicate check; InstructionPartUpdate's dictionary build throws
            // on repeated names.
            m_PartData.TemplateCardinalities.Add(new TemplateCardinalityV12
            {
                Name = variableName,
                Cardinality = cardinality
            });
            return bRetVal;
        }

        public bool AddTemplateOperation(string variableName, string operation)
        {
            bool bRetVal = true;
            m_PartData.TemplateOperations.Add(new TemplateOperationV12
            {
                Name = variableName,
                Operation = operation
            });
            return bRetVal;
        }

        public bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto)
        {
            bool bRetVal = true;
            // InstructionPartUpdate may later replace the stored Type of block and block-struct
            // entries.
            m_PartData.TemplateTypes.Add(new TemplateTypeV12
            {
                Name = variableName,
                Type = ost,
                Auto = isAuto
            });
            return bRetVal;
        }

        public bool AddEquation(bool valid, string equation)
        {
            bool bRetVal = true;
            // Replaces any earlier equation; only the last call is kept.
            m_PartData.Equation = new EquationContainerV12
            {
                Equation = equation,
                Valid = valid
            };
            return bRetVal;
        }


        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            bool bRetVal = true;
            // Replaces any earlier view info; UpdateV11Content then adjusts this single instance.
            m_PartData.ViewInfo = new ViewInfoDataV12
            {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos
            };
            return bRetVal;
        }

        public bool AddNegationForConnection(string pinName)
        {
            bool bRetVal = true;
            m_PartData.NegatedConnections.Add(new ConnectionToPartDataV12
            {
                ConnectionName = pinName
            });
            return bRetVal;
        }

        public bool AddInvisibleForConnection(string pinName)
        {
            bool bRetVal = true;
            m_PartData.InvisibleConnections.Add(new ConnectionToPartDataV12
            {
                ConnectionName = pinName
            });
            return bRetVal;
        }

        public bool AddCommentString(string comment)
        {
            bool bRetVal = true;
            m_PartData.CommentString = comment;
            return bRetVal;
        }

        public bool AddLayer(ElementLayer layer)
        {
            bool bRetVal = true;
            m_PartData.Layer = layer;
            return bRetVal;
        }

        /// <summary>
        /// Passes true to the consistency check, where CallPartUpdate and InstructionPartUpdate
        /// pass false. The single &amp; runs CopyTo even when the update failed, and the result is
        /// false if either step fails.
        /// </summary>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool ret = true;

            // update contet
            ret &= UpdateV11Content();

            // check members
            m_PartData.CheckConsistency(true);

            // flush members
            return ret & m_PartData.CopyTo(m_PartSerializerToDecorate);
        }
    }
}

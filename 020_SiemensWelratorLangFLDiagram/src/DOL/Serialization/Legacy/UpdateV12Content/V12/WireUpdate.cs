/*
 * Buffers one V12 wire and, on flush, renames the pins of connections to IEC counter instructions
 * before writing to the decorated wire serializer. Connections are collected by the Add* methods.
 * During UpdateAndFlushData, each part connection whose pin is "load" is checked against the
 * owning net's Parts. It is renamed to "ld" when the target is an instruction part whose ident
 * displays as a listed counter. Then the data is checked and copied.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12
{
    internal class WireUpdate : UpdateBase, IExchangeWireV12, IUpdateAndFlushData
    {
        private IExchangeWireV12 m_WireSerializerToDecorate;
        /// <summary>
        /// The owning net, read only for its Parts list when matching connections to instruction
        /// parts.
        /// </summary>
        private NetUpdate m_NetUpdate;
        /// <summary>
        /// Buffered wire data; Connections keeps the order in which connections were added.
        /// </summary>
        private WireData m_WireData = new WireData();

        public WireUpdate(IExchangeWireV12 wireSerializerToDecorate, IDependency writerDependency, NetUpdate netUpdate)
            : base(writerDependency)
        {
            if (wireSerializerToDecorate == null)
            {
                throw new ArgumentNullException("wireSerializerToDecorate");
            }

            if (netUpdate == null)
                throw new ArgumentNullException("netUpdate");
            m_WireSerializerToDecorate = wireSerializerToDecorate;
            m_NetUpdate = netUpdate;
        }

        /// <summary>
        /// The only content change for wires is the counter pin rename.
        /// </summary>
        private bool UpdateV12Content()
        {
            bool retValue = true;

            retValue &= ReplaceLoadPinOfIECCounter();

            return retValue;
        }

        /// <summary>
        /// Fixes wires, which are assigned to the LOAD pins of IEC timers
        /// The LOAD pin needs to be renamed via the function, as the IEC timers now have different pin names according to the table below.
        /// Input Para  CD      CU      CTD     CTU     CTUD
        /// Old Name    LD      R       LD      R       R
        /// New Name    LD      LD      LD      LD      LD
        /// </summary>
        /// <returns>Returns true in case of success, otherwise false</returns>
        private bool ReplaceLoadPinOfIECCounter()
        {
            bool retValue = true;
            // When Connections is null, the loop is skipped and true is returned.
            IList<IBaseConnectionV12> iecCounterConnections = m_WireData.Connections;
            if (iecCounterConnections != null)
            {
                foreach (IBaseConnectionV12 conn in iecCounterConnections)
                {
                    // Connections that are not ConnectionToPartDataV12 are skipped by the as-cast.
                    ConnectionToPartDataV12 partConnection = conn as ConnectionToPartDataV12;
                    if (partConnection != null)
                    {
                        // Only connections that carry a part UId and whose pin is named "load",
                        // ignoring case, are candidates.
                        if (partConnection.PartUId.HasValue && string.Equals(partConnection.ConnectionName, "load", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Picks the first InstructionPartUpdate in Parts with the same UId
                            // whose instruction ident displays as a listed counter. A missing
                            // InstructionIdentRefId becomes 0 through GetValueOrDefault. The
                            // direct cast throws InvalidCastException if the ident found is not an
                            // IInstruction. For example, pin "LOAD" on part 7 whose ident displays
                            // "CTU" gives "ctu", which matches, so the pin is renamed. An ident
                            // displaying "TON" gives no match.
                            InstructionPartUpdate instructionPart = m_NetUpdate.Parts
                                .Where(part => part != null && part is InstructionPartUpdate && part.UId.HasValue &&
                                part.UId.Value == partConnection.PartUId.Value)
                                .Select(selectedPart => (InstructionPartUpdate)selectedPart)
                                .Where(instruction =>
                                {
                                    if (instruction != null)
                                    {
                                        IInstruction instructionIdent = (IInstruction)Dependency.IdentManager.Get(instruction.InstructionIdentRefId.GetValueOrDefault());
                                        if (instructionIdent != null)
                                        {
                                            // A null display string becomes empty, so it matches
                                            // none of the names and the pin is kept.
                                            string instructionName = (instructionIdent.Display() ?? string.Empty).ToLowerInvariant();
                                            // This name list is what decides the rename; it matches
                                            // the table in the summary above.
                                            if (instructionName == "cd" ||
                                                instructionName == "cu" ||
                                                instructionName == "ctd" ||
                                                instructionName == "ctu" ||
                                                instructionName == "ctud")
                                            { return true; }
                                        }
                                    }
                                    return false;
                                })
                                .FirstOrDefault();
                            // The rename changes the connection object in place before CopyTo, and
                            // ContentHasBeenChanged is not set.
                            if (instructionPart != null)
                            {
                                partConnection.ConnectionName = "ld";
                            }
                        }
                    }
                }
            }
            return retValue;
        }

        public bool AddUId(int uId)
        {
            bool retValue = true;

            m_WireData.UId = uId;

            return retValue;
        }

        public bool AddIsPowerline(bool isPowerline)
        {
            bool retValue = true;

            m_WireData.IsPowerline = isPowerline;

            return retValue;
        }

        /// <summary>
        /// Connection setters append, so the wire writes its connections in call order.
        /// </summary>
        public bool AddConnectionToReference(int referenceUId)
        {
            bool retValue = true;

            m_WireData.Connections.Add(new ConnectionToReferenceDataV12() { ReferenceUId = referenceUId });

            return retValue;
        }

        /// <summary>
        /// PartUId stored here is the value ReplaceLoadPinOfIECCounter compares against the parts'
        /// UIds.
        /// </summary>
        public bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString = null)
        {
            bool retValue = true;

            m_WireData.Connections.Add(new ConnectionToPartDataV12()
            {
                ConnectionName = pinName,
                PartUId = partUId,
                CommentId = commentId,
                CommentString = commentString
            });

            return retValue;
        }

        public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString = null)
        {
            bool retValue = true;

            m_WireData.Connections.Add(new ConnectionToCallPartParameterDataV12()
            {
                ConnectionName = pinName,
                PartUId = partUId,
                CommentId = commentId,
                CommentString = commentString
            });

            return retValue;
        }

        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            bool retValue = true;

            m_WireData.ViewInfo = new ViewInfoDataV12()
            {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos
            };

            return retValue;
        }

        public bool AddLayer(ElementLayer layer)
        {
            bool retValue = true;

            m_WireData.Layer = layer;

            return retValue;
        }

        /// <summary>
        /// The rename runs before CheckConsistency and CopyTo, so the decorated serializer receives
        /// the new pin name. The &amp; means the copy still runs if the rename step returned false.
        /// </summary>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool retValue = true;
            retValue &= this.UpdateV12Content();
            m_WireData.CheckConsistency();

            return retValue & m_WireData.CopyTo(m_WireSerializerToDecorate);
        }

    }
}

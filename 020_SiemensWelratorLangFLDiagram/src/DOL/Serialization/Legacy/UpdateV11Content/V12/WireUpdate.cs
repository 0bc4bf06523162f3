using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12.Dependency;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12
{
    /// <summary>
    /// Update to V12: This class decorates IExchangeWireV12 with V11 updating functionality
    /// </summary>
    /// <remarks>
    /// This class builds a data container from received data and when flushed it copies it to the caller of the API.
    /// Update functionality is applied on the container only.
    /// </remarks>
    class WireUpdate : UpdateBase, IExchangeWireV12, IUpdateAndFlushData
    {

        /// <summary>
        /// The WireSerializerToDecorate
        /// </summary>
        private IExchangeWireV12 m_WireSerializerToDecorate;

        /// <summary>
        /// The wireData
        /// </summary>
        private WireData m_WireData = new WireData();

        /// <summary>
        /// Initializes a new instance of the <see cref="WireUpdate" /> class.
        /// </summary>
        /// <param name="wireSerializerToDecorate">The IExchangeWire which we want to decorate</param>
        /// <param name="writerDependency">The writer dependency</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public WireUpdate(IExchangeWireV12 wireSerializerToDecorate, IDependency writerDependency)
            : base(writerDependency)
        {
            // The wire decorator needs a target to copy into at flush time, so a missing one fails
            // at construction.
            if (wireSerializerToDecorate == null)
            {
                throw new ArgumentNullException("wireSerializerToDecorate");
            }

            m_WireSerializerToDecorate = wireSerializerToDecorate;
        }

        /// <summary>
        /// Updates the v11 content.
        /// </summary>
        /// <returns>False if errors occurred. True otherwise.</returns>
        private bool UpdateV11Content()
        {
            bool result = true;

            // A wire with no view info is left as it is, and the change flag is not touched.
            if (m_WireData.ViewInfo != null)
            {
                // A property cannot be passed by ref, so the value is copied into a local and
                // written back afterwards; this lets UpdateViewInfo clear it to null.
                ViewInfoDataV12 viewInfo = m_WireData.ViewInfo;
                result &= UpdateViewInfo(ref viewInfo); // remove the unneeded viewInfo
                m_WireData.ViewInfo = viewInfo;
            }

            return result;
        }

        /// <summary>
        /// Adds an uId.
        /// </summary>
        /// <param name="uId">The u identifier.</param>
        /// <returns>False in case of error. True otherwise.</returns>
        public bool AddUId(int uId)
        {
            bool result = true;

            m_WireData.UId = uId;

            return result;
        }

        /// <summary>
        /// Adds the is powerline.
        /// </summary>
        /// <param name="isPowerline">if set to <c>true</c> [is powerline].</param>
        /// <returns>False in case of error. True otherwise.</returns>
        public bool AddIsPowerline(bool isPowerline)
        {
            bool result = true;

            m_WireData.IsPowerline = isPowerline;

            return result;
        }

        /// <summary>
        /// Add the reference-to-wire connection.
        /// </summary>
        /// <param name="referenceUId">The reference u identifier.</param>
        /// <returns>False in case of error. True otherwise.</returns>
        public bool AddConnectionToReference(int referenceUId)
        {
            bool result = true;

            // Connections are appended in call order and duplicates are kept; the flush passes
            // them on in that same order.
            m_WireData.Connections.Add(
                    new ConnectionToReferenceDataV12 { ReferenceUId = referenceUId });

            return result;
        }

        /// <summary>
        /// Add the connection from part to wire.
        /// </summary>
        /// <param name="pinName">Name of the pin.</param>
        /// <param name="partUId">The part u identifier.</param>
        /// <param name="commentId">The comment identifier.</param>
        /// <param name="commentString">The comment string.</param>
        /// <returns>False in case of error. True otherwise.</returns>
        public bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString = null)
        {
            bool result = true;

            // The pin name is stored as ConnectionName, which carries the V12 naming for this
            // field.
            m_WireData.Connections.Add(
                new ConnectionToPartDataV12
                {
                    // port name zu connection name geändert
                    ConnectionName = pinName,
                    PartUId = partUId,
                    CommentId = commentId,
                    CommentString = commentString
                });

            return result;
        }

        /// <summary>
        /// Add the connection from call part parameter to wire.
        /// </summary>
        /// <param name="pinName">Name of the pin.</param>
        /// <param name="partUId">The part u identifier.</param>
        /// <param name="commentId">The comment identifier.</param>
        /// <param name="commentString">The comment string.</param>
        /// <returns>False in case of error. True otherwise.</returns>
        public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString = null)
        {
            bool result = true;

            // Same shape as a part connection, but the separate type lets the copy tell call-part
            // parameters apart from plain part pins.
            m_WireData.Connections.Add(
                    new ConnectionToCallPartParameterDataV12
                    {
                        // port name zu connection name geändert
                        ConnectionName = pinName,
                        PartUId = partUId,
                        CommentId = commentId,   // Comment Ids fehlten
                        CommentString = commentString
                    });

            return result;
        }

        /// <summary>
        /// Add view info.
        /// </summary>
        /// <param name="start">if set to <c>true</c> [start].</param>
        /// <param name="heigth">The heigth.</param>
        /// <param name="width">The width.</param>
        /// <param name="xpos">The xpos.</param>
        /// <param name="ypos">The ypos.</param>
        /// <returns>False in case of error. True otherwise.</returns>
        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            bool result = true;

            // A second call replaces the earlier view info instead of merging with it.
            m_WireData.ViewInfo = new ViewInfoDataV12
            {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos
            };

            return result;
        }

        /// <summary>
        /// Adds the layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns>False in case of error. True otherwise.</returns>
        public bool AddLayer(ElementLayer layer)
        {
            bool result = true;

            m_WireData.Layer = layer;

            return result;
        }

        /// <summary>
        /// Updates the and flush data to decorated object.
        /// </summary>
        /// <returns>False in case of error. True otherwise.</returns>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            // Runs before CheckConsistency, so a view info cleared during the update is never
            // checked or copied.
            bool result = UpdateV11Content();

            m_WireData.CheckConsistency();

            // The non-short-circuit AND makes sure the copy still runs when the update failed.
            return result & m_WireData.CopyTo(m_WireSerializerToDecorate);
        }

    }

}

/*
 * Builds a minimal placeholder network for a compile unit and writes it into that unit as XML. The
 * private Add creates an empty net, takes the compile unit's programming language, and fills it
 * with a ladder chain (powerline, contact, coil) or a single function-block coil, each open pin
 * fed by a reference. When asked, the first coil then gets a resource-based comment registered
 * with the compile unit, and finally the net is serialized. The two public entry points differ
 * only in the XML version passed and whether that comment is added.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.AddNotCompileableNetwork
{
    internal class AddNotCompileableFLDNetwork
    {
        private readonly ICompileUnit m_CompileUnit;


        public AddNotCompileableFLDNetwork(ICompileUnit compileUnit)
        {
            m_CompileUnit = compileUnit ?? throw new ArgumentNullException(nameof(compileUnit));
        }

        private void AddFBDContent(IFLDNet net)
        {
            // The coil is expanded before any of its pins are looked up by name.
            var part = net.NetBuilder.CreatePart(null, GateTypeInternal.Coil, ElementAddMode.Append, -1);
            part.Expand();

            // In FBD the coil has no upstream part, so both its input and its operand pin get a
            // reference wired into them.
            part.AccessHelper.GetConnection(PinNames.Input1)
                .ConnectionBuilder.AddReferenceAndWireToConnection(WireDirection.InformationFlowFromReferenceToWireToConnection, ElementLayer.Fp);

            part.AccessHelper.GetConnection(PinNames.Operand).ConnectionBuilder.AddReferenceAndWireToConnection(WireDirection.InformationFlowFromReferenceToWireToConnection, ElementLayer.Fp);
        }

        private void AddLADContent(IFLDNet net)
        {
            var wire = net.NetBuilder.CreateWire(null, ElementAddMode.Append, -1);
            // This wire becomes the rail the contact hangs on; the net access helper's
            // GetPowerlineWire finds a net's powerline wire by this flag.
            wire.Powerline = true;

            var contact = net.NetBuilder.CreatePart(null, GateTypeInternal.Contact, ElementAddMode.Append, -1);
            contact.Expand();

            // The contact input is attached straight to the powerline wire, without a reference.
            wire.WireBuilder.AddConnection(contact.AccessHelper.GetConnection(PinNames.Input1));
            contact.AccessHelper.GetConnection(PinNames.Operand).ConnectionBuilder.AddReferenceAndWireToConnection(WireDirection.InformationFlowFromReferenceToWireToConnection,
                                                                                                                ElementLayer.Fp);

            var coil = net.NetBuilder.CreatePart(null, GateTypeInternal.Coil, ElementAddMode.Append, -1);
            coil.Expand();

            // This second wire joins the contact output to the coil input, completing powerline,
            // contact, coil.
            var wire2 = net.NetBuilder.CreateWire(null, ElementAddMode.Append, -1);

            wire2.WireBuilder.AddConnection(contact.AccessHelper.GetConnection(PinNames.Output));
            wire2.WireBuilder.AddConnection(coil.AccessHelper.GetConnection(PinNames.Input1));
            coil.AccessHelper.GetConnection(PinNames.Operand).ConnectionBuilder.AddReferenceAndWireToConnection(WireDirection.InformationFlowFromReferenceToWireToConnection, ElementLayer.Fp);
        }

        private void AddCommentToCoil(IFLDNet net)
        {
            // Both layouts contain one coil; if the net had none, no comment would be added.
            var firstCoilElement = net.Parts.Values.Where(part => part.GateFacade.GateType == GateTypeInternal.Coil).FirstOrDefault();

            if (firstCoilElement != null)
            {
                // add comment 
                MultilingualText lPCommentText = MultilingualTextFactory.CreateResourceBased("Msg_Reprogram_Unreadable_Network", typeof(AddNotCompileableFLDNetwork));
                // The compile unit stores the text and returns an id, and setting that id on the
                // coil links the two.
                int commentId = m_CompileUnit.AddElementComment(lPCommentText.ToString());
                firstCoilElement.CommentId = commentId;
            }
        }

        /// <summary>
        /// Add a complete new Network to the given Compile Unit
        /// </summary>
        /// <exception cref="NotImplementedException">If the programming language in not supported yet.</exception>
        private void Add(Version fldXmlVersionToWrite, bool addCommentToCoil)
        {
            // The net starts with Unknown language; the real one is set next, and the branch below
            // tests that value.
            IFLDNet net = new Net(m_CompileUnit, BlockHandling.DOLExternal.ProgrammingLanguage.Unknown, null);

            net.Language = m_CompileUnit.ProgrammingLanguage;

            if (net.Language.IsAnyLAD())
            {
                AddLADContent(net);
            }
            else if (net.Language.IsAnyFBD())
            {
                AddFBDContent(net);
            }
            else
            {
                // Thrown before serialization, so nothing is written to the compile unit for other
                // languages.
                throw new NotImplementedException(string.Format("Unhandled programming language: {0}", m_CompileUnit.ProgrammingLanguage));
            }

            if (addCommentToCoil)
            {
                AddCommentToCoil(net);
            }

            // For standard migration the version is null here.
            net.Serialization.WriteXmlToCompileUnit(fldXmlVersionToWrite);
        }

        /// <summary>
        /// Add a complete new network (with a version) to the given Compile Unit
        /// </summary>
        /// <exception cref="NotImplementedException">If the programming language in not supported yet.</exception>
        public void Add(Version fldXmlVersionToWrite)
        {
            Add(fldXmlVersionToWrite, true);
        }

        /// <summary>
        /// Add a complete new Network to the given Compile Unit without specific version (is necessary for
        /// if standard migration has to be made).
        /// </summary>
        /// <exception cref="NotImplementedException">If the programming language in not supported yet.</exception>
        public void AddForStandardMigration()
        {
            // Passes no XML version and skips the coil comment.
            Add(null, false);
        }
    }
}

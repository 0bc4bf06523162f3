/*
 * Builds an in-memory model of one ladder or function block diagram network while a reader pushes
 * values into it, then exposes that same object for reading. FldNet plays both roles at once: its
 * Exchange and Access views both return itself. Scalar Add methods write into a NetDataCurrent
 * record. Each Add method for a child asks the factory from the injected services for a new
 * element, keeps its read view in one of four lists and hands back its write view so the caller
 * fills it next. Purge cascades to every child before emptying the lists.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl.Factory;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl
{
   internal class FldNet
      : IExchangeNetCurrent
      , IFldNetData
      , IPurgeDataTextLad
      , IFldElement<IExchangeNetCurrent, IFldNetData>
   {
      public ProgrammingLanguage? Language
      {
         // Yields null only when m_NetData is null; otherwise it is whatever AddLang last stored,
         // including a rejected language.
         get { return m_NetData?.Language; }
      }

      public IList<IReferenceData> Labels { get; }
      public IList<IReferenceData> References { get; }
      public IList<IPartData> Parts { get; }
      public IList<IWireData> Wires { get; }
      IExchangeNetCurrent IFldElement<IExchangeNetCurrent, IFldNetData>.Exchange
      {
         get { return this; }
      }

      IFldNetData IFldElement<IExchangeNetCurrent, IFldNetData>.Access
      {
         get { return this; }
      }

      /// <summary>
      /// Supplies the child-element factory and the error logger; it is required, so the
      /// constructor rejects null.
      /// </summary>
      readonly IFldElementServices                m_Services;
      NetDataCurrent                              m_NetData      = new NetDataCurrent();

      public FldNet( IFldElementServices services )
      {
         m_Services   = services ?? throw new System.ArgumentNullException(nameof(services));
         Labels      = new List<IReferenceData>();
         References  = new List<IReferenceData>();
         Parts       = new List<IPartData>();
         Wires       = new List<IWireData>();
      }

      public bool AddName( string name )
      {
         // IEC 61131-3 does not define any name to a network -> ignore
         return true;
      }

      public bool AddLang( ProgrammingLanguage language )
      {
         bool success = false;

         // The language is stored before it is checked, so a rejected value stays visible through
         // Language; reading Value below works because it was just assigned.
         m_NetData.Language = language;

         if( m_NetData.Language.Value.IsAnyLAD() || m_NetData.Language.Value.IsAnyFBD() )
         {
            success = true;
         }
         else
         {
            // Any language outside the LAD and FBD families is reported against the Language
            // attribute and makes the method return false.
            m_Services.ErrorLogger.FLDErrorFeedback.LogNetError(
               ErrorKind.UnknownValue,
               ErrorFeedbackExtension.GetNewExtendedErrorInfo(
                  xMLAttribute: "Language"));
         }

         return success;
      }

      public bool AddRouted( bool routed )
      {
         m_NetData.Routed = routed;
         return true;
      }

      public bool AddRefId( int refId )
      {
         m_NetData.RefId = refId;
         return true;
      }

      public bool AddUId( int uId )
      {
         m_NetData.UId = uId;
         return true;
      }

      public IExchangeReferenceCurrent AddLabel()
      {
         // Labels and references are both made by CreateReference; only the list they are added to
         // differs.
         IFldElement<IExchangeReferenceCurrent, IReferenceData> data = m_Services.Factory.CreateReference();
         Labels.Add( data.Access );
         return data.Exchange;
      }

      public IExchangePartCurrent AddPart()
      {
         IFldElement<IExchangePartCurrent, IPartData> data = m_Services.Factory.CreatePart();
         Parts.Add( data.Access );
         return data.Exchange;
      }

      public IExchangeCallPartCurrent AddCallPart()
      {
         // Call parts and instruction parts go into the same Parts list as plain parts, so Parts
         // holds all three kinds mixed in the order they were added.
         IFldElement<IExchangeCallPartCurrent, ICallPartData> data = m_Services.Factory.CreateCallPart();
         Parts.Add( data.Access );
         return data.Exchange;
      }

      public IExchangeInstructionPartCurrent AddInstructionPart()
      {
         IFldElement<IExchangeInstructionPartCurrent, IInstructionCallPartData> data = m_Services.Factory.CreateInstructionCallPart();
         Parts.Add( data.Access );
         return data.Exchange;
      }

      public IExchangeReferenceCurrent AddReference()
      {
         IFldElement<IExchangeReferenceCurrent, IReferenceData> data = m_Services.Factory.CreateReference();
         References.Add( data.Access );
         return data.Exchange;
      }

      public IExchangeWireCurrent AddWire()
      {
         IFldElement<IExchangeWireCurrent, IWireData> data = m_Services.Factory.CreateWire();
         Wires.Add( data.Access );
         return data.Exchange;
      }


      public bool Purge()
      {
         bool success = true;

         foreach( IReferenceData data in Labels )
         {
            // The non-short-circuiting &= still purges every remaining child after one fails; the
            // result is false if any child failed.
            success &= data.Purge();
         }

         foreach( IReferenceData data in References )
         {
            success &= data.Purge();
         }

         foreach( IPartData data in Parts )
         {
            success &= data.Purge();
         }

         foreach( IWireData data in Wires )
         {
            success &= data.Purge();
         }

         // The lists are emptied only after all children were purged; m_NetData is left as it is.
         Labels.Clear();
         References.Clear();
         Parts.Clear();
         Wires.Clear();

         return success;
      }
   }
}

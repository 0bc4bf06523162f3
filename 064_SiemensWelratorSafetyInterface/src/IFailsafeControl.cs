using System;

namespace Siemens.Welrator.Safety.Interface
{
   /// <summary>
   /// Interface for online CONTROL1, the failsafe control block
   /// </summary>
   public interface IFailsafeControl : IDisposable
   {
      /// <summary>
      /// The hash, configuration and signature are read-only here; change them only through the Set
      /// methods below.
      /// </summary>
      byte[] FailsafeControlFailsafeIfrHash { get; }
      IFailsafeProgramInfo FailsafeProgramInfo { get; set; }
      uint FCCconfig { get; }
      uint OverallSignature { get; }

      /// <summary>
      /// Communication value used for PLCSIM simulation.
      /// </summary>
      ushort CanSimulatePlcSimCommunicationValue { get; set; }

      /// <summary>
      /// Generates plc tags in the linked FCxx and ACTIVATE in the FIXEDOB
      /// </summary>
      void WriteToOnlineTree();

      /// <summary>
      /// Setters used before WriteToOnlineTree.
      /// </summary>
      void SetOverallSignature(uint overallSignature);

      void SetFCCconfig(uint fccConfig);

      void SetFailsafeControlFailsafeIfrHash(byte[] hashCode);
   }
}

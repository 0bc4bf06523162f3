/*
 * Holds an input exchanger and a table of named numeric settings, and hands those settings to an
 * MC7PlusOptimizerUm object through Module1 calls. SetProperty checks each name against a fixed
 * pattern and stores the parsed number as a boxed UInt32 in m_Properties. InitLocalSlots,
 * InitDynDbRange and InitInstructionsProperties read that table back and unbox the values, so a
 * value of any other type there would make their casts throw. Dispose releases the owned
 * exchanger, after which GetInputExchanger returns null. CODE_ANALYSIS is defined because
 * SuppressMessageAttribute is conditional on that symbol, so without it the attribute on
 * MaLocation would be dropped.
 */
#define CODE_ANALYSIS

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.PlusOptimizer
{
   using std;
   using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.PlusOptimizer;
   using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
   using System;
   using System.Collections.Generic;
   using System.Diagnostics.CodeAnalysis;
   using System.Text.RegularExpressions;
   using System.Runtime.InteropServices;

   public partial class MC7PlusOptimizer: IMC7PlusOptimizer
   {
      string m_Outpath;
      int m_MaxUId;
      /// <summary>
      /// Owned by this optimizer: created in the constructor, handed out by GetInputExchanger, and
      /// disposed and cleared by ReleaseExchanger.
      /// </summary>
      MC7PlusExchangerIN m_Exchanger;
      /// <summary>
      /// Stays null until SetLifeTimesExchanger is called; while it is null, the pointer overload
      /// of ProvideLifeTimes does nothing.
      /// </summary>
      Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.IExchanger m_LitiOutput;
      Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.IndependentFragments.IExchanger m_IndeOutput;
      /// <summary>
      /// Keys are the names SetProperty builds, such as "slot16" or "dbnumberdynrange/min", and
      /// values are boxed UInt32. Setting the same key again overwrites the earlier value.
      /// </summary>
      Dictionary<string, object> m_Properties;

      public MC7PlusOptimizer()
      {
         m_Exchanger = new MC7PlusExchangerIN();
         m_Properties = new Dictionary<string, object>();
      }

      /// <summary>
      /// Releases the exchanger through Dispose(true) and suppresses finalization. A second call
      /// does no harm because ReleaseExchanger has already cleared the field.
      /// </summary>
      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
         GC.KeepAlive(this);
      }

      /// <summary>
      /// Only the disposing path releases anything; with A_0 false the exchanger is left untouched.
      /// </summary>
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
      {
         if (A_0)
            ReleaseExchanger();
      }

      private void ReleaseExchanger()
      {
         // The field is read once into t, disposed and then set to null, so a later call sees null
         // and returns.
         MC7PlusExchangerIN t = m_Exchanger;
         if (null != t)
         {
            (t as System.IDisposable).Dispose();
            m_Exchanger = null;
         }
      }

      /// <summary>
      /// Returns the owned exchanger, or null after Dispose. The exchanger stays owned by this
      /// optimizer, which disposes it.
      /// </summary>
      public virtual IMC7plusExchange2 GetInputExchanger()
      {
         return m_Exchanger;
      }

      public virtual void Optimize(IMC7plusExchange2 output, IEnumerable<MC7PlusOptimization> optimizations)
      {
         // Delegates to the three-argument overload, passing null as the last argument.
         Optimize(output, optimizations, null);
      }

      public virtual void SetLifeTimesExchanger(Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.IExchanger litiOutput)
      {
         m_LitiOutput = litiOutput;
      }

      public virtual void SetIndependetFragmentsExchanger(Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.IndependentFragments.IExchanger indeOutput)
      {
         m_IndeOutput = indeOutput;
      }

      /// <summary>
      /// Returns true and stores the value when the name fits one of the three selector patterns.
      /// Otherwise it returns false and stores nothing. The result is marshaled as a one-byte
      /// value.
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      public virtual bool SetProperty(string name, string value)
      {
         if (null == name)
            throw new ArgumentNullException("name");
         if (null == value)
            throw new ArgumentNullException("value");
         // Lowercasing with the invariant culture makes matching case-insensitive without
         // culture-specific rules. The pattern has no anchors, so the first substring of the name
         // that fits decides the match.
         Match t = Regex.Match(name.ToLower(System.Globalization.CultureInfo.InvariantCulture),
            "(?<selector>registers)/(?<value>(?:slot(?:bit|8|16|32|64|real)|pointer|replacedpointer(?:min|max)))"
            + "|(?<selector>dbnumberdynrange)/(?<value>min|max)"
            + "|(?<selector>instructions)/(?<value>languagelevel|subset)");
         if (null != t && t.Success)
         {
            // Example: ("Registers/Slot16", "4") is lowered to "registers/slot16", so the selector
            // is "registers", u becomes "slot16" and v becomes the UInt32 4.
            string u = null;
            object v = null;
            if (t.Groups["selector"].Value == "registers")
            {
               // Register names are stored without their "registers/" prefix, which is the form
               // InitLocalSlots looks up.
               u = t.Groups["value"].Value;
               // UInt32.Parse throws for non-numeric, negative or too-large text before anything
               // is stored, so m_Properties is unchanged on failure.
               v = UInt32.Parse(value);
            }
            else if (t.Groups["selector"].Value == "dbnumberdynrange")
            {
               // These keys keep their prefix, matching the lookups in InitDynDbRange.
               u = "dbnumberdynrange/" + t.Groups["value"].Value;
               v = UInt32.Parse(value);
            }
            else if (t.Groups["selector"].Value == "instructions")
            {
               // Keeps the prefix, matching the lookups in InitInstructionsProperties.
               u = "instructions/" + t.Groups["value"].Value;
               v = UInt32.Parse(value);
            }
            m_Properties[u] = v;
            // GC.KeepAlive keeps this object reachable up to this call, so it cannot be collected
            // while the method is still running. Several methods here end with the same call.
            GC.KeepAlive(this);
            return true;
         }
         GC.KeepAlive(this);
         return false;
      }

      /// <summary>
      /// Does nothing unless a lifetimes output is set and lifeTimes is non-null. Otherwise it
      /// passes the results of Module1.bkd, bke, bkf and bkg, in that order, to the two-argument
      /// overload, tagged Global, InterNet, Input and Final.
      /// </summary>
      private unsafe void ProvideLifeTimes(global::LifeTimes* lifeTimes)
      {
         if (null != m_LitiOutput && null != lifeTimes)
         {
            ProvideLifeTimes(Module1.bkd(lifeTimes), Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Kind.Global);
            ProvideLifeTimes(Module1.bke(lifeTimes), Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Kind.InterNet);
            ProvideLifeTimes(Module1.bkf(lifeTimes), Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Kind.Input);
            ProvideLifeTimes(Module1.bkg(lifeTimes), Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Kind.Final);
            GC.KeepAlive(this);
         }
      }

      private unsafe void ReleaseInstructionList(NativeInstructionList* instructions)
      {
         Module1.UMReleaseInstructionList(instructions);
         GC.KeepAlive(this);
      }

      /// <summary>
      /// Passes each register setting that SetProperty stored on to opti. A key that is absent
      /// causes no call, so opti keeps whatever it already holds for that location.
      /// </summary>
      private unsafe void InitLocalSlots(MC7PlusOptimizerUm* opti)
      {
         if (m_Properties.ContainsKey("slotbit"))
            Module1.bkp(opti, M_OperandLocation.slotbit, (UInt32)m_Properties["slotbit"]);
         if (m_Properties.ContainsKey("slot8"))
            Module1.bkp(opti, M_OperandLocation.slot8, (UInt32)m_Properties["slot8"]);
         if (m_Properties.ContainsKey("slot16"))
            Module1.bkp(opti, M_OperandLocation.slot16, (UInt32)m_Properties["slot16"]);
         if (m_Properties.ContainsKey("slot32"))
            Module1.bkp(opti, M_OperandLocation.slot32, (UInt32)m_Properties["slot32"]);
         if (m_Properties.ContainsKey("slot64"))
            Module1.bkp(opti, M_OperandLocation.slot64, (UInt32)m_Properties["slot64"]);
         if (m_Properties.ContainsKey("slotreal"))
            Module1.bkp(opti, M_OperandLocation.slotreal, (UInt32)m_Properties["slotreal"]);
         // The pointer value goes to two calls: Module1.bkp with the pointer location, then
         // Module1.bkq.
         if (m_Properties.ContainsKey("pointer"))
         {
            Module1.bkp(opti, M_OperandLocation.pointer, (UInt32)m_Properties["pointer"]);
            Module1.bkq(opti, (UInt32)m_Properties["pointer"]);
         }
         // The min value goes to bks and the max value to bkr, each on its own, so either can be
         // set without the other, unlike the db number range.
         if (m_Properties.ContainsKey("replacedpointermin"))
            Module1.bks(opti, (UInt32)m_Properties["replacedpointermin"]);
         if (m_Properties.ContainsKey("replacedpointermax"))
            Module1.bkr(opti, (UInt32)m_Properties["replacedpointermax"]);
         GC.KeepAlive(this);
      }

      /// <summary>
      /// Requires min and max together. If exactly one key is present it throws
      /// InvalidOperationException, with both it calls Module1.bkt(min, max), and with neither it
      /// makes no call.
      /// </summary>
      private unsafe void InitDynDbRange(MC7PlusOptimizerUm* opti)
      {
         // Example: with only min set, the test is true != false, so the throw is taken. Both set
         // or neither set give equal results and pass.
         if (m_Properties.ContainsKey("dbnumberdynrange/min") != m_Properties.ContainsKey("dbnumberdynrange/max"))
            throw new InvalidOperationException("Expect dbnumberdynrange/min and dbnumberdynrange/max are set simultaneously");
         if (m_Properties.ContainsKey("dbnumberdynrange/min"))
            Module1.bkt(opti, (UInt32)m_Properties["dbnumberdynrange/min"], (UInt32)m_Properties["dbnumberdynrange/max"]);
         GC.KeepAlive(this);
      }

      /// <summary>
      /// Always calls Module1.bkv, using 0xa (10) for each value that SetProperty has not stored.
      /// Example: with only instructions/subset set to 3, the call is bkv(opti, 10, 3).
      /// </summary>
      private unsafe void InitInstructionsProperties(MC7PlusOptimizerUm* opti)
      {
         UInt32 t = 0xau;
         UInt32 u = 0xau;
         if (m_Properties.ContainsKey("instructions/languagelevel"))
            t = (UInt32)m_Properties["instructions/languagelevel"];
         if (m_Properties.ContainsKey("instructions/subset"))
            u = (UInt32)m_Properties["instructions/subset"];
         Module1.bkv(opti, t, u);
         GC.KeepAlive(this);
      }

      /// <summary>
      /// Switches on the numeric value of loc, so 0 through 10 map by number to the Location
      /// members, for example 4 to Word. Any other value throws MC7plusException.
      /// </summary>
      [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "User: Source:mc7plusoptimizer.cpp Reason: FxCop does not recognize that this method has callers")]
      private Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Location MaLocation(M_LifeTimesLocation loc)
      {
         switch ((uint)loc)
         {
            case 0u:
               return Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Location.None;
            case 1u:
               return Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Location.ByteWord;
            case 2u:
               return Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Location.Bit;
            case 3u:
               return Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Location.Byte;
            case 4u:
               return Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Location.Word;
            case 5u:
               return Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Location.DoubleWord;
            case 6u:
               return Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Location.QuadrupleWord;
            case 7u:
               return Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Location.Real;
            case 8u:
               return Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Location.Counter;
            case 9u:
               return Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Location.Timer;
            case 10u:
               return Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.Location.Pointer;
            default:
               throw new Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.MC7plusException("Unknown Lifetimes location");
         }
      }

      /// <summary>
      /// A null sequence means no restriction, so every optimization is allowed. Otherwise the
      /// result is true only when the sequence contains optimization, so an empty sequence allows
      /// nothing.
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      private static bool OptimizationAllowed(IEnumerable<MC7PlusOptimization> optimizations, MC7PlusOptimization optimization)
      {
         if (optimizations == null)
            return true;
         IEnumerator<MC7PlusOptimization> enumerator = optimizations.GetEnumerator();
         if (enumerator.MoveNext())
         {
            // Advances until the current item equals optimization and returns false once the
            // sequence runs out. Example: searching {A, B} for B stops at the second item and
            // returns true.
            while (enumerator.Current != optimization)
               if (!enumerator.MoveNext())
                  return false;
            return true;
         }
         return false;
      }
   };
}

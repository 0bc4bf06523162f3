/*
 * Builds a read-only text report on one CPU's failsafe program and shows it in a multiline box.
 * The caller must pass the CPU through SetPlc before the Collect button is enabled. Clicking the
 * button runs CheckAndShowSignatures, which joins the sections in a fixed order: calculated
 * (Plain) and stored (Coded) signatures with the compile timestamp, then the FCC values, then
 * comparisons for each runtimegroup. Those comparisons check setpoint values against values stored
 * in the group's control block. The member list for the comparison is pulled by reflection from
 * the compile factory's system signature updater.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Siemens.Welrator.Safety.Compiler.Plus.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.PostCompile;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Safety.Utilities.Common;


namespace Siemens.Welrator.Safety.FPlugin.Forms
{
   public class ProgramSignatureViewForm : Form
   {
      /// <summary>
      /// The constructor checks the four injected services for null, so the report methods use them
      /// without further checks.
      /// </summary>
      private readonly IFailsafeSignatureService m_SignatureService;
      private readonly IFunctionalSignatureFactory m_FunctionalSignatureFactory;
      private readonly IPlusCompileBlFactory m_PlusCompileBlFactory;
      private readonly IDataMemberResolver m_DataMemberResolver;

      /// <summary>
      /// Stays null until SetPlc runs, and every report method dereferences it.
      /// </summary>
      private IFCpu m_FCpu;
      private IContainer m_Components;
      private TextBox m_TextBox1;
      private Button m_ButtonStart;
      private TextBox m_TextBoxPlc;

      internal ProgramSignatureViewForm(IFailsafeSignatureService signatureService, IFunctionalSignatureFactory functionalSignatureFactory, IPlusCompileBlFactory plusCompileBlFactory, IDataMemberResolver dataMemberResolver)
      {
         if (signatureService == null)
         {
            throw new ArgumentNullException("signatureService");
         }
         if (functionalSignatureFactory == null)
         {
            throw new ArgumentNullException("functionalSignatureFactory");
         }
         if (plusCompileBlFactory == null)
         {
            throw new ArgumentNullException("plusCompileBlFactory");
         }
         if (dataMemberResolver == null)
         {
            throw new ArgumentNullException("dataMemberResolver");
         }
         m_SignatureService = signatureService;
         m_FunctionalSignatureFactory = functionalSignatureFactory;
         m_PlusCompileBlFactory = plusCompileBlFactory;
         m_DataMemberResolver = dataMemberResolver;

         InitializeComponent();

         // Kept disabled so that a click cannot reach CheckAndShowSignatures while m_FCpu is still
         // null.
         m_ButtonStart.Enabled = false;
      }

      public void SetPlc(IFCpu cpu)
      {
         if (cpu == null)
         {
            throw new ArgumentNullException("cpu");
         }
         // Calling SetPlc again replaces the CPU, but the report box keeps the previous text until
         // Collect is clicked again.
         m_FCpu = cpu;

         m_TextBoxPlc.Text = m_FCpu.Name;
         m_ButtonStart.Enabled = true;
      }

      private void ButtonStart_Click(object sender, EventArgs e)
      {
         CheckAndShowSignatures();
      }

      private void CheckAndShowSignatures()
      {
         StringBuilder sb = new StringBuilder();

         sb.AppendLine("FunctionalSignatures");
         sb.Append(GetAllPlainSignatures());
         sb.Append(GetAllCodedSignatures());
         sb.AppendLine();

         // Without compilation info the timestamp reads "n.a.". Otherwise TimeLastGen is converted
         // to UTC and printed with the "R" (RFC1123) format pattern.
         string compileTime = m_FCpu.FailsafeProgram.HasCompilationInfo ?
            CompileDateTime.ConvertToUtc(m_FCpu.FailsafeProgram.CompilationInfo.TimeLastGen).ToString("R") :
            "n.a.";
         sb.AppendLine(" Compile-Timestamp: " + compileTime);
         sb.AppendLine();

         sb.Append(GetAllFccValues());
         sb.AppendLine();

         sb.Append(GetRtgInfos());

         // The report replaces the box text in one assignment. An exception in any section, such
         // as a missing system info DB, leaves the box with its previous text.
         m_TextBox1.Text = sb.ToString();
      }

      private string GetAllPlainSignatures()
      {
         // Signatures here are recalculated from the CPU without compensating integration. The
         // Coded section instead reads values already stored on the program, so the two overall
         // values can be compared side by side.
         IFunctionalSignaturesData<uint> calculatedSignaturesWithoutCompensatingIntegration = m_FunctionalSignatureFactory
            .CreatePlainFunctionalSignature(m_FCpu, (IEnumerable<IPlainTree>) null)
            .CalculateAndProvideAllSignaturesWithoutCompensatingIntegration();

         // ReSharper disable once LocalizableElement
         StringBuilder sb = new StringBuilder();
         sb.AppendLine(" Plain");
         sb.AppendLine(string.Format("   Functional-Overallsignature : {0}", calculatedSignaturesWithoutCompensatingIntegration.OverallFunctionalSignature));
         sb.AppendLine(string.Format("    - Functional-Hardwaresignature: {0}", calculatedSignaturesWithoutCompensatingIntegration.HardwareFunctionalSignature));
         sb.AppendLine(string.Format("    - Functional-Softwaresignature: {0}", calculatedSignaturesWithoutCompensatingIntegration.SoftwareFunctionalSignature));
         sb.AppendLine(string.Format("   System-Overallsignature : {0}", calculatedSignaturesWithoutCompensatingIntegration.OverallSystemSignature));
         sb.AppendLine(string.Format("    - System-Hardwaresignature: {0}", calculatedSignaturesWithoutCompensatingIntegration.HardwareSystemSignature));
         sb.AppendLine(string.Format("    - System-Softwaresignature: {0}", calculatedSignaturesWithoutCompensatingIntegration.SoftwareSystemSignature));

         return sb.ToString();
      }

      private string GetAllCodedSignatures()
      {
         StringBuilder sb = new StringBuilder();
         sb.AppendLine(" Coded");
         sb.AppendLine(string.Format("   Functional-Overallsignature : {0}", m_FCpu.FailsafeProgram.OverallSignature));
         sb.AppendLine(string.Format("   System-Overallsignature: {0}", m_FCpu.FailsafeProgram.OverallSystemSignature));

         return sb.ToString();
      }

      private string GetAllFccValues()
      {
         StringBuilder sb = new StringBuilder();

         uint fccValue = m_SignatureService.CalculateFccValue(m_FCpu);
         uint fccActual = m_SignatureService.CalculateFccActual(m_FCpu, true);
         // Unlike the two values calculated by the signature service, the compensation is read
         // back from a block of the program.
         uint fccCompensation = ReadFccCompensationFromDb(m_FCpu);

         sb.AppendLine("FCC");
         sb.AppendLine(string.Format(" FCCValue : {0}", fccValue));
         sb.AppendLine(string.Format(" FCCActual : {0}", fccActual));
         sb.AppendLine(string.Format(" FCC-Compensation: {0}", fccCompensation));

         return sb.ToString();
      }

      private uint ReadFccCompensationFromDb(IFCpu fCpu)
      {
         // Takes the FunctionalSignature from the system info block's IBlockSignatureSupplement.
         // GetSystemInfoDb throws a FailsafeException first when no such block is used.
         return GetSystemInfoDb(fCpu).GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value;
      }

      private IFBlock GetSystemInfoDb(IFCpu fcpu)
      {
         // Returns the first used block whose extension is an IFSystemInfoDb, and any later
         // matches are ignored.
         foreach (IFBlock availableSysInfoDb in fcpu.FailsafeProgram.UsedFBlocks)
         {
            if (availableSysInfoDb.FBlockExtension is IFSystemInfoDb)
            {
               return availableSysInfoDb;
            }
         }
         throw new FailsafeException("No system info DB available."); // ReSharper disable once LocalizableElement
      }

      private string GetRtgSysInfoStoredInfos(IFProgram program, IFRuntimegroup runtimegroup)
      {
         return ReadRtgInfos(GetRtgSysInfo(runtimegroup), program, runtimegroup);
      }

      private string GetRtgInfos()
      {
         StringBuilder sb = new StringBuilder();
         sb.AppendLine("Runtimegroup-Infos");

         // Each runtimegroup gets a name line followed by its comparison lines. GetRtgSysInfo
         // throws when a group lacks a Control1 instance, and that aborts the whole report.
         foreach (IFRuntimegroup rtg in m_FCpu.FailsafeProgram.Runtimegroups)
         {
            sb.AppendLine(" Runtimegroup: " + rtg.Name);
            sb.Append(GetRtgSysInfoStoredInfos(m_FCpu.FailsafeProgram, rtg));
         }
         return sb.ToString();
      }

      private string ReadRtgInfos(IFBlock rtgSysInfoBlock, IFProgram program, IFRuntimegroup runtimegroup)
      {
         StringBuilder sb = new StringBuilder();

         IEnumerable<Tuple<string, Func<IFProgram, IFRuntimegroup, long>>> memberToUpdate;

         // When the updater cannot be obtained, the group adds nothing beyond its name line.
         if (TryGetMemberToUpdate(out memberToUpdate))
         {
            sb.AppendLine("  Block: '" + rtgSysInfoBlock.Name + "'");

            foreach (Tuple<string, Func<IFProgram, IFRuntimegroup, long>> tuple in memberToUpdate)
            {
               ICompileInterfaceMember member;
               // Members missing from the block's compile interface are skipped without output, so
               // fewer lines than listed members may appear.
               if (m_DataMemberResolver.TryResolveCompileInterfaceMember(
                  rtgSysInfoBlock.CompileInterface, tuple.Item1, out member))
               {
                  long dbValue = m_DataMemberResolver
                     .ResolveDataMember(member)
                     .GetValue<long>();

                  // The setpoint comes from the updater's delegate for this member, evaluated for
                  // the current program and group. For example, setpoint 5 against stored 5 prints
                  // OK, while 5 against 6 prints ERROR.
                  long rtgSetpointValue = tuple.Item2(program, runtimegroup);
                  string compareResult = rtgSetpointValue == dbValue ? "OK" : "ERROR";

                  // ReSharper disable once LocalizableElement
                  sb.AppendLine(string.Format("   - '{0}': SetPoint: {1} - Stored: {2} ==> {3}", tuple.Item1, rtgSetpointValue, dbValue, compareResult));
               }
            }
         }
         return sb.ToString();
      }

      private bool TryGetMemberToUpdate(out IEnumerable<Tuple<string, Func<IFProgram, IFRuntimegroup, long>>> memberToUpdate)
      {
         // Gets the updater by invoking a factory method by its private name, then reads the
         // updater's private member list field. The lookup therefore depends on both names
         // matching at runtime, not at compile time.
         ISystemSignatureUpdater systemSignatureUpdater = (ISystemSignatureUpdater) FailsafeReflectionHelper.CallPrivateMethodWithReturnValue(m_PlusCompileBlFactory, "GetSystemSignatureUpdater", new object[0]);
         if (systemSignatureUpdater != null)
         {
            // Each tuple pairs a member name in the runtimegroup's control block with a delegate
            // that computes the expected value for it.
            memberToUpdate = FailsafeReflectionHelper.GetPrivateField<IList<Tuple<string, Func<IFProgram, IFRuntimegroup, long>>>>(systemSignatureUpdater, "m_MemberToUpdate");
            return true;
         }
         memberToUpdate = null;
         return false;
      }


      private IFBlock GetRtgSysInfo(IFRuntimegroup runtimegroup)
      {
         // Control1Instance serves as the runtimegroup's info block. A group without one fails the
         // report with the same message used for a missing system info DB.
         if (runtimegroup.ControlBlocks.HasControl1Instance)
         {
            return runtimegroup.ControlBlocks.Control1Instance;
         }
         throw new FailsafeException("No system info DB available."); // ReSharper disable once LocalizableElement
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (m_Components != null))
         {
            m_Components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         m_TextBox1 = new TextBox();
         m_ButtonStart = new Button();
         m_TextBoxPlc = new TextBox();
         Label lblPlc = new System.Windows.Forms.Label();
         SuspendLayout();
         // 
         // lblPlc
         // 
         lblPlc.AutoSize = true;
         lblPlc.Location = new System.Drawing.Point(20, 12);
         lblPlc.Name = "lblPlc";
         lblPlc.Size = new System.Drawing.Size(30, 13);
         lblPlc.TabIndex = 2;
         lblPlc.Text = "PLC:";
         // 
         // m_TextBox1
         // 
         m_TextBox1.Anchor = ((AnchorStyles) (((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right))));
         m_TextBox1.Location = new System.Drawing.Point(14, 39);
         m_TextBox1.Multiline = true;
         m_TextBox1.Name = "m_TextBox1";
         m_TextBox1.ScrollBars = ScrollBars.Both;
         m_TextBox1.Size = new System.Drawing.Size(478, 405);
         m_TextBox1.TabIndex = 0;
         m_TextBox1.WordWrap = false;
         // 
         // m_ButtonStart
         // 
         m_ButtonStart.Anchor = ((AnchorStyles) (((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
         m_ButtonStart.Location = new System.Drawing.Point(74, 450);
         m_ButtonStart.Name = "m_ButtonStart";
         m_ButtonStart.Size = new System.Drawing.Size(334, 26);
         m_ButtonStart.TabIndex = 1;
         m_ButtonStart.Text = "Collect";
         m_ButtonStart.UseVisualStyleBackColor = true;
         m_ButtonStart.Click += new EventHandler(ButtonStart_Click);
         // 
         // m_TextBoxPlc
         // 
         m_TextBoxPlc.Location = new System.Drawing.Point(62, 11);
         m_TextBoxPlc.Name = "m_TextBoxPlc";
         m_TextBoxPlc.ReadOnly = true;
         m_TextBoxPlc.Size = new System.Drawing.Size(190, 20);
         m_TextBoxPlc.TabIndex = 3;
         // 
         // ProgramSignatureViewForm
         // 
         DpiAwarenessHelper.ApplyAutoScaleDimension(this, new SizeF(6F, 13F));
         DpiAwarenessHelper.ApplyAutoScaleMode(this, AutoScaleMode.Font);
         ClientSize = new System.Drawing.Size(504, 488);
         Controls.Add(m_TextBoxPlc);
         Controls.Add(lblPlc);
         Controls.Add(m_ButtonStart);
         Controls.Add(m_TextBox1);
         Name = "ProgramSignatureViewForm";
         Text = "FProgram-SignatureViewer";
         ResumeLayout(false);
         PerformLayout();
      }
      #endregion
   }
}

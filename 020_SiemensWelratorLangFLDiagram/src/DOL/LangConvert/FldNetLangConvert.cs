/*
 * Converts an FLD network in place from its current programming language (LAD or FBD, classic or
 * IEC, and the F_ variants) to a requested one, and inserts single-input AND gates between
 * references and the wires they feed. Convert clears the net's variables, branches on the source
 * language and then on the destination, and hands each language pair to a dedicated converter
 * class. Net.Language changes only when that converter reports success. Multi-step targets call
 * Convert again through an intermediate language, and afterwards Convert writes each reference
 * back into its wire's client data. The extension class at the end builds a new converter for
 * every call, so no state carries over between calls.
 */
using Siemens.Welrator.Lang.BlockHandling.DOL.Utilities;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOL;
using Siemens.Welrator.Lang.FLD.TextLad.Internal;
using Siemens.Welrator.Lang.FLD.TextLad.Parser.Impl;
using Siemens.Welrator.Lang.FLD.TextLad.TIA.Internal;
using Siemens.Welrator.Lang.FLD.TextLad.Utilities.Internal;
using Siemens.Welrator.Lang.FLD.TextLad.Utilities.Internal.Meta.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.FBDClassicToFBDIec;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.FBDIecToFBDClassic;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.FBDToLAD;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.LADClassicToFBDClassic;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.LADClassicToLADIec;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.LADIecToFBDIec;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.LADIecToLADClassic;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.TreeToFup;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusParserGeneratorUtils.Private;
using Siemens.Welrator.Lang.FLDiagram.DOL.SourceConverter;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert
{
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FupSource;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FupSource.Private.Model;
    using Siemens.Welrator.PlcLanguages.BlockProxy;
    using Siemens.Welrator.PlcLanguages.Private.ExternalInternalAssignment;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Works as a dispatcher over one net. Every conversion reads and rewrites the same IFLDNet,
    /// and the pin identifiers below are the only other per-instance state besides the compile
    /// unit.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Highly collaborative.")]
    internal class FldNetLangConvert
    {
        /// <summary>
        /// The net that all conversions change in place. The constructor guarantees it is never
        /// null.
        /// </summary>
        private IFLDNet m_Net;
        /// <summary>
        /// Stored as passed in. Unlike the net, it is not checked for null.
        /// </summary>
        private ICompileUnit m_CompileUnit;

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FldNetLangConvert"/> class.
        /// </summary>
        /// <param name="net">The net.</param>
        /// <exception cref="System.ArgumentNullException">net</exception>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public FldNetLangConvert(IFLDNet net, ICompileUnit compileUnit)
        {
            // The net is checked before it is stored because every member dereferences it without
            // further checks.
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }

            this.m_Net = net;
            this.m_CompileUnit = compileUnit;
        }

        #endregion constructor

        #region private properts

        private IFLDNet Net
        {
            get { return this.m_Net; }
        }

        /// <summary>
        /// Creates the gate and the extra wire in InsertSingleInputANDBetweenRefAndTab, appending
        /// them to the net.
        /// </summary>
        private IFLDNetBuilderHelper NetBuilder
        {
            get { return this.Net.NetBuilder; }
        }

        #endregion private props

        #region private consts

        /// <summary>
        /// Output pin Q of a gate. Field initializers run before the constructor body, so all three
        /// pin IDs are ready before any method is called.
        /// </summary>
        private IFLDPartConnectionInternalUId m_cPidOut = NetElement.PinID.Get(PinNames.Q);

        /// <summary>
        /// The unnumbered input pin ID, exposed through cPidIn for callers that add operands.
        /// </summary>
        private IFLDPartConnectionInternalUId m_cPidIn = NetElement.PinID.Get(PinNames.Input);

        /// <summary>
        /// Input pin number 1. InsertSingleInputANDBetweenRefAndTab wires the reference to this pin
        /// of the one-input gate.
        /// </summary>
        private IFLDPartConnectionInternalUId m_cPidIn1 = new NetElement.NumberedPinID(PinNames.Input, 1);

        /// <summary>
        /// cPidOut is the pin of an element, which return the logic conjuction
        /// of ALL input pins.
        /// </summary>
		protected IFLDPartConnectionInternalUId cPidOut
        {
            get { return this.m_cPidOut; }
        }

        /// <summary>
        /// cPidIn is the pin of an element, on which all operands will be added.
        /// </summary>
        protected IFLDPartConnectionInternalUId cPidIn
        {
            get { return this.m_cPidIn; }
        }

		/// <summary>
		/// cPidIn1 is the pin of an element, on which the first operand will be added.
		/// It is the input pin with the number 1.
		/// </summary>
		protected IFLDPartConnectionInternalUId cPidIn1
        {
            get { return this.m_cPidIn1; }
        }

        #endregion

        #region ld network updates

        /// <summary>
        /// Re-links each reference to its wire after a conversion, which may have rebuilt wires. It
        /// requires that every wire attached to a reference carries IPlusGeneratorWireData as
        /// client data, otherwise the cast throws.
        /// </summary>
        private void UpdateReferencePropertyOfWires()
        {
            foreach (IFLDReference r in this.Net.References.Values)
            {
                // References without a wire are skipped, so they keep no wire link.
                if (r.Wire != null)
                {
                    ((IPlusGeneratorWireData)r.Wire.ClientData).Reference = r;
                }
            }
        }

        #endregion

        #region language conversion

        /// <summary>
        /// LAD Classic --> FBD Classic
        /// </summary>
        private bool LADClassicToFBDClassic(bool assumePlusTarget)
        {
            // Each wrapper builds a new converter over the same net and returns its success flag.
            // The wrapper never sets Net.Language itself; the ConvertFrom methods do that only
            // when the flag is true.
            LADClassicToFBDClassicLanguageConvert ladClassicToFBDClassic = new LADClassicToFBDClassicLanguageConvert(this.Net);
            return ladClassicToFBDClassic.LADClassicToFBDClassic(assumePlusTarget);
        }//LADClassicToFBDClassic()

        /// <summary>
        /// LAD Iec --> LAD Classic
        /// </summary>
        private bool LADIecToLADClassic(bool assumePlusTarget)
        {
            // assumePlusTarget is passed only to the two converters that take it: LAD classic to
            // FBD classic, and LAD IEC to LAD classic.
            LADIecToLADClassicLanguageConvert ladIecToLADClassic = new LADIecToLADClassicLanguageConvert(this.Net);
            return ladIecToLADClassic.LADIecToLADClassic(assumePlusTarget);
        }//LADIecToLADClassic()

        /// <summary>
        /// LAD Classic --> LAD Iec
        /// </summary>
        private bool LADClassicToLADIec()
        {
            LADClassicToLADIecLanguageConvert ladClassicToLADIec = new LADClassicToLADIecLanguageConvert(this.Net);
            return ladClassicToLADIec.LADClassicToLADIec();
        }//LADClassicToLADIec()

        /// <summary>
        /// LAD Iec --> FBD Iec
        /// </summary>
        private bool LADIecToFBDIec()
        {
            LADIecToFBDIecLanguageConvert ladIecToFBDIec = new LADIecToFBDIecLanguageConvert(this.Net);
            return ladIecToFBDIec.LADIecToFBDIec();
        }//LADIecToFBDIec()

        /// <summary>
        /// FBD Classic --> FBD Iec
        /// </summary>
        private bool FBDClassicToFBDIec()
        {
            FBDClassicToFBDIecLanguageConvert fbdClassicToFBDIec = new FBDClassicToFBDIecLanguageConvert(this.Net);
            return fbdClassicToFBDIec.FBDClassicToFBDIec();
        }//FBDClassicToFBDIec()

        /// <summary>
        /// FBD Classic --> LAD Classic
        /// </summary>
        private bool FBDClassicToLADClassic()
        {
            // The FBD-to-LAD converter class serves both the classic and the IEC pair; only the
            // method called on it differs.
            FBDToLADLanguageConvert fbdClassicToLAD = new FBDToLADLanguageConvert(this.Net);
            return fbdClassicToLAD.FBDClassicToLADClassic();
        }//FBDClassicToLADClassic()

        /// <summary>
        /// FBD Iec --> LAD Iec
        /// </summary>
        private bool FBDIecToLADIec()
        {
            FBDToLADLanguageConvert fbdIecToLAD = new FBDToLADLanguageConvert(this.Net);
            return fbdIecToLAD.FBDIecToLADIec();
        }

        /// <summary>
        /// FBD Iec --> FBD Classic
        /// </summary>
        private bool FBDIecToFBDClassic()
        {
            // This instance's InsertSingleInputANDBetweenRefAndTab is passed as a delegate, so the
            // converter can insert the single-input gates on this same net while it runs.
            FBDIecToFBDClassicLanguageConvert fbdIecToFBDClassic = new FBDIecToFBDClassicLanguageConvert(this.Net, InsertSingleInputANDBetweenRefAndTab);
            return fbdIecToFBDClassic.FBDIecToFBDClassic();
        }//FBDIecToFBDClassic()

        /// <summary>
        /// Convert language
        /// </summary>
        private void ConvertFromLanguage(ProgrammingLanguage destLang, bool assumePlusTarget)
        {
            // Branches on the current language. An unlisted source language leaves the net
            // untouched. Convert then returns true only if the destination already equals the
            // current language.
            switch (this.Net.Language)
            {
                case ProgrammingLanguage.LAD_CLASSIC:
                    ConvertFromLAD_CLASSIC(destLang, assumePlusTarget);
                    break;
                case ProgrammingLanguage.LAD_IEC:
                    ConvertFromLAD_IEC(destLang, assumePlusTarget);
                    break;
                case ProgrammingLanguage.FBD_CLASSIC:
                    ConvertFromFBD_CLASSIC(destLang, assumePlusTarget);
                    break;
                case ProgrammingLanguage.FBD_IEC:
                    ConvertFromFBD_IEC(destLang, assumePlusTarget);
                    break;
                case ProgrammingLanguage.F_LAD:
                    ConvertFromF_LAD(destLang, assumePlusTarget);
                    break;
                case ProgrammingLanguage.F_FBD:
                    ConvertFromF_FBD(destLang, assumePlusTarget);
                    break;
                case ProgrammingLanguage.F_LAD_LIB:
                    ConvertFromF_LAD_LIB(destLang, assumePlusTarget);
                    break;
                case ProgrammingLanguage.F_FBD_LIB:
                    ConvertFromF_FBD_LIB(destLang, assumePlusTarget);
                    break;
                default:
                    break;
            }
        }//ConvertFromLanguage()

        /// <summary>
        /// Convert from LAD Classic
        /// </summary>
        private void ConvertFromLAD_CLASSIC(ProgrammingLanguage destLang, bool assumePlusTarget)
        {
            // A destination that equals the source, or that has no case here (for example
            // LAD_CLASSIC or F_FBD_LIB), changes nothing. Convert(LAD_CLASSIC) on a LAD_CLASSIC
            // net therefore still returns true.
            switch (destLang)
            {
                case ProgrammingLanguage.FBD_CLASSIC: //LADClassicToFBDClassic()
                    if (LADClassicToFBDClassic(assumePlusTarget))
                    {
                        this.Net.Language = ProgrammingLanguage.FBD_CLASSIC;
                    }
                    break;
                case ProgrammingLanguage.FBD_IEC:
                    // Goes through FBD classic. The || short-circuits, so the second step runs
                    // only if the first succeeded. If the first step fails, the label is still
                    // LAD_CLASSIC and nothing is undone. If only the second fails, the net is
                    // labelled FBD_CLASSIC and is converted back to LAD_CLASSIC. Each nested
                    // Convert clears variables and re-links references again.
                    if (!this.Convert(ProgrammingLanguage.FBD_CLASSIC, false) || !this.Convert(ProgrammingLanguage.FBD_IEC, false))
                    {
                        if (this.Net.Language != ProgrammingLanguage.LAD_CLASSIC)
                        {
                            this.Convert(ProgrammingLanguage.LAD_CLASSIC, false);
                        }
                    }
                    break;
                case ProgrammingLanguage.LAD_IEC:
                    if (this.LADClassicToLADIec())
                    {
                        this.Net.Language = ProgrammingLanguage.LAD_IEC;
                    }
                    break;
                // F_LAD and F_LAD_LIB are reached by relabelling alone, with no structural
                // conversion.
                case ProgrammingLanguage.F_LAD:
                    this.Net.Language = ProgrammingLanguage.F_LAD;
                    break;
                case ProgrammingLanguage.F_LAD_LIB:
                    this.Net.Language = ProgrammingLanguage.F_LAD_LIB;
                    break;
                case ProgrammingLanguage.F_FBD:
                    // F_FBD uses the same structural conversion as FBD_CLASSIC and differs only in
                    // the label set on success.
                    if (this.LADClassicToFBDClassic(assumePlusTarget))
                    {
                        this.Net.Language = ProgrammingLanguage.F_FBD;
                    }
                    break;
            }
        }//ConvertFromLAD_CLASSIC()

        /// <summary>
        /// Convert from LAD Iec
        /// </summary>
        private void ConvertFromLAD_IEC(ProgrammingLanguage destLang, bool assumePlusTarget)
        {
            // The LAD IEC source has no F_ destinations. Any such request leaves the language
            // unchanged and Convert returns false.
            switch (destLang)
            {
                case ProgrammingLanguage.LAD_CLASSIC:
                    if (this.LADIecToLADClassic(assumePlusTarget))
                    {
                        this.Net.Language = ProgrammingLanguage.LAD_CLASSIC;
                    }
                    break;
                case ProgrammingLanguage.FBD_IEC:
                    if (this.LADIecToFBDIec())
                    {
                        this.Net.Language = ProgrammingLanguage.FBD_IEC;
                    }
                    break;
                case ProgrammingLanguage.FBD_CLASSIC:
                    // Goes through LAD classic. If only the second step fails, the net is
                    // converted back from LAD_CLASSIC to LAD_IEC. The inner steps always pass
                    // false for assumePlusTarget.
                    if (!this.Convert(ProgrammingLanguage.LAD_CLASSIC, false) || !this.Convert(ProgrammingLanguage.FBD_CLASSIC, false))
                    {
                        if (this.Net.Language != ProgrammingLanguage.LAD_IEC)
                        {
                            this.Convert(ProgrammingLanguage.LAD_IEC, false);
                        }
                    }
                    break;
            }
        }//ConvertFromLAD_IEC()

        /// <summary>
        /// Convert from FBD Classic
        /// </summary>
        private void ConvertFromFBD_CLASSIC(ProgrammingLanguage destLang, bool assumePlusTarget)
        {
            // The FBD classic source supports the most destinations: direct converters, two-step
            // chains, and F_ labels that need either a LAD conversion or just a relabel.
            switch (destLang)
            {
                case ProgrammingLanguage.LAD_CLASSIC:
                    if (this.FBDClassicToLADClassic())
                    {
                        this.Net.Language = ProgrammingLanguage.LAD_CLASSIC;
                    }
                    break;
                case ProgrammingLanguage.FBD_IEC:
                    if (this.FBDClassicToFBDIec())
                    {
                        this.Net.Language = ProgrammingLanguage.FBD_IEC;
                    }
                    break;
                case ProgrammingLanguage.LAD_IEC:
                    // LAD_IEC is reached through FBD_IEC rather than through LAD_CLASSIC. If only
                    // the second step fails, the net is converted back to FBD_CLASSIC.
                    if (!this.Convert(ProgrammingLanguage.FBD_IEC, false) || !this.Convert(ProgrammingLanguage.LAD_IEC, false))
                    {
                        if (this.Net.Language != ProgrammingLanguage.FBD_CLASSIC)
                        {
                            this.Convert(ProgrammingLanguage.FBD_CLASSIC, false);
                        }
                    }
                    break;
                // F_LAD uses the FBD classic to LAD classic converter and then applies the F_LAD
                // label instead of LAD_CLASSIC.
                case ProgrammingLanguage.F_LAD:
                    if (this.FBDClassicToLADClassic())
                    {
                        this.Net.Language = ProgrammingLanguage.F_LAD;
                    }
                    break;
                case ProgrammingLanguage.F_FBD:
                    this.Net.Language = ProgrammingLanguage.F_FBD;
                    break;
                case ProgrammingLanguage.F_LAD_LIB:
                    // This case goes through a full nested Convert rather than a direct converter
                    // call, and it is the only nested call here that forwards assumePlusTarget. On
                    // failure the F_LAD_LIB label is not applied and no conversion back is
                    // attempted.
                    if (this.Convert(ProgrammingLanguage.LAD_CLASSIC, assumePlusTarget))
                    {
                        this.Net.Language = ProgrammingLanguage.F_LAD_LIB;
                    }
                    break;
                case ProgrammingLanguage.F_FBD_LIB:
                    this.Net.Language = ProgrammingLanguage.F_FBD_LIB;
                    break;
            }
        }//ConvertFromFBD_CLASSIC()

        /// <summary>
        /// Convert from FBD Iec
        /// </summary>
        private void ConvertFromFBD_IEC(ProgrammingLanguage destLang, bool assumePlusTarget)
        {

            // assumePlusTarget is not used on this path, because none of the FBD IEC converters
            // take it.
            switch (destLang)
            {
                case ProgrammingLanguage.LAD_CLASSIC:
                    // Goes through FBD classic. If only the second step fails, the net is
                    // converted back from FBD_CLASSIC to FBD_IEC.
                    if (!this.Convert(ProgrammingLanguage.FBD_CLASSIC, false) || !this.Convert(ProgrammingLanguage.LAD_CLASSIC, false))
                    {
                        if (this.Net.Language != ProgrammingLanguage.FBD_IEC)
                        {
                            this.Convert(ProgrammingLanguage.FBD_IEC, false);
                        }
                    }
                    break;
                case ProgrammingLanguage.LAD_IEC:
                    if (this.FBDIecToLADIec())
                    {
                        this.Net.Language = ProgrammingLanguage.LAD_IEC;
                    }
                    break;
                case ProgrammingLanguage.FBD_CLASSIC:
                    if (this.FBDIecToFBDClassic())
                    {
                        this.Net.Language = ProgrammingLanguage.FBD_CLASSIC;
                    }
                    break;
            }
        }//ConvertFromFBD_IEC()

        /// <summary>
        /// Convert from F_LAD
        /// </summary>
        private void ConvertFromF_LAD(ProgrammingLanguage destLang, bool assumePlusTarget)
        {
            // An F_LAD net is treated as LAD classic content. The LAD_CLASSIC target is a relabel,
            // and both FBD targets run the LAD classic to FBD classic converter.
            switch (destLang)
            {
                case ProgrammingLanguage.LAD_CLASSIC:
                    this.Net.Language = ProgrammingLanguage.LAD_CLASSIC;
                    break;

                case ProgrammingLanguage.FBD_CLASSIC:
                    if (this.LADClassicToFBDClassic(assumePlusTarget))
                    {
                        this.Net.Language = ProgrammingLanguage.FBD_CLASSIC;
                    }
                    break;
                case ProgrammingLanguage.F_FBD:
                    if (this.LADClassicToFBDClassic(assumePlusTarget))
                    {
                        this.Net.Language = ProgrammingLanguage.F_FBD;
                    }
                    break;
            }
        }//ConvertFromF_LAD()

        /// <summary>
        /// Convert from F_FBD
        /// </summary>
        private void ConvertFromF_FBD(ProgrammingLanguage destLang, bool assumePlusTarget)
        {
            // An F_FBD net is treated as FBD classic content. Only FBD_CLASSIC (relabel) and F_LAD
            // (structural conversion) are handled.
            switch (destLang)
            {
                case ProgrammingLanguage.FBD_CLASSIC:
                    this.Net.Language = ProgrammingLanguage.FBD_CLASSIC;
                    break;

                case ProgrammingLanguage.F_LAD:
                    if (this.FBDClassicToLADClassic())
                    {
                        this.Net.Language = ProgrammingLanguage.F_LAD;
                    }
                    break;
            }
        }//ConvertFromF_FBD()

        /// <summary>
        /// Convert from F_LAD_LIB
        /// </summary>
        private void ConvertFromF_LAD_LIB(ProgrammingLanguage destLang, bool assumePlusTarget)
        {

            // An F_LAD_LIB net can be relabelled to F_LAD or LAD_CLASSIC. F_FBD_LIB needs a real
            // conversion through the classic languages.
            switch (destLang)
            {
                case ProgrammingLanguage.F_LAD:
                    this.Net.Language = ProgrammingLanguage.F_LAD;
                    break;

                case ProgrammingLanguage.LAD_CLASSIC:
                    this.Net.Language = ProgrammingLanguage.LAD_CLASSIC;
                    break;

                case ProgrammingLanguage.F_FBD_LIB:
                    // Trace for an F_LAD_LIB net. The first nested Convert relabels it LAD_CLASSIC
                    // and returns true. The second runs the LAD classic to FBD classic converter.
                    // Only when both succeed is the label changed to F_FBD_LIB. If the second step
                    // fails, the net stays labelled LAD_CLASSIC, because no conversion back is
                    // attempted.
                    if (this.Convert(ProgrammingLanguage.LAD_CLASSIC, false) && this.Convert(ProgrammingLanguage.FBD_CLASSIC, false))
                    {
                        this.Net.Language = ProgrammingLanguage.F_FBD_LIB;
                    }
                    break;
            }
        }//ConvertFromF_LAD_LIB()

        /// <summary>
        /// Convert from F_FBD_LIB
        /// </summary>
        private void ConvertFromF_FBD_LIB(ProgrammingLanguage destLang, bool assumePlusTarget)
        {
            // This mirrors the F_LAD_LIB case. F_FBD and FBD_CLASSIC are relabels, and F_LAD_LIB
            // goes through FBD_CLASSIC and then LAD_CLASSIC.
            switch (destLang)
            {
                case ProgrammingLanguage.F_FBD:
                    this.Net.Language = ProgrammingLanguage.F_FBD;
                    break;
                case ProgrammingLanguage.FBD_CLASSIC:
                    this.Net.Language = ProgrammingLanguage.FBD_CLASSIC;
                    break;

                case ProgrammingLanguage.F_LAD_LIB:
                    if (this.Convert(ProgrammingLanguage.FBD_CLASSIC, false) && this.Convert(ProgrammingLanguage.LAD_CLASSIC, false))
                    {
                        this.Net.Language = ProgrammingLanguage.F_LAD_LIB;
                    }
                    break;
            }
        }//ConvertFromF_FBD_LIB()

        #endregion

        #region XML serializing

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are removed unless the
        /// WRITEDEBUGXML symbol is defined where they are compiled.
        /// </summary>
        [Conditional("WRITEDEBUGXML")]
        private void WriteDebugXml(string path_out)
        {
            // The file is written as UTF-8 with indentation, so the net's serialized XML can be
            // read and compared.
            using (var writer = new XmlTextWriter(path_out, Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                this.Net.Serialization.WriteXml(writer, null);
                writer.Close();
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Public function for converting language.
        /// </summary>
        public bool Convert(ProgrammingLanguage destLang, bool assumePlusTarget = false)
        {
            //remove ExternalVariables
            this.Net.ClearVariables();

            // Rewrites the net and its Language property in place. Nested Convert calls made from
            // here repeat the clearing and re-linking for each step.
            ConvertFromLanguage(destLang, assumePlusTarget);

            // Runs after every attempt, successful or not, so references stay linked to whatever
            // wires the conversion left.
            this.UpdateReferencePropertyOfWires();

            // Success is judged only by the resulting label. A converter that fails leaves the
            // label unchanged, so the result is false unless the destination was already the
            // current language.
            return (destLang == this.Net.Language);
        }//Convert()

        /// <summary>
        /// Insert AND with one input between a reference and a tab connector
        /// </summary>
        /// <returns>Number of converted wires</returns>
        public int InsertSingleInputANDBetweenRefAndTab()
        {
            // Counts the wires that get a new gate. Zero means no wire matched.
            int numConvertedWires = 0;

            // The wires are iterated over an array snapshot because the loop creates new wires.
            // Changing the live Wires collection while enumerating it would throw, and the
            // snapshot also keeps new wires from being visited.
            foreach (IFLDWire wire in this.Net.Wires.Values.ToArray())
            {
                // A wire matches when it has more than two connections and a reference as its
                // first connection. A wire with only a reference and one other end is left
                // unchanged.
                if (wire.AccessHelper.ConnectionCount > 2 && wire.Connections[0] is IFLDReference) //ignore reference itself
                {
                    // Example: a wire [R, T, X] with reference R becomes [gate.Q, T, X]. A new
                    // wire [R, gate.In1] is created, and the count goes up by one.
                    numConvertedWires++;

                    //append a a AND gate
                    IFLDPart flipFlop = NetBuilder.CreatePartForBooleanLogic(null, GateTypeInternal.A, 1, ElementAddMode.Append, -1);

                    //append wire
                    IFLDWire parentWire = NetBuilder.CreateWire(null, ElementAddMode.Append, -1);
                    // The new wire starts from the same reference, taking over the role the
                    // original wire had.
                    parentWire.WireBuilder.AddConnection((IFLDReference)wire.Connections[0], ElementAddMode.Append, -1);
                    // Input 1 is connected on both sides: the part points to the wire, and the
                    // wire lists the part's pin.
                    flipFlop.SetConnection(this.cPidIn1, parentWire);
                    parentWire.AddPart(flipFlop, this.cPidIn1, false);

                    // The gate's output pin now points to the original wire. The wire's own
                    // connection list is adjusted in the next two steps.
                    flipFlop.SetConnection(this.cPidOut, wire); //set AND gate as source for the wire

                    // Index 0 held the reference, which now feeds the new wire. Removing it here
                    // must happen before the prepend, so the gate output does not end up at index
                    // 1.
                    wire.WireBuilder.Remove(0);

                    // The connection object returned by SetConnection with true is prepended, so
                    // the gate output becomes the wire's first connection. This takes the place
                    // the reference held.
                    wire.WireBuilder.AddConnection(flipFlop.SetConnection(this.cPidOut, wire, true), ElementAddMode.Prepend, -1); //add the AND gate output as first connection of the wire
                }
            }

            return numConvertedWires;
        }//InsertSingleInputANDBetweenRefAndTab()

        /// <summary>
        /// The tree to fup. Converts tree like structered wire segments
        /// to bricks.
        /// </summary>
        public bool TreeToFup()
        {
            // Converts tree-shaped wire segments into boxes, delegating to
            // TreeToFupLanguageConvert, and returns its success flag.
            TreeToFupLanguageConvert treeToFup = new TreeToFupLanguageConvert(this.Net);
            return treeToFup.TreeToFup();
        }

        /// <summary>
        /// This method updates the connection of the wire segment
        /// when a new part is added.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public void UpdateConnection(IFLDWire wire, int index, IFLDPart part, IFLDPartConnectionInternalUId pid)
        {
            // Delegates to a new LangConvertBase over the same net. The arguments are passed
            // through unchecked.
            LangConvertBase langConvertBase = new LangConvertBase(this.Net);
            langConvertBase.UpdateConnection(wire, index, part, pid);
        }//UpdateConnection()

        #endregion

    }//FldNetLangConvert


    /// <summary>
    /// Exposes the converter as extension methods on IFLDNet. Each call builds a new
    /// FldNetLangConvert, so no pin IDs or other state are shared between calls.
    /// </summary>
    internal static class NetLangConvertExtension
    {
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		private static FldNetLangConvert GetNewFldNetLangConvert(this IFLDNet net)
        {
            // The net is checked here because net.Dependency is dereferenced below, before the
            // constructor's own null check could run.
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }
            // The compile unit is taken from the net's dependency, so callers never pass it.
            return new FldNetLangConvert(net, net.Dependency.CompileUnit);
        }//GetNewFldNetLangConvert()

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static bool Convert(this IFLDNet net, ProgrammingLanguage destLang, bool assumePlusTarget = false)
        {
            // The optional assumePlusTarget defaults to false here too, matching the instance
            // method's default.
            return net.GetNewFldNetLangConvert().Convert(destLang, assumePlusTarget);
        }//Convert()

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static int InsertSingleInputANDBetweenRefAndTab(this IFLDNet net)
        {
            // Returns the number of wires that received a single-input gate.
            return net.GetNewFldNetLangConvert().InsertSingleInputANDBetweenRefAndTab();
        }//InsertSingleInputANDBetweenRefAndTab()

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static bool TreeToFup(this IFLDNet net)
        {
            return net.GetNewFldNetLangConvert().TreeToFup();
        }//TreeToFup()

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static void UpdateConnection(this IFLDNet net, IFLDWire wire, int index, IFLDPart part, IFLDPartConnectionInternalUId pid)
        {
            net.GetNewFldNetLangConvert().UpdateConnection(wire, index, part, pid);
        }//UpdateConnection()

    }//NetLangConvertExtension
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions.Fld {
  /// <summary>
  /// Gibt für alle FLD-Gates an, welche Register sie lesen oder schreiben.
  /// Die verwendeten und geschriebenen Register dieser Gates sind in Dictionaries hinterlegt.
  /// </summary>
  internal class FLDInstructionAnalyzer : IFLDInstructionAnalyzer {

    #region FLD-Gates and used Registers
    /// <summary>
    /// Die Liste der FLD-Gates (Key) und ihre verwendeten Register (Value).
    /// </summary>
    private readonly Dictionary<GateTypeInternal, Mc7RegisterSet> m_FLDGateRegUse = new Dictionary<GateTypeInternal, Mc7RegisterSet> {
      { GateTypeInternal.CASE_197, Mc7RegisterSet.NONE },
      { GateTypeInternal.INCLUSIVE_OR, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_24, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_22, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_38, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_50, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.CASE_21, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_23, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_120, Mc7RegisterSet.AR1 },
      { GateTypeInternal.CASE_140, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_108, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_13, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_81, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_32, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_72, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_78, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_77, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_79, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_76, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_55, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.CASE_71, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_31, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_168, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_156, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.CASE_19, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_151, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_150, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_152, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_12, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_80, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_11, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_135, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_154, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_130, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_112, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_41, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_153, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_59, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_113, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS },
      { GateTypeInternal.CASE_28, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_43, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_107, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_124, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_125, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_138, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_139, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_56, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_33, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_29, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_63, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_117, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS },
      { GateTypeInternal.CASE_166, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_167, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_61, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_115, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS },
      { GateTypeInternal.CASE_93, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_134, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_123, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_131, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_17, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_142, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_190, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_90, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_91, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_64, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_118, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS },
      { GateTypeInternal.CASE_57, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_155, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_109, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_27, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_169, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_62, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_116, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS },
      { GateTypeInternal.CASE_54, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.CASE_174, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_102, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_101, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_103, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_100, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_128, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_53, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.CASE_42, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_14, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_136, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_137, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_40, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_111, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_68, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_70, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_66, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_60, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_114, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS },
      { GateTypeInternal.CASE_16, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_164, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_127, Mc7RegisterSet.NONE },
      { GateTypeInternal.NAND, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_133, Mc7RegisterSet.NONE },
      { GateTypeInternal.EXLUSIVE_OR, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_132, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_105, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_106, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_51, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.CASE_122, Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_143, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_121, Mc7RegisterSet.OVERFLOW },
      { GateTypeInternal.CASE_67, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_69, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_65, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_170, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_171, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_88, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_145, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_74, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_129, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_75, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_96, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_97, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_98, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_99, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_58, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_44, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_46, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_34, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_45, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_47, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_5, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_172, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_15, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_89, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_144, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_126, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_87, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_73, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_8, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_84, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_7, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_83, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_110, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.CASE_10, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_86, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_48, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_49, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_18, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_6, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_82, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_25, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_26, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_4, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_9, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_85, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_37, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_39, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_92, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_30, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_141, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_158, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_160, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_173, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_36, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_159, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_157, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_161, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_163, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_162, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_20, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_148, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_147, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_149, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_146, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_94, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_35, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_119, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_165, Mc7RegisterSet.NONE },
      { GateTypeInternal.AND, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_52, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 }
    };
    #endregion

    #region FLD-Gates and its MC7 3. Single Instructions


    /// <summary>
    /// Die Liste der FLD-Gates (Key) und ihre geschriebenen Register (Value).
    /// </summary>
    private readonly Dictionary<GateTypeInternal, Mc7RegisterSet> m_FLDGateRegDef = new Dictionary<GateTypeInternal, Mc7RegisterSet> {
      { GateTypeInternal.CASE_197, Mc7RegisterSet.NONE },
      { GateTypeInternal.INCLUSIVE_OR, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_24, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_22, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_38, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS |
        Mc7RegisterSet.OVERFLOW | Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_50, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.CASE_21, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_23, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_120, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_140, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_108, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_13, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_81, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_32, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_72, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_78, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_77, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_79, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_76, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_55, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.CASE_71, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_31, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_168, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_156, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.CASE_19, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_151, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_150, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_152, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_12, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_80, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_11, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_135, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_154, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_130, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_112, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_41, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS |
        Mc7RegisterSet.OVERFLOW | Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_153, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_59, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_113, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_28, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_43, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_107, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_124, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_125, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_138, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_139, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_56, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_33, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_29, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_63, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_117, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_166, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_167, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_61, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_115, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_93, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_134, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_123, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_131, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_17, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_142, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_190, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_90, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_91, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_64, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_118, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_57, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_155, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_109, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_27, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_169, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_62, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_116, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_54, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.CASE_174, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_102, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_101, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_103, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_100, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_128, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_53, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.CASE_42, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_14, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_136, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_137, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_40, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS |
        Mc7RegisterSet.OVERFLOW | Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_111, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_68, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_70, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_66, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_60, Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_114, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_16, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_164, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_127, Mc7RegisterSet.NONE },
      { GateTypeInternal.NAND, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_133, Mc7RegisterSet.NONE },
      { GateTypeInternal.EXLUSIVE_OR, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_132, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_105, Mc7RegisterSet.DB_NUM },
      { GateTypeInternal.CASE_106, Mc7RegisterSet.DI_NUM },
      { GateTypeInternal.CASE_51, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 },
      { GateTypeInternal.CASE_122, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_143, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_121, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_67, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_69, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_65, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_170, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_171, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_88, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_145, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_74, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_129, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_75, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_96, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_97, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_98, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_99, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_58, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_44, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_46, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_34, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_45, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_47, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_5, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_172, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_15, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_89, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_144, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_126, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_87, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_73, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_8, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_84, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_7, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_83, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_110, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_10, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_86, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_48, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_49, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_18, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_6, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_82, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_25, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_26, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_4, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_9, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_85, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_37, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_39, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS |
        Mc7RegisterSet.OVERFLOW | Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_92, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_30, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_141, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_158, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_160, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_173, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_36, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_159, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_157, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_161, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_163, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_162, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_20, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.NFL | Mc7RegisterSet.STATUS | Mc7RegisterSet.OVERFLOW |
        Mc7RegisterSet.BIE },
      { GateTypeInternal.CASE_148, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_147, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_149, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_146, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_94, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_35, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.CASE_119, Mc7RegisterSet.NONE },
      { GateTypeInternal.CASE_165, Mc7RegisterSet.ACCU1 },
      { GateTypeInternal.AND, Mc7RegisterSet.RLO },
      { GateTypeInternal.CASE_52, Mc7RegisterSet.ACCU1 | Mc7RegisterSet.ACCU2 }
    };
    #endregion

    #region Dictionaries

    /// <summary>
    /// NFL-Behavior der FLD-Gates.
    /// Gates, die hier nicht eingetragen sind, ignorieren das NFL.
    /// </summary>
    private readonly Dictionary<GateTypeInternal, NFLBehavior> m_NFLBehaviorDict = new Dictionary<GateTypeInternal, NFLBehavior>() {
      {GateTypeInternal.CASE_24, NFLBehavior.RESET},
      {GateTypeInternal.CASE_22, NFLBehavior.RESET},
      {GateTypeInternal.CASE_38, NFLBehavior.RESET},
      {GateTypeInternal.CASE_50, NFLBehavior.RESET},
      {GateTypeInternal.CASE_21, NFLBehavior.RESET},
      {GateTypeInternal.CASE_23, NFLBehavior.RESET},
      {GateTypeInternal.CASE_108, NFLBehavior.RESET},
      {GateTypeInternal.CASE_13, NFLBehavior.RESET},
      {GateTypeInternal.CASE_32, NFLBehavior.RESET},
      {GateTypeInternal.CASE_55, NFLBehavior.RESET},
      {GateTypeInternal.CASE_31, NFLBehavior.RESET},
      {GateTypeInternal.CASE_156, NFLBehavior.RESET},
      {GateTypeInternal.CASE_19, NFLBehavior.RESET},
      {GateTypeInternal.CASE_151, NFLBehavior.RESET},
      {GateTypeInternal.CASE_150, NFLBehavior.RESET},
      {GateTypeInternal.CASE_152, NFLBehavior.RESET},
      {GateTypeInternal.CASE_12, NFLBehavior.RESET},
      {GateTypeInternal.CASE_11, NFLBehavior.RESET},
      {GateTypeInternal.CASE_135, NFLBehavior.RESET},
      {GateTypeInternal.CASE_154, NFLBehavior.RESET},
      {GateTypeInternal.CASE_130, NFLBehavior.RESET},
      {GateTypeInternal.CASE_112, NFLBehavior.RESET},
      {GateTypeInternal.CASE_41, NFLBehavior.RESET},
      {GateTypeInternal.CASE_153, NFLBehavior.RESET},
      {GateTypeInternal.CASE_28, NFLBehavior.RESET},
      {GateTypeInternal.CASE_43, NFLBehavior.RESET},
      {GateTypeInternal.CASE_124, NFLBehavior.RESET},
      {GateTypeInternal.CASE_125, NFLBehavior.RESET},
      {GateTypeInternal.CASE_138, NFLBehavior.RESET},
      {GateTypeInternal.CASE_139, NFLBehavior.RESET},
      {GateTypeInternal.CASE_56, NFLBehavior.RESET},
      {GateTypeInternal.CASE_33, NFLBehavior.RESET},
      {GateTypeInternal.CASE_29, NFLBehavior.RESET},
      {GateTypeInternal.CASE_134, NFLBehavior.RESET},
      {GateTypeInternal.CASE_123, NFLBehavior.RESET},
      {GateTypeInternal.CASE_131, NFLBehavior.RESET},
      {GateTypeInternal.CASE_17, NFLBehavior.RESET},
      {GateTypeInternal.CASE_57, NFLBehavior.RESET},
      {GateTypeInternal.CASE_155, NFLBehavior.RESET},
      {GateTypeInternal.CASE_109, NFLBehavior.RESET},
      {GateTypeInternal.CASE_27, NFLBehavior.RESET},
      {GateTypeInternal.CASE_169, NFLBehavior.RESET},
      {GateTypeInternal.CASE_54, NFLBehavior.RESET},
      {GateTypeInternal.CASE_174, NFLBehavior.RESET},
      {GateTypeInternal.CASE_128, NFLBehavior.RESET},
      {GateTypeInternal.CASE_53, NFLBehavior.RESET},
      {GateTypeInternal.CASE_42, NFLBehavior.RESET},
      {GateTypeInternal.CASE_14, NFLBehavior.RESET},
      {GateTypeInternal.CASE_136, NFLBehavior.RESET},
      {GateTypeInternal.CASE_137, NFLBehavior.RESET},
      {GateTypeInternal.CASE_40, NFLBehavior.RESET},
      {GateTypeInternal.CASE_111, NFLBehavior.RESET},
      {GateTypeInternal.CASE_16, NFLBehavior.RESET},
      {GateTypeInternal.CASE_127, NFLBehavior.RESET},
      {GateTypeInternal.CASE_51, NFLBehavior.RESET},
      {GateTypeInternal.CASE_143, NFLBehavior.RESET},
      {GateTypeInternal.CASE_170, NFLBehavior.RESET},
      {GateTypeInternal.CASE_171, NFLBehavior.RESET},
      {GateTypeInternal.CASE_145, NFLBehavior.RESET},
      {GateTypeInternal.CASE_129, NFLBehavior.RESET},
      {GateTypeInternal.CASE_58, NFLBehavior.RESET},
      {GateTypeInternal.CASE_44, NFLBehavior.RESET},
      {GateTypeInternal.CASE_46, NFLBehavior.RESET},
      {GateTypeInternal.CASE_34, NFLBehavior.RESET},
      {GateTypeInternal.CASE_45, NFLBehavior.RESET},
      {GateTypeInternal.CASE_47, NFLBehavior.RESET},
      {GateTypeInternal.CASE_172, NFLBehavior.RESET},
      {GateTypeInternal.CASE_15, NFLBehavior.RESET},
      {GateTypeInternal.CASE_144, NFLBehavior.RESET},
      {GateTypeInternal.CASE_126, NFLBehavior.RESET},
      {GateTypeInternal.CASE_8, NFLBehavior.RESET},
      {GateTypeInternal.CASE_7, NFLBehavior.RESET},
      {GateTypeInternal.CASE_110, NFLBehavior.RESET},
      {GateTypeInternal.CASE_10, NFLBehavior.RESET},
      {GateTypeInternal.CASE_48, NFLBehavior.RESET},
      {GateTypeInternal.CASE_49, NFLBehavior.RESET},
      {GateTypeInternal.CASE_18, NFLBehavior.RESET},
      {GateTypeInternal.CASE_6, NFLBehavior.RESET},
      {GateTypeInternal.CASE_25, NFLBehavior.RESET},
      {GateTypeInternal.CASE_26, NFLBehavior.RESET},
      {GateTypeInternal.CASE_9, NFLBehavior.RESET},
      {GateTypeInternal.CASE_37, NFLBehavior.RESET},
      {GateTypeInternal.CASE_39, NFLBehavior.RESET},
      {GateTypeInternal.CASE_30, NFLBehavior.RESET},
      {GateTypeInternal.CASE_158, NFLBehavior.RESET},
      {GateTypeInternal.CASE_160, NFLBehavior.RESET},
      {GateTypeInternal.CASE_173, NFLBehavior.RESET},
      {GateTypeInternal.CASE_36, NFLBehavior.RESET},
      {GateTypeInternal.CASE_159, NFLBehavior.RESET},
      {GateTypeInternal.CASE_157, NFLBehavior.RESET},
      {GateTypeInternal.CASE_20, NFLBehavior.RESET},
      {GateTypeInternal.CASE_148, NFLBehavior.RESET},
      {GateTypeInternal.CASE_147, NFLBehavior.RESET},
      {GateTypeInternal.CASE_149, NFLBehavior.RESET},
      {GateTypeInternal.CASE_146, NFLBehavior.RESET},
      {GateTypeInternal.CASE_35, NFLBehavior.RESET},
      {GateTypeInternal.CASE_52, NFLBehavior.RESET},
      {GateTypeInternal.INCLUSIVE_OR, NFLBehavior.SET},
      {GateTypeInternal.EXLUSIVE_OR, NFLBehavior.SET},
      {GateTypeInternal.AND, NFLBehavior.SET},
      {GateTypeInternal.NAND, NFLBehavior.SET},
      {GateTypeInternal.CASE_67, NFLBehavior.SET},
      {GateTypeInternal.CASE_68, NFLBehavior.SET},
      {GateTypeInternal.CASE_65, NFLBehavior.SET},
      {GateTypeInternal.CASE_66, NFLBehavior.SET},
      {GateTypeInternal.CASE_71, NFLBehavior.SET},
      {GateTypeInternal.CASE_72, NFLBehavior.RESET},
      {GateTypeInternal.CASE_73, NFLBehavior.RESET},
      {GateTypeInternal.CASE_74, NFLBehavior.RESET},
      {GateTypeInternal.CASE_75, NFLBehavior.RESET},
      {GateTypeInternal.CASE_81, NFLBehavior.RESET},
      {GateTypeInternal.CASE_80, NFLBehavior.RESET},
      {GateTypeInternal.CASE_78, NFLBehavior.RESET},
      {GateTypeInternal.CASE_77, NFLBehavior.RESET},
      {GateTypeInternal.CASE_79, NFLBehavior.RESET},
      {GateTypeInternal.CASE_76, NFLBehavior.RESET},
      {GateTypeInternal.CASE_88, NFLBehavior.RESET},
      {GateTypeInternal.CASE_87, NFLBehavior.RESET},
      {GateTypeInternal.CASE_84, NFLBehavior.RESET},
      {GateTypeInternal.CASE_83, NFLBehavior.RESET},
      {GateTypeInternal.CASE_86, NFLBehavior.RESET},
      {GateTypeInternal.CASE_82, NFLBehavior.RESET},
      {GateTypeInternal.CASE_85, NFLBehavior.RESET},
      {GateTypeInternal.CASE_90, NFLBehavior.RESET},
      {GateTypeInternal.CASE_91, NFLBehavior.RESET},
      {GateTypeInternal.CASE_96, NFLBehavior.RESET},
      {GateTypeInternal.CASE_113, NFLBehavior.SET},
      {GateTypeInternal.CASE_114, NFLBehavior.SET},
      {GateTypeInternal.CASE_116, NFLBehavior.SET},
      {GateTypeInternal.CASE_118, NFLBehavior.SET},
      {GateTypeInternal.CASE_115, NFLBehavior.SET},
      {GateTypeInternal.CASE_117, NFLBehavior.SET},
      {GateTypeInternal.CASE_121, NFLBehavior.SET},
      {GateTypeInternal.CASE_122, NFLBehavior.SET},
      {GateTypeInternal.CASE_119, NFLBehavior.SET},
      {GateTypeInternal.CASE_120, NFLBehavior.SET},
      {GateTypeInternal.CASE_107, NFLBehavior.RESET}
    };
    #endregion

    #region IFLDInstructionAnalyzer Members

    /// <summary>
    /// Gibt alle Register zurück, die von einem FLD-Gate gelesen werden.
    /// </summary>
    /// <param name="fldPart">Das Fld-Gate</param>
    /// <returns>Die Register</returns>
    public virtual Mc7RegisterSet GetRegUse(IFLDPart fldPart) {
      Mc7RegisterSet regUse;
      // The gate type is read through the facade of the part, so the lookup key and the type named
      // in the exception message are the same value.
      GateTypeInternal fldGateType = GetActGateTypeOfPart(fldPart);
      // A gate type that is missing from the read table raises ControlFlowGraphException instead
      // of returning NONE. Callers that may meet unlisted types can test IsInUseSet first. NONE is
      // itself a valid entry, meaning the gate reads no register.
      if(!m_FLDGateRegUse.TryGetValue(fldGateType, out regUse)) {
        throw new ControlFlowGraphException(string.Format("FLDGateRegUse doesn't contain a definition for GateType {0}", fldPart.GateFacade.GateType));
      }
      return regUse;
    }

    /// <summary>
    /// Gibt alle Register zurück, die von einem FLD-Gate geschrieben werden.
    /// </summary>
    /// <param name="fldPart">Das Fld-Gate</param>
    /// <returns>Die Register</returns>
    public virtual Mc7RegisterSet GetRegDef(IFLDPart fldPart) {
      Mc7RegisterSet mc7RegSet;
      // The key is taken the same way as in GetRegUse. The two tables are looked up independently,
      // so a type can be present in one and absent from the other.
      GateTypeInternal fldGateType = GetActGateTypeOfPart(fldPart);
      // A gate type missing from the write table raises ControlFlowGraphException. NONE in the
      // table means the gate is known and writes nothing, which is different from a missing entry.
      if(!m_FLDGateRegDef.TryGetValue(fldGateType, out mc7RegSet)) {
        throw new ControlFlowGraphException(string.Format("FLDGateRegSet doesn't contain a definition for GateType {0}", fldPart.GateFacade.GateType));
      }
      return mc7RegSet;
    }

    /// <summary>
    /// Gibt zu einem FLD-Gate das Verhalten bezüglich des NFL zurück.
    /// </summary>
    /// <param name="fldPart">Das Fld-Gate</param>
    /// <returns>die Art der Behandlung des NFL</returns>
    public virtual NFLBehavior GetNFLBehavior(IFLDPart fldPart) {
      // The out value is overwritten by the fallback when the lookup fails, so the method always
      // returns a defined behavior.
      NFLBehavior retVal;
      // Gate types without an entry in the NFL dictionary report IGNORE instead of throwing,
      // unlike the register lookups. Adding a gate type to the register tables therefore does not
      // require an NFL entry.
      if(!m_NFLBehaviorDict.TryGetValue(fldPart.GateFacade.GateType, out retVal)) {
        retVal = NFLBehavior.IGNORE;
      }
      return retVal;
    }

    /// <summary>
    /// Gibt bei einem FLD-Gate zurück, ob es vom NFL abhängt.
    /// </summary>
    /// <param name="fldPart">Das Fld-Gate</param>
    /// <returns>true oder false</returns>
    public virtual bool IsNFLSensitive(IFLDPart fldPart) {
      bool nflSensitive;
      // Only these five gate types depend on the NFL. Other types listed as SET in the NFL
      // dictionary, such as CASE_113 to CASE_122, still report false here. Setting the flag and
      // depending on it are answered separately.
      switch(fldPart.GateFacade.GateType) {
        case GateTypeInternal.INCLUSIVE_OR:
        case GateTypeInternal.EXLUSIVE_OR:
        case GateTypeInternal.AND:
        case GateTypeInternal.NAND:
        case GateTypeInternal.CASE_71:
          nflSensitive = true;
          break;
        default:
          nflSensitive = false;
          break;
      }
      return nflSensitive;
    }


    /// <summary>
    /// Prüft, ob das Fld-Gate im Register-Use-Set enthalten ist.
    /// </summary>
    /// <param name="fldPart">Das Fld-Gate</param>
    /// <returns>bool</returns>
    public virtual bool IsInUseSet(IFLDPart fldPart){
      // This reads only the key of the table, so a type listed with NONE still counts as
      // contained. A true result means GetRegUse will not throw for this part.
      return m_FLDGateRegUse.ContainsKey(fldPart.GateFacade.GateType);
    }

    /// <summary>
    /// Prüft, ob das Fld-Gate im Register-Definition-Set enthalten ist.
    /// </summary>
    /// <param name="fldPart">Das Fld-Gate</param>
    /// <returns>bool</returns>
    public virtual bool IsInDefSet(IFLDPart fldPart) {
      // As with the read table, a type listed with NONE counts as contained, and a true result
      // means GetRegDef will not throw.
      return m_FLDGateRegDef.ContainsKey(fldPart.GateFacade.GateType);
    }

    /// <summary>
    /// Prüft, ob das Fld-Gate laut Behavior-Dictionary den Akku liest.
    /// </summary>
    /// <param name="fldPart">Das Fld-Gate</param>
    /// <param name="behaviorDict">Das Dictionary, aus dem das Ergebnis geholt wird</param>
    /// <returns>bool</returns>
    public static bool AccuUse(IFLDPart fldPart, IDictionary<GateTypeInternal, RegisterBehavior> behaviorDict) {
      // Only a listed gate type can read the accumulator here. A gate type missing from the given
      // dictionary counts as not reading.
      RegisterBehavior regBehavior;
      if(behaviorDict.TryGetValue(fldPart.GateFacade.GateType, out regBehavior)) {
        // Every listed behavior except READ_IF_NULL_OPERAND counts as a read, including WRITE. So
        // a gate listed as WRITE reports true from both AccuUse and AccuDef.
        switch(regBehavior) {
          case RegisterBehavior.READ_IF_NULL_OPERAND:
            return false;
          default:
            return true;
        }
      }
      // Reached only when the gate type is not in the given dictionary.
      return false;
    }

    /// <summary>
    /// Prüft, ob das Fld-Gate laut Behavior-Dictionary den Akku schreibt.
    /// </summary>
    /// <param name="fldPart">Das Fld-Gate</param>
    /// <param name="behaviorDict">Das Dictionary, aus dem das Ergebnis geholt wird</param>
    /// <returns>bool</returns>
    public static bool AccuDef(IFLDPart fldPart, IDictionary<GateTypeInternal, RegisterBehavior> behaviorDict) {
      RegisterBehavior regBehavior;
      // The default false covers both an unlisted gate type and a listed behavior that is not a
      // write.
      bool retVal = false;
      if(behaviorDict.TryGetValue(fldPart.GateFacade.GateType, out regBehavior)) {
        // Only READ_WRITE and WRITE count as writing the accumulator. READ, READ_IF_NULL_OPERAND
        // and unlisted gate types give false.
        switch(regBehavior) {
          case RegisterBehavior.READ_WRITE:
          case RegisterBehavior.WRITE:
            retVal = true;
            break;
          default:
            break;
        }
      }
      return retVal;
    }

    /// <summary>
    /// Ändert für einen FLD-Gate-Typ die Register und die spezifische Nutzung.
    /// </summary>
    /// <param name="fldGateType">FLD-Gate</param>
    /// <param name="registers">betroffene Register</param>
    /// <param name="behaviorType">Geschriebenes oder gelesenes Register</param>
    public void ChangeRegisterForUseAndDef(GateTypeInternal fldGateType, Mc7RegisterSet registers, RegisterBehavior behaviorType) {
      // This changes the tables of this instance in place, and every later GetRegUse, GetRegDef,
      // IsInUseSet and IsInDefSet call on it sees the new value. The indexer adds a gate type that
      // was not listed before, so such a type no longer makes the getters throw. The new set
      // replaces the old one instead of being merged with it.
      switch(behaviorType) {
        case RegisterBehavior.READ:
          // READ replaces only the read set and leaves any written set of the gate type unchanged.
          m_FLDGateRegUse[fldGateType] = registers;
          break;
        case RegisterBehavior.WRITE:
          // WRITE replaces only the written set and leaves the read set unchanged.
          m_FLDGateRegDef[fldGateType] = registers;
          break;
        // For READ_WRITE the same set goes into both tables, so the read set and the written set
        // become equal for this gate type.
        case RegisterBehavior.READ_WRITE:
          m_FLDGateRegUse[fldGateType] = registers;
          m_FLDGateRegDef[fldGateType] = registers;
          break;
        // READ_IF_NULL_OPERAND is accepted but leaves both tables as they are.
        case RegisterBehavior.READ_IF_NULL_OPERAND:
          break;
        // Any value outside the four handled cases, for example a cast integer, raises
        // InvalidEnumArgumentException naming the parameter.
        default:
          throw new InvalidEnumArgumentException("behaviorType", (int)behaviorType, typeof(RegisterBehavior));
      }
    }


    #endregion


    #region private Methoden
    /// <summary>
    /// Liefert den Gate-Typ eines FLD-Gates.
    /// </summary>
    /// <param name="fldPart">FLD-Gate</param>
    private GateTypeInternal GetActGateTypeOfPart(IFLDPart fldPart) {
      // All register table lookups go through this one place, so a change in how the key is taken
      // from a part applies to GetRegUse and GetRegDef together.
      return fldPart.GateFacade.GateType; 
    }

    #endregion

    #region protected Methoden

    /// <summary>
    /// Liefert den Vorgänger eines FLD-Operanden.
    /// </summary>
    /// <param name="conInput">Die Operand-Verbindung als Eingang</param>
    /// <returns>den Vorgänger oder null</returns>
    protected IFLDPart GetPreviousPartOfConnection(IFLDPartConnection conInput) {
      // Stays null when no connection on the wire has an output pin.
      IFLDPart retval = null;
      // An input without a wire, or a null connection, gives null. CheckAllInputConnectionsOfPart
      // treats that as an unwired input.
      if(conInput != null && conInput.Wire != null) {
        // The first connection on the wire with an output pin is taken as the predecessor, in the
        // order GetPartConnections returns them. Any further output pins on the same wire are not
        // looked at.
        foreach(IFLDPartConnection conn in conInput.Wire.AccessHelper.GetPartConnections()) {
          if(conn.Pin.Dir == PinDirection.out_) {
            retval = conn.Part;
            break;
          }
        }
      }
      return retval;
    }

    /// <summary>
    /// Verifiziert, ob ein FLD-Operand einem ContactGate gleicht.
    /// </summary>
    /// <param name="actPart">Der FLD-Operand</param>
    /// <returns>true oder false</returns>
    protected bool IsPartSimiliarAsContact(IFLDPart actPart) {
      bool retval = false;
      // A null part is reported as not contact-like instead of throwing.
      if(actPart != null) {
        // These gate types are treated as behaving like a contact. The list is kept apart from the
        // NFL tables. For example, CASE_59 to CASE_64 are listed here although they have no NFL
        // entry and so report IGNORE.
        switch(actPart.GateFacade.GateType) {
          case GateTypeInternal.NAND:
          case GateTypeInternal.CASE_59:
          case GateTypeInternal.CASE_60:
          case GateTypeInternal.CASE_61:
          case GateTypeInternal.CASE_62:
          case GateTypeInternal.CASE_63:
          case GateTypeInternal.CASE_64:
          case GateTypeInternal.CASE_65:
          case GateTypeInternal.CASE_66:
          case GateTypeInternal.CASE_71:
          case GateTypeInternal.CASE_113:
          case GateTypeInternal.CASE_114:
          case GateTypeInternal.CASE_115:
          case GateTypeInternal.CASE_116:
          case GateTypeInternal.CASE_117:
          case GateTypeInternal.CASE_118:
          case GateTypeInternal.CASE_119:
          case GateTypeInternal.CASE_120:
          case GateTypeInternal.CASE_121:
            retval = true;
            break;
          default:
            retval = false;
            break;
        }
      }
      return retval;
    }

    /// <summary>
    /// Liefert den Nachfolger eines FLD-Operanden.
    /// </summary>
    /// <param name="conOutput">Die Operand-Verbindung als Ausgang</param>
    /// <returns>den Nachfolger oder null</returns>
    protected IFLDPart GetNextPartOfConnection(IFLDPartConnection conOutput) {
      // Stays null when no connection on the wire has an input pin.
      IFLDPart retval = null;
      // A null connection or one without a wire gives null instead of throwing.
      if(conOutput != null && conOutput.Wire != null) {
        foreach(IFLDPartConnection conn in conOutput.Wire.AccessHelper.GetPartConnections()) {
          // The first connection on the wire with an input pin is taken as the successor. On a
          // wire that branches to several inputs, the others are ignored, and which one is
          // returned depends on the connection order.
          if(conn.Pin.Dir == PinDirection.in_) {
            retval = conn.Part;
            break;
          }
        }
      }
      return retval;
    }

    /// <summary>
    /// Geht alle Eingangsverbindungen eines FLD-Operanden durch
    /// und liefert SET, wenn ein Eingang unbeschaltet ist oder von einem Gate anderen Typs kommt.
    /// </summary>
    /// <param name="fldPart">Der FLD-Operand</param>
    /// <returns>SET oder IGNORE</returns>
    protected NFLBehavior CheckAllInputConnectionsOfPart(IFLDPart fldPart) {
      // The result starts at IGNORE and is raised to SET by either kind of input pin: one with no
      // predecessor, or one whose predecessor has a different gate type. Inputs fed by a gate of
      // the same type leave it unchanged. Examples: an AND fed only by other AND gates gives
      // IGNORE. An AND with one input from an AND and one unwired input gives SET. A part with no
      // input pins at all gives IGNORE. NFL is never returned as RESET here.
      NFLBehavior retVal = NFLBehavior.IGNORE;
      foreach(var connInput in fldPart.AccessHelper.GetConnections()){
        // Only pins with input direction count. Output connections of the part are skipped, so a
        // part that only drives other gates is judged by its inputs alone.
        if(connInput.Pin.IsInDir) {
          IFLDPart prePart = GetPreviousPartOfConnection(connInput);
          // A predecessor of another gate type decides the result at once, so the loop stops.
          // Further inputs cannot lower SET again.
          if((prePart != null) && (prePart.GateFacade.GateType != fldPart.GateFacade.GateType)) {
            retVal = NFLBehavior.SET;
            break;
          } else if(prePart == null) {
            retVal = NFLBehavior.SET;
          }
        }
      }
      return retVal;
    }

    #endregion
  }
}

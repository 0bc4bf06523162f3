/*
 * Maps the failsafe global DB's Static section to and from the safety program's in-memory model.
 * Read walks the section's children by position: the DB version, the Bg info, the runtime-group
 * struct (a count followed by one entry per algorithm info) and, from version 0x400 on, the
 * communication connection info. Write forces the version to the current one and writes the same
 * items in the same order under bulk mode, so the positional layout Read expects is kept.
 * Algorithm infos end up in m_RuntimegroupInfos and, when created per object, in the intern
 * program, whose AlgInfo list Write serializes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.HCP;
using Siemens.Welrator.Diag.HWAPI;
using Siemens.Welrator.Lang.MC72;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.InitializedData;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Mc72;
using Siemens.Welrator.Safety.Interface.Mc72.ControlDB;
using Siemens.Welrator.Safety.Interface.Mc72.PropertyDB;
using Siemens.Welrator.Safety.Interface.Mc72.Proxy;

namespace Siemens.Welrator.Safety.Compiler.Classic;

using PLInterface = Siemens.Welrator.PlcLanguages.PLInterface;
using PLAbstractions = Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

/// <summary>
/// Adds an IFailsafeData source to FGlobDB; Read uses it to take cached runtime-group infos instead
/// of building them from the DB entries.
/// </summary>
internal class FGlobDBCompilerPart : FGlobDB, IFailsafeGlobDB
{

    #region Properties

    /// <summary>
    /// Optional: when null, no cached runtime groups are used and algorithm infos can only come
    /// from the DB entries.
    /// </summary>
    IFailsafeData DataDlc { get; }
    #endregion



    #region Constructor

    internal FGlobDBCompilerPart(PLInterface.ISyntaxCheck syntaxChecker,
        IHFCapableOnlineService onlineService, IFailsafeData dataDlc,
        IClassicCompileFactory compileFactory, IFailsafeDevSetting devSettingService,
        Welrator.Safety.Interface.KnowHowProtection.IFailsafeKnowHowProtection knowHowProtection,
        Welrator.Safety.Interface.FOM.IFailsafeObjectFactory objectFactory)

        : base(syntaxChecker, onlineService, compileFactory, devSettingService, knowHowProtection, objectFactory)
    {
        DataDlc = dataDlc;
    }

    #endregion



    /// <summary>
    /// Child positions are fixed: version at 0, Bg info at 1, runtime groups at 2, com-connect info
    /// after that. ReadItem returns null for a missing position and yields 0 as the value.
    /// </summary>
    public override void Read(IFailsafeProgram prog, IFDataBlock db, bool createPerObj)
    {
        int index = 0;
        int Value;

        PLAbstractions.ICoreContext coreContext = db.FCpu.ExtractEncapsulatedCoreObject().Context;
        PLAbstractions.ICoreObject coreObj = null;

        IFCpu cpu = db.FCpu;

        IFailsafeInternProgram pi = prog as IFailsafeInternProgram;
        IMemberView view = GetMemberView(db);
        IMember progMember = null;
        bool isOnline = false;

        m_DataBlock = db;

        // failsafe DB is always an InstanceDB, so we must check, if we compile online
        if (IsOnline(db))
        {
            isOnline = true;
        }

        // A failsafe info object is only needed, and created on demand, when per-object data is
        // built offline; otherwise coreObj stays null, which also disables the runtime-group cache
        // below.
        if (!isOnline && createPerObj)
        {
            PLAbstractions.ICoreObject info = prog.GetFailsafeInfoObject();
            if (info == null)
            {
                //F_ASub exists globally per safety program
                Siemens.Welrator.Safety.Model.FailsafeInfo.CreateInstance(coreContext, cpu.ExtractEncapsulatedCoreObject());
                info = prog.GetFailsafeInfoObject();
            }

            coreObj = info;
        }

        if (view != null)
        {
            // we need this for a temporary version because with PLC BO the Static data section isn't in the IB-Style
            // and only checked Compiletime variables are in the View
            progMember = (IMember)GetSectionContainer(view, Section.Static);
        }

        if (progMember != null)
        {
            ReadItem(SyntaxChecker, progMember, index, out Value, out _);
            // Value is the parsed member value narrowed to int; it is 0 if the first child is
            // missing.
            GlobDBVersion = Value;

            index++;

            IMember memberChild;

            memberChild = ReadItem(SyntaxChecker, progMember, index, out Value, out _);

            if (memberChild != null)
            {
                ReadBgInfo(SyntaxChecker, prog, memberChild, db, createPerObj);
            }


            index++;

            bool useRtgCache = false;
            // Cached runtime groups from DataDlc take precedence: when any exist, their algorithm
            // infos are created here and the DB entries are only stepped over in the loop below.
            if (coreObj != null && DataDlc != null)
            {
                IEnumerable<IFRuntimegroup> runtimegroups = DataDlc.GetRuntimegroupInfos(db.FCpu);
                if (runtimegroups != null && runtimegroups.Any())
                {
                    useRtgCache = true;
                    foreach (IFRuntimegroup r in runtimegroups)
                    {
                        IFailsafeAlgInfo al = CompileFactory.CreateAlgInfo(r);
                        m_RuntimegroupInfos.Add(al);
                    }
                }
            }

            memberChild = ReadItem(SyntaxChecker, progMember, index, out Value, out _);

            if (memberChild != null)
            {
                int index2 = 0;

                int cntAlgInfo; //alg_anz
                // alg_anz gives the number of entries that follow it; a missing count child leaves
                // cntAlgInfo at 0, so the loop does not run.
                ReadItem(SyntaxChecker, memberChild, index2, out cntAlgInfo, out _);

                index2++;
                for (int i = 0; i < cntAlgInfo; i++)
                {
                    IMember commandMember = ReadItem(SyntaxChecker, memberChild, index2, out Value, out _);

                    if (commandMember != null)
                    {
                        // Each new algorithm info is created under the failsafe info object,
                        // registered with the intern program and then filled from its DB entry
                        // using the version read at index 0.
                        if (createPerObj && !useRtgCache)
                        {
                            IFailsafeAlgInfo al = CompileFactory.CreateAlgInfo(null);
                            al.Create(coreContext, coreObj, createPerObj);
                            pi.AddAlgInfo(al);
                            al.Read(SyntaxChecker, commandMember, GlobDBVersion, coreContext, createPerObj);
                            m_RuntimegroupInfos.Add(al);
                        }
                    }

                    index2++;
                }
                // index only advances when the runtime-group struct exists, so if it is missing,
                // the com-connect read below looks at position 2.
                index++;
            }

            // Only DB versions 0x400 and above carry the com-connect entry.
            if (GlobDBVersion >= 0x400)
            {
                memberChild = ReadItem(SyntaxChecker, progMember, index, out Value, out _);

                if (memberChild != null)
                {
                    ReadComConnectInfo(SyntaxChecker, memberChild);
                }
            }
        }
    }



    public override void Write(IFailsafeInternProgram prog, IFDataBlock db)
    {
        // force current version
        SetVersionNrToCurrentVersion();

        IMemberView view = GetMemberView(db);

        // Without a view or a Static section, nothing is written.
        IMember memberNavigator = (IMember)GetSectionContainer(view, Section.Static);

        if (memberNavigator != null)
        {
            // Using Bulk mode because many IECMerkers from previous firmware version might exists in the DB
            using (view.UseBulkMode())
            {
                //version
                AddInterfaceItem(memberNavigator, "DB_VERSION", TypeClass.Word, DevSettingService, GlobDBVersion);

                // The order of these calls fixes the child positions that Read relies on.
                WriteBgInfos(prog, memberNavigator);

                WriteRuntimegroups(prog, memberNavigator);

                // DB-Version must be at least 0x400
                if (GlobDBVersion >= 0x400)
                {
                    WriteComConnectInfo(memberNavigator);
                }

            }
        }
    }



    /// <summary>
    /// Writes a struct named Rtgs holding alg_anz and then one entry per algorithm info, each given
    /// its list index; null entries are skipped.
    /// </summary>
    private void WriteRuntimegroups(IFailsafeInternProgram progIntern, IMember sectionNavi)
    {
        int entries = progIntern.AlgInfo.Count;
        IMember subNavi = AddInterfaceItem(sectionNavi, "Rtgs", TypeClass.Struct, DevSettingService, 0);
        if (subNavi != null)
        {
            AddInterfaceItem(subNavi, "alg_anz", TypeClass.Int, DevSettingService, entries);
            for (int i = 0; i < entries; ++i)
            {
                if (i < progIntern.AlgInfo.Count && progIntern.AlgInfo[i] != null)
                {
                    progIntern.AlgInfo[i].Write(i, subNavi, GlobDBVersion, DevSettingService);
                }
            }
        }

    }
}

/*
 * Checks whether an OB already calls an FB with its instance DB, and inserts or removes that call.
 * Init must supply the service provider first, because the block service, the cross-reference
 * service and the working context are all looked up through it. Each edit starts with
 * GetOBCodeBlock, and the OB's language then picks the path. For statement OBs an XML fragment is
 * written into one compile unit, and removal finds the fragment again with XPath. For BRIVOBEX OBs
 * the source text is changed, written to a temporary file and re-imported by GenerateSCLOB, which
 * then restores folder, comments and number. SaveRSECallComment and RestoreRSECallComment carry
 * the comments and titles of a removed network over to the next insertion into the same OB.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using RSECallServiceProviderRes = Siemens.Welrator.Rse.Logic.__res.General;
using IdentManagerExternal = Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal;
using IdentManagerRegisterMode = Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using BlockLanguage = Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage;
using Siemens.Welrator.Lang.Model.Blocks;
using System.Collections;
using Siemens.Welrator.Lang.Model.ModelAccess;

namespace Siemens.Welrator.Rse.Logic.Services
{
    /// <summary>
    /// Adds, finds and removes the call of the diagnostics FB with its instance DB in an OB.
    /// Statement OBs are edited through the external XML of their compile units, and BRIVOBEX OBs
    /// through their source text, which is then re-imported as a new block.
    /// </summary>
    public class RseCallServiceProvider : IRSECallServiceProvider
    {
        #region Fields

        /// <summary>
        /// Set only by Init. BlockService, ExistsRSECallInOB and GetWorkingContext all resolve
        /// their services through it, so Init has to run before any public method that reaches
        /// them.
        /// </summary>
        private IServiceProvider m_ServiceProvider;
        /// <summary>
        /// Cache for the block service. It stays null until BlockService is read for the first
        /// time.
        /// </summary>
        private IBlockService m_LazyLoadedBlockService = null;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Resolves IBlockService on first access and keeps it. If the provider returns null, the
        /// field stays null and the lookup is tried again on the next access.
        /// </summary>
        private IBlockService BlockService
        {
            get
            {
                if (m_LazyLoadedBlockService == null)
                {
                    m_LazyLoadedBlockService = ((IBlockService)(m_ServiceProvider.GetService(typeof(IBlockService))));
                }

                return m_LazyLoadedBlockService;
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// A null provider throws ArgumentNullException. Calling Init again replaces the provider,
        /// but a block service that is already cached is kept.
        /// </summary>
        public void Init(IServiceProvider serviceProvider)
        {
            m_ServiceProvider = serviceProvider ?? throw new ArgumentNullException("serviceProvider");
        }

        /// <summary>
        /// Runs the full check and drops the FB and DB names and numbers that it reports.
        /// </summary>
        public bool ExistsRSECallInOB(int obNumber, IRSECoreObject parentCoreObject)
        {
            string sOutFBName;
            string sOutDBName;
            int iOutFBNumber;
            int iOutDBNumber;

            return ExistsRSECallInOB(obNumber, parentCoreObject, out sOutFBName, out sOutDBName, out iOutFBNumber, out iOutDBNumber);
        }

        /// <summary>
        /// Returns true when one of the FB blocks used by the OB is an BRIVOBEX block or a block marked
        /// as an RSE block in its header. The names and numbers are only filled for the BRIVOBEX case.
        /// Otherwise they stay "" and -1, which is also what callers get when nothing is found.
        /// </summary>
        public bool ExistsRSECallInOB(int obNumber, IRSECoreObject parentCoreObject, out string sOutFBName, out string sOutDBName, out int iOutFBNumber, out int iOutDBNumber)
        {
            if (parentCoreObject == null)
            {
                throw new ArgumentNullException("parentCoreObject");
            }

            bool bExistsRSECall;
            string sFBName = "";
            string sDBName = "";
            int iFBNumber = -1;
            int iDBNumber = -1;

            bExistsRSECall = false;

            IRSECoreObject[] foundBlocks;

            // The OB is looked up by number below the given parent. Only a single exact match is
            // inspected. No match or several matches leave the result false.
            foundBlocks = parentCoreObject.FindBlockByAddress(BlockService, RseBlockClassType.OB, obNumber);

            if (foundBlocks != null && foundBlocks.Length == 1)
            {
                IRSECoreObject correctBlock = foundBlocks[0];

                IXRefInformation xrefInfo = null;

                // The cross-reference service is optional. Without it, usedBy stays null and the
                // method reports no call.
                if (m_ServiceProvider != null)
                {
                    xrefInfo = m_ServiceProvider.GetService(typeof(IXRefInformation)) as IXRefInformation;
                }

                IList<ICoreObject> usedBy = null;

                if (xrefInfo != null)
                {
                    // Collects the FB blocks that the OB uses, according to the cross-reference
                    // data.
                    usedBy = correctBlock.GetFBBlocksUsedBy(xrefInfo);
                }
                
                if (usedBy != null)
                {
                    int i = 0;

                    // The loop stops at the first block that counts as a call, so later blocks are
                    // not inspected and only the first hit fills the names and numbers.
                    while (!bExistsRSECall && (i < usedBy.Count))
                    {
                        ICoreObject block = usedBy[i++];

                        if (block != null)
                        {
                            RSECoreObject rseBlock = new RSECoreObject(block);

                            bool isCodeBlock = rseBlock.IsCodeBlock();

                            bool isDataBlock = rseBlock.IsDataBlock();

                            IGeneralBlockSourceData generalBlockSourceData = block.GetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;

                            if ((!isCodeBlock && !isDataBlock) || generalBlockSourceData != null)
                            {
                                if (generalBlockSourceData.BlockLanguage == BlockLanguage.BRIVOBEX)
                                {
                                    bExistsRSECall = true;

                                    // The FB name and number come from the used block itself. The
                                    // DB name and number come from the OB's own cross-reference
                                    // data.
                                    GetFBDBNameAndNumberFromRSECallInOB(new RSECoreObject(block), generalBlockSourceData, xrefInfo, correctBlock, out sFBName, out sDBName, out iFBNumber, out iDBNumber);
                                }
                                else if (generalBlockSourceData.BlockLanguage == BlockLanguage.AWL_KOP_FUP)
                                {
                                    // For statement-language FBs, the header attribute set
                                    // decides. Such a hit leaves the names at "" and the numbers
                                    // at -1.
                                    VelvoTroHeaderData header = block.GetAttributeSet(typeof(VelvoTroHeaderData)) as VelvoTroHeaderData;

                                    if (header != null && RseBlockService.IsRSEBlock(header))
                                    {
                                        bExistsRSECall = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The out parameters are assigned in one place at the end, so every path that does not
            // throw hands back either the defaults or the values from the first BRIVOBEX hit.
            sOutFBName = sFBName;
            sOutDBName = sDBName;
            iOutFBNumber = iFBNumber;
            iOutDBNumber = iDBNumber;

            return bExistsRSECall;
        }

        /// <summary>
        /// A null block yields false. Otherwise the answer comes from the block itself.
        /// </summary>
        public bool IsNotSupportedAfterUpload(IRSECoreObject oBBlock)
        {
            bool isBlockNotSupportedAfterUpload = false;

            if (oBBlock != null)
            {
                isBlockNotSupportedAfterUpload = oBBlock.IsNotSupportedAfterUpload();
            }

            return isBlockNotSupportedAfterUpload;
        }

        /// <summary>
        /// The FB name is taken from the core attributes and the FB number from the source data's
        /// Number. The DB name and number are only looked up when both the cross-reference service
        /// and the OB are present. Otherwise they stay "" and -1.
        /// </summary>
        private void GetFBDBNameAndNumberFromRSECallInOB(IRSECoreObject blockCoreObject, IGeneralBlockSourceData generalBlockSourceData, IXRefInformation xrefInfo, IRSECoreObject aCoreBlock, out string sOutFBName, out string sOutDBName, out int iOutFBNumber, out int iOutDBNumber)
        {
            string fbName = blockCoreObject.ICoreAttributesName;
            int fbNumber = generalBlockSourceData.Number;
            string dbName = "";
            int dbNumber = -1;

            if (xrefInfo != null && aCoreBlock != null)
            {
                aCoreBlock.GetFBDBNameAndNumber(xrefInfo, out dbName, out dbNumber);
            }

            sOutFBName = fbName;
            iOutFBNumber = fbNumber;

            sOutDBName = dbName;
            iOutDBNumber = dbNumber;
        }

        /// <summary>
        /// Inserts the call into OB obNumber. Returns false when nothing was inserted. Throws
        /// RseException when the FB or DB does not exist or the block API rejects the edit. For BRIVOBEX
        /// the OB is regenerated, so any earlier references to the old code block are stale
        /// afterwards.
        /// </summary>
        public bool InsertRSECallInOB(
            IRSEIecplFacade rseIecplFacade,
            int obNumber,
            int rseFBNumber,
            string rseFBName,
            int rseDBNumber,
            string rseDBName,
            IRSECoreObject node,
            IFeedbackLog feedbackLog,
            List<MultiLanguageComment> listMultiLanguageComment,
            IDictionary<CultureInfo, string> deletedCompileUnitTitleDictionary)
        {
            // All required arguments are checked before any block is looked up, so a null argument
            // changes nothing. feedbackLog, the comment list and the title dictionary may be null.
            if (rseIecplFacade == null)
            {
                throw new ArgumentNullException("rseIecplFacade");
            }

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (rseFBName == null)
            {
                throw new ArgumentNullException("rseFBName");
            }

            if (rseDBName == null)
            {
                throw new ArgumentNullException("rseDBName");
            }
            ProgrammingLanguage programmingLanguage;
            bool bRSECallInserted = false;

            // GetOBCodeBlock throws ArgumentException when no OB with this number exists below the
            // node, and RseException when its code block cannot be obtained.
            ICodeBlock newCodeBlock = GetOBCodeBlock(obNumber, node);
            if (newCodeBlock != null)
            {
                // The OB's language selects the path used further down: BRIVOBEX source editing or
                // statement XML.
                programmingLanguage = newCodeBlock.Language;
            }
            else
            {
                programmingLanguage = ProgrammingLanguage.AWL_KOP_FUP;
            }
            
            ICompileUnit compileUnitToUse = null;
            // For a know-how-protected OB nothing is inserted and the method returns false.
            if (!newCodeBlock.IsKnowHowProtected)
            {
                // The FB and the DB must exist under the same node as the OB. Both are checked by
                // number only. The names appear only in the message.
                if (node.FindBlockByAddress(
                    BlockService,
                    RseBlockClassType.FB,
                    rseFBNumber).Length == 0)
                {
                    throw new RseException(string.Format(
                        CultureInfo.InvariantCulture,
                        "The RSE FB with the name '{0}' does not exists. So it is not possible to insert a RSE call for them into the OB {1}.",
                        rseFBName,
                        obNumber));
                }

                if (node.FindBlockByAddress(
                    BlockService,
                    RseBlockClassType.DB,
                    rseDBNumber).Length == 0)
                {
                    throw new RseException(string.Format(
                        CultureInfo.InvariantCulture,
                        "The RSE DB with the name '{0}' does not exists. So it is not possible to insert a RSE call for them into the OB {1}.",
                        rseFBName,
                        obNumber));
                }
                newCodeBlock.Flush();

                int numberOfCompileUnits = newCodeBlock.CompileUnits.Count;

                // For OB numbers 80 and above, the last empty network is reused. For BRIVOBEX there is
                // a single unit, so the last compile unit is taken in any case. Lower OB numbers
                // in statement language always get a new network appended.
                if (obNumber >= 80 || programmingLanguage == ProgrammingLanguage.BRIVOBEX)
                {
                    // The search runs backwards from the last unit, so the last empty unit wins.
                    // With units [full, empty, empty], index 2 is chosen. For BRIVOBEX the
                    // condition holds at once, so the last unit is taken.
                    for (int j = numberOfCompileUnits - 1; 0 <= j; j--)
                    {
                        ICompileUnit compileUnit = newCodeBlock.CompileUnits[j];

                        if (compileUnit.IsEmpty || programmingLanguage == ProgrammingLanguage.BRIVOBEX)
                        {
                            compileUnitToUse = compileUnit;
                            break;
                        }
                    }
                }

                // When no unit was chosen, a new one is appended at index numberOfCompileUnits.
                // Its language matches the OB.
                if (compileUnitToUse == null)
                {
                    if (programmingLanguage != ProgrammingLanguage.BRIVOBEX)
                    {
                        compileUnitToUse = newCodeBlock.CompileUnits.InsertNewCompileUnitAt(numberOfCompileUnits, ProgrammingLanguage.AWL_KOP_FUP);
                    }
                    else
                    {
                        compileUnitToUse = newCodeBlock.CompileUnits.InsertNewCompileUnitAt(numberOfCompileUnits, ProgrammingLanguage.BRIVOBEX);
                    }
                    
                }
                else
                {
                    // A reused unit has its language set explicitly to the one the following code
                    // writes.
                    if (programmingLanguage != ProgrammingLanguage.BRIVOBEX)
                    {
                        compileUnitToUse.ProgrammingLanguage = ProgrammingLanguage.AWL_KOP_FUP;
                    }
                    else
                    {
                        compileUnitToUse.ProgrammingLanguage = ProgrammingLanguage.BRIVOBEX;
                    }
                }

                // This guard stops processing when the collection did not return a unit to write
                // into.
                if (compileUnitToUse == null)
                {
                    throw new RseException("Get no ICompileUnit instance for the insertion of the RSE AWL Code.");
                }

                // A reused statement network is only filled while it is still empty. BRIVOBEX always
                // goes on.
                if (compileUnitToUse.IsEmpty || programmingLanguage == ProgrammingLanguage.BRIVOBEX)
                {
                    // The fragment holds a single Statement: a CALL token, the FB operand, a ','
                    // token, the DB operand, and CallInfo that refers to the FB interface. The
                    // angle-bracket placeholders are replaced afterwards. DeleteRSECallOutOfAWLOB
                    // searches for the BlockNumber and BlockType attributes of the FBBlock and
                    // AufDBBlock elements written here.
                    StringBuilder awlRSECall = new StringBuilder();

                    if (programmingLanguage != ProgrammingLanguage.BRIVOBEX)
                    {
                        awlRSECall.Append("<Statements>");

                        awlRSECall.Append("  <Statement UId=\"21\" TokenProperty=\"1\">");

                        awlRSECall.Append("      <Token Kw=\"64\" DispName=\"CALL\" />");
                        awlRSECall.Append("      <OpdAccess NumBLs=\"1\">");
                        // The FB name placeholder appears three times in the fragment. In CallInfo
                        // it is wrapped in &quot;, so the quoted name ends up in that Name
                        // attribute.
                        awlRSECall.Append("        <Ident Name=\"<FB_Block_Name>\" Scope=\"Global\" RefId=\"5\" Version=\"1.0\">");

                        awlRSECall.Append("          <CrossRefInfo>");
                        awlRSECall.Append("            <XRefItem UId=\"24\" Usage=\"Call\" Instruction=\"64\" Name=\"\" XRefHidden=\"False\" />");
                        awlRSECall.Append("          </CrossRefInfo>");

                        awlRSECall.Append("          <Access>");
                        // BlockNumber, Type, TypeName
                        awlRSECall.Append("            <FBBlock BlockNumber=\"<FB_Block_Number>\" BlockType=\"FB\" Type=\"Block_FB\" TypeName=\"RSE_FB\" " +
                            // Additional
                                            "RId=\"-1828716495\" StructureModifiedTS=\"2010-10-13T07:30:51.9424926Z\" ParameterModifiedTS=\"2010-10-13T07:30:49.9601242Z\" InterfaceModifiedTS=\"2010-10-13T07:30:51.9424926Z\" />");
                        awlRSECall.Append("          </Access>");
                        awlRSECall.Append("        </Ident>");
                        awlRSECall.Append("      </OpdAccess>");

                        // The ',' token separates the FB operand from the DB operand. The removal
                        // XPath uses it to get from one to the other.
                        awlRSECall.Append("      <Token Kw=\",\" />");

                        awlRSECall.Append("      <OpdAccess NumBLs=\"1\">");
                        awlRSECall.Append("        <Ident Name=\"<DB_Block_Name>\" Scope=\"Global\" RefId=\"6\" Version=\"1.0\">");

                        awlRSECall.Append("          <CrossRefInfo>");
                        awlRSECall.Append("            <XRefItem UId=\"26\" Usage=\"InstanceDB\" Instruction=\"64\" Name=\"\" XRefHidden=\"False\" />");
                        awlRSECall.Append("          </CrossRefInfo>");

                        awlRSECall.Append("          <Access>");
                        // Number, Type, TypeName
                        awlRSECall.Append("            <AufDBBlock BlockNumber=\"<DB_Block_Number>\" BlockType=\"DB\" Type=\"Block_FB\" TypeName=\"RSE_FB\" " +
                            // Additional
                                    "RId=\"-1828716495\" StructureModifiedTS=\"2010-10-13T07:30:51.9424926Z\" InterfaceModifiedTS=\"2010-10-13T07:30:51.9424926Z\" />");
                        awlRSECall.Append("          </Access>");
                        awlRSECall.Append("        </Ident>");
                        awlRSECall.Append("      </OpdAccess>");

                        awlRSECall.Append("      <CallInfo>");
                        // ZIEL
                        awlRSECall.Append("        <Ident Name=\"&quot;<FB_Block_Name>&quot;\" Scope=\"BlockInterfaceInfo\" RefId=\"7\" Version=\"1.0\">");

                        awlRSECall.Append("          <CrossRefInfo>");
                        awlRSECall.Append("            <XRefItem UId=\"27\" Usage=\"Call\" Instruction=\"64\" Name=\"\" XRefHidden=\"False\" />");
                        awlRSECall.Append("          </CrossRefInfo>");

                        awlRSECall.Append("          <Access>");
                        awlRSECall.Append("            <BlockInterfaceInfo ParameterModifiedTS=\"2010-10-13T07:30:49.9601242Z\" " +
                                                "StructureModifiedTS=\"2010-10-13T07:30:51.9424926Z\" CreationId=\"634351078480367868\" BlockType=\"FB\" >");
                        awlRSECall.Append("              <Ident Name=\"<FB_Block_Name>\" Scope=\"Global\" RefId=\"5\" Version=\"1.0\">");
                        awlRSECall.Append("                <Access>");
                        // Number, Type, TypeName
                        awlRSECall.Append("                  <FBBlock BlockNumber=\"<FB_Block_Number>\" BlockType=\"FB\" Type=\"Block_FB\" TypeName=\"RSE_FB\" " +
                                                    "RId=\"-1828716495\" StructureModifiedTS=\"2010-10-13T07:30:51.9424926Z\" ParameterModifiedTS=\"2010-10-13T07:30:49.9601242Z\" InterfaceModifiedTS=\"2010-10-13T07:30:51.9424926Z\" />");
                        awlRSECall.Append("                </Access>");
                        awlRSECall.Append("              </Ident>");
                        awlRSECall.Append("            </BlockInterfaceInfo>");
                        awlRSECall.Append("          </Access>");

                        awlRSECall.Append("        </Ident>");
                        awlRSECall.Append("      </CallInfo>");
                        awlRSECall.Append("    </Statement>");
                        awlRSECall.Append("</Statements>");

                        // Replace substitutes every occurrence of each placeholder. The numbers
                        // use invariant culture, so for example 1000 is written as "1000" without
                        // a group separator. The names are inserted exactly as given.
                        awlRSECall.Replace("<FB_Block_Name>", rseFBName);
                        awlRSECall.Replace("<FB_Block_Number>", rseFBNumber.ToString(CultureInfo.InvariantCulture));
                        awlRSECall.Replace("<DB_Block_Name>", rseDBName);
                        awlRSECall.Replace("<DB_Block_Number>", rseDBNumber.ToString(CultureInfo.InvariantCulture));
                    }

                    try
                    {
                        if (programmingLanguage == ProgrammingLanguage.BRIVOBEX)
                        {
                            // The BRIVOBEX path edits the whole OB source text. The prepared statement
                            // XML is not used there.
                            StringBuilder sbBRIVOBEXSourceText = GetBRIVOBEXSource(newCodeBlock);

                            // The inserted text is a tab, a line comment with the resource text,
                            // CRLF, a tab, the quoted DB name followed by "();" and CRLF.
                            // DeleteRSECallOutOfSCLOB removes exactly these strings, so both
                            // places must keep the same format.
                            string strInsert = "\t// " + RSECallServiceProviderRes.RSECallServiceProvider_RSECallComment + "\r\n" +
                                "\t\"" + rseDBName + "\"();\r\n";

                            // InsertSCLRSECall returns false when the source has no BEGIN line. In
                            // that case nothing is regenerated and the method returns false.
                            if (InsertSCLRSECall(strInsert, ref sbBRIVOBEXSourceText))
                            {
                                if (feedbackLog != null)
                                {
                                    string sMemberContext = feedbackLog.Context?.Name;
                                }

                                // GenerateSCLOB deletes the old OB and imports a new one. The
                                // reference to the old code block is cleared because that block no
                                // longer exists afterwards.
                                bRSECallInserted = GenerateSCLOB(rseIecplFacade,
                                                                newCodeBlock,
                                                                sbBRIVOBEXSourceText,
                                                                obNumber);
                                newCodeBlock = null;
                            }
                        }
                        else
                        {
                            // For statement OBs the fragment is written into the chosen unit.
                            // SetExternalXmlOfCodeBlock also sets the unit's title and compiles
                            // the block.
                            bRSECallInserted = SetExternalXmlOfCodeBlock(newCodeBlock, compileUnitToUse, awlRSECall.ToString(), CultureInfo.CurrentCulture);
                        }
                    }
                    catch (InvalidOperationException iForEx)
                    {
                        throw new RseException("RSE Call could not be inserted", iForEx);
                    }
                }

                // Saved comments and titles are only restored after a successful insertion, so
                // stored entries for this OB stay in the list when the insertion failed.
                if (bRSECallInserted)
                {
                    try
                    {
                        // For BRIVOBEX, compileUnitToUse belongs to the deleted OB. The stored comments
                        // and titles are still written to it.
                        if (compileUnitToUse != null)
                        {
                            RestoreRSECallComment(
                                obNumber,
                                compileUnitToUse,
                                listMultiLanguageComment,
                                deletedCompileUnitTitleDictionary);
                        }

                        // This runs after RestoreRSECallComment, so for the current culture the
                        // title ends up as the resource text, even when a saved title existed for
                        // that culture.
                        if (programmingLanguage != ProgrammingLanguage.BRIVOBEX)
                        {
                            compileUnitToUse.SetTitle(CultureInfo.CurrentCulture, RSECallServiceProviderRes.RSECallServiceProvider_RSECallComment);
                        }
                    }
                    catch (InvalidOperationException iInvOpEx)
                    {
                        throw new RseException("RSE Call comment could not be inserted", iInvOpEx);
                    }
                }
            }

            return bRSECallInserted;
        }

        #region Backup and Restore comments and titles of the compile units which will be deleted

        /// <summary>
        /// Stores the titles under the OB number in the settings proxy, and adds one
        /// MultiLanguageComment per culture of the removed network's comment. A null proxy stores
        /// nothing. A null comment stores only the titles.
        /// </summary>
        public static void SaveRSECallComment(
            int obNumber,
            ICoreText deletedCompileUnitCommentMultiLanguage,
            IDictionary<CultureInfo, string> deletedCompileUnitTitleDictionary,
            IRseSettingsProxy iRseSettingsProxy)
        {
            String text;
            List<MultiLanguageComment> listMultiLanguageComment = new List<MultiLanguageComment>();

            if (iRseSettingsProxy != null)
            {
                iRseSettingsProxy.DeletedCompileUnitTitleDictionary.Add(
                    obNumber,
                    deletedCompileUnitTitleDictionary);

                if (deletedCompileUnitCommentMultiLanguage != null)
                {
                    // Each culture becomes its own entry tagged with obNumber.
                    // RestoreRSECallComment later matches entries by that number.
                    foreach (CultureInfo cultureInfo in deletedCompileUnitCommentMultiLanguage.GetAllCultures())
                    {
                        text = deletedCompileUnitCommentMultiLanguage[cultureInfo];

                        MultiLanguageComment multiLanguageComment =
                            new MultiLanguageComment(obNumber, cultureInfo, text);

                        listMultiLanguageComment.Add(multiLanguageComment);
                    }

                    iRseSettingsProxy.ListMultiLanguageComment.AddRange(listMultiLanguageComment);
                }
            }
        }

        /// <summary>
        /// Writes the saved comments into the unit's comment text and applies the saved titles.
        /// </summary>
        private void RestoreRSECallComment(
            int obNumber,
            ICompileUnit compileUnitToUse,
            List<MultiLanguageComment> listMultiLanguageComment,
            IDictionary<CultureInfo, string> deletedCompileUnitTitleDictionary)
        {
            ICoreText commentDictionary = GetCompileUnitCoreText(compileUnitToUse);

            if (commentDictionary != null && listMultiLanguageComment != null)
            {
                MultiLanguageComment multiLanguageComment = null;

                // Runs backwards so that RemoveAt(i) does not shift entries that have not been
                // visited yet. With [OB1 de, OB80 en, OB80 de] and obNumber 80, indices 2 and 1
                // are applied and removed, and index 0 stays for a later call.
                for (int i = listMultiLanguageComment.Count - 1; i >= 0; i--)
                {
                    multiLanguageComment = listMultiLanguageComment[i];

                    if (multiLanguageComment.OBNumber == obNumber)
                    {
                        commentDictionary[multiLanguageComment.CultureInfo] = multiLanguageComment.Text;

                        listMultiLanguageComment.RemoveAt(i);
                    }
                }
            }

            // Every saved title is applied through SetTitle with its own culture. The dictionary
            // itself is not cleared.
            if (compileUnitToUse != null && deletedCompileUnitTitleDictionary != null)
            {
                if (deletedCompileUnitTitleDictionary.Count > 0)
                {
                    foreach (KeyValuePair<CultureInfo, string> keyValuePair in deletedCompileUnitTitleDictionary)
                    {
                        compileUnitToUse.SetTitle(keyValuePair.Key, keyValuePair.Value);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns the first CoreText found among the recursive children of the unit's compile unit
        /// data, or null when the unit is null, has no such data or has no CoreText child.
        /// </summary>
        private static ICoreText GetCompileUnitCoreText(ICompileUnit compileUnit)
        {
            ICoreText coreText = null;

            if (compileUnit != null)
            {
                ICompileUnitData compileUnitData = compileUnit.CoreObject.GetAttributeSet(typeof(ICompileUnitData)) as ICompileUnitData;
                if (compileUnitData != null)
                {
                    using (ICoreObjectCollection allChilds = compileUnitData.CoreObject.GetLinkedObjects("Children", GetLinkedObjectsFlags.Recursive))
                    {
                        foreach (ICoreObject editorComment in allChilds)
                        {
                            if (editorComment.IsTypeOf(typeof(CoreText)))
                            {
                                coreText = editorComment as ICoreText;

                                break;
                            }
                        }
                    }
                }
            }

            return coreText;
        }

        /// <summary>
        /// Builds a name of the form "&lt;temp&gt;&lt;fileName&gt;&lt;n&gt;.&lt;ext&gt;" with the
        /// first n, starting at 0, for which no file exists. For example, tempSCLRSECall0.brivobex, then
        /// tempSCLRSECall1.brivobex. The check and the later creation are not atomic.
        /// </summary>
        private static string GetTempFileName(string fileName, string fileExtension)
        {
            // If GetTempPath gives an empty string, the name is relative to the current directory.
            string tempPath;
            string tempFile;
            int iIndex = 0;

            tempPath = Path.GetTempPath();

            if (string.IsNullOrEmpty(tempPath))
            {
                tempPath = "";
            }

            do
            {
                // The post-increment tries index 0 first and moves on to 1, 2 and so on while a
                // file with the built name exists.
                tempFile = tempPath + fileName + iIndex++ + "." + fileExtension;
            }
            while (System.IO.File.Exists(tempFile));

            return tempFile;
        }

        /// <summary>
        /// Replaces an BRIVOBEX OB by writing its source to a temporary .brivobex file, importing it through
        /// the batch parser, and restoring folder, member comments and OB number on the new block.
        /// The old OB is deleted before parsing, so a parse failure leaves it gone. Exceptions are
        /// swallowed, and the method returns false for them.
        /// </summary>
        private bool GenerateSCLOB(IRSEIecplFacade rseIecplFacade, ICodeBlock codeBlock, StringBuilder sbBRIVOBEXSourceTextWithBeginAndEndLines, int iOBNumber)
        {
            // The source is modified in the caller's StringBuilder, because StringBuilder.Replace
            // changes the builder in place and returns the same instance.
            bool bSuccess;
            string strSourceFile;
            string strFileExtension;
            IFolderService iFolderService;

            IWorkingContext iWorkingContext;
            ICoreContext iCoreContext;

            IBatch iBatch;
            IIdentManagerExternal iIdentMngExt;

            ICoreFileInfo iCoreFileInfo;

            IRSECoreObject iCoreObject;
            IRSECoreObject importSourceData = null;

            ICoreObject[] newBlockArray = null;

            if (codeBlock == null)
            {
                return false;
            }

            if (sbBRIVOBEXSourceTextWithBeginAndEndLines == null)
            {
                return false;
            }

            // Manchmal sind fuehrende Whitespace vorhanden.
            StringBuilder sbBRIVOBEXSourceText = sbBRIVOBEXSourceTextWithBeginAndEndLines.Replace("\r\n\t\r\n\t\r\nEND_ORGANIZATION_BLOCK", "\r\nEND_ORGANIZATION_BLOCK");

            // Fuehrenden Whitespace vor RSE-Call-Kommentar und RSE-Call entfernen.
            sbBRIVOBEXSourceText = sbBRIVOBEXSourceText.Replace("\r\n\t\r\n\t// " + RSECallServiceProviderRes.RSECallServiceProvider_RSECallComment + "\r\n",
                                                                  "\r\n\t// " + RSECallServiceProviderRes.RSECallServiceProvider_RSECallComment + "\r\n");

            strSourceFile = null;
            iCoreFileInfo = null;
            bSuccess = false;
            
            iBatch = null;
            // The batch parser is reached through the working context in two steps: first the core
            // context DLC, then the batch DLC from that context's manager. If either step fails,
            // the method returns false before anything has been written or deleted.
            iWorkingContext = GetWorkingContext();
            iCoreContext = null;
            if (iWorkingContext != null)
            {
                iCoreContext = (iWorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CoreContext") as ICoreContext);
            }

            if (iCoreContext != null)
            {
                IDlc iDlc = (IDlc)iCoreContext;

                if (iDlc != null && iDlc.WorkingContext != null && iDlc.WorkingContext.DlcManager != null)
                {
                    iBatch = iDlc.WorkingContext.DlcManager.Load("BlockLogic.Batch") as IBatch;

                }
                else
                {
                    iBatch = null;
                }
            }
            
            try
            {
                if (iBatch == null)
                {
                    return false;
                }

                // The settings service is loaded before the temporary file is written. It is only
                // used further down to set the batch mnemonic.
                ISettingsService settingsService = (ISettingsService)iWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.SettingsService");

                // Suche einen neuen und nicht vorhandenen temporaeren Dateinamen.
                strFileExtension = "brivobex";
                // The file name is chosen so that no existing file is overwritten. For example,
                // tempSCLRSECall0.brivobex is used when it does not exist yet.
                strSourceFile = GetTempFileName("tempSCLRSECall", strFileExtension);

                // Saving Your Data to a File using StreamWriter
                StreamWriter sw = new StreamWriter(strSourceFile, false, Encoding.UTF32);

                try
                {
                    if (sw != null)
                    {
                        sw.Write(sbBRIVOBEXSourceText.ToString());
                        sw.Close();
                        sw = null;
                    }
                }
                finally
                {
                    if (sw != null)
                    {
                        sw.Dispose();
                    }
                }

                sbBRIVOBEXSourceText = null;

                bool bAwlSupported = false;

                // The OB's parent is wrapped, and temporary call objects under it are deleted
                // before a new external source object is created there.
                iCoreObject = new RSECoreObject(codeBlock.CoreObject.GetParent());
                iCoreObject.DeleteTempSCLRSECallCoreObjects();

                // Only the .brivobex extension is accepted here, because awl is passed as unsupported.
                importSourceData = GetBRIVOBEXSourceObject(strSourceFile, iCoreObject, bAwlSupported);

                // The core file info gives access to the temporary copy that is parsed later.
                // Without it, the method returns false before the OB is touched.
                iCoreFileInfo = importSourceData.GetCoreFileInfo();

                if (iCoreFileInfo == null)
                {
                    return false;
                }

                iFolderService = iWorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.FolderService") as IFolderService;

                // The target folders for blocks and types are set on the batch before parsing. The
                // finally block clears both again.
                importSourceData.SetTargetFolderBlocks(rseIecplFacade, iFolderService, ref iBatch);

                importSourceData.SetTargetFolderTypes(rseIecplFacade, iFolderService, ref iBatch);

                if (settingsService != null)
                {
                    // The mnemonic setting is read as Int32 and cast to the batch's Mnemonic.
                    iBatch.Mnemonic = (Mnemonic) (settingsService.GetValue<Int32>("General/Application/Mnemonic"));
                }

                int lErrDatatypeErrors = 0;
                int lErrNumberOfErrors = 0;
                int lErrWarnings = 0;

                // strFileExtension is always "brivobex" at this point, so the awl branch below is not
                // taken.
                if (String.Compare(strFileExtension, "brivobex", true, CultureInfo.InvariantCulture) == 0)
                {
                    #region Get BRIVOBEX Source Code

                    // The OB's core object and its parent are captured before the OB is deleted.
                    // The parent is needed later to link the new block back into the old folder.
                    ICoreObject codeBlockCoreObject = codeBlock.CoreObject;
                    ICoreObject codeBlockCoreObjectParent = codeBlockCoreObject.GetParent();

                    List<MultiLanguageComment> memberComments = new List<MultiLanguageComment>();

                    ICoreText netWorkCoreText;

                    // Network and member comments are saved before Close and Delete, because they
                    // cannot be read from the OB afterwards.
                    SaveBrivobexMemberComments(codeBlock, memberComments, out netWorkCoreText);

                    codeBlock.Close();

                    // The old OB is deleted before PreParseFile runs, so a parse that produces no
                    // block leaves the project without this OB.
                    codeBlockCoreObject.Delete();

                    codeBlock = null;

                    IDictionary<string, IPreParseResultBlock> preParseBlocks;
                    // The temporary copy is parsed. The error and warning counts are not
                    // evaluated, and the result of the method is the parser's return value.
                    bSuccess = iBatch.PreParseFile(iCoreFileInfo.TemporaryFileName, out lErrDatatypeErrors, out lErrNumberOfErrors, out lErrWarnings, out newBlockArray, out preParseBlocks, false);

                    // Folder, comments and OB number are restored only when the parse produced
                    // exactly one block. With several blocks or none, bSuccess is still returned
                    // as the parser reported it.
                    if (newBlockArray != null && newBlockArray.Length == 1)
                    {
                        ICoreObject newBlock = newBlockArray[0];

                        SetFolderForOB(new RSECoreObject(newBlock), new RSECoreObject(codeBlockCoreObjectParent));

                        RestoreBrivobexMemberComments(new RSECoreObject(newBlock), netWorkCoreText, memberComments);

                        netWorkCoreText = null;
                        memberComments = null;

                        // The new block takes the original OB number, so later lookups by number
                        // find it again.
                        RestoreOBNumber(new RSECoreObject(newBlock), iOBNumber);
                    }

                    #endregion Get BRIVOBEX Source Code
                }
                else if (String.Compare(strFileExtension, "awl", true, CultureInfo.InvariantCulture) == 0)
                {
                    bSuccess = iBatch.ParseFile(iCoreFileInfo.TemporaryFileName, out lErrDatatypeErrors, out lErrNumberOfErrors, out lErrWarnings, out newBlockArray);
                }
            }
            catch (Exception exExternal)
            {
                RseHelper.Assert(false, "ExternalException in c++ Teil von RSE", exExternal.Message);
                bSuccess = false;
            }
            finally
            {
                // The cleanup runs on every path: the temporary copy and the written file are
                // deleted, the batch folders are cleared, and the source object is removed.
                if (iCoreFileInfo != null)
                {
                    iCoreFileInfo.Delete();
                }

                if (!string.IsNullOrEmpty(strSourceFile))
                {
                    System.IO.File.Delete(strSourceFile);
                }

                if (iBatch != null)
                {
                    iBatch.TargetFolderBlocks = null;
                    iBatch.TargetFolderTypes = null;
                    iBatch = null;
                }

                if (importSourceData != null)
                {
                    importSourceData.Delete();
                }

                // Only the first new block is handled here. It is opened, its idents are purged
                // and it is closed again.
                if (newBlockArray != null)
                {
                    if (newBlockArray.Length > 0)
                    {
                        ICoreObject iNewCoreObjectCodeBlock = newBlockArray[0];

                        ICodeBlock newICodeBlock = rseIecplFacade.GetBusinessLogicBlock(iNewCoreObjectCodeBlock) as ICodeBlock;

                        if (newICodeBlock != null)
                        {
                            newICodeBlock.Open();

                            // Ident Cleanup
                            iIdentMngExt = newICodeBlock.IdentManager;

                            if (iIdentMngExt != null)
                            {
                                iIdentMngExt.Purge();
                            }

                            newICodeBlock.Close();
                        }
                    }
                }

            }

            return bSuccess;
        }

        /// <summary>
        /// Set for every network block the folder
        /// </summary>
        /// <param name="obCoreObject">The ob code block.</param>
        private static void SetFolderForOB(IRSECoreObject obCoreObject, IRSECoreObject obBlockFolderOld)
        {
            // The new block is linked into the old folder through its aggregated elements only
            // when it does not already have that folder as its parent. A null new block or a null
            // old folder does nothing.
            if (obCoreObject != null)
            {
                IRSECoreObject obBlockFolderOfCodeblock = obCoreObject.GetParent();

                if (obBlockFolderOld != obBlockFolderOfCodeblock && obBlockFolderOld != null)
                {
                    obBlockFolderOld.AddAggregatedElementsLink(obCoreObject);
                }
            }
        }

        /// <summary>
        /// Set new OB Number of the RSE Access Block.
        /// </summary>
        /// <param name="obCoreObject">The ob core object</param>
        /// <param name="iOBNumber">The old OB Number</param>
        private static void RestoreOBNumber(IRSECoreObject obCoreObject, int iOBNumber)
        {
            // A null object is ignored. Otherwise the source data number is overwritten with
            // iOBNumber.
            if (obCoreObject != null)
            {
                obCoreObject.GeneralBlockSourceDataNumber = iOBNumber;
            }
        }

        /// <summary>
        /// Save all BRIVOBEX member comments to network comment and temporary member comment list.
        /// </summary>
        /// <param name="codeBlock">The OB Codeblock</param>
        /// <param name="listMultiLanguageComment">All multilanguage comments.</param>
        /// <param name="netWorkCoreText">The member comment list</param>
        private static void SaveBrivobexMemberComments(ICodeBlock codeBlock, List<MultiLanguageComment> listMultiLanguageComment, out ICoreText netWorkCoreText)
        {
            // The network comment is the first CoreText child of the block. Member comments are
            // collected only for the Input section, from the project source, as one entry per
            // member name and culture.
            netWorkCoreText = null;
            CoreTextAttribute commentDictionary;
            string strName;
            String text;
            MultiLanguageComment multiLanguageComment;

            IBlock codeBlockCast = codeBlock as IBlock;

            if (codeBlockCast != null && codeBlockCast.CoreObject != null)
            {
                netWorkCoreText = GetBrivobexComment(codeBlockCast);

                var blockInterfaceMembers = MemberViewUtils.GetBlockInterfaceSection(codeBlockCast, Section.Input);

                foreach (IMember member in blockInterfaceMembers)
                {
                    if (member != null)
                    {
                        strName = member.Name;

                        commentDictionary = member.GetComments(CommentSource.Projekt, false);

                        if (commentDictionary != null)
                        {
                            foreach (CultureInfo cultureInfo in commentDictionary.GetAllCultures())
                            {
                                text = commentDictionary[cultureInfo];

                                multiLanguageComment = new MultiLanguageComment(strName, cultureInfo, text);

                                if (multiLanguageComment != null)
                                {
                                    listMultiLanguageComment.Add(multiLanguageComment);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches the block's children recursively and returns the first one that is an
        /// ICoreText, or null when there is none.
        /// </summary>
        private static ICoreText GetBrivobexComment(IBlock block)
        {
            ICoreText coreText = null;
            using (ICoreObjectCollection collection = block.CoreObject.GetLinkedObjects("Children", GetLinkedObjectsFlags.Recursive))
            {
                foreach (object item in collection)
                {
                    coreText = item as ICoreText;
                    if (coreText != null)
                        break;
                }
            }

            return coreText;
        }

        /// <summary>
        /// To restore BRIVOBEX comments and member comments
        /// </summary>
        /// <param name="obCoreObject">The will become new OB code block</param>
        /// <param name="netWorkCoreText">The backup of the network comments.</param>
        /// <param name="listMultiLanguageComment">The backup of the network comments</param>
        private static void RestoreBrivobexMemberComments(
            IRSECoreObject obCoreObject,
            ICoreText netWorkCoreText,
            List<MultiLanguageComment> listMultiLanguageComment)
        {
            
            // The network comment is restored first. Then each Input member is matched by name
            // against the saved list.
            if (obCoreObject != null)
            {
                RestoreBrivobexComment(obCoreObject, netWorkCoreText);

                IBlock iBlock = obCoreObject.GetIecplObject() as IBlock;

                if (iBlock != null)
                {
                    var blockInterfaceMembers = MemberViewUtils.GetBlockInterfaceSection(iBlock, Section.Input);
                    foreach (IMember member in blockInterfaceMembers)
                    {
                        SetMultiText(listMultiLanguageComment, member);
                    }
                }

                
            }
        }

        /// <summary>
        /// Nothing happens when no network comment was saved.
        /// </summary>
        private static void RestoreBrivobexComment(
            IRSECoreObject neuerCoBlock,
            ICoreText netWorkCoreText)
        {
            if (netWorkCoreText != null)
            {
                neuerCoBlock.RestoreBrivobexComment(netWorkCoreText);
            }
        }

        /// <summary>
        /// Runs backwards so that RemoveAt(i) does not skip entries. Every saved culture of a
        /// matching member is applied and consumed, so entries of members that no longer exist stay
        /// in the list.
        /// </summary>
        private static void SetMultiText(List<MultiLanguageComment> listMultiLanguageComment, IMember member)
        {
            if (member != null && listMultiLanguageComment != null)
            {
                MultiLanguageComment multiLanguageComment;
                string strNameInCoreObject = member.Name;

                if (strNameInCoreObject != null)
                {
                    for (int i = listMultiLanguageComment.Count - 1; i >= 0; i--)
                    {
                        multiLanguageComment = listMultiLanguageComment[i];

                        if (multiLanguageComment != null)
                        {
                            string strNameInStoredCoreObject = multiLanguageComment.Name;

                            // Names are compared with EqualWithInvariantCulture. An entry is only
                            // consumed when the member actually has a project comment attribute to
                            // write into.
                            if (Adapter.DnnModule.EqualWithInvariantCulture(strNameInCoreObject, strNameInStoredCoreObject))
                            {
                                CoreTextAttribute commentDictionary = member.GetComments(CommentSource.Projekt, false);

                                if (commentDictionary != null)
                                {
                                    commentDictionary[multiLanguageComment.CultureInfo] = multiLanguageComment.Text;

                                    listMultiLanguageComment.RemoveAt(i);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates an external source object for the file. Returns null for a null argument, for a
        /// missing extension, or for an extension other than brivobex (or awl when awlSupported is
        /// true). Only '\\' is treated as the path separator.
        /// </summary>
        private static IRSECoreObject GetBRIVOBEXSourceObject(string fileName, IRSECoreObject parent, bool awlSupported)
        {
            // Only the last '\\' separates the directory. For
            // "C:\\Temp\\tempSCLRSECall0.brivobex", the file part is "tempSCLRSECall0.brivobex"
            // and the extension is "brivobex".
            if (fileName == null)
            {
                return null;
            }

            if (parent == null)
            {
                return null;
            }

            string strFileName;

            int iPosLastDot;

            int iIndex = fileName.LastIndexOf('\\');

            if (iIndex < 0)
            {
                strFileName = fileName;
            }
            else
            {
                strFileName = fileName.Substring(iIndex + 1);
            }

            iPosLastDot = strFileName.LastIndexOf('.');

            if (iPosLastDot < 0)
            {
                return null;
            }

            string strExtension = strFileName.Substring(iPosLastDot + 1);

            IRSECoreObject newElement;

            // Extensions are compared case-insensitively with invariant culture, so "BRIVOBEX" is
            // accepted as well.
            bool bIsAWL = String.Compare(strExtension, "awl", true, CultureInfo.InvariantCulture) == 0;
            bool bIsBRIVOBEX = String.Compare(strExtension, "brivobex", true, CultureInfo.InvariantCulture) == 0;

            if (awlSupported)
            {
                if (!bIsAWL && !bIsBRIVOBEX)
                {
                    return null;
                }
            }
            else
            {
                if (!bIsBRIVOBEX)
                {
                    return null;
                }
            }

            // The full path and the extension are handed to the new object. A null result from
            // SetCoreFileName makes the method return null.
            newElement = parent.CreateExternalSourceDataInstance();
            if (newElement != null)
            {
                if (newElement.SetCoreFileName(fileName, strExtension) == null)
                {
                    return null;
                }
            }

            return newElement;
        }

        /// <summary>
        /// Inserts strInsert once, right after the first BEGIN line. The index is searched in a
        /// snapshot string and then applied to the builder, which is only changed by that single
        /// Insert.
        /// </summary>
        private bool InsertSCLRSECall(string strInsert, ref StringBuilder sbBRIVOBEXSource)
        {
            string strTotalSource;
            int iIndex;
            bool bBRIVOBEXInsert = false;

            strTotalSource = sbBRIVOBEXSource.ToString();

            // The form with a blank tab line after BEGIN is preferred. "\r\nBEGIN\r\n\t\r\n" has
            // 12 characters, so a match at index 40 puts the insertion at 52, after the blank
            // line. A match at index 0 is not accepted.
            iIndex = strTotalSource.IndexOf("\r\nBEGIN\r\n\t\r\n", StringComparison.InvariantCulture);
            if (iIndex > 0)
            {
                // "\r\nBEGIN\r\n\t\r\n" --> length = 12 and the index must be changed to the position behinds this string
                iIndex = iIndex + 12;

                sbBRIVOBEXSource = sbBRIVOBEXSource.Insert(iIndex, strInsert);

                bBRIVOBEXInsert = true;
            }
            else
            {
                // Fallback without the blank line. "\r\nBEGIN\r\n" has 9 characters, so a match at
                // index 40 puts the insertion at 49.
                iIndex = strTotalSource.IndexOf("\r\nBEGIN\r\n", StringComparison.InvariantCulture);
                if (iIndex > 0)
                {
                    // "\r\nBEGIN\r\n" --> length = 9 and the index must be changed to the position behinds this string
                    iIndex = iIndex + 9;

                    sbBRIVOBEXSource = sbBRIVOBEXSource.Insert(iIndex, strInsert);

                    bBRIVOBEXInsert = true;
                }
            }

            return bBRIVOBEXInsert;
        }

        /// <summary>
        /// Compiles the block first when any unit's version cannot be decoded, and then takes its
        /// syntactical text. A null block gives null.
        /// </summary>
        private static StringBuilder GetBRIVOBEXSource(ICodeBlock codeBlock)
        {
            StringBuilder sbBRIVOBEXSourceText;
            if (codeBlock != null)
            {
                if (CompileUnitVersionIsMissing(codeBlock))
                {
                    codeBlock.Compile();
                }
                sbBRIVOBEXSourceText = new StringBuilder(codeBlock.SyntacticalText);
            }
            else
            {
                sbBRIVOBEXSourceText = null;
            }
            return sbBRIVOBEXSourceText;
        }
        
        /// <summary>
        /// The first unit whose version decoding throws ArgumentOutOfRangeException marks the block
        /// as needing a compile. Null units are skipped.
        /// </summary>
        private static bool CompileUnitVersionIsMissing(ICodeBlock codeBlock)
        {
            bool result = false;
            foreach (ICompileUnit compileUnit in codeBlock.CompileUnits)
            {
                if (compileUnit != null)
                {
                    try
                    {
                        GetVersion(compileUnit.CoreObject);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Decodes the DataVersion of the unit's compile unit data.
        /// </summary>
        private static System.Version GetVersion(ICoreObject compileUnitCoreObject)
        {
            if (compileUnitCoreObject == null)
            {
                throw new ArgumentNullException("compileUnitCoreObject");
            }

            return VersionEncoding.DecodeVersion(compileUnitCoreObject.GetAttributeSet<ICompileUnitData>().DataVersion);
        }

        /// <summary>
        /// The business logic service must be the concrete RseBusinessLogic. Any other
        /// implementation, or no service at all, gives null.
        /// </summary>
        private IWorkingContext GetWorkingContext()
        {
            IWorkingContext workingContext = null;

            RseBusinessLogic aRseBusinessLogic = m_ServiceProvider.GetService(typeof(IRseBusinessLogic)) as RseBusinessLogic;

            if (aRseBusinessLogic != null)
            {
                workingContext = aRseBusinessLogic.WorkingContext;
            }

            return workingContext;
        }

        /// <summary>
        /// Removes the call from OB obNumber. For statement OBs the comment and titles of a removed
        /// network are returned. For BRIVOBEX they come back null and empty. Throws ArgumentException
        /// for an unknown OB.
        /// </summary>
        public bool DeleteRSECallOutOfOB(
            IRSEIecplFacade rseIecplFacade,
            int obNumber,
            int rseFBNumber,
            string rseFBName,
            int rseDBNumber,
            string rseDBName,
            IRSECoreObject parentCoreObject,
            out ICoreText deletedCompileUnitCommentMultiLanguage,
            out IDictionary<CultureInfo, string> deletedCompileUnitTitleDictionary)
        {
            // rseIecplFacade is not checked here. It is used only on the BRIVOBEX path, where
            // GenerateSCLOB uses it after an import.
            if (rseFBName == null)
            {
                throw new ArgumentNullException("rseFBName");
            }

            if (rseDBName == null)
            {
                throw new ArgumentNullException("rseDBName");
            }

            if (parentCoreObject == null)
            {
                throw new ArgumentNullException("parentCoreObject");
            }

            IDictionary<CultureInfo, string> deletedCompileUnitTitle;
            ICoreText deletedCompileUnitComment;
            bool deleteResult;

            deletedCompileUnitTitle = new Dictionary<CultureInfo, string>();
            deletedCompileUnitComment = null;

            // An unknown OB number throws ArgumentException from GetOBCodeBlock instead of giving
            // false.
            ICodeBlock newCodeBlock = GetOBCodeBlock(obNumber, parentCoreObject);

            if (newCodeBlock != null)
            {
                // On the BRIVOBEX path nothing is written to the out values, so the caller gets a
                // null comment and an empty title dictionary.
                if (newCodeBlock.Language == ProgrammingLanguage.BRIVOBEX)
                {
                    deleteResult = DeleteRSECallOutOfSCLOB(
                        rseIecplFacade,
                        obNumber,
                        newCodeBlock,
                        rseDBName);
                }
                else
                {
                    deleteResult = DeleteRSECallOutOfAWLOB(
                        obNumber,
                        newCodeBlock,
                        rseFBNumber,
                        rseFBName,
                        rseDBNumber,
                        rseDBName,
                        out deletedCompileUnitComment,
                        out deletedCompileUnitTitle);
                }
            }
            else
            {
                deleteResult = false;
            }

            deletedCompileUnitCommentMultiLanguage = deletedCompileUnitComment;

            deletedCompileUnitTitleDictionary = deletedCompileUnitTitle;

            return deleteResult;
        }

        /// <summary>
        /// Removes the comment and the call lines from the BRIVOBEX source and re-imports the OB. If
        /// neither text was present, the method returns true without regenerating anything.
        /// </summary>
        private bool DeleteRSECallOutOfSCLOB(IRSEIecplFacade rseIecplFacade, int obNumber, ICodeBlock codeBlock, string rseDBName)
        {
            // The comment is removed twice: first together with a blank tab line in front of it,
            // then bare. This way both the inserted layout and a layout without the blank line are
            // covered.
            if (obNumber < 0)
            {
                throw new ArgumentOutOfRangeException("obNumber");
            }

            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }

            if (rseDBName == null)
            {
                throw new ArgumentNullException("rseDBName");
            }

            StringBuilder sourceBuilder;
            string strRSEComment;
            bool deleteSuccess = false;

            sourceBuilder = GetBRIVOBEXSource(codeBlock);

            if (sourceBuilder != null)
            {
                strRSEComment = "\t// " + RSECallServiceProviderRes.RSECallServiceProvider_RSECallComment + "\r\n";

                string strCall = "\t\"" + rseDBName + "\"();\r\n";

                // Each removal replaces every occurrence. deleteSuccess reports only whether the
                // call line was found, while bSourceChanged records the comment removals.
                bool bSourceChanged = RemoveString("\t\r\n" + strRSEComment, ref sourceBuilder);
                bSourceChanged |= RemoveString(strRSEComment, ref sourceBuilder);
                deleteSuccess = RemoveString(strCall, ref sourceBuilder);

                // If only the comment was found, the OB is still regenerated, and the result is
                // GenerateSCLOB's result.
                if (deleteSuccess || bSourceChanged)
                {
                    try
                    {
                        deleteSuccess = GenerateSCLOB(rseIecplFacade, codeBlock, sourceBuilder, obNumber);
                    }
                    catch (OutOfMemoryException)
                    {
                        deleteSuccess = false;
                    }
                }
                else
                {
                    deleteSuccess = true;
                }
            }

            return deleteSuccess;
        }

        /// <summary>
        /// Remove string from a stringbuilder.
        /// </summary>
        /// <param name="strRSEComment">String to remove</param>
        /// <param name="sBRIVOBEXSourceText">StringBuilder with string.</param>
        /// <returns></returns>
        private static bool RemoveString(string strRSEComment, ref StringBuilder sBRIVOBEXSourceText)
        {
            // A change is detected by comparing lengths, which works because removing a non-empty
            // pattern always shortens the text.
            int lengthBefore;
            bool bSourceChanged = false;
            lengthBefore = sBRIVOBEXSourceText.Length;
            sBRIVOBEXSourceText = sBRIVOBEXSourceText.Replace(strRSEComment, "");

            if (sBRIVOBEXSourceText.Length != lengthBefore)
            {
                bSourceChanged = true;
            }

            return bSourceChanged;
        }

        private bool DeleteRSECallOutOfAWLOB(
            int obNumber, ICodeBlock codeBlock, 
            int rseFBNumber, string rseFBName, 
            int rseDBNumber, string rseDBName, 
            out ICoreText deletedCompileUnitCommentMultiLanguage, 
            out IDictionary<CultureInfo, string> deletedCompileUnitTitleDictionary)
        {
            #region Checks

            // Negative numbers and null names throw before any unit is read.
            if (obNumber < 0)
            {
                throw new ArgumentOutOfRangeException("obNumber");
            }

            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }

            if (rseFBNumber < 0)
            {
                throw new ArgumentOutOfRangeException("rseFBNumber");
            }

            if (rseFBName == null)
            {
                throw new ArgumentNullException("rseFBName");
            }

            if (rseDBNumber < 0)
            {
                throw new ArgumentOutOfRangeException("rseDBNumber");
            }

            if (rseDBName == null)
            {
                throw new ArgumentNullException("rseDBName");
            }
            #endregion Checks
            IDictionary<CultureInfo, string> deletedCompileUnitTitle;
            bool bDeleteSuccess = true;
            ICoreText deletedCompileUnitComment;

            deletedCompileUnitTitle = new Dictionary<CultureInfo, string>();
            deletedCompileUnitComment = null;

            ICompileUnitCollection compileUnitCollection = codeBlock.CompileUnits;


            // An OB without compile units reports true, with a null comment and an empty title
            // dictionary.
            if (compileUnitCollection != null && compileUnitCollection.Count > 0)
            {
                // One document is reused to load each unit in turn. As soon as a match is kept, a
                // fresh document replaces it, so the kept document is not overwritten by the next
                // Load.
                SecureXmlDocument xmlDocument = new SecureXmlDocument
                {
                    XmlResolver = null
                };

                SecureXmlDocument xmlDocumentCorrect = null;

                XmlNodeList foundXmlNodes = null;
                int correctCompileUnitNumber = Int32.MinValue;

                int numberOfCompileUnits = compileUnitCollection.Count;

                // Search the BL Kns which starts with the FB Block Number --> FBBlock-BlockNumber=3
                // Search the BL Kns which ends with the DB Block Number --> AufDBBlock-BlockNumber=1
                StringBuilder sbSearchRSECallXPath = new StringBuilder("//Statement/Token[@DispName='CALL']" +
                                                                                    "/following-sibling::OpdAccess/Ident/Access" +
                                                                                    "/FBBlock[@BlockNumber='<rseFBNumber>' and @BlockType='FB']" +
                                                                                    "/following::Token[@Kw=',']" +
                                                                                    "/following-sibling::OpdAccess/Ident/Access" +
                                                                                    "/AufDBBlock[@BlockNumber='<rseDBNumber>' and @BlockType='DB']");

                // The expression selects AufDBBlock elements. For FB 3 and DB 1 it requires a CALL
                // statement whose FBBlock has BlockNumber '3', then a later ',' token whose
                // sibling operand holds an AufDBBlock with BlockNumber '1'. The following:: axis
                // reaches any later node in the document, not only nodes inside the same
                // statement.
                sbSearchRSECallXPath.Replace("<rseFBNumber>", rseFBNumber.ToString(CultureInfo.InvariantCulture));
                sbSearchRSECallXPath.Replace("<rseDBNumber>", rseDBNumber.ToString(CultureInfo.InvariantCulture));

                string sSearchRSECallXPath = sbSearchRSECallXPath.ToString();

                int iFoundXmlNodesCounter = 0;

                for (int iCompileUnitCount = 0; iCompileUnitCount < numberOfCompileUnits; ++iCompileUnitCount)
                {
                    // Units with empty external XML are skipped and are not counted.
                    string externalXml = compileUnitCollection[iCompileUnitCount].GetExternalXml();
                    if (!string.IsNullOrEmpty(externalXml))
                    {
                        XmlNodeList xmlNodes;

                        using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(new StringReader(externalXml), SecureXmlReaderSettings.CreateXmlReaderSettings()))
                        {
                            try
                            {
                                // Malformed XML is reported as RseException, with the OB number in
                                // the message.
                                xmlDocument.Load(xmlReader);
                            }

                            catch (System.Xml.XmlException invalidOpEx)
                            {
                                throw new RseException(string.Format(CultureInfo.InvariantCulture, "Could not create the XmlDocument to analyse the statements in the OB with the number {0}", obNumber),
                                    invalidOpEx);
                            }
                        }
                        // Search "Statements\Statement\Access"
                        if (!string.IsNullOrEmpty(externalXml))
                        {
                            try
                            {
                                xmlNodes = xmlDocument.SelectNodes(sSearchRSECallXPath);
                            }
                            catch (System.Xml.XPath.XPathException xPathEx)
                            {
                                throw new RseException(
                                    string.Format(CultureInfo.InvariantCulture, "Could not search inside the given external XML of the OB with the number {0} for the RSE Call with XPath.",
                                                                                                      obNumber), xPathEx);
                            }

                            if (xmlNodes != null && xmlNodes.Count > 0)
                            {
                                // The counter adds up matches over all units. The unit is kept
                                // only when the running total is exactly 1. Once it passes 1, the
                                // search stops, because more than one call makes the removal
                                // ambiguous.
                                iFoundXmlNodesCounter = iFoundXmlNodesCounter + xmlNodes.Count;

                                if (iFoundXmlNodesCounter == 1)
                                {
                                    xmlDocumentCorrect = xmlDocument;
                                    foundXmlNodes = xmlNodes;
                                    correctCompileUnitNumber = iCompileUnitCount;

                                    xmlDocument = new SecureXmlDocument
                                    {
                                        XmlResolver = null
                                    };
                                }

                                if (iFoundXmlNodesCounter > 1)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }


                // The OB is only changed when exactly one match exists in the whole OB. No match
                // gives true and changes nothing. Several matches give false and change nothing.
                if (iFoundXmlNodesCounter == 1 && foundXmlNodes != null)
                {
                    IIdentManagerCookie cookie = null;
                    ICompileUnit firstFoundCompileUnit = compileUnitCollection[correctCompileUnitNumber];

                    IBlock parentBlock = null;
                    if (firstFoundCompileUnit != null)
                    {
                        parentBlock = firstFoundCompileUnit.Parent;
                    }

                    IdentManagerExternal identMngExt = null;
                    if (parentBlock != null)
                    {
                        identMngExt = parentBlock.IdentManager;
                    }
                    if (identMngExt != null)
                    {
                        // Idents are registered in Import mode around the edit. The cookie is
                        // disposed either directly below or in the finally block.
                        cookie = identMngExt.Register(IdentManagerRegisterMode.Import);
                    }

                    try
                    {
                    // Removes the whole Statement element that encloses the match, but only from
                    // the kept in-memory document.
                    DeleteRseCallOutOfXmlDocument((foundXmlNodes[0]));

                    // With an ident manager, DeleteNetworkIfNecessary either deletes the unit or
                    // writes the remaining XML, and reports the removed unit's comment and titles.
                    if (identMngExt != null)
                    {
                        // Netzwerk loeschen, wenn der RSE-Aufruf die einzige Anweisung ist im Netzwerk
                        DeleteNetworkIfNecessary(
                            codeBlock,
                            correctCompileUnitNumber,
                            compileUnitCollection,
                            obNumber,
                            xmlDocumentCorrect,
                            out deletedCompileUnitComment,
                            out deletedCompileUnitTitle);

                        // If no unit is left, an empty statement unit is appended so the OB keeps
                        // one network. A NullReferenceException from the following CompileMake is
                        // swallowed.
                        if (compileUnitCollection.Count == 0)
                        {
                            codeBlock.CompileUnits.InsertNewCompileUnitAt(compileUnitCollection.Count, ProgrammingLanguage.AWL_KOP_FUP);

                            try
                            {
                                codeBlock.CompileMake();
                            }
                            catch (NullReferenceException)
                            {

                            }
                        }

                        // The cookie is disposed here and then set to null, so the finally block
                        // does not dispose it a second time.
                        if (identMngExt != null)
                        {
                            ((IDisposable)cookie).Dispose();
                            cookie = null;
                        }
                    }
                    // if there is no IdentMngrExternal instance, available the external Xml is not saved in
                    // case of directory (solution::000001005603)
                    else
                    {
                        // External XML must be set, because xmlDocument is change
                        if (firstFoundCompileUnit != null)
                        {
                            // Without an ident manager, the modified XML is serialized and written
                            // straight into the unit. No network is deleted, and no comment or
                            // title is returned.
                            string sExternalXML = "";
                            using (StringWriter stringWriter = new StringWriter())
                            {
                                xmlDocumentCorrect.Save(stringWriter);
                                sExternalXML = stringWriter.GetStringBuilder().ToString();
                            }

                            firstFoundCompileUnit.SetExternalXml(sExternalXML);
                        }
                    }
                    }
                    finally
                    {
                        if (cookie != null)
                        {
                            ((IDisposable)cookie).Dispose();
                        }
                    }
                }
                else
                {
                    if (iFoundXmlNodesCounter == 0)
                    {
                        bDeleteSuccess = true;
                    }
                    else if (iFoundXmlNodesCounter > 1)
                    {
                        bDeleteSuccess = false;
                    } 
                    else
                    {
                        throw new RseException("Unexpected value.");
                    }
                }
            }

            deletedCompileUnitCommentMultiLanguage = deletedCompileUnitComment;

            deletedCompileUnitTitleDictionary = deletedCompileUnitTitle;

            return bDeleteSuccess;
        }

        /// <summary>
        /// Takes the first OB found, even when several match. Every failure throws instead of
        /// returning null: ArgumentException for an unknown number, RseException for a missing
        /// connector, business logic, code block or unit collection.
        /// </summary>
        private ICodeBlock GetOBCodeBlock(int obNumber, IRSECoreObject parentCoreObject)
        {
            if (parentCoreObject == null)
            {
                throw new ArgumentNullException("parentCoreObject");
            }

            IRSECoreObject[] foundOBBlocks = parentCoreObject.FindBlockByAddress(BlockService, RseBlockClassType.OB, obNumber);
            if (foundOBBlocks == null || foundOBBlocks.Length == 0)
            {
                throw new ArgumentException("Given OB Number does not belong to an existing OB.");
            }

            IBusinessLogicConnector iBusinessLogicConnector = foundOBBlocks[0].IBusinessLogicConnector;

            if (iBusinessLogicConnector == null)
            {
                throw new RseException("Get not the IBusinessLogicConnector instance.");
            }

            IBusinessLogicObject iBusinessLogicObject = iBusinessLogicConnector.GetBusinessLogic("PlcLanguages.BlockLogic.BlockService");

            if (iBusinessLogicObject == null)
            {
                throw new RseException("Get not the necessary IBusinessLogicObject instance.");
            }

            ICodeBlock codeBlock = iBusinessLogicObject as ICodeBlock;

            if (codeBlock == null)
            {
                throw new RseException("Get not the necessary ICodeBlock instance.");
            }

            if (codeBlock.CompileUnits == null)
            {
                throw new RseException("No valid Compile Units collection exists.");
            }

            return codeBlock;
        }

        /// <summary>
        /// Delete Network if the network contains only the RSE Call.
        /// </summary>
        /// <param name="codeBlock">ICodeBlock of the OB</param>
        /// <param name="compileUnitNumberWithRseCall">Number of compile unit to delete if RSE call is only element in it.</param>
        /// <param name="compileUnits">Collection of Compileunits</param>
        /// <param name="obNumber">OB Number</param>
        /// <param name="xmlDocument">Xml Document with the modified RSE call data.</param>
        /// <param name="deletedCompileUnitCommentMultiLanguage">Deleted CompileUnit Comment</param>
        /// <param name="deletedCompileUnitTitleDictionary">Deleted Comment Dictionary</param>
        private static void DeleteNetworkIfNecessary(
            ICodeBlock codeBlock, 
            int compileUnitNumberWithRseCall, 
            ICompileUnitCollection compileUnits,
            int obNumber, 
            SecureXmlDocument xmlDocument, 
            out ICoreText deletedCompileUnitCommentMultiLanguage, 
            out IDictionary<CultureInfo, string> deletedCompileUnitTitleDictionary)
        {
            #region Checks

            // compileUnitNumberWithRseCall must lie within the unit indices, and the document must
            // already have the call removed.
            if (compileUnits == null)
            {
                throw new ArgumentNullException("compileUnits");
            }

            if (xmlDocument == null)
            {
                throw new ArgumentNullException("xmlDocument");
            }

            if (compileUnitNumberWithRseCall < 0 || (compileUnitNumberWithRseCall > compileUnits.Count))
            {
                throw new ArgumentException("The given compile unit number does not fir into the range of the given compile units.");
            }

            #endregion

            ICoreText deletedCompileUnitComment = null;
            XmlNodeList xmlnodes;
            IDictionary<CultureInfo, string> compileUnitTitle = new Dictionary<CultureInfo, string>();

            try
            {
                xmlnodes = xmlDocument.SelectNodes("//*");
            }
            catch (System.Xml.XPath.XPathException xPathException)
            {
                throw new RseException(
                    string.Format(CultureInfo.InvariantCulture, "Could not search inside the given external XML of the OB with the number {0} for the RSE Call with XPath.",
                                                                                      obNumber),
                    xPathException);
            }

            if (xmlnodes != null && xmlnodes.Count == 1 && xmlnodes[0].Name == "Statements")
            {
                // The network is deleted entirely. Its comment and a copy of its titles are
                // returned, so they can be saved and later restored on insertion.
                ICompileUnit compileUnit = compileUnits[compileUnitNumberWithRseCall];

                if (compileUnit != null)
                {
                    deletedCompileUnitComment = GetCompileUnitCoreText(compileUnit);
                    compileUnitTitle = GetTitleDictionary(compileUnit.TitleDictionary);
                }

                compileUnits.DeleteCompileUnitAt(compileUnitNumberWithRseCall);
            }
            else
            {
                // Otherwise the remaining statements are serialized, and a new unit is inserted at
                // the same index. This shifts the old unit to index+1. For [N0, N1, N2] and index
                // 1, the result is [N0, new, N1, N2].
                string externalXml;
                using (StringWriter stringWriter = new StringWriter())
                {
                    xmlDocument.Save(stringWriter);
                    externalXml = stringWriter.GetStringBuilder().ToString();
                }

                ICompileUnit newCompileUnit = compileUnits.InsertNewCompileUnitAt(compileUnitNumberWithRseCall, ProgrammingLanguage.AWL_KOP_FUP);

                if (newCompileUnit != null)
                {
                    ICompileUnit compileUnitToDelete = compileUnits[compileUnitNumberWithRseCall + 1];
                    
                    string strTitle = compileUnitToDelete.Title;

                    IDictionary<CultureInfo, string> original = compileUnitToDelete.CommentDictionary;
                   
                    // The old title is carried over for the current culture unless it is the
                    // call's own resource text. The comment dictionary is copied as it is.
                    if (!Adapter.DnnModule.EqualWithInvariantCulture(strTitle, RSECallServiceProviderRes.RSECallServiceProvider_RSECallComment))
                    {
                        newCompileUnit.SetTitle(CultureInfo.CurrentCulture, strTitle);
                    }

                    newCompileUnit.CommentDictionary = original;
                }

                // Writes the remaining statements into the new unit. The boolean result is not
                // evaluated here.
                SetExternalXmlOfCodeBlock(codeBlock, newCompileUnit, externalXml, CultureInfo.CurrentCulture);

                // The XmlWriter of every unit is cleared. InvalidOperationException and
                // ArgumentException from this are ignored.
                foreach (ICompileUnit compileUnit in codeBlock.CompileUnits)
                {
                    try
                    {
                        if (compileUnit.XmlWriter != null)
                        {
                            compileUnit.XmlWriter = null;
                        }
                    }
                    // Error if the XmlWriter is used at the same time.
                    catch (System.InvalidOperationException) { }
                    catch (System.ArgumentException) { }
                }
                if (codeBlock != null)
                {
                    IList<int> lcsRefIds;
                    // After the calls are updated, the old unit at index+1 is deleted, and its
                    // comment is returned. For [N0, new, N1, N2] this gives [N0, new, N2]. On this
                    // path the title dictionary stays empty.
                    codeBlock.UpdateAllCalls(out lcsRefIds);
                    ICompileUnit compileUnitToDelete = compileUnits[compileUnitNumberWithRseCall + 1];

                    if (compileUnitToDelete != null)
                    {
                        deletedCompileUnitComment = GetCompileUnitCoreText(compileUnitToDelete);
                    }

                    compileUnits.DeleteCompileUnitAt(compileUnitNumberWithRseCall + 1);
                    codeBlock.CompileMake();
                }
            }

            deletedCompileUnitCommentMultiLanguage = deletedCompileUnitComment;

            deletedCompileUnitTitleDictionary = compileUnitTitle;
        }

        /// <summary>
        /// Copies the titles into a new Dictionary, so the result stays valid after the unit is
        /// deleted.
        /// </summary>
        private static IDictionary<CultureInfo, string> GetTitleDictionary(IDictionary<CultureInfo, string> compileUnitTitleDictionary)
        {
            IDictionary<CultureInfo, string> titleDictionary = new Dictionary<CultureInfo, string>();

            // Save all titles to transmit them the to screen.
            foreach (KeyValuePair<CultureInfo, string> compileUnitTitle in compileUnitTitleDictionary)
            {
                titleDictionary.Add(compileUnitTitle.Key, compileUnitTitle.Value);
            }

            return titleDictionary;
        }
        
        /// <summary>
        /// Returns false when the block has no ident manager, because nothing is written then, or
        /// when InvalidOperationException occurs. The idents are registered in Import mode for the
        /// whole write.
        /// </summary>
        private static bool SetExternalXmlOfCodeBlock(ICodeBlock codeBlock, ICompileUnit compileUnit, string newExternalXml, CultureInfo editingLanguage)
        {
            bool bSetExternalXMLSuccessful = false;
            IIdentManagerCookie cookie;

            IBlock parentCodeBlock = compileUnit.Parent;
            
            IdentManagerExternal identMngExt = null;
            if (parentCodeBlock != null)
            {
                identMngExt = parentCodeBlock.IdentManager;
            }
            if (identMngExt != null)
            {
                cookie = identMngExt.Register(IdentManagerRegisterMode.Import);

                try
                {
                    // For a BRIVOBEX unit, the idents are purged and the block is compiled both
                    // before and after the XML is written.
                    if (compileUnit.ProgrammingLanguage == ProgrammingLanguage.BRIVOBEX)
                    {
                        // Update Idents for BRIVOBEX
                        identMngExt.Purge();
                        CodeBlockCompileMake(codeBlock);
                    }

                    // Even if the OB contains no other compile units and the externalXML doesn't represent a <Statements> block 
                    // SetExternalXML is successful (in this case the new compile unit should be "empty")
                    bSetExternalXMLSuccessful = compileUnit.SetExternalXml(newExternalXml);

                    if (compileUnit.ProgrammingLanguage == ProgrammingLanguage.BRIVOBEX)
                    {
                        CodeBlockCompileMake(codeBlock);
                    }

                    // A statement unit gets the call's resource text as its title in
                    // editingLanguage before compiling, so the new network is labeled.
                    // CodeBlockCompileMake's result is not evaluated.
                    if (compileUnit.ProgrammingLanguage != ProgrammingLanguage.BRIVOBEX)
                    {
                        compileUnit.SetTitle(editingLanguage, RSECallServiceProviderRes.RSECallServiceProvider_RSECallComment);
                        CodeBlockCompileMake(codeBlock);
                    }
                }
                catch (InvalidOperationException)
                {
                    return false;
                }
                finally
                {
                    if(cookie != null) {
                        ((IDisposable)cookie).Dispose();
                    }
                }
            }


            return bSetExternalXMLSuccessful;
        }

        /// <summary>
        /// Returns false only for InvalidOperationException. An unknown OB number throws
        /// ArgumentException out of this method, after the finally block has disposed any cookie. A
        /// block without an ident manager still gives true.
        /// </summary>
        public bool UpdateIdents(int obNumber, IRSECoreObject folder)
        {
            ICodeBlock oBCodeBlock;
            IIdentManagerCookie cookie = null;

            try
            {
                // Get Access to the IEC object, which is represented by the generalblocksource
                oBCodeBlock = GetOBCodeBlock(obNumber, folder);
                IdentManagerExternal identMngExt = null;
                if (oBCodeBlock != null)
                {
                    identMngExt = oBCodeBlock.IdentManager;
                }
                if (identMngExt != null)
                {
                    cookie = identMngExt.Register(IdentManagerRegisterMode.Import);
                }

                if (oBCodeBlock != null)
                {
                    UpdateIdents(oBCodeBlock);
                }
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            finally
            {
                if(cookie != null) {
                    ((IDisposable)cookie).Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the idents and adapts them, which yields operand updates keyed by compile unit
        /// RefID. Units without an entry are not touched. A null block or a missing ident manager
        /// does nothing.
        /// </summary>
        private static void UpdateIdents(IBlock iBlock)
        {
            IdentManagerExternal identManagerExternalService = null;

            if (iBlock != null)
            {
                identManagerExternalService = iBlock.IdentManager;
            }

            if (identManagerExternalService != null)
            {
                // Check and adapt the idents
                IList<IdentCheckResult> checkresult = identManagerExternalService.CheckIdents();
                Dictionary<int, List<OperandUpdateInfo>> updateResult = identManagerExternalService.AdaptIdents(checkresult);

                int iRefID;
                foreach (ICompileUnit compileUnit in iBlock.CompileUnits)
                {
                    iRefID = compileUnit.RefID;
                    if (updateResult.ContainsKey(iRefID))
                    {
                        OperandUpdateInfo[] operandInfo = updateResult[iRefID].ToArray();
                        compileUnit.Update(operandInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Both steps run in order, Compile before CompileMake. The result is false if either one
        /// reports false.
        /// </summary>
        private static bool CodeBlockCompileMake(ICodeBlock codeBlock)
        {
            bool compile = codeBlock.Compile();
            bool compileMake = codeBlock.CompileMake();

            if ((compile == false | compileMake == false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Climbs from the matched AufDBBlock through its ancestors until it reaches the one whose
        /// parent is Statement. For the inserted fragment that path is AufDBBlock, Access, Ident,
        /// OpdAccess. The Statement is then removed from its parent.
        /// </summary>
        private static void DeleteRseCallOutOfXmlDocument(XmlNode xmlNodeOfFoundRSECall)
        {
            XmlNode foundXmlNode = null;

            // Element "<Statement ...>" finden, unter dessen ein entsprechender RSE-Aufruf steht
            XmlNode currentXmlNode = xmlNodeOfFoundRSECall ?? throw new ArgumentNullException("xmlNodeOfFoundRSECall");
            do
            {
                if (currentXmlNode.ParentNode.Name != "Statement")
                {
                    currentXmlNode = currentXmlNode.ParentNode;
                }
                else
                {
                    foundXmlNode = currentXmlNode.ParentNode;
                }
            } while (currentXmlNode != null && foundXmlNode == null);

            if (foundXmlNode != null && foundXmlNode.ParentNode != null)
            {
                foundXmlNode.ParentNode.RemoveChild(foundXmlNode);
            }
        }

        #endregion Public Methods
    }
}

using System;
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <exclude/>
    internal class DebugBlockInformationCreatorFactoryMethod
    {

        /// <summary>
        /// Static and shared across all blocks: switching it off makes every compile request return
        /// no creator.
        /// </summary>
        private static bool m_EnableDebugInformationCreators = true;
        
        private readonly ICodeBlock m_CodeBlock;

        private DebugBlockInformationCreatorFactoryMethod(ICodeBlock codeBlock)
        {
            if (codeBlock == null)
                throw new ArgumentNullException("codeBlock");

            m_CodeBlock = codeBlock;
        }

        public static bool EnableDebugInformationCreators
        {
            get { return m_EnableDebugInformationCreators; }
            set { m_EnableDebugInformationCreators = value; }
        }

        /// <summary>
        /// Gets a new debug block information creator.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        /// <returns></returns>
        public static IDebugBlockInformationCreator GetDebugBlockInformationCreatorForCompile(ICodeBlock codeBlock)
        {
            if (!EnableDebugInformationCreators)
                return null;

            DebugBlockInformationCreatorFactoryMethod debugBlockInformationCreatorFactoryMethod = new DebugBlockInformationCreatorFactoryMethod(codeBlock);
            return debugBlockInformationCreatorFactoryMethod.GetDebugBlockInformationCreatorForCompileInternal();
        }

        public static IDebugBlockInformationCreator GetDebugBlockInformationCreatorForLanguageConvert(ICodeBlock codeBlock, ProgrammingLanguage convertFromLanguage, ProgrammingLanguage convertToLanguage)
        {
            if (codeBlock == null)
                throw new ArgumentNullException("codeBlock");

            // OPC blocks are rejected here, with the same exception type as a null block.
            if (codeBlock.Kind == BlockKind.OPC)
                throw new ArgumentNullException("codeBlock");

            IDebugBlockInformationCreator creator = null;
            // A creator is made only when the code has changed and the conversion is configured to
            // carry debug information along with the net.
            if (codeBlock.CurrentChangeState == ChangeState.ChangedCode)
            {
                if (DebugInformationConfigForLangConv.ConvertDebugInformationAlongWithTheNet(codeBlock, convertFromLanguage, convertToLanguage))
                {
                    DebugBlockInformationCreatorFactoryMethod debugBlockInformationCreatorFactoryMethod = new DebugBlockInformationCreatorFactoryMethod(codeBlock);
                    creator = debugBlockInformationCreatorFactoryMethod.GetDebugBlockInformationCreatorForLanguageConvertInternal();
                }
            }
            return creator;
        }

        private IDebugBlockInformationCreator GetDebugBlockInformationCreatorForCompileInternal()
        {
            IDebugBlockInformationCreator creator = null;
            // Only classic PLCs get a compile creator; other targets always yield null here.
            if (m_CodeBlock.PLC.IsClassicPLC)
            {
                creator = GetDebugBlockInformationCreatorForCompileClassicTarget();
            }
            return creator;
        }

        private IDebugBlockInformationCreator GetDebugBlockInformationCreatorForCompileClassicTarget()
        {
            IDebugInformationFactory debugInformationFactory = GetDebugInformationFactoryForCompileClassicTarget();
            IDebugBlockInformationCreator creator = null;
            if (debugInformationFactory != null)
            {
                creator = debugInformationFactory.GetNewDebugBlockInformationCreator(m_CodeBlock);
            }
            return creator;
        }

        private IDebugInformationFactory GetDebugInformationFactoryForCompileClassicTarget()
        {
            // Compile always uses the current version string, whatever version the existing debug
            // data has.
            return DebugInformationFactory.GetDebugInformationFactoryFromCompileUnitVersionString(m_CodeBlock.PLC, "13.0.1.0");
        }

        private IDebugBlockInformationCreator GetDebugBlockInformationCreatorForLanguageConvertInternal()
        {
            IDebugBlockInformationCreator creator = null;
            if (m_CodeBlock.Kind != BlockKind.OPC)
            {
                if (m_CodeBlock.PLC.IsClassicPLC)
                {
                    creator = GetDebugBlockInformationCreatorForLanguageConvertClassicTarget();
                }
                else
                {
                    creator = GetDebugBlockInformationCreatorForLanguageConvertPlusTarget();
                }
            }
            return creator;
        }

        private IDebugBlockInformationCreator GetDebugBlockInformationCreatorForLanguageConvertClassicTarget()
        {
            IDebugInformationFactory debugInformationFactory = GetDebugInformationFactoryForLanguageConvertClassicTarget();
            IDebugBlockInformationCreator creator = null;
            if (debugInformationFactory != null)
            {
                creator = debugInformationFactory.GetNewDebugBlockInformationCreator(m_CodeBlock);
            }
            return creator;

        }

        private IDebugInformationFactory GetDebugInformationFactoryForLanguageConvertClassicTarget()
        {
            IDebugInformationFactory debugInformationFactory = null;
            if (m_CodeBlock != null)
            {
                XmlVersionWrapper debugInfoXmlVersionWrapper = null;
                // Only the first compile unit with non-empty debug data decides the version; later
                // units are not checked.
                foreach (ICompileUnit cu in m_CodeBlock.CompileUnits)
                {
                    XmlVersionWrapper debugInformationXmlVersionStringFromCompileUnit = GetDebugInformationXmlVersionString(cu);
                    if (debugInformationXmlVersionStringFromCompileUnit != null)
                    {
                        debugInfoXmlVersionWrapper = debugInformationXmlVersionStringFromCompileUnit;
                        break;
                    }
                }
                if (debugInfoXmlVersionWrapper == null)
                {
                    // no cu has the debug info on a current version => use the current version
                    debugInformationFactory = DebugInformationFactory.GetDebugInformationFactoryFromCompileUnitVersionString(m_CodeBlock.PLC, "13.0.1.0");
                }
                else
                {
                    // Version 12 data is accepted and converted with the current factory; any
                    // other found version yields no creator.
                    if (debugInfoXmlVersionWrapper.CompareTo(DebugInformationXmlStringsV12_0.VersionWrapper) == 0)
                    {
                        // debug info with version 12 => migrate it to version 13.0.1.0
                        debugInformationFactory = DebugInformationFactory.GetDebugInformationFactoryFromCompileUnitVersionString(m_CodeBlock.PLC, "13.0.1.0");
                    }
                    else
                    {
                        // the debug info for the Classic Target should never be debug information of a version which doesn't fit to the version of the current Classic target =>
                        // => we should never reach this section of code, because we have checked all cus. But because of we don't know what happens in the future we let this code in here.
                        // debugInformationFactory is already null, but seems to be more clear sowhat => set it to null
                        debugInformationFactory = null;
                    }
                }
            }
            return debugInformationFactory;
        }

        private IDebugBlockInformationCreator GetDebugBlockInformationCreatorForLanguageConvertPlusTarget()
        {
            IDebugInformationFactory debugInformationFactory = GetDebugInformationFactoryForLanguageConvertPlusTarget();
            IDebugBlockInformationCreator creator = null;
            if (debugInformationFactory != null)
            {
                creator = debugInformationFactory.GetNewDebugBlockInformationCreator(m_CodeBlock);
            }
            return creator;            
        } 

        /// <summary>
        /// Uses the same version rules as the classic branch but is kept as its own method for the
        /// non-classic target.
        /// </summary>
        private IDebugInformationFactory GetDebugInformationFactoryForLanguageConvertPlusTarget()
        {
            IDebugInformationFactory debugInformationFactory = null;
            if (m_CodeBlock != null)
            {
                XmlVersionWrapper debugInfoXmlVersionWrapper = null;
                foreach (ICompileUnit cu in m_CodeBlock.CompileUnits)
                {
                    XmlVersionWrapper debugInformationXmlVersionStringFromCompileUnit = GetDebugInformationXmlVersionString(cu);
                    if (debugInformationXmlVersionStringFromCompileUnit != null)
                    {
                        debugInfoXmlVersionWrapper = debugInformationXmlVersionStringFromCompileUnit;
                        break;
                    }
                }
                if (debugInfoXmlVersionWrapper == null)
                {
                    // no cu has the debug info on a current version => use the current version
                    debugInformationFactory = DebugInformationFactory.GetDebugInformationFactoryFromCompileUnitVersionString(m_CodeBlock.PLC, "13.0.1.0");
                }
                else
                {
                    if (debugInfoXmlVersionWrapper.CompareTo(DebugInformationXmlStringsV12_0.VersionWrapper) == 0)
                    {
                        // debug info with version 12 => migrate it to version 13.0.1.0
                        debugInformationFactory = DebugInformationFactory.GetDebugInformationFactoryFromCompileUnitVersionString(m_CodeBlock.PLC, "13.0.1.0");
                    }
                    else
                    {
                        // the debug info for the C++ target should never be debug information of a version which doesn't fit to the version of the current C++ target =>
                        // => we should never reach this section of code, because we have checked all cus. But because of we don't know what happens in the future we let this code in here.
                        // debugInformationFactory is already null, but seems to be more clear sowhat => set it to null
                        debugInformationFactory = null;
                    }
                }
            }
            return debugInformationFactory;
        } 
        
        /// <summary>
        /// Gets the version string of the debug information of the given compile unit.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <returns></returns>
        protected XmlVersionWrapper GetDebugInformationXmlVersionString(ICompileUnit compileUnit)
        {
            XmlVersionWrapper debugInformationXmlVersionString = null;
            // Null for a missing unit, missing or empty debug data, so callers move on to the next
            // compile unit.
            if (compileUnit != null && compileUnit.DebugUnitInformation != null && (!compileUnit.DebugUnitInformation.IsEmpty))
            {
                IDebugInformationManager manager = new DebugInformationManagerGeneral(compileUnit);
                debugInformationXmlVersionString = manager.GetXmlVersionWrapper(compileUnit.DebugUnitInformation.ReadFromXmlReader());
            }
            return debugInformationXmlVersionString;
        }
    }
}

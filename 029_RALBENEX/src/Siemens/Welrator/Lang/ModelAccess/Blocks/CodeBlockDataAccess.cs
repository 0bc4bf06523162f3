/*
 * Maps a code block's compiler options to boolean properties, and its compiler settings XML to a
 * named expando attribute. The three booleans share one ConfiguredFlags bit field in
 * ICodeBlockData, and each toggles its own bit through SetFlag. CompilerSettings lives in the
 * expando information set instead. The factory requires both attribute sets to be present before
 * InstanceExists reports true.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.ModelAccess;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.Lang.ModelAccess.Blocks
{
    public class CodeBlockDataAccess : ICodeBlockDataAccess
    {
        private readonly ICodeBlockData m_Attr;
        private readonly IGenericAttributeSet m_ExpandoAttr;

        #region ICodeBlockDataAccess Members

        bool ICodeBlockDataAccess.IecCheck
        {
            get
            {
                return m_Attr.ConfiguredFlags.HasFlag(CompilerFlags.IecCheck);
            }
            set
            {
                SetFlag(value, CompilerFlags.IecCheck);
            }
        }

        bool ICodeBlockDataAccess.BlockLocalErrorHandling
        {
            get
            {
                return m_Attr.ConfiguredFlags.HasFlag(CompilerFlags.BlockLocalErrorHandling);
            }
            set
            {
                SetFlag(value, CompilerFlags.BlockLocalErrorHandling);
            }
        }

        bool ICodeBlockDataAccess.PotentialParameterPassingInRegister
        {
            get
            {
                return m_Attr.ConfiguredFlags.HasFlag(CompilerFlags.PotentialParameterPassingInRegister);
            }
            set
            {
                SetFlag(value, CompilerFlags.PotentialParameterPassingInRegister);
            }
        }

        CoreXmlBlob ICodeBlockDataAccess.CompilerSettings
        {
            get
            {
                // The pattern match covers both a missing attribute and a value of another type.
                // Either way the caller gets a new empty blob rather than null, and nothing is
                // written back.
                if (m_ExpandoAttr.GetAttribute("CompilerSettings") is CoreXmlBlob compilerSettings)
                {
                    return compilerSettings;
                }

                return new CoreXmlBlob();
            }
            set
            {
                m_ExpandoAttr.SetAttribute("CompilerSettings", value);
            }
        }
        #endregion

        private void SetFlag(bool value, CompilerFlags flag)
        {
            // Read-modify-write on the whole flag field. For example, with IecCheck already set,
            // clearing BlockLocalErrorHandling ANDs the field with that flag's complement and
            // leaves IecCheck untouched.
            m_Attr.ConfiguredFlags = value ? m_Attr.ConfiguredFlags | flag : m_Attr.ConfiguredFlags & ~flag;
        }

        private CodeBlockDataAccess(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            m_Attr = coreObject.GetAttributeSet<ICodeBlockData>();
            // Held as a generic set so that CompilerSettings can be read and written by attribute
            // name.
            m_ExpandoAttr = coreObject.GetAttributeSet(typeof(IExpandoInformationData)) as IGenericAttributeSet;
        }

        public static IModelAccess<ICodeBlockDataAccess> FromCodeBlock(ICoreObject codeBlock)
        {
            return new ModelAccessImpl<ICodeBlockDataAccess>(
                        AttributeSetAwareInstanceProvider.Implementing<IExpandoInformationData, ICodeBlockData>(new ExistingInstanceProvider(codeBlock)),
                        obj => new CodeBlockDataAccess(obj));
        }
    }
}

/*
 * Adapts an IGlobalConstant from the tag system to the IIMConstant interface. Name, comment, value
 * and data type are read straight from the wrapped constant on each access. The storage object,
 * the business-logic tag and the type wrappers are built anew on every call rather than cached.
 * The constant's state flags are translated into IdentStates, and equality and hashing go through
 * the business-logic tag behind the same core object.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
using Siemens.Welrator.Lang.Tags.LegacySupport;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;


namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplGlobalConstants
{
    internal class ImConstantUsingIGlobalConstant : IIMConstant
    {
        private readonly IGlobalConstant m_Constant;

        public ImConstantUsingIGlobalConstant(IGlobalConstant constant)
        {
            if (constant == null)
            {
                throw new ArgumentNullException("constant");
            }

            m_Constant = constant;
        }

        /// <summary>
        /// Resolves the constant's core object and asks it for its tag service business logic;
        /// yields null if the object is not a business-logic connector or offers no IBLTag.
        /// </summary>
        private IBLTag BlTag
        {
            get
            {
                return (CoreObjectResolver.ToCoreObject(m_Constant) as IBusinessLogicConnector)?.GetBusinessLogic("Siemens.Automation.DomainServices.TagService") as IBLTag;
            }
        }

        #region IIMConstant Members

        public string Comment
        {
            get
            {
                return m_Constant.Comment;
            }
        }

        public string Name
        {
            get
            {
                return m_Constant.Name;
            }
        }

        public IExternalObject StorageObject
        {
            get
            {
                return new ExternalObjectUsingObjectFrame(CoreObjectResolver.ToCoreObject(m_Constant));
            }
        }

        public object Tag
        {
            get
            {
                return BlTag;
            }
        }

        public IIMConstantDatatype Type
        {
            get
            {
                return new SplGlobalConstantDataType(m_Constant.DataType);
            }
        }

        public IImType TypeAndBitsize
        {
            get
            {
                // A new ImType is built on each read, with the bit size copied from the data type,
                // so callers should not rely on reference identity.
                return new ImType(new TagTypeAsSplType(m_Constant.DataType))
                {
                    BitSize = m_Constant.DataType.SizeInBits
                };
            }
        }

        public string Value
        {
            get
            {
                return m_Constant.Value.DisplayString;
            }
        }
        #endregion

        #region ISPLConstant Members

        /// <summary>
        /// Maps the constant's state flags onto IdentStates and combines them; for example
        /// UnknownTypeIsUsed with ValueRangeError gives TypeCantBeDefined |
        /// ConstantValueRangeError, while ValueInvalid with ValueRangeError gives
        /// ConstantAddressRangeError alone.
        /// </summary>
        public IdentStates IsConstantValid()
        {
            var identState = IdentStates.Undefined;
            var constantState = m_Constant.State;
            // An Undefined state has no flags to translate, so Undefined is returned at once.
            if (constantState == GlobalConstantStates.Undefined)
            {
                return identState;
            }

            if (constantState.HasFlag(GlobalConstantStates.UnknownTypeIsUsed))
            {
                identState |= IdentStates.TypeCantBeDefined;
            }

            if (constantState.HasFlag(GlobalConstantStates.ValueInvalid))
            {
                identState |= IdentStates.ConstantAddressRangeError;
            }

            if (constantState.HasFlag(GlobalConstantStates.ValueRangeError) && !constantState.HasFlag(GlobalConstantStates.ValueInvalid)) //Show only the more important error
            {
                identState |= IdentStates.ConstantValueRangeError;
            }

            return identState;
        }
        #endregion


        #region Additional Methods for Ut
        //for dependency maps!
        public override int GetHashCode()
        {
            // Hashes through the business-logic tag so that two wrappers around the same
            // underlying constant hash alike; a missing tag hashes to 0.
            return BlTag?.GetHashCode() ?? 0;
        }

        public override bool Equals(object o)
        {
            var o1 = o as ImConstantUsingIGlobalConstant;
            if (o1 == null)
            {
                return false;
            }
            // Equal only when both resolve to equal business-logic tags; if this instance's tag is
            // null the result is false.
            return BlTag?.Equals(o1.BlTag) ?? false;
        }
        #endregion
    }
}

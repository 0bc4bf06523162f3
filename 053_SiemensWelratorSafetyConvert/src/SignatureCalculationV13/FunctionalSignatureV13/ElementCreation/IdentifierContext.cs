/*
 * Holds the context that identifier strategies read while a block is processed: the current block,
 * cover block, module, channel, q-convert info and a byte index. Values arrive from UpdateBlock
 * and from UpdateWith for each logic group. Setting a value that differs from one already held
 * throws, so all sources within one block must agree. Each value set by a logic group is
 * reference-counted by the set of groups that supplied it, and ResetFrom clears the value only
 * when its last supplier leaves. Reset clears everything and must run before a different block is
 * given to UpdateBlock.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class IdentifierContext : IIdentifierContextUpdate, IIdentifierContext
    {
        /// <summary>
        /// Per-value sets of the logic groups that supplied each value. A group counts once,
        /// however often it sets the same value.
        /// </summary>
        private readonly HashSet<LogicGroup> m_CoverUpdaters = new HashSet<LogicGroup>();
        private readonly HashSet<LogicGroup> m_ModuleUpdaters = new HashSet<LogicGroup>();
        private readonly HashSet<LogicGroup> m_ChannelUpdaters = new HashSet<LogicGroup>();
        private readonly HashSet<LogicGroup> m_QConvertUpdaters = new HashSet<LogicGroup>();
        private IDiverseFChannel m_Channel;
        private ICoverBlockInfoAccessor m_CoverBlock;
        /// <summary>
        /// Set when UpdateBlock supplies the cover and module. While it is true, ResetFrom never
        /// clears those two values, and only Reset sets it back to false.
        /// </summary>
        private bool m_CoverAndModuleSetDuringUpdateBlock;
        private IBlockInfoAccessor m_CurrentBlock;
        private IDiverseFModule m_Module;
        private QConvertInfo m_QConvertInfo;
        /// <summary>
        /// Filled from either a channel or q-convert info, so both must report the same index.
        /// </summary>
        private uint? m_ByteIndexForQualifiersInProfisafeArray;
        private readonly HashSet<LogicGroup> m_ByteIndexForQualifiersInProfisafeArrayUpdaters = new HashSet<LogicGroup>();

        #region IIdentifierContext Members

        public bool HasCurrentBlock => m_CurrentBlock != null;

        public bool HasModule => m_Module != null;

        public bool HasChannel => m_Channel != null;

        public bool HasCoverBlock => m_CoverBlock != null;

        public bool HasQConvertInfo => m_QConvertInfo != null;

        /// <summary>
        /// Like the other value getters, this throws FunctionalSignatureException when the value is
        /// absent. The shown strategies test HasModule or HasQConvertInfo before reading.
        /// </summary>
        public IDiverseFChannel Channel
        {
            get
            {
                if (!HasChannel)
                    throw new FunctionalSignatureException("Cannot get Channel in current context.");
                return m_Channel;
            }
        }

        public IDiverseFModule Module
        {
            get
            {
                if (!HasModule)
                    throw new FunctionalSignatureException("Cannot get Module in current context.");
                return m_Module;
            }
        }

        public ICoverBlockInfoAccessor CoverBlock
        {
            get
            {
                if (!HasCoverBlock)
                    throw new FunctionalSignatureException("Cannot get CoverBlock in current context.");
                return m_CoverBlock;
            }
        }

        public IBlockInfoAccessor CurrentBlock
        {
            get
            {
                if (!HasCurrentBlock)
                    throw new FunctionalSignatureException("Cannot get CurrentBlock in current context.");
                return m_CurrentBlock;
            }
        }

        public QConvertInfo QConvertInfo
        {
            get
            {
                if (!HasQConvertInfo)
                    throw new FunctionalSignatureException("Cannot get QConvertInfo in current context.");
                return m_QConvertInfo;
            }
        }

        /// <summary>
        /// Throws FunctionalSignatureCalculationException when no index is held, not the
        /// FunctionalSignatureException used by the other getters.
        /// </summary>
        public uint ByteIndexForQualifiersInProfisafeArray
        {
            get
            {
                if (HasByteIndexForQualifiersInProfisafeArray && m_ByteIndexForQualifiersInProfisafeArray.HasValue)
                {
                    return m_ByteIndexForQualifiersInProfisafeArray.Value;
                }

                throw new FunctionalSignatureCalculationException("Cannot get ByteIndexForQualifiersInProfisafeArray");
            }
        }

        public bool HasByteIndexForQualifiersInProfisafeArray => m_ByteIndexForQualifiersInProfisafeArray.HasValue;

        #endregion

        #region IIdentifierContextUpdate Members

        /// <summary>
        /// Also clears the update-block flag and all supplier sets, so afterwards any value may be
        /// set again without a mismatch.
        /// </summary>
        public void Reset()
        {
            m_CurrentBlock = null;
            m_CoverBlock = null;
            m_Module = null;
            m_Channel = null;
            m_QConvertInfo = null;
            m_ByteIndexForQualifiersInProfisafeArray = null;
            m_CoverAndModuleSetDuringUpdateBlock = false;
            m_CoverUpdaters.Clear();
            m_ModuleUpdaters.Clear();
            m_QConvertUpdaters.Clear();
            m_ChannelUpdaters.Clear();
            m_ByteIndexForQualifiersInProfisafeArrayUpdaters.Clear();
        }

        /// <summary>
        /// Passing an equal block again is allowed, but a different block while one is held throws,
        /// so Reset must come first. A cover block also becomes the cover and, through
        /// SetCoverBlock, supplies its module; both are set without a logic group.
        /// </summary>
        public void UpdateBlock(IBlockInfoAccessor blockInfoAccessor)
        {
            if (blockInfoAccessor == null)
                throw new ArgumentNullException("blockInfoAccessor");

            if (m_CurrentBlock != null && !m_CurrentBlock.Equals(blockInfoAccessor))
                throw new FunctionalSignatureException("There is a missmatch, updating the current block!");
            m_CurrentBlock = blockInfoAccessor;

            var coverBlockInfoAccessor = m_CurrentBlock as ICoverBlockInfoAccessor;
            if (coverBlockInfoAccessor != null)
                SetCoverBlock(coverBlockInfoAccessor);
        }

        /// <summary>
        /// The cover is applied before the channel, so a channel whose module differs from the
        /// cover's module throws in SetModule.
        /// </summary>
        public void UpdateWith(LogicGroup element)
        {
            if (element.HasCover)
                SetCoverBlock(element.RegardingCover, element);
            if (element.HasChannel)
                SetChannel(element.RegardingChannel, element);
            if (element.HasQConvertInfo)
                SetQConvertInfo(element.RegardingQConvertInfo, element);
        }

        /// <summary>
        /// Example: groups A and B both set channel X. ResetFrom(A) leaves X held by B, and
        /// ResetFrom(B) then clears it. Resetting a group that never supplied a value removes
        /// nothing and clears nothing.
        /// </summary>
        public void ResetFrom(LogicGroup element)
        {
            if (element.HasCover)
                ResetCoverFrom(element);
            if (element.HasChannel)
                ResetChannelFrom(element);
            if (element.HasQConvertInfo)
                ResetQConvertInfoFrom(element);
        }

        #endregion

        /// <summary>
        /// A null logic group means the call came from UpdateBlock. In that case it raises the
        /// update-block flag instead of recording a supplier.
        /// </summary>
        private void SetCoverBlock(ICoverBlockInfoAccessor coverBlockInfoAccessor, LogicGroup logicGroup = null)
        {
            if (m_CoverBlock != null && !m_CoverBlock.Equals(coverBlockInfoAccessor))
                throw new FunctionalSignatureException("There is a missmatch, updating the cover block!");
            m_CoverBlock = coverBlockInfoAccessor;
            SetModule(coverBlockInfoAccessor.GetModule(), logicGroup);
            if (logicGroup != null)
                m_CoverUpdaters.Add(logicGroup);
            else
                m_CoverAndModuleSetDuringUpdateBlock = true;
        }

        /// <summary>
        /// Called from both the cover path and the channel path, so one module must be consistent
        /// across the block's cover and all of its channels.
        /// </summary>
        private void SetModule(IDiverseFModule iDiverseFModule, LogicGroup logicGroup)
        {
            if (m_Module != null && !m_Module.Equals(iDiverseFModule))
                throw new FunctionalSignatureException("There is a missmatch, updating the module!");
            m_Module = iDiverseFModule;
            if (logicGroup != null)
                m_ModuleUpdaters.Add(logicGroup);
            else
                m_CoverAndModuleSetDuringUpdateBlock = true;
        }

        /// <summary>
        /// Does not touch the module. The q-convert's byte index is checked against any index
        /// already supplied by a channel.
        /// </summary>
        private void SetQConvertInfo(QConvertInfo qConvertInfo, LogicGroup logicGroup)
        {
            if (m_QConvertInfo != null && !m_QConvertInfo.Equals(qConvertInfo))
                throw new FunctionalSignatureException("There is a missmatch, updating the qConvertInfo!");
            m_QConvertInfo = qConvertInfo;

            if (logicGroup != null)
                m_QConvertUpdaters.Add(logicGroup);

            SetByteIndexForQualifiersInProfisafeArray(qConvertInfo.ByteIndexInProfisafeArraay, logicGroup);
        }

        /// <summary>
        /// The module is compared first, so a channel from a different module throws the module
        /// mismatch before the channel itself is compared.
        /// </summary>
        private void SetChannel(IDiverseFChannel iDiverseFChannel, LogicGroup logicGroup)
        {
            SetModule(iDiverseFChannel.DiverseFModule, logicGroup);
            if (m_Channel != null && !m_Channel.Equals(iDiverseFChannel))
                throw new FunctionalSignatureException("There is a missmatch, updating the channel!");
            m_Channel = iDiverseFChannel;
            SetByteIndexForQualifiersInProfisafeArray(iDiverseFChannel.ByteIndexForQualifiersInProfisafeArray,
                logicGroup);

            if (logicGroup != null)
                m_ChannelUpdaters.Add(logicGroup);
        }

        /// <summary>
        /// Example: a channel sets index 4. A later q-convert reporting 4 only adds its group as a
        /// supplier, while one reporting 5 throws.
        /// </summary>
        private void SetByteIndexForQualifiersInProfisafeArray(uint byteIndexForQualifiersInProfisafeArray,
            LogicGroup logicGroup)
        {
            if (m_ByteIndexForQualifiersInProfisafeArray.HasValue &&
                byteIndexForQualifiersInProfisafeArray !=
                m_ByteIndexForQualifiersInProfisafeArray.GetValueOrDefault())
            {
                throw new FunctionalSignatureException(
                    "There is a missmatch, updating the byteIndexForQualifiersInProfisafeArray!");
            }

            m_ByteIndexForQualifiersInProfisafeArray = byteIndexForQualifiersInProfisafeArray;

            if (logicGroup != null)
                m_ByteIndexForQualifiersInProfisafeArrayUpdaters.Add(logicGroup);
        }

        /// <summary>
        /// The byte index is released separately from the q-convert info, because a channel may
        /// still be supplying it.
        /// </summary>
        private void ResetQConvertInfoFrom(LogicGroup element)
        {
            if (m_QConvertUpdaters.Remove(element) && m_QConvertUpdaters.Count == 0)
                m_QConvertInfo = null;
            ResetElemenentForByteIndexInProfisafeArray(element);
        }

        private void ResetChannelFrom(LogicGroup element)
        {
            ResetModuleFrom(element);
            if (m_ChannelUpdaters.Remove(element) && m_ChannelUpdaters.Count == 0)
                m_Channel = null;
            ResetElemenentForByteIndexInProfisafeArray(element);
        }

        /// <summary>
        /// Cover and module stay held if UpdateBlock supplied them, even after every logic group
        /// has left.
        /// </summary>
        private void ResetCoverFrom(LogicGroup element)
        {
            ResetModuleFrom(element);
            if (m_CoverUpdaters.Remove(element) && m_CoverUpdaters.Count == 0 && !m_CoverAndModuleSetDuringUpdateBlock)
                m_CoverBlock = null;
        }

        private void ResetModuleFrom(LogicGroup element)
        {
            if (m_ModuleUpdaters.Remove(element) && m_ModuleUpdaters.Count == 0 && !m_CoverAndModuleSetDuringUpdateBlock)
                m_Module = null;
        }

        /// <summary>
        /// Shared by the channel and q-convert paths. Removing a group from this set twice does no
        /// harm, because the second Remove returns false.
        /// </summary>
        private void ResetElemenentForByteIndexInProfisafeArray(LogicGroup element)
        {
            if (m_ByteIndexForQualifiersInProfisafeArrayUpdaters.Remove(element) &&
                m_ByteIndexForQualifiersInProfisafeArrayUpdaters.Count == 0)
            {
                m_ByteIndexForQualifiersInProfisafeArray = null;
            }
        }
    }
}

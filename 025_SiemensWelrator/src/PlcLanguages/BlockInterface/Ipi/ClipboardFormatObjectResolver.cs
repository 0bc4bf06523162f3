/*
 * Turns clipboard content back into block-interface members for one clipboard type, the one
 * ClipboardFormatter reports. Each ResolveObject overload first checks its source for null, then
 * checks the type descriptor through CheckClipboardTypeDescriptor and throws any exception it
 * returns. From a live formattable it hands back the wrapped member; from an XML description it
 * returns a new ClipboardFormatter with no member. The IDlc part only keeps the working context
 * between Attach and Detach.
 */
using System;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.ClipboardService;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
    internal class ClipboardFormatObjectResolver : IDlc, IObjectResolver
    {
        /// <summary>
        /// Set by Attach and cleared by Detach, so it is null outside that span; neither
        /// ResolveObject overload reads it.
        /// </summary>
        private Siemens.Automation.Basics.IWorkingContext m_WorkingContext = null;

        /// <summary>
        /// Other code can't create this class with new; ClipboardFormatter names it only by its
        /// full type name.
        /// </summary>
        private ClipboardFormatObjectResolver()
        {

        }
		
        object IObjectResolver.ResolveObject(Siemens.Automation.Basics.IWorkingContext workingContext, IClipboardFormattable sourceObject, IClipboardTypeDescriptor clipboardType)
        {
            // The source is checked before the descriptor, so a call where both are null throws
            // for sourceObject.
            if (sourceObject == null)
            {
                throw new System.ArgumentNullException("sourceObject", "The parameter must not be NULL!");
            }

            Exception exc = ClipboardFormatObjectResolver.CheckClipboardTypeDescriptor(clipboardType);
            if (exc != null)
            {
                throw exc;
            }
			
            // A formattable other than ClipboardFormatter yields null rather than an exception,
            // and so does a ClipboardFormatter built with a null member.
            ClipboardFormatter cbFormat = sourceObject as ClipboardFormatter;
            if (cbFormat != null)
            {
                return cbFormat.Member;
            }

            return null;
        }

        object IObjectResolver.ResolveObject(Siemens.Automation.Basics.IWorkingContext workingContext, XmlReader objectDescription, IClipboardTypeDescriptor clipboardType)
        {
            if (objectDescription == null)
            {
                throw new System.ArgumentNullException("objectDescription", "The parameter must not be NULL!");
            }

            System.Exception exc = ClipboardFormatObjectResolver.CheckClipboardTypeDescriptor(clipboardType);
            if (exc != null)
            {
                throw exc;
            }

            // The reader's content is not read here; the returned formatter's Member is null.
            return new ClipboardFormatter(null);
        }

        bool IDlc.Attach(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        Siemens.Automation.Basics.PreDetachResults IDlc.CanUnload
        {
            get { return Siemens.Automation.Basics.PreDetachResults.Successful; }
        }

        string IDlc.ClassName
        {
            // Uses the runtime type, so this reports the full name of this class.
            get { return this.GetType().FullName; }
        }

        Siemens.Automation.Basics.IDlc IDlc.Clone(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            // Makes no copy and always returns null.
            return null;
        }

        void IDlc.Detach()
        {
            m_WorkingContext = null;
        }

        void IDlc.PostAttach()
        {
            // nothing to do here right now
        }

        void IDlc.PreDetach()
        {
            // nothing to do here right now
        }

        Siemens.Automation.Basics.IWorkingContext IDlc.WorkingContext
        {
            get { return m_WorkingContext; }
        }
		
        /// <summary>
        /// Returns the exception rather than throwing it, so each caller throws it. The checks run
        /// in order: null, then a null or empty Type, then an exact, case-sensitive match with the
        /// string ClipboardFormatter's Type returns. An empty Type gets an ArgumentException, not
        /// an ArgumentNullException.
        /// </summary>
        private static Exception CheckClipboardTypeDescriptor(IClipboardTypeDescriptor clipboardType)
        {
            if (clipboardType == null)
            {
                return new System.ArgumentNullException("clipboardType", "The parameter must not be NULL!");
            }

            if (string.IsNullOrEmpty(clipboardType.Type))
            {
                return new System.ArgumentException("The clipboard type must neither be NULL nor empty!", "clipboardType");
            }

            if (clipboardType.Type != "Siemens.Simatic.Lang.BlockInterface.IECPLCopyMember")
            {
                return new System.ArgumentException(string.Format("The specified clipboard-type \"{0}\" is not supported by this object-resolver!", clipboardType.Type), "clipboardType");
            }

            return null;
        }
    }
}

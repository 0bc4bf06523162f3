/*
 * Provides language editor support that passes editor-open commands and property page setup to an
 * implementation resolved in OnPostAttach. It offers no property container and an empty type name
 * for the property tab. As a service provider it answers only ILanguageEditorSupport, with itself.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.Lang
{
   /// <summary>
   /// This is implementation of the product specific capability
   /// </summary>
   internal class FailsafeLanguageEditorSupport : AbstractDlc, IServiceProvider, ILanguageEditorSupport
   {
      /// <summary>
      /// Assigned only in OnPostAttach. A call that forwards to it before attach would dereference
      /// null.
      /// </summary>
      private ILanguageEditorSupport m_FailsafeLanguageEditorSupportImplementation;
      
      private FailsafeLanguageEditorSupport() {}

      List<IEditorOpenCmdInfo> ILanguageEditorSupport.GetEditorOpenCmdInfos(ICoreObject callee)
      {
         if (callee == null)
         {
            throw new ArgumentNullException(nameof(callee));
         }

         // The argument is checked here so a null callee fails with a clear exception before it is
         // forwarded.
         return m_FailsafeLanguageEditorSupportImplementation.GetEditorOpenCmdInfos(callee);
      }

      IPropertyContainer ILanguageEditorSupport.GetPropertyContainer()
      {
         return null;
      }

      void ILanguageEditorSupport.SetPropertyPageSupport(IPropertyPageSupport theEditor)
      {
         m_FailsafeLanguageEditorSupportImplementation.SetPropertyPageSupport(theEditor);
      }

      string ILanguageEditorSupport.GetObjectTypeNameForPropertyTab()
      {
         return string.Empty;
      }

      object IServiceProvider.GetService(Type serviceType)
      {
         if (serviceType == typeof(ILanguageEditorSupport))
         {
            return this;
         }

         // Any other service type gives null, so callers must handle a missing service.
         return null;
      }

      protected override void OnPostAttach()
      {
         // Registration has to come before the Resolve on the next line, which looks up this
         // registration.
         base.Register<ILanguageEditorSupport>(Dlcs.FailsafeLanguageEditorSupportImplementation);
         m_FailsafeLanguageEditorSupportImplementation = base.Resolve<ILanguageEditorSupport>();
      }
   }
}

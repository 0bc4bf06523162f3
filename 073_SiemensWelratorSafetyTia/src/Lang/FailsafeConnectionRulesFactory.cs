/*
 * Supplies connection rules for LAD and FBD. The request is mapped to the KOP or FUP language, and
 * the container is asked for the inner rules of that language. Outside the ESafetyObject
 * environment, those inner rules are wrapped in the failsafe LAD or FBD rules, which are resolved
 * and initialised with the inner rules and the logic. Inside that environment the inner rules are
 * returned as they are.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.ConnectionRules;

namespace Siemens.Welrator.Safety.Tia.Lang
{
   internal class FailsafeConnectionRulesFactory : AbstractDlc, IConnectionRulesFactory
   {
      private FailsafeConnectionRulesFactory(){}

      IConnectionRules IConnectionRulesFactory.Create(ProgrammingLanguage language, IFLGLogic logic, IConnectionRulesFactory container)
      {
         if (logic == null)
         {
            throw new ArgumentNullException(nameof(logic));
         }

         if (container == null)
         {
            throw new ArgumentNullException(nameof(container));
         }

         // The map is rebuilt on every call. Each value pairs the language passed to the container
         // with a factory delegate, so a failsafe rules object is resolved only when a wrapper is
         // actually needed.
         var failsafeConnectionRules = new Dictionary<ProgrammingLanguage, Tuple<ProgrammingLanguage, Func<IConnectionRulesInitialization>>>
         {
            {ProgrammingLanguage.LAD, new Tuple<ProgrammingLanguage, Func<IConnectionRulesInitialization>>(ProgrammingLanguage.KOP, () =>  Resolve<IFailsafeConnectionRulesLAD>())},
            {ProgrammingLanguage.FBD, new Tuple<ProgrammingLanguage, Func<IConnectionRulesInitialization>>(ProgrammingLanguage.FUP, () => Resolve<IFailsafeConnectionRulesFBD>())}
         };

         // Stays null for any language other than LAD or FBD, and the method returns that null.
         IConnectionRules connectionRules = null;

         if (failsafeConnectionRules.TryGetValue(language, out var rules))
         {
            // KOP or FUP connection rules instance
            var innerConnectionRules = container.Create(rules.Item1, logic, container);
            if (innerConnectionRules == null)
            {
               // A missing inner rules object is treated as an error because the failsafe wrapper
               // cannot be initialised without it.
               throw new InvalidOperationException("Error retrieving inner connection  rules for " + language + ". ConnectionRulesFactory container returned null.");
            }
            
            if (WorkingContext.WorkingContextEnvironment != Automation.Basics.WorkingContextEnvironment.ESafetyObject)
            {
               var failsafeConnectionRulesForLanguage = rules.Item2.Invoke();
               // Init must run before the object is returned, because it receives the inner rules
               // it builds on.
               failsafeConnectionRulesForLanguage.Init(innerConnectionRules, logic);
               connectionRules = failsafeConnectionRulesForLanguage;
            }
            else
            {
               connectionRules = innerConnectionRules;
            }
         }
         return connectionRules;
      }

      /// <summary>
      /// Lists exactly the keys of the map in Create. A language added to one must be added to the
      /// other.
      /// </summary>
      IEnumerable<ProgrammingLanguage> IConnectionRulesFactory.SupportedLanguages => new List<ProgrammingLanguage>{ProgrammingLanguage.FBD, ProgrammingLanguage.LAD};

      protected override void OnPostAttach()
      {
         base.Register<IFailsafeConnectionRulesFBD>(Dlcs.FailsafeConnectionRulesFBD);
         base.Register<IFailsafeConnectionRulesLAD>(Dlcs.FailsafeConnectionRulesLAD);
      }
   }
}

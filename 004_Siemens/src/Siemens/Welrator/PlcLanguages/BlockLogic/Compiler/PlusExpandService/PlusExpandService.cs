/*
 * Keeps a registry of expander objects, keyed by the generic interface type each one is added
 * under, and provides a factory that fills a new registry with five expanders. Add refuses null
 * and refuses a second entry under the same type. Get throws when nothing is registered under the
 * requested type, and otherwise casts the stored object back to that type. The factory's order
 * matters: the PointerToAccess expander is built from two expanders fetched through Get, so those
 * two must be added before it.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.Exp;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.ExpImpl;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService
{
  internal class PlusExpandService : IPlusExpandService
  {
    public PlusExpandService()
    {
    }

    public void Add<TExpander>(TExpander expander) where TExpander : class, IExpanderBase
    {
      if (expander == null)
      {
        throw new ArgumentNullException("expander");
      }

      // The key is the generic argument, not the runtime type of the object. One object can
      // therefore be registered under several interfaces, and two different interfaces never
      // collide.
      Type Type = typeof(TExpander);
      if (m_Expander.ContainsKey(Type))
      {
        throw new InvalidOperationException("Expander implementation exists. Use an other generic type to add an implementation more than once.");
      }

      m_Expander[Type] = expander;
    }

    public TExpander Get<TExpander>() where TExpander : class, IExpanderBase
    {
      if (!this.m_Expander.ContainsKey(typeof(TExpander)))
      {
        throw new InvalidOperationException(string.Format("Sequence implementation for {0} not found", typeof(TExpander)));
      }

      // Add stored the object under this same type and the constraint guaranteed it implements it,
      // so the cast succeeds for anything added through Add.
      return this.m_Expander[typeof(TExpander)] as TExpander;
    }

    private readonly IDictionary<Type, IExpanderBase> m_Expander = new Dictionary<Type, IExpanderBase>();
  }

  internal class PlusExpandServiceFactory : IPlusExpandServiceFactory
  {
    public IPlusExpandService Create(IIdentFactoryInternal identFactory, IImmediateLongTable ilt, bool isLittle, BlockClass blockClass)
    {
      var plusExpandService = new PlusExpandService();
      plusExpandService.Add<IPointerComponentsFor>(new PointerComponentsFor(identFactory, blockClass));
      plusExpandService.Add<IGrantedPointerFromComponents>(new GrantedPointerFromComponents(identFactory));
      // Both Get calls throw unless IGrantedPointerFromComponents and IPointerComponentsFor were
      // added above, so this line must stay after them.
      plusExpandService.Add<IPointerToAccess>(new PointerToAccess(identFactory, plusExpandService.Get<IGrantedPointerFromComponents>(), plusExpandService.Get<IPointerComponentsFor>()));
      plusExpandService.Add<ILocalPointerToConsecutiveMembers>(new LocalPointerToConsecutiveMembers(identFactory));
      plusExpandService.Add<ISetBoundsToNativePointer>(new SetBoundsToNativePointer(identFactory, ilt, isLittle, blockClass));
      return plusExpandService;
    }
  }
}

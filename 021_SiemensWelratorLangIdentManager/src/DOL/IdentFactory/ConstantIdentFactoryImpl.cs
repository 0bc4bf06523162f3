using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using ConstantValueHandlingFormatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags;
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
  /// <summary>
  /// Builds literal and tag constant idents; an xref location makes the ident persistent and ties
  /// it to that location, otherwise it is temporary.
  /// </summary>
  internal sealed class ConstantIdentFactoryImpl : IConstantIdentFactory
  {
    private readonly IRequiredServicesForConstantCreation m_RequiredServices;
    internal ConstantIdentFactoryImpl(IRequiredServicesForConstantCreation requiredServices)
    {
      if (requiredServices == null)
      {
        throw new ArgumentNullException("requiredServices");
      }

      m_RequiredServices = requiredServices;
    }

    public IConstant CreateConstant(CrossRefLocation? xrefLocation, string display, IInitInfo constValue, ConstantValueHandlingFormatFlags formatFlags)
    {
      if (constValue == null)
      {
        throw new ArgumentNullException("constValue");
      }

      // An empty or null display falls back to the init value's text, which is then the name used
      // for the repository lookup.
      if (String.IsNullOrEmpty(display))
      {
        display = constValue.ValueString;
      }
      constValue.ConstantFormatFlags = formatFlags;

      // This constant should never be persistently accessible by name. This will be done by searching for a IM-Tag.
      // The Constant of Bar is for example PLCBOOL. This could be found by the user when manually declaring a constant.
      // But this is not okay, because the constant is user defined.
      // Therefore constant with SwTypeclass == unknown are ignored.
      // The search also isn't performed. Because of the search the name is necessary.
      // If no name is provided, the name of the init value will be used.
      // This name is a bool probabaly.
      // If there is a user defined constant with bool as name, this one will be used :(.
      if (constValue.DataType.Equals(TypeClass.unknown))
      {
        return null;
      }

      // With a location only persistent idents are reused, so a code operand never attaches to a
      // temporary ident; without one any match is reused.
      IConstant returnIdent = m_RequiredServices.IdentRepository.FindLiteralConstant(display, constValue, xrefLocation.HasValue ? IdentSearchMode.Persistent : IdentSearchMode.All);
      if (returnIdent != null)
      {
        if (xrefLocation.HasValue)
        {
          // A reused ident counts the new use either as an added xref location or, when there is
          // none, as a plain reference.
          returnIdent.AddLocation(xrefLocation.Value);
        }
        else
        {
          returnIdent.AddReference();
        }
        return returnIdent;
      }

      // Reached only when no matching ident exists, so each display and value pair yields one new
      // ident per search mode.
      var tempIdentData = DependencyAbstraction.ExtractData.FromInitInfo(display, constValue, formatFlags, m_RequiredServices.ParserUtilities, m_RequiredServices.GetMddTagInfo(), m_RequiredServices.CheckAbsAnyPointerFunc);

      if (xrefLocation.HasValue)
      {
        // Persistent = From Code
        // Operand is in code.
        tempIdentData.XRefLocationsEnumerable = new[] { xrefLocation.Value };
        // Persistent idents draw their id from the persistent provider; the id must be set before
        // the DB below takes it as an internal reference.
        tempIdentData.RefId = m_RequiredServices.PersRefIdProvider.GetNewRefId();

        // If this operand has a pointer value
        // THIS SHOULD NOT BE USED BUT IS IN FIRST CONVERSION STEP
        if (tempIdentData.SwType.TypeClass == TypeClass.pointer && constValue.AnyVal.pointer_val.DbNumber != 0)
        {
          // 1. Find DB for local DB
          var filteredDb = m_RequiredServices.BlockIdentFactory.CreateTypeOperand(xrefLocation, BlockClass.globalDB, constValue.AnyVal.pointer_val.DbNumber);
          ((DOL.IdentBl.Ident)filteredDb).AddInternalReference(tempIdentData.RefId);

          // A pointer with a nonzero DB number becomes an address bound to the global DB ident's
          // id; DB number 0 stays a plain literal.
          returnIdent = new DOL.IdentBl.Address(IdentModelDataProvider.CreateTempAddressData(filteredDb.RefId, tempIdentData));
        }
        else
        {
          returnIdent = new DOL.IdentBl.LiteralConstant(tempIdentData);
        }

        // Announced before the internal check, so the check runs on an ident already registered.
        m_RequiredServices.AnnounceIdentCreation((IIdentPrivate)returnIdent);
        ((DOL.IdentBl.Constant)returnIdent).CheckInternal(false);
        return returnIdent;
      }

      // Temp, UI, Property
      tempIdentData.RefId = m_RequiredServices.TempRefIdProvider.GetNewRefId();
      returnIdent = new DOL.IdentBl.LiteralConstant(tempIdentData);

      // Temporary constants are announced but not checked and carry no location.
      m_RequiredServices.AnnounceIdentCreation((IIdentPrivate)returnIdent);

      return returnIdent;
    }

    public IConstant CreateTagConstant(CrossRefLocation? xrefLocation, IIMConstant tag)
    {
      var tempGlobalConstantData = m_RequiredServices.ConstantDataExtractor.FromConstant(tag, m_RequiredServices.ParseValueFunc, m_RequiredServices.SafetySubsystem, m_RequiredServices.UnitService, m_RequiredServices.ParseConstants);

      // This temporary id is overwritten in both branches below, so each call draws one or two
      // extra ids from the temporary provider.
      tempGlobalConstantData.RefId = m_RequiredServices.TempRefIdProvider.GetNewRefId();
      // Runs on the extracted data before either branch, so string bit sizes are set for
      // persistent and temporary tag constants alike.
      DependencyAbstraction.ExtractData.SetBitSizeCalculatedFromInitInfoForStringTypes(tempGlobalConstantData);

      IConstant returnValue;
      if (xrefLocation.HasValue)
      {
        // Replaces the temporary id so a located tag constant carries a persistent id.
        tempGlobalConstantData.RefId = m_RequiredServices.PersRefIdProvider.GetNewRefId();
        tempGlobalConstantData.XRefLocationsEnumerable = new[] { xrefLocation.Value };
        returnValue = new DOL.IdentBl.GlobalConstant(tempGlobalConstantData);
        m_RequiredServices.AnnounceIdentCreation((IIdentPrivate)returnValue);
        return returnValue;
      }

      tempGlobalConstantData.RefId = m_RequiredServices.TempRefIdProvider.GetNewRefId();
      returnValue = new DOL.IdentBl.GlobalConstant(tempGlobalConstantData);
      m_RequiredServices.AnnounceIdentCreation((IIdentPrivate)returnValue);
      return returnValue;
    }

  }
}

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;

namespace Siemens.Welrator.Safety.Printing
{
	// Summary:
	//     Klasse, um für einige FailSafeElement einheitliche Hilfsfunktionen zur Verfügung   //     zu stellen.
	public static class BasicPrintLogic
	{
		// Summary:
		//     Gibt den Namen des Bausteins zurück (symbolisch). Wird kein Name gefunden, wird "??"   //     zurückgeliefert.
		//
		// Parameters:
		//   block:
		//     Der Baustein.
		//
		// Returns:
		//     Der Name des Bausteins oder ['??'].
		public static string GetBlockSymbolicName(IBlock block)
		{
			if (block == null)
			{
				// A null block and a block with an empty name both give the same "??" placeholder.
				return "??";
			}
			string name = block.Name;
			if (string.IsNullOrEmpty(name))
			{
				return "??";
			}
			return name;
		}

		// Summary:
		//     Gibt den Pfadnamen des Bausteins zurück. Wird kein Name gefunden, wird "??" zurückgeliefert.
		//
		// Parameters:
		//   block:
		//     Der Baustein.
		//
		// Returns:
		//     Der Pfadname des Bausteins oder ['??'].
		public static string GetBlockAbsoluteName(IBlock block)
		{
			if (block == null)
			{
				return "??";
			}
			// The path comes from IecplUtilities; an empty result is replaced with "??".
			string absoluteName = IecplUtilities.GetAbsoluteName(block);
			if (string.IsNullOrEmpty(absoluteName))
			{
				return "??";
			}
			return absoluteName;
		}

		// Summary:
		//     Erzeugt einen PrintNode mit den er angegebenen FPS.
		//
		// Parameters:
		//   fps:
		//     Die FPS.
		//
		// Returns:
		//     Ergibt einen IPrintNode.
		public static IPrintNode CreatePrintNode(IFailsafePrintServer fps)
		{
			if (fps == null)
			{
				// With no print server there is nothing to create, so callers must handle a null
				// result.
				return null;
			}
			return fps.CreatePrintNode(null, null);
		}

		// Summary:
		//     Erzeugt einen PrintElement mit den er angegebenen FPS, dem PrintelementId und dem   //     PrintElementKey.
		//
		// Parameters:
		//   fps:
		//     Die FPS.
		//
		//   printElementId:
		//     Dem PrintelementId.
		//
		//   printElementKey:
		//     Dem PrintElementKey.
		//
		// Returns:
		//     Ergibt einen IPrintElement.
		public static IPrintElement CreatePrintElement(IFailsafePrintServer fps, string printElementId, string printElementKey)
		{
			if (fps == null)
			{
				return null;
			}
			// This passes null as the value.
			return fps.CreatePrintElement(printElementId, printElementKey, null);
		}

		// Summary:
		//     Erzeugt einen PrintElement mit den er angegebenen FPS, dem PrintelementId, dem PrintElementKey   //     und dem PrintElementValue.
		//
		// Parameters:
		//   fps:
		//     Die FPS.
		//
		//   printElementId:
		//     Dem PrintelementId.
		//
		//   printElementKey:
		//     Dem PrintElementKey.
		//
		//   printElementValue:
		//     Dem PrintElementValue.
		//
		// Returns:
		//     Ergibt einen IPrintElement.
		public static IPrintElement CreatePrintElement(IFailsafePrintServer fps, string printElementId, string printElementKey, string printElementValue)
		{
			if (fps == null)
			{
				return null;
			}
			return fps.CreatePrintElement(printElementId, printElementKey, printElementValue);
		}

		// Summary:
		//     Erzeugt einen PrintElement mit den er angegebenen FPS, dem PrintelementId, dem PrintElementKey,   //     dem PrintElementValue und dem Object.
		//
		// Parameters:
		//   fps:
		//     Die FPS.
		//
		//   printElementId:
		//     Dem PrintelementId.
		//
		//   printElementKey:
		//     Dem PrintElementKey.
		//
		//   printElementValue:
		//     Dem PrintElementValue.
		//
		//   printElementObject:
		//     Das Object des PrintElement.
		//
		// Returns:
		//     Ergibt einen IPrintElement.
		public static IPrintElement CreatePrintElement(IFailsafePrintServer fps, string printElementId, string printElementKey, string printElementValue, object printElementObject)
		{
			if (fps == null)
			{
				return null;
			}
			return fps.CreatePrintElement(printElementId, printElementKey, printElementValue, printElementObject);
		}
	}
}

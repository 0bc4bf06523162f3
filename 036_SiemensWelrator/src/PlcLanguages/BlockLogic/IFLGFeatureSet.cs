namespace Siemens.Welrator.PlcLanguages.BlockLogic;

using System;

/// <summary>
/// Interface of the LAD/FBD feature set.
/// </summary>
public interface IFLGFeatureSet : IFeatureSet
{
	/// <summary>
	/// Feature checks for LAD/FBD.
	/// </summary>
	bool IsAutoModeSupported();
	bool IsEnoDeactivationSupported();
	/// <summary>
	/// The XML version supported by the feature set.
	/// </summary>
	Version GetXmlVersion();
}

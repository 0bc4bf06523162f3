namespace Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

/// <summary>
/// The values of <see cref="IDiverseFModule.ChannelPassivationSetting" />: 1 when the module passivates per channel (the
/// passivated channel's value is retained while the others run on), 0 when it passivates as a whole (053's channel driver
/// identifier and 054's channel block resolver tell the two apart by these values).
/// </summary>
public enum F_PassivationWithRetentionSetting : uint
{
  False = 0,
  True = 1,
}

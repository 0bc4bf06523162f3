/*
 * Holds a block's retain, volatile and classic binary data in one of two ways: as byte arrays
 * given up front together with a structure-modified value, or as CoreBlobs that are read only when
 * asked for, in which case StructureModified is 0.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic;

[PublicUse]
public sealed class OnlineBinary
{
	private byte[] m_RetainData;

	private byte[] m_VolatileData;

	private byte[] m_ClassicData;

	private readonly CoreBlob m_RetainBlob;

	private readonly CoreBlob m_VolatileBlob;

	private readonly CoreBlob m_ClassicBlob;

	public byte[] RetainData
	{
		get
		{
			// The first read that finds a blob stores its array, and later reads return that same
			// array instance; a null blob yields null, and the check is made again on every call.
			return m_RetainData ?? (m_RetainData = m_RetainBlob?.ReadToArray());
		}
	}

	public byte[] VolatileData
	{
		get
		{
			return m_VolatileData ?? (m_VolatileData = m_VolatileBlob?.ReadToArray());
		}
	}

	public byte[] ClassicData
	{
		get
		{
			return m_ClassicData ?? (m_ClassicData = m_ClassicBlob?.ReadToArray());
		}
	}

	public ulong StructureModified { get; }

	public OnlineBinary(byte[] retainData, byte[] volatileData, byte[] classicData, ulong structureModified)
	{
		m_RetainData = retainData;
		m_VolatileData = volatileData;
		m_ClassicData = classicData;
		StructureModified = structureModified;
	}

	public OnlineBinary(CoreBlob retainBlob, CoreBlob volatileBlob, CoreBlob classicBlob)
	{
		m_RetainBlob = retainBlob;
		m_VolatileBlob = volatileBlob;
		m_ClassicBlob = classicBlob;
		StructureModified = 0uL;
	}
}

using System.Runtime.InteropServices;

/// <summary>
/// The version request and reply exchanged with the update server, copied to and from bytes as it lies in memory.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct ReqFullVersion
{
	public int lBigVersion;
	public int lPlatform;
	public int lReserved1;
	public int lUpdateFlag;
	public int lVersion;
	public int lVersionSize;
	public int nError;
	public int nGameID;
}

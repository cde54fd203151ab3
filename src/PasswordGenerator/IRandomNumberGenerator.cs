/// <summary>
/// The native random source interface: one slot, its Next, which returns 0..32767.
/// </summary>
public unsafe struct IRandomNumberGenerator
{
	public delegate*<IRandomNumberGenerator*, int> Next;
}

/*
 * Checks the interop helpers: that a string survives a round trip through AutoConvert's ANSI
 * pointer, that disposing frees that buffer, and that ShuttingDown sets the shutdown event.
 */
using System;
using System.Runtime.InteropServices;
using SSOInterop;
using Xunit;

public class InteropTests
{
	[Fact]
	public unsafe void AutoConvertCarriesAStringThroughItsAnsiPointerAndBack()
	{
		using (AutoConvert ansi = new AutoConvert("Pa$$w0rd"))
		using (AutoConvert back = new AutoConvert((sbyte*)ansi))
		{
			Assert.Equal("Pa$$w0rd", (string)back);
		}
	}

	[Fact]
	public unsafe void AutoConvertFreesTheAnsiBufferItMadeOnDispose()
	{
		IntPtr made;
		using (AutoConvert ansi = new AutoConvert("Pa$$w0rd"))
			made = new IntPtr((sbyte*)ansi);

		// The allocator hands a freed block straight back to this thread's next request of its size.
		IntPtr next = Marshal.StringToHGlobalAnsi("Pa$$w0rd");
		Marshal.FreeHGlobal(next);
		Assert.Equal(made, next);
	}

	[Fact]
	public void ShuttingDownSignalsTheShutdownNotice()
	{
		SSOSupport.ShutdownEvent.ShuttingDown();

		// WaitOne(0) returns at once and is true only if the event is already set.
		Assert.True(ATL.ShutdownEvent.Signal.WaitOne(0));
	}
}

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
	public void ShuttingDownSignalsTheShutdownNotice()
	{
		SSOSupport.ShutdownEvent.ShuttingDown();

		Assert.True(ATL.ShutdownEvent.Signal.WaitOne(0));
	}
}

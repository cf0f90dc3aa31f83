/*
 * Calls each DebugUtils.WriteLine overload, including one given an object whose ToString throws,
 * and passes only if none throws and the private memory size reads as positive.
 */
using System;
using GalleTor.DebugUtilities;
using Xunit;

namespace GalleTor.Tests.DebugUtilities
{
    public class DebugUtilsTests
    {
        class Throwing { public override string ToString() => throw new InvalidOperationException(); }

        [Fact]
        public void LogCallsNeverThrowAndMemoryIsRead()
        {
            DebugUtils.WriteLine("source");
            DebugUtils.WriteLine(new Exception("x"));
            DebugUtils.WriteLine("source", new Exception("x"), new Throwing());
            Assert.True(DebugUtils.GetCurrentProcessPrivateMemorySize64() > 0);
        }
    }
}

using Discord.Net.Providers.WS4Net;
using Discord.Net.Providers.WS4Net.Fakes;
using Microsoft.QualityTools.Testing.Fakes;
using Microsoft.QualityTools.Testing.Fakes.Shims;
using Xunit;

namespace tests
{
    public class shimTests
    {
        [Fact]
        public void shimHandsTheTypeInitializerAndBehavioursToTheRuntime()
        {
            FakesDelegates.Action replacement = () => { };
            ShimWS4NetProvider.StaticConstructor = replacement;
            // ".cctor" is the .NET name for a type initializer, so the replacement is filed under
            // WS4NetProvider and that name.
            Assert.Same(replacement, ShimRuntime.shims[typeof(WS4NetProvider)][".cctor"]);

            ShimWS4NetProvider.BehaveAsNotImplemented();
            Assert.Same(ShimBehaviors.NotImplemented, ShimBehaviors.typeBehaviors[typeof(WS4NetProvider)]);
            ShimWS4NetProvider.BehaveAsCurrent();
            Assert.Same(ShimBehaviors.CurrentProxy, ShimBehaviors.typeBehaviors[typeof(WS4NetProvider)]);
        }
    }
}

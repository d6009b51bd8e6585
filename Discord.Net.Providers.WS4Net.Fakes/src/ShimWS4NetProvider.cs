/*
 * Lets tests redirect WS4NetProvider through Microsoft Fakes shims: the Behavior setter attaches a
 * default shim behavior to the whole type, the two BehaveAs methods choose the current-proxy or
 * not-implemented behavior, and StaticConstructor replaces the type's static initializer with a
 * supplied delegate.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Microsoft.QualityTools.Testing.Fakes;
using Microsoft.QualityTools.Testing.Fakes.Shims;

namespace Discord.Net.Providers.WS4Net.Fakes
{
    [ShimClass(typeof(WS4NetProvider))]
    [DebuggerDisplay("Shim of WS4NetProvider")]
    [DebuggerNonUserCode]
    public sealed class ShimWS4NetProvider : ShimBase
    {
        /// <summary>
        /// Private, so callers use the shim only through its static members.
        /// </summary>
        private ShimWS4NetProvider() : base(typeof(WS4NetProvider))
        {
        }

        public static void BehaveAsCurrent()
        {
            Behavior = ShimBehaviors.CurrentProxy;
        }

        public static void BehaveAsNotImplemented()
        {
            Behavior = ShimBehaviors.NotImplemented;
        }

        public static IShimBehavior Behavior
        {
            set
            {
                ShimBehaviors.AttachToType(typeof(WS4NetProvider), value);
            }
        }

        public static FakesDelegates.Action StaticConstructor
        {
            [ShimMethod(".cctor", (int)(BindingFlags.Static | BindingFlags.NonPublic))]
            set
            {
                // The empty Type array and void return select the parameterless static
                // constructor.
                ShimRuntime.SetShimNonPublicStatic(value, typeof(WS4NetProvider), ".cctor", typeof(void), new Type[0]);
            }
        }
    }
}

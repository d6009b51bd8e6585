// Stand-in for the Microsoft Fakes runtime, which a host test runner provides and which is not
// served: only what ShimWS4NetProvider.cs names. It keeps what it is handed in public
// dictionaries and detours nothing.
using System;
using System.Collections.Generic;

namespace Microsoft.QualityTools.Testing.Fakes
{
    public static class FakesDelegates
    {
        public delegate void Action();
    }

    public static class ShimRuntime
    {
        // replacement per type and member name
        public static Dictionary<Type, Dictionary<string, Delegate>> shims = new Dictionary<Type, Dictionary<string, Delegate>>();

        /// <summary>
        /// Records the delegate under its type and member name and ignores the return and parameter
        /// types, but detours nothing, so the real member still runs; the real Fakes runtime
        /// redirects calls of that member to the delegate.
        /// </summary>
        public static void SetShimNonPublicStatic(Delegate pShim, Type pType, string pName, Type pReturnType, Type[] pParameterTypes)
        {
            if (!shims.ContainsKey(pType))
                shims[pType] = new Dictionary<string, Delegate>();
            shims[pType][pName] = pShim;
        }
    }
}

namespace Microsoft.QualityTools.Testing.Fakes.Shims
{
    public interface IShimBehavior
    {
    }

    public static class ShimBehaviors
    {
        private class namedBehavior : IShimBehavior
        {
        }

        public static IShimBehavior CurrentProxy = new namedBehavior();
        public static IShimBehavior NotImplemented = new namedBehavior();

        // behaviour per type
        public static Dictionary<Type, IShimBehavior> typeBehaviors = new Dictionary<Type, IShimBehavior>();

        public static void AttachToType(Type pType, IShimBehavior pBehavior)
        {
            typeBehaviors[pType] = pBehavior;
        }
    }

    public abstract class ShimBase
    {
        public Type shimmedType;

        protected ShimBase(Type pShimmedType)
        {
            shimmedType = pShimmedType;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ShimClassAttribute : Attribute
    {
        public Type shimmedType;

        public ShimClassAttribute(Type pShimmedType)
        {
            shimmedType = pShimmedType;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ShimMethodAttribute : Attribute
    {
        public string name;
        public int flags;

        public ShimMethodAttribute(string pName, int pFlags)
        {
            name = pName;
            flags = pFlags;
        }
    }
}

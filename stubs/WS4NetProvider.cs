// Stand-in for Discord.Net.Providers.WS4Net.WS4NetProvider (package not served): only its type
// initializer, which the shim names.
namespace Discord.Net.Providers.WS4Net
{
    public static class WS4NetProvider
    {
        static WS4NetProvider()
        {
        }
    }
}

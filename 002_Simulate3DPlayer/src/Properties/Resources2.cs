// Stand-in for the program's hidden string table: the real strings stay hidden and are not
// decoded. Each offset gives a placeholder of its own, with a {0} slot for the texts that are
// formatted.
namespace Simulate3DPlayer.Properties
{
    internal static class Resources2
    {
        internal static class StringDecoder
        {
            internal static string Decode(int offset)
            {
                return "#" + offset + ":{0}";
            }
        }
    }
}

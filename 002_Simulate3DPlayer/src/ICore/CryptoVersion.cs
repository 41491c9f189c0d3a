/*
 * Seven version labels; unnumbered members count from zero, so v1_1 is 0 and V3_2 is 6.
 */
namespace Simulate3DPlayer.ICore
{
    public enum CryptoVersion
    {
        v1_1,
        v1_2,
        v1_3,
        V2_1,
        V2_2,
        V3_1,
        V3_2,
    }
}

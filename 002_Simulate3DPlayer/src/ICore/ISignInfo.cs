/*
 * Contract for a record that converts to and from bytes, checks itself, and carries version, ID,
 * position and length.
 */
namespace Simulate3DPlayer.ICore
{
    public interface ISignInfo
    {
        byte[] Serialize();

        void Deserialize(byte[] data);

        bool Validate();

        CryptoVersion CryptoVersion { get; set; }

        string ID { get; }

        int Position { get; set; }

        int Length { get; set; }
    }
}

/*
 * Base of a decorator chain of stream crypto handlers: each handler may hold the next one as its
 * provider, and the base Encrypt and Decrypt simply forward to it. A handler with no provider ends
 * the chain and returns the stream it was given, so an empty chain leaves data unchanged.
 */
using System.IO;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Simulate3DPlayer.Crypto
{
    public class CryptoHandlerBase : ICore.ICryptoHandler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CryptoHandlerBase(CryptoHandlerBase provider)
        {
            Trace.WriteLine("[CryptoHandlerBase::CryptoHandlerBase]");
            this.provider = provider;  //装饰模式
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CryptoHandlerBase()
        {
            Trace.WriteLine("[CryptoHandlerBase::CryptoHandlerBase]");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Dispose()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual System.IO.Stream Decrypt(System.IO.Stream inputStream)
        {
            if (provider != null)
            {
                return provider.Decrypt(inputStream);
            }
            return inputStream;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual System.IO.Stream Encrypt(System.IO.Stream inputStream)
        {
            if (provider != null)
            {
                return provider.Encrypt(inputStream);
            }
            return inputStream;
        }

        /// <summary>
        /// Stays null when built with the parameterless constructor.
        /// </summary>
        CryptoHandlerBase provider;
    }
}

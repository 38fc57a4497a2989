/*
 * Wraps streams for encryption: one call wraps a plaintext stream for writing, the other wraps an
 * encrypted stream for reading.
 */
using System.IO;

namespace NORLAFEN.Components.Base.Interfaces
{
    public interface ICryptoStreamFactory
    {
        ////////////////////////////////////////////////////////////////////////////
        Stream GetWriteStream(Stream plaintextStream);

        ////////////////////////////////////////////////////////////////////////////
        Stream GetReadStream(Stream encryptedStream);
    }
}

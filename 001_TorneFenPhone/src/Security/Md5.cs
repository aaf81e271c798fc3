/*
 * Wraps one MD5 instance for repeated hashing. After Dispose releases it, ComputeHash can no
 * longer be used.
 */
using System;
using System.Security.Cryptography;

namespace TorneFen.Phone.Security
{
    /// <summary>
    /// MD5 哈希
    /// </summary>
    public class Md5 : IDisposable
    {
        private readonly MD5 _md5 = MD5.Create();

        public byte[] ComputeHash(byte[] buffer)
        {
            return _md5.ComputeHash(buffer);
        }

        public void Dispose()
        {
            _md5.Dispose();
        }
    }
}

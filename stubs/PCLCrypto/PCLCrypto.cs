// Stand-in for PCLCrypto, written for this project: AES-CBC-PKCS7 (zero IV) and random numbers via System.Security.Cryptography.
using System;
using System.Security.Cryptography;

namespace PCLCrypto
{
    public enum SymmetricAlgorithm { AesCbcPkcs7 }

    public interface ICryptographicKey { }
    public interface ISymmetricKeyAlgorithmProviderFactory { ISymmetricKeyAlgorithmProvider OpenAlgorithm(SymmetricAlgorithm algorithm); }
    public interface ISymmetricKeyAlgorithmProvider { ICryptographicKey CreateSymmetricKey(byte[] keyMaterial); }
    public interface ICryptographicBuffer { uint GenerateRandomNumber(); }

    public interface ICryptographicEngine
    {
        /// <summary>
        /// This stub's Encrypt and Decrypt take no IV argument and always use a 16-byte zero IV,
        /// unlike PCLCrypto, whose versions accept an optional iv.
        /// </summary>
        byte[] Encrypt(ICryptographicKey key, byte[] data);
        byte[] Decrypt(ICryptographicKey key, byte[] data);
    }

    public static class WinRTCrypto
    {
        public static ISymmetricKeyAlgorithmProviderFactory SymmetricKeyAlgorithmProvider { get; } = new Impl();
        public static ICryptographicEngine CryptographicEngine { get; } = new Impl();
        public static ICryptographicBuffer CryptographicBuffer { get; } = new Impl();

        sealed class AesKey : ICryptographicKey { public byte[] Material; }

        sealed class Impl : ISymmetricKeyAlgorithmProviderFactory, ISymmetricKeyAlgorithmProvider, ICryptographicEngine, ICryptographicBuffer
        {
            public ISymmetricKeyAlgorithmProvider OpenAlgorithm(SymmetricAlgorithm algorithm) => this;
            public ICryptographicKey CreateSymmetricKey(byte[] keyMaterial) => new AesKey { Material = (byte[])keyMaterial.Clone() };

            public byte[] Encrypt(ICryptographicKey key, byte[] data) => Transform(key, data, true);
            public byte[] Decrypt(ICryptographicKey key, byte[] data) => Transform(key, data, false);

            static byte[] Transform(ICryptographicKey key, byte[] data, bool encrypt)
            {
                if (!(key is AesKey k)) throw new ArgumentNullException(nameof(key));
                using (var aes = Aes.Create())
                {
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    aes.Key = k.Material;
                    aes.IV = new byte[16];
                    using (var t = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                        return t.TransformFinalBlock(data, 0, data.Length);
                }
            }

            public uint GenerateRandomNumber()
            {
                var b = new byte[4];
                using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(b);
                return BitConverter.ToUInt32(b, 0);
            }
        }
    }
}

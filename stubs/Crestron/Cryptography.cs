// Stand-in for the Crestron runtime (Crestron.SimplSharp.Cryptography): hands on to .NET's MD5.
namespace Crestron.SimplSharp.Cryptography
{
    public abstract class HashAlgorithm
    {
        public abstract byte[] ComputeHash(byte[] buffer);
    }

    public class MD5 : HashAlgorithm
    {
        public static MD5 Create() { return new MD5(); }

        public override byte[] ComputeHash(byte[] buffer) { return System.Security.Cryptography.MD5.HashData(buffer); }
    }
}

using System;
using System.Security.Cryptography;
using System.Text;

namespace DRAMELIO.Frame.Base.Helper
{
    /// <summary>
    /// AES加解密帮助类（规则参数、系统设置等文本的加密）
    /// 密钥由口令经SHA256得到，向量由口令经MD5得到；口令为空时使用程序默认口令。
    /// 密文为Base64字符串。
    /// </summary>
    public static class AesEncryptionHelper
    {
        /// <summary>
        /// 默认口令
        /// </summary>
        private const string DefaultKey = "DRAMELIO";

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="plainText">明文</param>
        /// <param name="key">口令，为空时用默认口令</param>
        /// <returns>Base64密文</returns>
        public static string Encrypt(string plainText, string key)
        {
            using (var aes = CreateAes(key))
            using (var encryptor = aes.CreateEncryptor())
            {
                var bytes = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="cipherText">Base64密文</param>
        /// <param name="key">口令，为空时用默认口令</param>
        /// <returns>明文</returns>
        public static string Decrypt(string cipherText, string key)
        {
            using (var aes = CreateAes(key))
            using (var decryptor = aes.CreateDecryptor())
            {
                var bytes = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        /// <summary>
        /// 按口令创建AES（CBC，PKCS7填充）
        /// </summary>
        private static Aes CreateAes(string key)
        {
            var password = Encoding.UTF8.GetBytes(string.IsNullOrEmpty(key) ? DefaultKey : key);
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (var sha = SHA256.Create()) aes.Key = sha.ComputeHash(password);
            using (var md5 = MD5.Create()) aes.IV = md5.ComputeHash(password);
            return aes;
        }
    }
}

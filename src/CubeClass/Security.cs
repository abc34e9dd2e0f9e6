using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Company.cube.CubeClass
{
    /// <summary>
    /// 加密：序列号以DES加密后作为排名页面的参数
    /// </summary>
    public static class Security
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("cube1618");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("1618cube");

        /// <summary>
        /// DES加密，返回Base64字符串
        /// </summary>
        public static string EnCrypto(string text)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(Key, IV), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text);
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }
}

using System;
using System.Text;
using System.Security.Cryptography;

namespace VVM.Classes
{
    public static class TripleDesCipher
    {
        /// <summary>
        /// Encrypting using TripleDES with a fixed passkey
        /// </summary>
        /// <param name="toEncrypt">string to encrypt</param>
        /// <param name="useHashing">use hashing function</param>
        /// <returns>encrypted text</returns>
        public static string Encrypt(string toEncrypt, bool useHashing)
        {
            byte[] keyArray;
            //converting input to byte array
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

            //craating the string for computing hash
            string stringKey = "ENCRYPTION_KEY_PLACEHOLDER";
            //check hashing option
            if (useHashing)
            {
                //using MD5 hash for
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(stringKey));

                hashmd5.Clear();
            }
            else
            {
                keyArray = UTF8Encoding.UTF8.GetBytes(stringKey);
            }
            //using tripple des alog
            TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider();
            tripleDes.Key = keyArray;
            tripleDes.Mode = CipherMode.ECB;
            tripleDes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tripleDes.CreateEncryptor();
            //transform the specified region of bytes array to resultArray
            byte[] resultArray =
              cTransform.TransformFinalBlock(toEncryptArray, 0,
              toEncryptArray.Length);
            //Release resources held by TripleDes Encryptor
            tripleDes.Clear();
            //Return the encrypted data into unreadable string format
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        /// <summary>
        /// decryption with TripleDES
        /// </summary>
        /// <param name="cipherString">enrypted string</param>
        /// <param name="useHashing">hashing option</param>
        /// <returns>decrypted string</returns>
        public static string Decrypt(string cipherString, bool useHashing)
        {
            byte[] keyArray;
            //get the byte code of the string

            byte[] toEncryptArray = Convert.FromBase64String(cipherString);
           
                string stringKey = "ENCRYPTION_KEY_PLACEHOLDER";
                //if hashing was selected returnthe hashed key
                if (useHashing)
                {
                    //if hashing was used get the hash code with regards to your key
                    MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                    keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(stringKey));

                    //release any resource held by the MD5CryptoServiceProvider

                    hashmd5.Clear();
                }
                else
                {
                    //if hashing was not implemented get the byte code of the key
                    keyArray = UTF8Encoding.UTF8.GetBytes(stringKey);
                }

                //set the secret key for the tripleDES algorithm
                TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider();
                tripleDes.Key = keyArray;
                //mode of operation. there are other 4 modes. We choose ECB(Electronic code Book)

                tripleDes.Mode = CipherMode.ECB;
                //padding mode(if any extra byte added)
                tripleDes.Padding = PaddingMode.PKCS7;

                ICryptoTransform cTransform = tripleDes.CreateDecryptor();
                byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray,
                                     0, toEncryptArray.Length);
                //Release resources held by TripleDes Encryptor
                tripleDes.Clear();
             
                //return the Clear decrypted TEXT
               return UTF8Encoding.UTF8.GetString(resultArray, 0, resultArray.Length);
           
        }
    }
}

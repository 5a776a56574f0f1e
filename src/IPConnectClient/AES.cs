using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace IPConnectClient
{
    class RijndaelExample
    {
        private static void test()
        {
            RijndaelManaged myRijndael = new RijndaelManaged();

            //Encoding the plain text
            UTF8Encoding UTF8 = new UTF8Encoding();

            Console.WriteLine("Please put in the text to be encrypted.");
            String Plain_Text = Console.ReadLine();

            try
            {
                //Encrypt the string
                byte[] Cipher_Text = encrypt_function(Plain_Text, myRijndael.Key, myRijndael.IV);
                string encrypted_plain_text = UTF8.GetString(Cipher_Text);
                //Decrypt the encrypted string
                string decrypted_plain_text = decrypt_function(Cipher_Text, myRijndael.Key, myRijndael.IV);
                Console.WriteLine("Start: {0}", Plain_Text);
                Console.WriteLine("Encrypted: {0}", encrypted_plain_text);
                Console.WriteLine("Decrypted: {0}", decrypted_plain_text);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: {0}", e.Message);
            }

            Console.WriteLine("Press enter to exit");
            Console.ReadKey();
        }

        #region Encrypt
        static byte[] encrypt_function (string Plain_Text, byte[] Key, byte[] IV)
        {
            //Initializing rijndael object
            RijndaelManaged myRijndael = null;
            MemoryStream memoryStream = null;
            ICryptoTransform encryptor = null;
            CryptoStream cryptoStream = null;

            UTF8Encoding UTF8 = new UTF8Encoding();
            byte[] bytePlainText = UTF8.GetBytes(Plain_Text);

            try
            {

                //Creating an Rijndael object using the key and IV
                myRijndael = new RijndaelManaged();
                myRijndael.Key = Key;
                myRijndael.IV = IV;

                //MemoryStream object for holding the encrypted bytes
                memoryStream = new MemoryStream();

                //Calling createEncryptor to create a Encryptor
                encryptor = myRijndael.CreateEncryptor(myRijndael.Key, myRijndael.IV);

                //Defining a new crypto stream while passing MemoryStream, Encryptor and CryptoStreamMode
                cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

                //Writing the plaintext to the crypto stream
                cryptoStream.Write(bytePlainText, 0, bytePlainText.Length);
            }
            finally
            {
                //The Rijndael object
                //has allocated system resources. 
                //Therefore, the Rijndael object must be disposed
                if (myRijndael != null)
                {
                    myRijndael.Clear();
                }
         
                //Closing the crypto stream
                //closes memorystream as well
                cryptoStream.Close();
            }
           
            //Get the result from memory stream
            byte[] encrypted_plain_text = memoryStream.ToArray();
            return encrypted_plain_text;
        }
        #endregion

        #region Decrypt
        static string decrypt_function(byte[] Cipher_Text, byte[] Key, byte[] IV)
        {
            //Initializing rijndael object
            RijndaelManaged myRijndael = null;
            MemoryStream memoryStream = null;
            ICryptoTransform decryptor = null;
            CryptoStream cryptoStream = null;
            StreamReader stream_reader = null;

            string plain_text;
            try
            {
                //Creating an Rijndael object using the key and IV
                myRijndael = new RijndaelManaged();
                myRijndael.Key = Key;
                myRijndael.IV = IV;

                //MemoryStream object for holding the encrypted bytes
                memoryStream = new MemoryStream(Cipher_Text);

                //Calling createDecryptor to create a Decryptor
                decryptor = myRijndael.CreateDecryptor(myRijndael.Key, myRijndael.IV);

                //Defining a new crypto stream while passing MemoryStream, Decryptor and CryptoStreamMode
                cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

                //Reader to read the bytes from crypto stream
                stream_reader = new StreamReader(cryptoStream);

                //Decrypt the byte information from streamreader
                plain_text = stream_reader.ReadToEnd();
            }
            finally
            {
                //The Rijndael object
                //has allocated system resources. 
                //Therefore, the Rijndael object must be disposed
                if (myRijndael != null)
                {
                    myRijndael.Clear();
                }

                //Closing the memory stream
                memoryStream.Flush();
                memoryStream.Close();
            }

            //Return the result
            return plain_text;
        }
        #endregion
    }

    public class AES
    {
        private SymmetricAlgorithm AESProvider;
        private ICryptoTransform encryptor;
        private ICryptoTransform decryptor;

        public static string CreateSalt(int size)
        {
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            byte[] buffer = new byte[size];
            rng.GetBytes(buffer);
            string saltString = Convert.ToBase64String(buffer);
            return saltString;
        }

        public AES(byte[] key, byte[] IV)
        {
            //Creating AesCryptoServiceProvider object
            AESProvider = new AesCryptoServiceProvider();
            AESProvider.Key = key;
            AESProvider.IV = IV;

            encryptor = AESProvider.CreateEncryptor();
            decryptor = AESProvider.CreateDecryptor();
        }
        public AES(string keyPassword, string IVPassword, string salt)
        {
            //Creating AesCryptoServiceProvider object
            AESProvider = new AesCryptoServiceProvider();

            //Creating MD5 algorithm object
            MD5 md5 = MD5.Create();

            //Getting the key
            AESProvider.Key = md5.ComputeHash(UnicodeEncoding.Unicode.GetBytes(keyPassword + salt));

            //Getting the IV
            AESProvider.IV = md5.ComputeHash(UnicodeEncoding.Unicode.GetBytes(IVPassword + salt));

            //Setup AES encryptor/decryptor
            encryptor = AESProvider.CreateEncryptor();
            decryptor = AESProvider.CreateDecryptor();
        }

        //Encrypt the text and return an encrypted string if any
        public string Encrypt(string plainText)
        {
            //Convert the string to be encrypted in an array of bytes
            byte[] encryptMe = UnicodeEncoding.Unicode.GetBytes(plainText);

            //Encrypt the literal; a transform that cannot be reused is made anew, so each text starts from the IV
            if (!encryptor.CanReuseTransform) encryptor = AESProvider.CreateEncryptor();
            byte[] encryptedBytes = encryptor.TransformFinalBlock(encryptMe, 0, encryptMe.Length);
            
            //Convert the encrypted bytes to a string
            string encryptedString = Convert.ToBase64String(encryptedBytes);
            
            return encryptedString;
        }

        //Decrypt the literal if any
        public string Decrypt(string secureText)
        {
            //Convert the string to an array
            byte[] decryptMe = Convert.FromBase64String(secureText);

            //Decrypt the byte array; a transform that cannot be reused is made anew, so each text starts from the IV
            if (!decryptor.CanReuseTransform) decryptor = AESProvider.CreateDecryptor();
            byte[] decryptedBytes = decryptor.TransformFinalBlock(decryptMe, 0, decryptMe.Length);
            
            //Get the decrypzted string
            string decryptedString = UnicodeEncoding.Unicode.GetString(decryptedBytes);

            return decryptedString;
        }
    }
}

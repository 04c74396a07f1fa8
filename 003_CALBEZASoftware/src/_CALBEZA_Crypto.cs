using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;


namespace _CALBEZA_Software {
    public class _CALBEZA_Crypto {

        public Int32 LastStatus { get; private set; } = 0; // 0 = OK
        public String LastStatusStr { get; private set; } = "OK"; // 0 = OK

        private Byte[] _salt = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };

        public String Salt {
            set {
                if (value.Length >= 8) {
                    this._salt = System.Text.Encoding.ASCII.GetBytes(value);
                }
            }
        }

        public String EncryptStringAES(string plainText, string sharedSecret) {

            this.LastStatus = 0;
            this.LastStatusStr = "OK";

            if (string.IsNullOrEmpty(plainText)) {
                this.LastStatus = -1;
                this.LastStatusStr = "plainText cannot be null or empty";
                return null;
            }

            if (string.IsNullOrEmpty(sharedSecret)) {
                this.LastStatus = -1;
                this.LastStatusStr = "sharedSecret cannot be null or empty";
                return null;
            }

            String outStr = null; // Encrypted string to return
            RijndaelManaged aesAlg = null; // RijndaelManaged object used to encrypt the data.

            try {
                // generate the key from the shared secret and salt
                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(sharedSecret, _salt);

                // Create a RijndaelManaged object
                aesAlg = new RijndaelManaged();
                aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for encryption.
                using (MemoryStream msEncrypt = new MemoryStream()) {
        
                    msEncrypt.Write(BitConverter.GetBytes(aesAlg.IV.Length), 0, 4);
                    msEncrypt.Write(aesAlg.IV, 0, aesAlg.IV.Length);

                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)) {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt)) {

                            //Write all data to the stream.
                            swEncrypt.Write(plainText);
                        }
                    }
                    outStr = Convert.ToBase64String(msEncrypt.ToArray());
                }

            } catch (Exception x) {
                this.LastStatus = -10;
                this.LastStatusStr = x.Message;

            } finally {
                // Clear the RijndaelManaged object.
                if (aesAlg != null)
                    aesAlg.Clear();
            }

            // Return the encrypted bytes from the memory stream.
            return outStr;

        } // end EncryptStringAES


        public String DecryptStringAES(string cipherText, string sharedSecret) {

            this.LastStatus = 0;
            this.LastStatusStr = "OK";

            if (string.IsNullOrEmpty(cipherText)) {
                this.LastStatus = -1;
                this.LastStatusStr = "cipherText cannot be null or empty";
                return null;
            }

            if (string.IsNullOrEmpty(sharedSecret)) {
                this.LastStatus = -1;
                this.LastStatusStr = "sharedSecret cannot be null or empty";
                return null;
            }


            RijndaelManaged aesAlg = null;  // RijndaelManaged object used to decrypt the data.
            String plaintext = null;        // Declare the string used to hold the decrypted text.

            try {
                // generate the key from the shared secret and the salt
                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(sharedSecret, _salt);

                //Get the bytes, and set up streams to hold initialization vector and encrypted data
                //Each encryption includes the iv.
                byte[] encryptedText = Convert.FromBase64String(cipherText);
                using (MemoryStream msDecrypt = new MemoryStream(encryptedText)) {
                    // Create a RijndaelManaged object
                    // with the specified key and IV.
                    aesAlg = new RijndaelManaged();
                    aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);
                    aesAlg.IV = ReadByteArray(msDecrypt);

                    // Create a decrytor to perform the stream transform.
                    ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                    // Create the streams used for decryption.
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read)) {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt)) {

                            // Read the decrypted bytes from the decrypting stream
                            // and place them in a string.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }

            } catch (Exception x) {
                this.LastStatus = -10;
                this.LastStatusStr = x.Message;

            } finally {
                // Clear the RijndaelManaged object.
                if (aesAlg != null)
                    aesAlg.Clear();
            }

            return plaintext;

        } // end DecryptStringAES
        
        private static byte[] ReadByteArray(Stream s) {
            byte[] rawLength = new byte[sizeof(int)];
            if (s.Read(rawLength, 0, rawLength.Length) != rawLength.Length) {
                throw new SystemException("Stream did not contain properly formatted byte array");
            }

            byte[] buffer = new byte[BitConverter.ToInt32(rawLength, 0)];
            if (s.Read(buffer, 0, buffer.Length) != buffer.Length) {
                throw new SystemException("Did not read byte array properly");
            }

            return buffer;
        } // end ReadByteArray


    }
}

/*
 * Implements the app's Android file and device service, registered with the Xamarin.Forms
 * DependencyService by the assembly attribute. Files are read and written under external storage,
 * either in the Downloads folder or in an m2000bt folder, and every I/O error is swallowed. A
 * serial number is kept as a 32-character record: a 16-digit number followed by a 16-character
 * device name. The record is encrypted with AES-CBC under the shared static key and stored in
 * numserie.txt; saveserial writes it and getserial reads it back. key_creation must run before
 * either, since both encryption helpers use keyAndroid. Permission requests, the version lookup
 * and app shutdown go through the current Forms activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Xamarin.Essentials;
using Plugin.Settings;
using Plugin.Settings.Abstractions;


using Android.App;
using Android.Bluetooth;
using Android.Support.V4.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android;
using Xamarin.Forms;
using m2000bt.Model.Interface;
using PCLCrypto;
using System.Security.Cryptography;
using System.Text;

[assembly: Xamarin.Forms.Dependency(typeof(m2000bt.Droid.InterfaceFichierManipulation_Android))]

namespace m2000bt.Droid
{
    public class InterfaceFichierManipulation_Android : InterfaceFichierManipulation
    {


        /// <summary>
        /// Static, so every instance shares one key; it stays null until key_creation runs, and
        /// cryptostring and decryptostring use it without checking.
        /// </summary>
        public static ICryptographicKey keyAndroid = null;
        public void ler_asset()
        {
            return;
        }


        //creation clé

        public void key_creation()
        {
            // Builds the key only once; later calls keep the existing key.
            if (keyAndroid == null)
            {
                keyAndroid = key_creation_android();
            }
        }

        public ICryptographicKey key_creation_android()
        {
            // AES in CBC mode with PKCS7 padding, so ciphertext length is always a multiple of 16
            // bytes.
            var algorithmProvider =  PCLCrypto.WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(PCLCrypto.SymmetricAlgorithm.AesCbcPkcs7);


            Encoding _encoding = Encoding.UTF8;
            // The key bytes are the UTF-8 encoding of a fixed literal, so every install derives
            // the same key; the byte length must be an AES key size (16, 24 or 32).
            byte[] keyArray = _encoding.GetBytes("KEY_PLACEHOLDER_KEY_PLACEHOLDER_");
            var key_length = keyArray.Length;

            return algorithmProvider.CreateSymmetricKey(keyArray);

        }





        //encrypt

        public string cryptostring(string valueText)
        {
            string resultat = "";
            try
            {
                byte[] valueBytes = System.Text.Encoding.UTF8.GetBytes(valueText);
                // The ciphertext is returned as Base64 so it can be stored as text; decryptostring
                // reverses both steps.
                resultat = Convert.ToBase64String(PCLCrypto.WinRTCrypto.CryptographicEngine.Encrypt(keyAndroid, valueBytes));


            }

            catch (Exception error)
            {

                // A failure comes back as a message string rather than an exception, so callers
                // can only tell it from real output by its content; saveserial would write this
                // text to the file unchanged.
                resultat = "Error encrypting: " + error.Message;
            }
            return resultat;
        }


        //decrypt here

        public string decryptostring(string encryptedString)
        {
            string resultat = "";
            try
            {
                // Bad Base64, or data that does not decrypt with keyAndroid, lands in the catch
                // below and returns a message string instead.
                byte[] returnBytes = System.Convert.FromBase64String(encryptedString);
                byte[] decryptedBytes = PCLCrypto.WinRTCrypto.CryptographicEngine.Decrypt(keyAndroid, returnBytes);
                resultat = System.Text.Encoding.UTF8.GetString(decryptedBytes, 0, decryptedBytes.Length);

            }
            catch (Exception error)
            {
                resultat = "Error decrypting: " + error.Message;
            }
            return resultat;
        }




        //lit les sauvegardes du numéro de serie

        public void saveserial(int numtemp)
        {
            string settingskey = "slimplusnumber";
            string defaultvalue = string.Empty;
            // The number is stored in three places: the Forms properties, the settings plugin and
            // the encrypted file. getserial's return value comes from the file record.
            Xamarin.Forms.Application.Current.Properties["slimplusnumber"] = numtemp.ToString();

            CrossSettings.Current.AddOrUpdateValue(settingskey, numtemp);

            string texte_a_stocker = numtemp.ToString();
            // Left-pads with zeros to 16 characters, e.g. 1234 becomes 0000000000001234. A
            // negative value such as -5 becomes 00000000000000-5, which int.TryParse in getserial
            // rejects, so it reads back as 0.
            while (texte_a_stocker.Length < 16)
            {
                texte_a_stocker = "0" + texte_a_stocker;
            }

            // Cuts or right-pads the device name with zeros to exactly 16 characters, e.g. Pixel
            // becomes Pixel00000000000, so the record is always 32 characters; getserial repeats
            // this exact padding for its comparison.
            string texttemp = DeviceInfo.Name;
            if (texttemp.Length > 16)
            {
                texttemp = texttemp.Substring(0, 16);
            }

            while (texttemp.Length < 16)
            {
                texttemp = texttemp + "0";
            }
            texte_a_stocker = texte_a_stocker + texttemp;
            string texteout = "";
            texteout = cryptostring(texte_a_stocker);
            // Overwrites numserie.txt in the m2000bt folder, not in Downloads.
            saveNotAppendUserData(texteout, "numserie.txt", false);

        }





        public int getserial()
        {
            int result = 0;
            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("slimplusnumber"))
            {
                int.TryParse((Xamarin.Forms.Application.Current.Properties["slimplusnumber"] as string).ToString(), out result);

            }
            string slimplusnumberkey = "slimplusnumber";
            string slimplusnumberdefault = string.Empty;
            int nb = CrossSettings.Current.GetValueOrDefault(slimplusnumberkey, 0);

            // Reads the file that saveserial wrote; if it is missing, readUserData's fallback text
            // is passed on and decryption returns an error message.
            string settexte = readUserData("numserie.txt", false);
            string texttemp = decryptostring(settexte);
            string value_read = "";
            string name_read = "";
            // Characters 0–15 hold the number and 16–31 the padded device name; any shorter text
            // returns 0.
            if (texttemp.Length >= 32)
            {
                name_read = texttemp.Substring(16, 16);

                value_read = texttemp.Substring(0, 16);
            }
            else
            {
                return 0;
            }

            string texttemp2 = DeviceInfo.Name;
            if (texttemp2.Length > 16)
            {
                texttemp2 = texttemp2.Substring(0, 16);
            }

            while (texttemp2.Length < 16)
            {
                texttemp2 = texttemp2 + "0";
            }


            // The record only counts on a device with the name it was saved under; renaming the
            // device makes this return 0.
            if (texttemp2 != name_read)
            {
                return 0;
            }

            int value2 = 0;
            // A failed parse leaves value2 at 0.
            int.TryParse(value_read, out value2 );
            return value2;

        }


        public void demande_storage()
        {
            // Runtime permission requests exist only from Android 6.0 (API 23); older versions
            // grant permissions at install, so nothing is asked there.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                // Assumes Forms.Context is the current Activity; the result arrives in that
                // activity under request code 100.
                Activity activity = (Activity)Forms.Context;
                activity.RequestPermissions(new string[] { Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage }, MainActivity.MY_PERMISSIONS_REQUEST_READEXTERNAL);
            }
        }

        public bool teststorage()
        {
            // Only read access is checked; write permission is not tested here.
            if (ContextCompat.CheckSelfPermission(Android.App.Application.Context, Manifest.Permission.ReadExternalStorage) != (int)Android.Content.PM.Permission.Granted)
            {
                return false;
            }
            return true;
        }
        public void demande_location()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                Activity activity = (Activity)Forms.Context;
                activity.RequestPermissions(new string[] { Manifest.Permission.AccessCoarseLocation }, MainActivity.MY_PERMISSIONS_REQUEST_AccessCoarseLocation);
            }
        }
        public bool testlocation()
        {
            if (ContextCompat.CheckSelfPermission(Android.App.Application.Context, Manifest.Permission.AccessCoarseLocation) != (int)Android.Content.PM.Permission.Granted)
            {
                return false;
            }
            return true;
        }
        public void closeApplication()
        {
            var activity = (Activity)Forms.Context;
            // Finishes this activity and the activities below it in the task that share its
            // affinity.
            activity.FinishAffinity();
        }



        public string getbuildVersion()
        {
            var context = Android.App.Application.Context;
            // Uses the integer version code, not the version name, e.g. Version 12.
            return "Version " + context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode.ToString();
        }

        public void saveNotAppendUserData(string text, string filename, bool flag_save_in_download_folder)
        {
            try
            {
                // When the flag is true, files go to Downloads under the external storage root;
                // otherwise they go to an m2000bt folder there. Every file method below repeats
                // this choice.
                string sdCardPath = Android.OS.Environment.ExternalStorageDirectory.Path;
                string dir = Path.Combine(sdCardPath, Android.OS.Environment.DirectoryDownloads);
                if (!flag_save_in_download_folder)
                    dir = Path.Combine(sdCardPath, "m2000bt");
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // append false truncates the file, so it ends up holding just this text, with no
                // trailing newline.
                using (var writer = new StreamWriter(Path.Combine(dir, filename), false))
                {
                    writer.Write(text);
                    writer.Close();
                }
                    
            }
            catch (Exception e) { }
        }
        public void saveUserData(string text, string filename, bool flag_save_in_download_folder)
        {
            
            try
            {
                    string sdCardPath = Android.OS.Environment.ExternalStorageDirectory.Path;
                    string dir = Path.Combine(sdCardPath, Android.OS.Environment.DirectoryDownloads);
                if (!flag_save_in_download_folder)
                    dir = Path.Combine(sdCardPath, "m2000bt");
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // Opens in append mode, and WriteLine adds a line break, so each call adds one
                // line; the file is created if it is missing.
                using(var writer = new StreamWriter(Path.Combine(dir, filename), true)) {
                    writer.WriteLine(text);
                    writer.Close();
                }
                }
                catch(Exception e) {}

        }

        public void saveBinData(List<byte> listByteIn,string filename, bool flag_save_in_download_folder)
        {

            try
            {
                byte[] result = listByteIn.ToArray();
                string sdCardPath = Android.OS.Environment.ExternalStorageDirectory.Path;
                string dir = Path.Combine(sdCardPath, Android.OS.Environment.DirectoryDownloads);
                if (!flag_save_in_download_folder)
                {
                    dir = Path.Combine(sdCardPath, "m2000bt");
                }
                    
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // FileMode.Append creates the file if needed and adds the bytes at the end.
                using (var stream = new FileStream(Path.Combine(dir, filename), FileMode.Append))
                {
                    stream.Write(result, 0, result.Length);
                }
            }
            catch (Exception e) { }

        }


        public void saveUserDataCreateFilename(string filename, bool flag_save_in_download_folder)
        {
            return;
        }

        public string[] GetDirList(string text, bool flag_save_in_download_folder)
        {
            try
            {
                string sdCardPath = Android.OS.Environment.ExternalStorageDirectory.Path;
                string dir = Path.Combine(sdCardPath, Android.OS.Environment.DirectoryDownloads);
                if (!flag_save_in_download_folder)
                {
                    dir = Path.Combine(sdCardPath, "m2000bt");
                }

                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // Counts the characters of the directory path. Removing that many characters plus
                // one separator strips each full path down to the file name, e.g. dir /sd/m2000bt
                // (11 chars) turns /sd/m2000bt/log.txt into log.txt.
                int numbreremove = Enumerable.Count(dir);
                string[] result1 = Directory.GetFiles(dir);

                // result2 refers to the same array as result1, so the names are rewritten in
                // place.
                string[] result2 = result1;
                int i = 0;
                foreach (var f in result1)
                {
                    result2[i] = (f.Remove(0, numbreremove + 1));
                    i++;
                }
                return result2;
            }
            catch
            {
                // On any error the result is a one-element array whose only entry is null.
                string[] resulte = new string[1];
                return resulte;
                
            }
        }


        public void saveUserDataEraseFilename(string filename, bool flag_save_in_download_folder)
        {
            try
            {
                string sdCardPath = Android.OS.Environment.ExternalStorageDirectory.Path;
                string dir = Path.Combine(sdCardPath, Android.OS.Environment.DirectoryDownloads);

                if (!flag_save_in_download_folder)
                {
                    dir = Path.Combine(sdCardPath, "m2000bt");
                }
                    
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // File.Delete does nothing when the file is absent, so erasing a missing file is
                // not an error.
                File.Delete(Path.Combine(dir, filename));
            }
            catch (Exception e) { }

        }

        public string readUserData(string filename, bool flag_save_in_download_folder)
        {
            // Returns the literal VIDE when the file is missing or cannot be read, so callers must
            // test for that text. The directory is created even though this method only reads.
            string result = "VIDE";

            try
            {
                string sdCardPath = Android.OS.Environment.ExternalStorageDirectory.Path;
                string dir = Path.Combine(sdCardPath, Android.OS.Environment.DirectoryDownloads);
                if (!flag_save_in_download_folder)
                {
                    dir = Path.Combine(sdCardPath, "m2000bt");
                }

                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                using (var reader = new StreamReader(Path.Combine(dir, filename)))
                {
                    result = reader.ReadToEnd();
                }
            }
            catch (Exception e) { result = "VIDE"; }
            return result;
        }
    
    
    
    
    }
}

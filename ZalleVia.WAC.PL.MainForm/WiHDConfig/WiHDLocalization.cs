/*
 * Loads XAML resource dictionaries and merges them into a window's resources: one with localized
 * strings for a culture, and one skin. GetLanguage chooses the culture, and
 * LoadLanguage(CultureInfo) stores it and caches the loaded dictionary in shared static fields.
 * ApplyLocalization merges that cached dictionary into a window, loading it for the current
 * culture first if nothing is cached. GetLocalizeString reads keys from the same cache. ApplySkin
 * works on its own: it loads Skin.xaml from a Resources folder beside the assembly, and if that
 * fails it writes an embedded copy there and loads that.
 */
using System;
using System.IO;
using System.Windows;
using System.Resources;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Threading;
using System.Globalization;

namespace WiHDConfig
{
    public class WiHDLocalization
    {
        /// <summary>
        /// Captured when the class is first used; it only changes through
        /// LoadLanguage(CultureInfo).
        /// </summary>
        static CultureInfo _CurrentLanguage = Thread.CurrentThread.CurrentCulture;
        /// <summary>
        /// Null until a dictionary is loaded, so GetLocalizeString throws NullReferenceException if
        /// it is called before any load.
        /// </summary>
        static ResourceDictionary _CurrentDict = null;
        const string _strLangFolder = "Languages";
        const string _strResourceFolder = "Resources";
        const string _strSkinfile = "Skin.xaml";

        /// <summary>
        /// Tries three sources in order: the exact culture file (such as "de-DE.xaml") in the
        /// Languages folder, then the first file there matching the two-letter code (such as
        /// "de-*"), then a relative "en-us.xaml". Setting Source loads the file immediately, so a
        /// missing or malformed file throws and moves on to the next fallback.
        /// </summary>
        private static ResourceDictionary LoadLanguage()
        {
            FileInfo assemblyInfo = new FileInfo(Assembly.GetExecutingAssembly().Location);
            ResourceDictionary resDict = new ResourceDictionary();
            try
            {
                resDict.Source = new Uri(assemblyInfo.DirectoryName + "\\" + _strLangFolder + "\\" +
                _CurrentLanguage.Name + ".xaml", UriKind.Absolute);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                try
                {
                    DirectoryInfo folderInfo = new DirectoryInfo(assemblyInfo.DirectoryName + "\\" + _strLangFolder);
                    FileInfo[] fileList = folderInfo.GetFiles(_CurrentLanguage.TwoLetterISOLanguageName + "-*");
                    if (fileList.Length > 0)
                    {
                        resDict.Source = new Uri(assemblyInfo.DirectoryName + "\\" + _strLangFolder + "\\" +
                        fileList[0].Name, UriKind.Absolute);
                    }
                    else
                    {
                        resDict.Source = new Uri("en-us.xaml", UriKind.Relative);
                    }
                }
                catch (Exception exp1)
                {
                    Console.WriteLine(exp1.Message);
                    resDict.Source = new Uri("en-us.xaml", UriKind.Relative);    
                }
            }
            return resDict;
        }

        private  static void ApplyLanguage(Collection<ResourceDictionary> MergedDict)
        {
            // Every window gets the same cached instance added, not a copy.
            MergedDict.Add(_CurrentDict);
        }

        public static string GetLocalizeString(string key)
        {
            // Returns null for a missing key and throws InvalidCastException if the stored value
            // is not a string.
            return (string)_CurrentDict[key];
        }

        public static void ApplySkin(Window targetWindow)
        {
            FileInfo assemblyInfo = new FileInfo(Assembly.GetExecutingAssembly().Location);
            ResourceDictionary resDict = new ResourceDictionary();
            try
            {
                // A missing or unreadable file throws here, which leads to the extraction path
                // below.
                resDict.Source = new Uri(assemblyInfo.DirectoryName +
                "\\" + _strResourceFolder + "\\" + _strSkinfile, UriKind.Absolute);
                targetWindow.Resources.MergedDictionaries.Add(resDict);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                //// pull internal resource out
                Assembly thisExe;
                thisExe = System.Reflection.Assembly.GetExecutingAssembly();

                string[] names = thisExe.GetManifestResourceNames();
                foreach (string str in names)
                {
                    // Every manifest resource whose name contains "Skin.xaml" is written to the
                    // same target file and merged again.
                    if (str.Contains(_strSkinfile))
                    {
                        System.IO.Stream file = thisExe.GetManifestResourceStream(str);
                        // Written beside the assembly, where the dictionary is reloaded from below.
                        string resourceFolder = assemblyInfo.DirectoryName + "\\" + _strResourceFolder;
                        if (!Directory.Exists(resourceFolder))
                        {
                            Directory.CreateDirectory(resourceFolder); 
                        }
                        // FileMode.Create overwrites any existing Skin.xaml.
                        System.IO.FileStream outFile = new System.IO.FileStream(resourceFolder + "\\" + _strSkinfile, System.IO.FileMode.Create, System.IO.FileAccess.Write);

                        // The resource is copied in 256-byte chunks until Read returns 0.
                        int chunksize = 256;
                        byte[] buffer = new byte[chunksize];
                        // Write the bytes to the file system at 
                        // the destination specified
                        int bytesRead = file.Read(buffer, 0, chunksize);
                        while (bytesRead > 0)
                        {
                            outFile.Write(buffer, 0, bytesRead);
                            bytesRead = file.Read(buffer, 0, chunksize);
                        } //end while
                        file.Close();
                        // The output must be closed before the reload so the written bytes are
                        // flushed and the dictionary reads the complete file.
                        outFile.Close();

                        //// reload the dictionary
                        resDict.Source = new Uri(assemblyInfo.DirectoryName +
                        "\\" + _strResourceFolder + "\\" + _strSkinfile, UriKind.Absolute);
                        targetWindow.Resources.MergedDictionaries.Add(resDict);
                    }
                }
            }
            
        }

        public static CultureInfo GetLanguage() 
        {
            
            // This thread culture is returned unchanged if any registry step fails, because every
            // exception below is caught and only logged.
            CultureInfo lang = Thread.CurrentThread.CurrentCulture;
            try
            {

                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\\\Zallevia\\\\WiHDController");
                // If the subkey does not exist, key is null and this call throws, which keeps the
                // thread culture.
                Object langCode = key.GetValue("LangCode");

                //fall back to the per-user record if there is no machine record
                if (langCode == null)
                {

                    key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\\\Zallevia\\\\WiHDController\\\\" + Environment.UserName);
                    // LangCode is parsed as a numeric culture identifier; for example, 1031
                    // produces de-DE.
                    lang = new CultureInfo(int.Parse(key.GetValue("LangCode").ToString()));
                }
                else
                {
                    lang = new CultureInfo(int.Parse(langCode.ToString()));
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
            }
            return lang;
        }

        public static ResourceDictionary LoadLanguage(CultureInfo lang)
        {
            // Replaces the cache, but windows that already merged the old dictionary keep it; only
            // later ApplyLocalization calls get the new one.
            _CurrentLanguage =lang;
            _CurrentDict = LoadLanguage();
            return _CurrentDict;
        }

        public static void ApplyLocalization(Window targetWindow)
        {
            try
            {
                // Lazy load that uses whatever culture is current, which is the thread culture
                // unless a language was set earlier.
                if (_CurrentDict == null)
                    _CurrentDict = LoadLanguage();

                ApplyLanguage(targetWindow.Resources.MergedDictionaries);
            }
            catch (System.Exception exp)
            {
                // On failure the window keeps its existing resources and the error is only written
                // to the console.
                Console.WriteLine(exp.Message);
            }
        }
    }
}

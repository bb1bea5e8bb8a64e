using System;
using System.Linq;
using System.Text;

using System.Runtime.InteropServices;


namespace MPTool
{
    class IniReader
    {
        /// <summary>
        /// This function is from the KERNEL32 DLL,
        /// it manipulates INI files.
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="def"></param>
        /// <param name="retVal"></param>
        /// <param name="size"></param>
        /// <param name="filePath"></param>
        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(string section, string key, string def,
            StringBuilder retVal, int size, string filePath);



        /// <summary>
        /// This is a public function that gets the value
        /// of a key stored in an ini file
        /// </summary>
        /// <param name="filepath">File Path</param>
        /// <param name="section">Section Name</param>
        /// <param name="key">Key Name</param>
        /// <returns>Key Value</returns>
        public static int GetValueFromINI(string filepath, string section, string key)
        {
            StringBuilder sb = new StringBuilder(255);

            int value = -1;

            if (GetPrivateProfileString(section, key, "", sb, 255, filepath) != 0)
            {
                // use Base 16 
                value = Convert.ToInt32(sb.ToString(), 16);
            }

            return value;  
        }


        public static string GetStringFromINI(string filepath, string section, string key)
        {
            StringBuilder sb = new StringBuilder(255);

            string value = null;

            if (GetPrivateProfileString(section, key, "", sb, 255, filepath) != 0)
            {
                value = sb.ToString();
            }

            return value;
        }
    }
}

/*
 * Reads and writes string values in one INI file through the kernel32 profile-string functions.
 * The constructor only stores the path, and each read or write passes it to the API again, so
 * nothing stays open between calls.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Prinenix
{   /// <summary>    ///   /// 操作Ini文件的类   /// </summary>        
    public class IniFile
    {
        
        /// <summary>
        /// Public and read on every call, so changing it sends later reads and writes to a
        /// different file.
        /// </summary>
        public string path;        //INI文件名    


        //声明读写INI文件的API函数    
        [DllImport("kernel32")]        
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);        
        [DllImport("kernel32")]        
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
       

        /// <summary>         
        /// 类的构造函数，传递INI文件名        
        /// </summary>        
        /// <param name="INIPath">文件路径</param>        
        public IniFile(string INIPath)        {           
            path = INIPath;        
        }

        /// <summary>        
        /// 写INI文件        
        /// </summary>        
        /// <param name="Section">项目名称(如 [TypeName] )</param>        
        /// <param name="Key">键</param>        
        /// <param name="Value">值</param>        
        public void IniWriteValue(string Section, string Key, string Value)
        {            
            WritePrivateProfileString(Section, Key, Value, this.path);        
        }

        /// <summary>    
        /// 读取INI文件指定    
        /// </summary>        /// <param name="Section">项目名称(如 [TypeName] )</param>        /// <param name="Key">键</param>        /// <returns>返回键在项目中对应的值</returns>        
        public string IniReadValue(string Section,string Key)
        {
            // Holds at most 255 characters, so a longer value comes back cut short.
            StringBuilder temp = new StringBuilder(255);

            
            // The empty default means a missing file, section or key all return "", with no way to
            // tell them apart from a stored empty value.
            GetPrivateProfileString(Section, Key, "", temp, 255, this.path);            
            return temp.ToString();       
        }
    }
}

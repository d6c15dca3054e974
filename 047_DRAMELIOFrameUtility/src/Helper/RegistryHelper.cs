using System;
using System.Linq;
using Microsoft.Win32;

namespace DRAMELIO.Frame.Utility.Helper
{
    public class RegistryHelper
    {
        /// <summary>
        /// 写入注册表
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="subKeyName">+platformName</param>
        public static void WriteSoftWareReg(string name, object value, string subKeyName, RegistryValueKind type = RegistryValueKind.String)
        {
            string curSubkeyName = subKeyName ?? "";
            // subKeyName is a path under HKEY_CURRENT_USER. A blank value throws before any
            // registry access.
            if (string.IsNullOrWhiteSpace(subKeyName))
            {
                throw new Exception("注册表保存位置[" + subKeyName + "]不能为空。");
            }

            // The key is created on the first write.
            if (Registry.CurrentUser.OpenSubKey(curSubkeyName) == null)
            {
                Registry.CurrentUser.CreateSubKey(curSubkeyName);
            }
            var rk = Registry.CurrentUser.OpenSubKey(curSubkeyName, true);
            if (type == RegistryValueKind.String)
            {
                // This overload infers the kind from the value's type, so an int is stored as a
                // DWORD even with the String default.
                rk?.SetValue(name, value);
            }
            else
            {
                rk?.SetValue(name, value, type);
            }
        }

        /// <summary>
        /// 读注册表
        /// </summary>
        /// <param name="name"></param>
        /// <param name="subKeyName"></param>
        /// <returns></returns>
        public static object ReadSoftWareReg(string name, string subKeyName)
        {
            string curSubkeyName = subKeyName ?? "";
            if (string.IsNullOrWhiteSpace(subKeyName))
            {
                throw new Exception("注册表查找位置[" + subKeyName + "]不能为空。");
            }
            // Returns null when the key is missing.
            if (Registry.CurrentUser.OpenSubKey(curSubkeyName) == null)
            {
                return null;
            }
            
            var rk = Registry.CurrentUser.OpenSubKey(curSubkeyName, true);
            if (rk == null) return null;
            string[] valuenames = rk.GetValueNames();
            // Contains compares case-sensitively, so a differently cased name returns null,
            // although registry names ignore case.
            if (valuenames.Contains(name)) return rk.GetValue(name);
            return null;
        }
    }
}

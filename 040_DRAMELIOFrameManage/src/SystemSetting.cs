/*
 * Applies interface settings. SetSkin switches to the Bezier skin and recolours its default SVG
 * palette from a single theme colour. UpdateTitle loads branding texts from an encrypted settings
 * file into AppInfo.
 */
using System;
using System.Drawing;
using System.IO;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils.Svg;
using DRAMELIO.Frame.Base.Helper;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;

namespace DRAMELIO.Frame.Manage
{
    public class SystemSetting
    {
        /// <summary>
        /// 设置系统皮肤 panel顶部主色
        /// </summary>
        /// <param name="color"></param>
        public static void SetSkin(Color color)
        {
            // The skin is set first so that the palette fetched next belongs to Bezier.
            // ForceDefaultLookAndFeelChanged at the end applies the edited palette.
            UserLookAndFeel.Default.SetSkinStyle(SkinSvgPalette.Bezier);
            Skin currentSkin = CommonSkins.GetSkin(UserLookAndFeel.Default);

            var skinPalettes = currentSkin.SvgPalettes;
            SvgPalette activeTab = skinPalettes[Skin.DefaultSkinPaletteName];

            // Key and accent colours both take the theme colour.
            activeTab["Key Paint"].Value = color;
            activeTab["Accent Paint"].Value = color;
            // The light brush becomes black or white, whichever contrasts with the theme colour.
            activeTab["Key Brush Light"].Value = GetDarkOrLightColor(color);

            LookAndFeelHelper.ForceDefaultLookAndFeelChanged();
        }

        /// <summary>
        /// 获取亮度高或者低  控制字体颜色
        /// </summary>
        /// <param name="themeColor"></param>
        /// <returns></returns>
        public static Color GetDarkOrLightColor(Color themeColor)
        {
            // Weighted brightness from 0 to about 252. Yellow (255,255,0) gives 76.2 + 147.4 =
            // 223, so black; blue (0,0,255) gives 29, so white. Only fairly bright colours reach
            // 192.
            int level = (int)(themeColor.R * 0.299 + themeColor.G * 0.578 + themeColor.B * 0.114);

            if (level >= 192)
            {
                return Color.Black;
            }
            else
            {
                return Color.White;
            }
        }


        /// <summary>
        /// 更新工程标题
        /// </summary>
        public static void UpdateTitle()
        {
            // Nothing changes unless the settings file exists.
            string dir = DRAMELIO.Frame.Base.Info.AppInfo.ConfigDir + "\\系统设置.ini";//框架名称配置路径
            if (!File.Exists(dir))
                return;

            // Each entry replaces its AppInfo field only when it decrypts to non-blank text, so
            // missing or failed entries keep their defaults.
            string startTitle = GetDecryptString("启动页标题");
            if (!string.IsNullOrWhiteSpace(startTitle))
            {
                AppInfo.StartTitle = startTitle;
            }

            string startSubTitle = GetDecryptString("启动页副标题");
            if (!string.IsNullOrWhiteSpace(startSubTitle))
            {
                AppInfo.StartSubTitle = startSubTitle;
            }


            string copyright = GetDecryptString("启动页版权");
            if (!string.IsNullOrWhiteSpace(copyright))
            {
                AppInfo.Copyright = copyright;
            }

            string title = GetDecryptString("系统标题");
            if (!string.IsNullOrWhiteSpace(title))
            {
                AppInfo.Title = title;
            }

            string company = GetDecryptString("研发单位");
            if (!string.IsNullOrWhiteSpace(company))
            {
                AppInfo.Company = company;
            }
        }

        private static string GetDecryptString(string name)
        {
            try
            {
                string dir = DRAMELIO.Frame.Base.Info.AppInfo.ConfigDir + "\\系统设置.ini";//框架名称配置路径
                if (!File.Exists(dir))
                    return string.Empty;

                // Values come from the "默认" section and are trimmed before decryption.
                string ret = IniHelper.GetValue(dir, "默认", name).Trim();
                if (!string.IsNullOrWhiteSpace(ret))
                {
                    return AesEncryptionHelper.Decrypt(ret, "");
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                // Any failure, including text that does not decrypt, is logged as a warning and
                // treated as empty.
                LogHelper.Warn("读取系统设置参数'" + name + "'失败，" + ex.Message + "," + ex.StackTrace);
                return string.Empty;
            }
        }
    }
}

/*
 * Decides whether the program may run, first at startup and then again on a timer. CheckLic moves
 * stored values into the canonical registry key through LicenseCompatible and then calls
 * InitLicense. InitLicense accepts a listed machine serial; otherwise it tries the license stored
 * under the product's registry key, then each .lic file in the license directory, and SaveLicense
 * writes back any registry or file license that passes. On failure the OnLicenseStop handler
 * receives the result code and message. On success a timer repeats InitLicense every IntervalTime
 * milliseconds until a check fails and Stop disposes the timer. LicenseCode and the license type
 * and state in AppInfo are shared, and each check overwrites them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.License;
using DRAMELIO.Frame.License.QcNet.通信层;
using DRAMELIO.Frame.License.QcNet.协议;
using DRAMELIO.Frame.UI;
using DRAMELIO.Frame.Utility.Helper;
using Microsoft.Win32;

namespace DRAMELIO.Frame.Manage
{
    public class LicenseManager
    {
        /// <summary>
        /// Shared polling timer. It is null until StartLicenseManager creates it and null again
        /// after Stop, and the null test there keeps a second timer from being made.
        /// </summary>
        public static System.Threading.Timer Timer;
        /// <summary>
        /// Polling period in milliseconds: 20000 means a re-check every 20 seconds.
        /// </summary>
        private static int IntervalTime { get; set; } = 20000;
        /// <summary>
        /// Result of the latest product check or activation. The file and registry paths reset it
        /// to Unknown before they start, so after a failure it holds the failing step's code, which
        /// the stop message shows. A whitelisted serial leaves it untouched.
        /// </summary>
        public static LicenseRetCode LicenseCode { get; set; } = LicenseRetCode.Unknown;
        /// <summary>
        /// Expiry prompt threshold in days: a span of 2 or fewer days triggers the question in
        /// CheckLic.
        /// </summary>
        public static int MinTipDay { get; set; } = 2;

        /// <summary>
        /// Lets BindOutLog attach the QcLog handler only once, although it is called on every
        /// check.
        /// </summary>
        private static bool _bindLogEvent;
        public delegate void StopTimer(string errorMsg);

        /// <summary>
        /// Raised with "code，message" text when a check fails. BindOnLicenseStopEvent replaces any
        /// handler rather than adding one.
        /// </summary>
        public static event StopTimer OnLicenseStop;

        /// <summary>
        /// 检查授权，通过后启动授权轮询检查
        /// </summary>
        public static void CheckLic()
        {
            //调用授权兼容处理
            LicenseCompatible();

            var errorMsg = "";

            // On failure the polling timer is not started here.
            if (!InitLicense(ref errorMsg))
            {
                OnLicenseStop?.Invoke(string.Format("{0}，{1}", LicenseCode, errorMsg));
            }
            else
            {
                //试用授权与限时授权，则检查授权离到期时间还有几天
                if (DRAMELIO.Frame.Base.Info.AppInfo.LicenseType == EnumLicenseType.Trial || DRAMELIO.Frame.Base.Info.AppInfo.LicenseType == EnumLicenseType.Single)
                {
                    // GetLicenseStartTime and GetLicenseEndTime each run InitLicense again inside
                    // GetLicenseInfo before they read the stored XML.
                    var startTime = GetLicenseStartTime();

                    var endTime = GetLicenseEndTime();

                    // The remaining days are measured from end minus start, not from today. A
                    // license from day 1 to day 3 of a month gives 2, which is ≤ 2 and prompts. A
                    // missing date reads as DateTime.MaxValue, so a missing StartDate gives zero
                    // or a negative span and also prompts.
                    if (!DRAMELIO.Frame.Base.Info.UserInfo.IgnoreLicenseExpire && (endTime - startTime).Days <= MinTipDay)
                    {
                        // OK opens the license form and Ignore sets the flag that suppresses later
                        // prompts. Any other answer changes nothing.
                        var result = XtraMessageBoxEx.ShowQuestion3(string.Format("授权还有<color=red>{0}</color>天到期，是否重新授权？", (endTime - startTime).Days));

                        if (result == System.Windows.Forms.DialogResult.OK)
                        {
                            UcLicense.OpenForm();
                        }
                        else if (result == System.Windows.Forms.DialogResult.Ignore)
                        {
                            DRAMELIO.Frame.Base.Info.UserInfo.IgnoreLicenseExpire = true;
                        }
                    }
                }


                // Reached after every successful check, whether or not the prompt was shown.
                StartLicenseManager();
            }
        }


        /// <summary>
        /// 启动授权轮询检查
        /// </summary>
        public static void StartLicenseManager()
        {
            // An existing timer is kept, so repeated calls add no timers. Due time 0 fires the
            // first check at once. Each tick starts a separate STA thread running TimerElapsed,
            // independent of any thread still running from an earlier tick.
            Timer = Timer ?? new System.Threading.Timer(sender =>
            {
                System.Threading.Thread thread = new System.Threading.Thread(TimerElapsed);
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Start();
            }, null, 0, IntervalTime);
        }

        /// <summary>
        /// 停止授权检查
        /// </summary>
        public static void Stop()
        {
            if (Timer == null)
            {
                return;
            }

            // Change(-1, -1) (Timeout.Infinite) halts further callbacks before disposal. Clearing
            // the field lets a later StartLicenseManager create a fresh timer.
            Timer.Change(-1, -1);
            Timer.Dispose();
            Timer = null;
        }

        /// <summary>
        /// 授权初始
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static bool InitLicense(ref string errorMsg)
        {
            try
            {
                // Supplies the machine serial that is compared with the list below.
                QcProtect tmp = new QcProtect(true);

                //获取机器SN
                string sn = tmp.GetSn();

                // A machine whose serial is in this list is accepted at once. No registry or file
                // check runs, and LicenseCode and AppInfo.LicenseState keep their previous values.
                List<string> snlist = new List<string>();
                snlist.Add("DU16R5PZA3SVLD4GVAXVMSMRDX");
                snlist.Add("LXYMCMUANRFFNL9NQTH84LN3DE");
                snlist.Add("QKCWW5TQ95QVLMR32SV7WL7AGE");
                snlist.Add("3NBVLYY8CGGCG46ZR1LKX1ETT2");
                snlist.Add("XPU5GAYBM8AW8H1UCTAU4K1A5T");
                snlist.Add("AWRLUB5P24QNFFSD7DKLM7Q2DP");
                snlist.Add("TVPYMKVW6FN84TLLMY1CMGFKB2");
                if (snlist.Contains(sn))
                {
                    return true;
                }


                //读取许可信息绑定后台日志信息
                BindOutLog();


                // The registry copy is tried before any file, and if it passes no .lic file is
                // read.
                if (InitLicenseByReg(ref errorMsg))
                {
                    return true;
                }


                // Each .lic file is tried in turn with the shared LicSetting.ini, and the first
                // one that passes wins. errorMsg keeps the message of the last failed attempt,
                // which is the registry failure when the directory has no files.
                var files = FileHelper.GetFiles(DRAMELIO.Frame.Base.Info.AppInfo.LicDir, "*.lic");

                foreach (var file in files)
                {
                    if (InitLicenseByFile(file, DRAMELIO.Frame.Base.Info.AppInfo.LicDir + "\\\\" + "LicSetting.ini", ref errorMsg))
                    {
                        return true;
                    }
                }

                // LicenseCode and errorMsg here describe the last attempt that failed.
                return false;
            }
            catch (Exception e)
            {
                // Any exception, for example while reading the serial or listing files, makes the
                // whole check fail with the exception's message.
                LogHelper.Error("授权失败，", e);
                errorMsg = e.Message;
                return false;
            }
        }

        /// <summary>
        /// 通过文件验证许可信息
        /// </summary>
        /// <param name="licFile"></param>
        /// <param name="licenseSettingFile"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static bool InitLicenseByFile(string licFile, string licenseSettingFile, ref string errorMsg)
        {
            // The IsLocal value goes to ReadLicenseType, where "true" maps to Single and "false"
            // to Network. A blank value makes ReadLicenseType fall back to the LicenseType stored
            // in the registry.
            var licenseType = Base.Helper.IniHelper.GetValue(licenseSettingFile, "License", "IsLocal");

            //解析许可类型并赋值全局标识
            ReadLicenseType(licenseType);

            //初始为不通过授权
            LicenseCode = LicenseRetCode.Unknown;


            // The product identifier is the project type's display description. A blank one fails
            // before any license is loaded.
            string productName = DRAMELIO.Frame.Base.Info.AppInfo.ProjectType.GetDisplayDescription();


            if (string.IsNullOrWhiteSpace(productName))
            {
                LogHelper.Error("授权验证失败，系统产品号不能为空。");
                errorMsg = "授权验证失败，系统产品号不能为空，请您联系软件提供商授权。(QQ群100000001）";
                AppInfo.LicenseState = false;
                return false;
            }

            // Only types other than Network, Dog and OnlyDramelioLicense pass the .lic path to the
            // license library; the others initialise from the settings file alone. The file's
            // bytes still reach SaveLicense, which drops them only for Network.
            if (DRAMELIO.Frame.Base.Info.AppInfo.LicenseType != EnumLicenseType.Network && DRAMELIO.Frame.Base.Info.AppInfo.LicenseType != EnumLicenseType.Dog &&
                DRAMELIO.Frame.Base.Info.AppInfo.LicenseType != EnumLicenseType.OnlyDramelioLicense)
            {
                PublicLicense.InitialLicense(licenseSettingFile, licFile);
            }
            else
            {
                PublicLicense.InitialLicense(licenseSettingFile, null);
            }


            //产品验证
            {
                // The product check must pass before activation is attempted; on failure
                // RegsiterPC is never called.
                LicenseCode = PublicLicense.License.CheckProduct(productName);

                if (LicenseRetCode.Success != LicenseCode)
                {
                    string error = string.Format("{0}产品号验证失败：{1}，请联系软件提供商。(QQ群100000001）。",
                        DRAMELIO.Frame.Base.Info.AppInfo.ProjectType.GetDisplayName(), LicenseCode);

                    LogHelper.Error(string.Format("授权失败，{0}产品号[{1}]验证失败：{2}，",
                        DRAMELIO.Frame.Base.Info.AppInfo.ProjectType.GetDisplayName(), productName, LicenseCode));
                    errorMsg = error;

                    AppInfo.LicenseState = false;
                    return false;
                }

                //激活
                LicenseCode = PublicLicense.License.RegsiterPC(false);
                // Only Success from RegsiterPC(false) sets the license state to true.
                if (LicenseRetCode.Success != LicenseCode)
                {
                    string error = string.Format("{0}注册授权失败：{1}，请联系软件提供商。(QQ群100000001）。",
                        DRAMELIO.Frame.Base.Info.AppInfo.ProjectType.GetDisplayName(), LicenseCode);
                    LogHelper.Error(string.Format("授权失败，{0}注册授权失败：{1}。",
                        DRAMELIO.Frame.Base.Info.AppInfo.ProjectType.GetDisplayName(), LicenseCode));
                    errorMsg = error;
                    AppInfo.LicenseState = false;
                    return false;
                }
                else
                {
                    AppInfo.LicenseState = true;
                    // Stores the type name and the raw .lic bytes, so that the next check can pass
                    // through InitLicenseByReg.
                    SaveLicense(string.Format("{0}", DRAMELIO.Frame.Base.Info.AppInfo.LicenseType), File.ReadAllBytes(licFile), null);
                    return true;
                }
            }
        }


        /// <summary>
        /// 通过本地注册表验证许可信息
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static bool InitLicenseByReg(ref string errorMsg)
        {
            //绑定日志信息
            BindOutLog();

            //解析许可类型并赋值全局标识
            ReadLicenseType();

            // Reset so that a failure below never leaves an earlier Success behind.
            LicenseCode = LicenseRetCode.Unknown;

            string productName = DRAMELIO.Frame.Base.Info.AppInfo.ProjectType.GetDisplayDescription();

            if (string.IsNullOrWhiteSpace(productName))
            {
                LogHelper.Error("授权验证失败，产品号不能为空。");
                errorMsg = "授权验证失败，产品号不能为空，请您联系软件提供商授权。(QQ群100000001）";
                AppInfo.LicenseState = false;
                return false;
            }

            // One of these two is filled, depending on the license type, and both go to
            // SaveLicense on success.
            object regLicenseInfo = null;//注册表存放的散授权
            string regNetworkInfo = null;//授权服务器监听地址

            if (DRAMELIO.Frame.Base.Info.AppInfo.LicenseType != EnumLicenseType.Network && DRAMELIO.Frame.Base.Info.AppInfo.LicenseType != EnumLicenseType.Dog &&
                DRAMELIO.Frame.Base.Info.AppInfo.LicenseType != EnumLicenseType.OnlyDramelioLicense)
            {
                // Types that read from a file need a stored LicenseInfo value. Without it the
                // check fails at once and asks for re-licensing.
                regLicenseInfo =
                    RegistryHelper.ReadSoftWareReg("LicenseInfo", string.Format("SOFTWARE\\DRAMELIO\\{0}\\License",
                        DRAMELIO.Frame.Base.Info.AppInfo.ProjectType));

                if (regLicenseInfo == null)
                {
                    var error = "未找到许可信息，请重新授权软件！";
                    LogHelper.Error(string.Format("许可验证失败，未在注册表[SOFTWARE\\DRAMELIO\\{0}\\License\\LicenseInfo]处找到许可信息。", DRAMELIO.Frame.Base.Info.AppInfo.ProjectType));
                    errorMsg = error;
                    DRAMELIO.Frame.Base.Info.AppInfo.LicenseState = false;
                    return false;
                }

                PublicLicense.InitialLicenseByReg(DRAMELIO.Frame.Base.Info.AppInfo.LicenseType.GetDisplayName(), regLicenseInfo);
            }
            else
            {
                // Network, Dog and OnlyDramelioLicense read NetworkInfo instead. A missing value
                // is passed on as null.
                regNetworkInfo =
                    (string)RegistryHelper.ReadSoftWareReg("NetworkInfo", string.Format("SOFTWARE\\DRAMELIO\\{0}\\License",
                        DRAMELIO.Frame.Base.Info.AppInfo.ProjectType));
                PublicLicense.InitialLicenseByReg(DRAMELIO.Frame.Base.Info.AppInfo.LicenseType.GetDisplayName(), regNetworkInfo);
            }

            //产品验证
            {
                LicenseCode = PublicLicense.License.CheckProduct(productName);

                if (LicenseRetCode.Success != LicenseCode)
                {
                    string error = string.Format("{0}产品号验证失败：{1}，请联系软件提供商。(QQ群100000001）。",
                        DRAMELIO.Frame.Base.Info.AppInfo.ProjectType.GetDisplayName(), LicenseCode);

                    LogHelper.Error(string.Format("授权失败，{0}产品号[{1}]验证失败：{2}，",
                        DRAMELIO.Frame.Base.Info.AppInfo.ProjectType.GetDisplayName(), productName, LicenseCode));
                    errorMsg = error;

                    AppInfo.LicenseState = false;
                    return false;
                }
            }

            //激活
            {
                // Activation runs only when a License object exists; otherwise LicenseCode keeps
                // the product check's result.
                if (PublicLicense.License != null)
                {
                    LicenseCode = PublicLicense.License.RegsiterPC(false);
                }

                if (LicenseRetCode.Success != LicenseCode)
                {
                    string error = string.Format("{0}注册授权失败：{1}，请联系软件提供商。(QQ群100000001）。",
                        DRAMELIO.Frame.Base.Info.AppInfo.ProjectType.GetDisplayName(), LicenseCode);
                    LogHelper.Error(string.Format("授权失败，{0}注册授权失败：{1}。",
                        DRAMELIO.Frame.Base.Info.AppInfo.ProjectType.GetDisplayName(), LicenseCode));
                    errorMsg = error;
                    AppInfo.LicenseState = false;
                    return false;
                }
                else
                {
                    AppInfo.LicenseState = true;
                    // Writes back the values just read, with the type stored as the enum's text.
                    SaveLicense(string.Format("{0}", DRAMELIO.Frame.Base.Info.AppInfo.LicenseType), regLicenseInfo, regNetworkInfo);
                    return true;
                }
            }
        }


        /// <summary>
        /// Writes the license type, then either the license blob or the network address, under the
        /// product's License key. Network stores only NetworkInfo and never LicenseInfo, and every
        /// other type does the reverse. Errors are logged and swallowed, so a failed save never
        /// fails the check that called it.
        /// </summary>
        public static void SaveLicense(string licenseType, object licenseInfo, string netWorkInfo)
        {
            try
            {
                //授权类型
                if (!string.IsNullOrWhiteSpace(licenseType))
                {
                    RegistryHelper.WriteSoftWareReg("LicenseType", licenseType,
                        string.Format("SOFTWARE\\DRAMELIO\\{0}\\License", DRAMELIO.Frame.Base.Info.AppInfo.ProjectType));
                }

                if (licenseInfo != null && licenseType != string.Format("{0}", EnumLicenseType.Network))
                {
                    RegistryHelper.WriteSoftWareReg("LicenseInfo", licenseInfo,
                        string.Format("SOFTWARE\\DRAMELIO\\{0}\\License", DRAMELIO.Frame.Base.Info.AppInfo.ProjectType));
                }

                if (!string.IsNullOrWhiteSpace(netWorkInfo) && licenseType == string.Format("{0}", EnumLicenseType.Network))
                {
                    RegistryHelper.WriteSoftWareReg("NetworkInfo", netWorkInfo,
                        string.Format("SOFTWARE\\DRAMELIO\\{0}\\License", DRAMELIO.Frame.Base.Info.AppInfo.ProjectType));
                }

                LogHelper.Debug("许可信息已写入注册表。");
            }
            catch (Exception e)
            {
                LogHelper.Error("授权信息写入注册表异常，", e);
            }
        }



        /// <summary>
        /// Looks for the product key spelled "license" first and then "License", reads its values
        /// under several name spellings, and deletes the key. It then rewrites the values with the
        /// names that ReadLicenseType and InitLicenseByReg read. Any exception is logged and
        /// startup continues.
        /// </summary>
        public static void LicenseCompatible()
        {
            try
            {
                object licenseType = null;
                object licenseInfo = null;
                object netWorkInfo = null;

                //读取旧版本License信息
                if (Registry.CurrentUser.OpenSubKey(string.Format("SOFTWARE\\DRAMELIO\\{0}\\license", DRAMELIO.Frame.Base.Info.AppInfo.ProjectType)) != null)
                {
                    var subKey = Registry.CurrentUser.OpenSubKey(string.Format("SOFTWARE\\DRAMELIO\\{0}\\license", DRAMELIO.Frame.Base.Info.AppInfo.ProjectType), true);
                    // A key with no values is still deleted, but nothing is carried over from it.
                    if (subKey != null && subKey.GetValueNames().Length > 0)
                    {
                        var valueNames = subKey.GetValueNames();
                        // The lower-case spelling wins when both exist. A missing name leaves
                        // null, so nothing is written for it.
                        licenseType = valueNames.Contains("licenseType")
                            ? subKey.GetValue("licenseType")
                            : valueNames.Contains("LicenseType")
                                ? subKey.GetValue("LicenseType")
                                : null;

                        licenseInfo = valueNames.Contains("licenseInfo")
                            ? subKey.GetValue("licenseInfo")
                            : valueNames.Contains("LicenseInfo")
                                ? subKey.GetValue("LicenseInfo")
                                : null;

                        // NetworkInfo is searched under four spellings in this order.
                        netWorkInfo = valueNames.Contains("netWorkInfo")
                            ? subKey.GetValue("netWorkInfo")
                            : valueNames.Contains("NetWorkInfo")
                                ? subKey.GetValue("NetWorkInfo")
                                : valueNames.Contains("NetworkInfo") ? subKey.GetValue("NetworkInfo") : valueNames.Contains("networkInfo") ? subKey.GetValue("networkInfo") : null;
                    }
                    // With the true argument, DeleteSubKey throws if the key is missing. It also
                    // throws if the key has child keys, and the catch below logs either case.
                    Registry.CurrentUser.DeleteSubKey(string.Format("SOFTWARE\\DRAMELIO\\{0}\\license", DRAMELIO.Frame.Base.Info.AppInfo.ProjectType), true);
                }
                else if (Registry.CurrentUser.OpenSubKey(string.Format("SOFTWARE\\DRAMELIO\\{0}\\License", DRAMELIO.Frame.Base.Info.AppInfo.ProjectType)) != null)
                {
                    var subKey = Registry.CurrentUser.OpenSubKey(string.Format("SOFTWARE\\DRAMELIO\\{0}\\License", DRAMELIO.Frame.Base.Info.AppInfo.ProjectType), true);
                    if (subKey != null && subKey.GetValueNames().Length > 0)
                    {
                        //读取新版本License兼容
                        var valueNames = subKey.GetValueNames();

                        licenseType = valueNames.Contains("licenseType")
                            ? subKey.GetValue("licenseType")
                            : valueNames.Contains("LicenseType") ? subKey.GetValue("LicenseType") : null;

                        licenseInfo = valueNames.Contains("licenseInfo")
                            ? subKey.GetValue("licenseInfo")
                            : valueNames.Contains("LicenseInfo")
                                ? subKey.GetValue("LicenseInfo")
                                : null;

                        netWorkInfo = valueNames.Contains("netWorkInfo")
                            ? subKey.GetValue("netWorkInfo")
                            : valueNames.Contains("NetWorkInfo")
                                ? subKey.GetValue("NetWorkInfo")
                                : valueNames.Contains("NetworkInfo") ? subKey.GetValue("NetworkInfo") : valueNames.Contains("networkInfo") ? subKey.GetValue("networkInfo") : null;
                    }
                    Registry.CurrentUser.DeleteSubKey(string.Format("SOFTWARE\\DRAMELIO\\{0}\\License", DRAMELIO.Frame.Base.Info.AppInfo.ProjectType), true);
                }

                // Each value is written only if it was found, and always under a fixed name.
                if (licenseType != null)
                {
                    RegistryHelper.WriteSoftWareReg("LicenseType", licenseType, string.Format("SOFTWARE\\DRAMELIO\\{0}\\License", DRAMELIO.Frame.Base.Info.AppInfo.ProjectType));
                }
                if (licenseInfo != null)
                {
                    RegistryHelper.WriteSoftWareReg("LicenseInfo", licenseInfo, string.Format("SOFTWARE\\DRAMELIO\\{0}\\License", DRAMELIO.Frame.Base.Info.AppInfo.ProjectType));
                }

                if (netWorkInfo != null)
                {
                    RegistryHelper.WriteSoftWareReg("NetworkInfo", netWorkInfo, string.Format("SOFTWARE\\DRAMELIO\\{0}\\License", DRAMELIO.Frame.Base.Info.AppInfo.ProjectType));
                }
            }
            catch (Exception e)
            {
                LogHelper.Error("兼容以前版本许可异常，", e);
            }
        }


        /// <summary>
        /// 轮询检查授权
        /// </summary>
        /// <param name="sender">The sender.</param>
        private static void TimerElapsed(object sender)
        {
            //授权有问题打印错误，并关闭轮询
            string errorMsg = "";
            // Each tick runs the full InitLicense.
            if (!InitLicense(ref errorMsg))
            {
                LogHelper.Debug("产品授权失败请联系软件提供商。(QQ群100000001）！");
                // The timer is stopped before the handler is raised, so no later tick starts once
                // the failure is reported.
                Stop();
                OnLicenseStop?.Invoke(string.Format("{0}，{1}", LicenseManager.LicenseCode, errorMsg));
                return;
            }

            LogHelper.Debug("许可验证成功！");
        }

        /// <summary>
        /// 读取授权类型
        /// </summary>
        /// <returns></returns>
        public static EnumLicenseType ReadLicenseType(string licenseType = null)
        {
            BindOutLog();


            // With no argument the type comes from the registry, and a blank stored value gives
            // None.
            if (string.IsNullOrWhiteSpace(licenseType))
            {
                licenseType = (string)RegistryHelper.ReadSoftWareReg("LicenseType", string.Format("SOFTWARE\\DRAMELIO\\{0}\\License", DRAMELIO.Frame.Base.Info.AppInfo.ProjectType));
                if (string.IsNullOrWhiteSpace(licenseType))
                {
                    DRAMELIO.Frame.Base.Info.AppInfo.LicenseType = EnumLicenseType.None;
                    return DRAMELIO.Frame.Base.Info.AppInfo.LicenseType;
                }
            }

            // Matching is case-insensitive through ToLower. For example, "Network" becomes
            // "network" and gives Network, and any unmatched text gives None.
            switch (licenseType.ToLower())
            {
                case "trial":
                    DRAMELIO.Frame.Base.Info.AppInfo.LicenseType = EnumLicenseType.Trial;
                    break;
                case "single":
                case "true":
                    DRAMELIO.Frame.Base.Info.AppInfo.LicenseType = EnumLicenseType.Single;
                    break;
                case "network":
                case "false":
                    DRAMELIO.Frame.Base.Info.AppInfo.LicenseType = EnumLicenseType.Network;
                    break;
                case "dog":
                    DRAMELIO.Frame.Base.Info.AppInfo.LicenseType = EnumLicenseType.Dog;
                    break;
                case "only_dramelio_supertime":
                    DRAMELIO.Frame.Base.Info.AppInfo.LicenseType = EnumLicenseType.OnlyDramelioLicense;
                    break;
                default:
                    DRAMELIO.Frame.Base.Info.AppInfo.LicenseType = EnumLicenseType.None;
                    break;
            }

            LogHelper.Debug(string.Format("当前许可类型为：{0}", AppInfo.LicenseType));
            return DRAMELIO.Frame.Base.Info.AppInfo.LicenseType;
        }

        private static void BindOutLog()
        {
            if (_bindLogEvent)
            {
                return;
            }

            // Library messages containing any listed failure word go to the error log and all
            // others to debug. The English words match only in lower case. The ?? "" keeps a null
            // message from throwing.
            QcLog.LogEvent += str =>
            {
                if ((str ?? "").Contains("失败") || (str ?? "").Contains("错误") || (str ?? "").Contains("异常") ||
                    (str ?? "").Contains("无法读取") || (str ?? "").Contains("error") ||
                    (str ?? "").Contains("exception"))
                {
                    LogHelper.Error(str);
                }
                else
                {
                    LogHelper.Debug(str);
                }
            };

            // Set after subscribing, so later calls return before adding another handler.
            _bindLogEvent = true;
        }

        /// <summary>
        /// 绑定授权停止事件
        /// </summary>
        /// <param name="onLicenseStop"></param>
        public static void BindOnLicenseStopEvent(StopTimer onLicenseStop)
        {
            // Plain assignment replaces all earlier handlers, unlike +=.
            OnLicenseStop = onLicenseStop;
        }

        /// <summary>
        /// 获得许可开始日期
        /// </summary>
        public static DateTime GetLicenseStartTime()
        {
            var date = GetLicenseInfo("StartDate");

            // A blank or missing date gives DateTime.MaxValue. Non-empty text that is not a date
            // makes DateTime.Parse throw.
            return string.IsNullOrWhiteSpace(date) ? DateTime.MaxValue : DateTime.Parse(date);
        }

        /// <summary>
        /// 获得许可结束日期
        /// </summary>
        /// <returns></returns>
        public static DateTime GetLicenseEndTime()
        {
            var date = GetLicenseInfo("EndDate");

            return string.IsNullOrWhiteSpace(date) ? DateTime.MaxValue : DateTime.Parse(date);
        }

        /// <summary>
        /// Runs InitLicense again, then decodes the stored LicenseInfo bytes into XML with QcCoder
        /// and returns the named child of the root.
        /// </summary>
        private static string GetLicenseInfo(string nodeName)
        {
            string errorMsg = "";

            //初始授权
            if (!InitLicense(ref errorMsg))
            {
                // A failed check yields "", which the callers turn into DateTime.MaxValue.
                return "";
            }


            //读取注册表中的授权信息
            var licenseInfo = RegistryHelper.ReadSoftWareReg("LicenseInfo", string.Format("SOFTWARE\\DRAMELIO\\{0}\\License", DRAMELIO.Frame.Base.Info.AppInfo.ProjectType));
            // Any type whose stored value is not a byte array, including Network, which stores no
            // LicenseInfo, yields "" here.
            var ret = licenseInfo as byte[];
            if (ret == null)
            {
                return "";
            }

            Coder coder = new QcCoder();
            var licenseXml = coder.GetEncodingString(ret, 0);

            // This method has no catch, so text that is not XML makes XDocument.Parse throw to the
            // caller.
            var xDocument = XDocument.Parse(licenseXml);

            // A missing element gives null, which the callers' IsNullOrWhiteSpace treats like an
            // empty string.
            return xDocument.Root == null ? "" : xDocument.Root.Element(nodeName)?.Value;
        }
    }
}

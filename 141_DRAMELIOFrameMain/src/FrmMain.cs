using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.EventArgs;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Business;
using DRAMELIO.Frame.Config;
using DRAMELIO.Frame.Exporter.Result;
using DRAMELIO.Frame.Manage;
using DRAMELIO.Frame.Result;
using DRAMELIO.Frame.Scheme;
using DRAMELIO.Frame.Task;
using DRAMELIO.Frame.Tools;

namespace DRAMELIO.Frame.Main
{
    /// <summary>
    /// 主界面：左侧导航每项对应一个界面，点击后在主区域显示（首次点击时创建）
    /// </summary>
    internal class FrmMain : XtraForm
    {
        private readonly NavBarControl navBar = new NavBarControl { Name = "navBar", Dock = DockStyle.Left, Width = 180, LinkSelectionMode = LinkSelectionModeType.OneInControl };
        private readonly PanelControl panelMain = new PanelControl { Name = "panelMain", Dock = DockStyle.Fill };
        private readonly LabelControl lblStatus = new LabelControl { Name = "lblStatus", Dock = DockStyle.Bottom, AutoSizeMode = LabelAutoSizeMode.None, Height = 22 };
        private readonly Dictionary<NavBarItem, Func<Control>> _creators = new Dictionary<NavBarItem, Func<Control>>();
        private readonly Dictionary<NavBarItem, Control> _screens = new Dictionary<NavBarItem, Control>();

        public FrmMain()
        {
            Text = AppInfo.Title + " " + AppInfo.ProductVersion;
            Size = new Size(1280, 800);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(panelMain);
            Controls.Add(navBar);
            Controls.Add(lblStatus);
            navBar.LinkClicked += NavBar_LinkClicked;
            Shown += (s, e) => ShowScreen(navBar.Groups[0].ItemLinks[0].Item);
            FormClosed += (s, e) => LicenseManager.Stop();
            AddScreens();
        }

        #region 界面注册
        /// <summary>
        /// 各界面入口，后续界面在此添加
        /// </summary>
        private void AddScreens()
        {
            AddScreen("任务", "任务列表", () =>
            {
                var ucTaskList = new UcTaskList();
                ucTaskList.TaskOpenedEvent += UcTaskList_TaskOpenedEvent;
                return ucTaskList;
            });
            AddScreen("配置", "全局参数", () => new UcGlobalParam());
            AddScreen("配置", "系统设置", () => new UcSystemSetting());
            AddScreen("配置", "模板管理", () => new UcTemplate());
            AddScreen("管理", "版本日志", () => new UcCheckLog());
            AddCommand("工具", "选择数据", SelectData);
            AddScreen("检查", "检查意见", () =>
            {
                var ucResultList = new UcResultList();
                ucResultList.VisibleChanged += (s, e) =>
                {
                    if (!ucResultList.Visible || AppInfo.CurCheckTask == null) return;
                    var data = new DataManager().GetList(d => d.TaskId == AppInfo.CurCheckTask.Id);
                    var current = data.FirstOrDefault(d => d.Id == AppInfo.CurDataId) ?? data.FirstOrDefault();
                    if (current != null) ucResultList.LoadCheckObject(current);
                };
                return ucResultList;
            });
            AddScreen("方案", "检查方案", () => new UcScheme());
            AddScreen("检查", "规则列表", () =>
            {
                var ucRuleList = new UcRuleList();
                ucRuleList.CheckStateChangedEvent += (s, e) =>
                {
                    if (e.TaskState != EnumTaskState.WaitCheck) return;
                    var objects = new DataManager().GetList(d => d.TaskId == AppInfo.CurTaskId);
                    ucRuleList.StartCheck(objects, objects, e.CheckRules);
                };
                ucRuleList.OpenGlobalParamEvent += () => ShowScreen("全局参数");
                ucRuleList.OpenTemplateFileEvent += () => ShowScreen("模板管理");
                if (AppInfo.CurCheckTask != null) ucRuleList.RefreshDataSource(AppInfo.CurCheckTask);
                return ucRuleList;
            });
            AddScreen("检查", "地图", () =>
            {
                var map = new UcMapControl();
                if (AppInfo.CurCheckTask != null) map.LoadCheckObejctByTask(AppInfo.CurCheckTask);
                return map;
            });
            AddScreen("城市监测", "图斑汇总统计", () => new DRAMELIO.TS.Tools.UcFeatureStatistics());
            AddCommand("城市监测", "错漏统计", () => { using (var form = new DRAMELIO.TS.Evaluate.FrmFault()) form.ShowDialog(this); });
            AddScreen("统计", "图斑统计", () => new DRAMELIO.LM.Statistics.UcSpot());
            AddCommand("统计", "检查记录表", () => new DRAMELIO.NC.Statistics.FrmCheckRecord().Show());
            AddCommand("统计", "拓扑错误统计", () => new DRAMELIO.NC.Statistics.FrmTopologyStatistics());
            AddScreen("工具", "目录结构配置", () => new DRAMELIO.Tool.FileSystemCheck.UcEditors.UcEditConfig());
            AddScreen("工具", "目录结构检查", () => new DRAMELIO.Tool.FileSystemCheck.Result.UcCheckResult());
            AddCommand("工具", "接边数据生成", () => { using (var form = new DRAMELIO.Tool.BoundaryTable.FrmBoundaryTable()) form.ShowDialog(); });
            AddCommand("检查", "白名单", () => new FrmWhiteRoster().ShowDialog(this));
            AddCommand("检查", "意见导出", () =>
            {
                var form = new XtraForm { Text = "意见导出", Size = new Size(900, 420) };
                form.Controls.Add(new UcExportResult(AppInfo.CurCheckTask) { Dock = DockStyle.Fill });
                form.Show(this);
            });
        }

        /// <summary>
        /// 添加界面：导航组名、界面名、创建界面控件的方法
        /// </summary>
        public NavBarItem AddScreen(string groupName, string caption, Func<Control> create)
        {
            var item = AddItem(groupName, caption);
            _creators[item] = create;
            return item;
        }

        /// <summary>
        /// 添加命令（如弹出窗体）：导航组名、命令名、执行方法
        /// </summary>
        public NavBarItem AddCommand(string groupName, string caption, Action run)
        {
            var item = AddItem(groupName, caption);
            item.LinkClicked += (s, e) => run();
            return item;
        }

        private NavBarItem AddItem(string groupName, string caption)
        {
            var group = navBar.Groups.FirstOrDefault(g => g.Caption == groupName);
            if (group == null)
            {
                group = new NavBarGroup(groupName);
                navBar.Groups.Add(group);
            }
            var item = new NavBarItem { Caption = caption, Name = caption };
            navBar.Items.Add(item);
            group.ItemLinks.Add(item);
            return item;
        }
        #endregion

        #region 界面切换
        private void NavBar_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            if (_creators.ContainsKey(e.Link.Item)) ShowScreen(e.Link.Item);
        }

        /// <summary>
        /// 按界面名显示界面，返回界面控件
        /// </summary>
        public Control ShowScreen(string caption)
        {
            var item = _creators.Keys.FirstOrDefault(i => i.Caption == caption);
            return item == null ? null : ShowScreen(item);
        }

        private Control ShowScreen(NavBarItem item)
        {
            Control screen;
            if (!_screens.TryGetValue(item, out screen))
            {
                screen = _creators[item]();
                screen.Dock = DockStyle.Fill;
                _screens[item] = screen;
                panelMain.Controls.Add(screen);
            }
            foreach (Control c in panelMain.Controls) c.Visible = c == screen;
            screen.BringToFront();
            lblStatus.Text = item.Caption;
            return screen;
        }
        #endregion

        #region 界面事件
        private void UcTaskList_TaskOpenedEvent(object sender, TaskOpenedEventArgs e)
        {
            AppInfo.CurCheckTask = e.CheckTask;
            AppInfo.CurTaskId = e.CheckTask.Id;
            AppInfo.CurTaskName = e.CheckTask.Name;
            Text = AppInfo.Title + " " + AppInfo.ProductVersion + " - " + e.CheckTask.Name;
            var ruleList = _screens.Values.OfType<UcRuleList>().FirstOrDefault();
            if (ruleList != null) ruleList.RefreshDataSource(e.CheckTask);
        }

        private void SelectData()
        {
            var frmSelectData = new FrmSelectData();
            if (frmSelectData.ShowDialog(this) == DialogResult.OK && frmSelectData.FileNames != null)
            {
                lblStatus.Text = "已选择数据：" + string.Join("；", frmSelectData.FileNames);
            }
        }
        #endregion
    }
}

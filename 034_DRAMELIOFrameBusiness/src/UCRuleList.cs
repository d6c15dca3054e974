/*
 * Shows the rules of the current task's scheme as a checkable tree under a single scheme node, and
 * drives a check run over the ticked rules. RefreshDataSource and BindTree rebuild the tree from
 * the rule and scheme stores, restore check and expand state from the _loadCheckRules cache, and
 * pick each node's state image from stored results through GetRuleStateImg. StartCheck validates
 * objects, rules and global parameters, then passes each object with the rules to CheckQueue and
 * hands the first row to CheckAsync. CheckAsync writes the row to a JSON file and runs the checker
 * either in-process on an STA thread or as the external ar.exe process. JSON lines from the
 * checker reach ReadStdOutputAction on the UI thread, which updates rule images, relays progress
 * and logs through the public events, and starts the next queued row after each completion, while
 * a timer-driven monitor stops the run if the process vanishes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Entity;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Base.Run;
using DRAMELIO.Frame.Business.Args;
using DRAMELIO.Frame.Check;
using DRAMELIO.Frame.Check.Converter;
using DRAMELIO.Frame.Check.Tool;
using DRAMELIO.Frame.Scheme;
using DRAMELIO.Frame.Scheme.Args;
using DRAMELIO.Frame.Scheme.Class;
using DRAMELIO.Frame.Scheme.RuleUI;
using DRAMELIO.Frame.UI;
using Newtonsoft.Json;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Process = System.Diagnostics.Process;

namespace DRAMELIO.Frame.Business
{
    /// <summary>
    /// 规则列表
    /// </summary>
    public partial class UcRuleList : XtraUserControl
    {
        /// <summary>
        /// Delegate types for the public events below; the two string delegates carry one raw
        /// output line from the checker.
        /// </summary>
        public delegate void CheckStateChangedRequest(object sender, CheckStateChangedEventArgs e);
        public delegate void DelReadErrOutput(string result);
        public delegate void DelReadStdOutput(string result);
        public delegate void LogEventRequest(object sender, LogEventArgs e);
        public delegate void OpenGlobalParam();
        public delegate void OpenTemplateFile();
        public delegate void PerformanceCounterEventRequest(object sender, PerformanceCounterEventArgs e);
        public delegate void PreCheckStateChangedRequest(object sender, PreCheckStateChangedEventArgs e);
        public delegate void RuleDoubleClickRequest(object sender, RuleDoubleClickEventArgs e);

        /// <summary>
        /// Internal relay for checker standard output. CheckAsync keeps exactly one
        /// ReadStdOutputAction handler on it, and Process_OutputDataReceived invokes it on the UI
        /// thread.
        /// </summary>
        public event DelReadStdOutput ReadStdOutput;
        /// <summary>
        /// Internal relay for checker standard error, wired to ReadErrOutputAction in the same way
        /// as ReadStdOutput.
        /// </summary>
        public event DelReadErrOutput ReadErrOutput;
        /// <summary>
        /// Raised only for a left double click on a node whose tag is a rule with IsRule set;
        /// category nodes and the scheme node never raise it.
        /// </summary>
        public event RuleDoubleClickRequest RuleDoubleClickEvent;
        /// <summary>
        /// Raised by the pre-check menu item with the selected rules and PreWaitCheck. The
        /// pre-check itself is left to the subscriber.
        /// </summary>
        public event PreCheckStateChangedRequest PreCheckStateChangedEvent;
        /// <summary>
        /// Carries run states to the host: WaitCheck with progress 0 when the user asks for a
        /// check, Checking with the checker's progress, and CompleteCheck or Stop with progress 100
        /// when a run ends or is refused.
        /// </summary>
        public event CheckStateChangedRequest CheckStateChangedEvent;
        public event LogEventRequest LogEvent;
        public event PerformanceCounterEventRequest PerformanceCounterEvent;
        /// <summary>
        /// Raised from CheckParameter when the user chooses to edit the global parameters that
        /// failed validation; the check is then abandoned.
        /// </summary>
        public event OpenGlobalParam OpenGlobalParamEvent;
        /// <summary>
        /// Raised from CheckParameter when the user chooses to edit the missing template files; the
        /// check is then abandoned.
        /// </summary>
        public event OpenTemplateFile OpenTemplateFileEvent;

        /// <summary>
        /// 主线程开始异步调用
        /// </summary>
        private readonly SynchronizationContext _mainThread;
        /// <summary>
        /// 任务实体
        /// </summary>
        private CheckTask _checkTask;
        /// <summary>
        /// 所有算子信息
        /// </summary>
        public List<OperatorInfo> _operatorInfos;
        /// <summary>
        /// 几何对象转换器
        /// </summary>
        private readonly GeoObjectValueConverter _geoObjectValueConverter = new GeoObjectValueConverter();
        /// <summary>
        /// 是否正在运行
        /// </summary>
        public bool IsRunning = false;        
        /// <summary>
        /// 当前检查任务
        /// </summary>
        private CheckInfo _checkInfo = null;
        /// <summary>
        /// 检查进程启动状态
        /// </summary>
        private bool _checkProcessStarted = false;
        /// <summary>
        /// 检查实体
        /// </summary>
        public List<CheckObject> CheckObjects;
        /// <summary>
        /// 全部检查实体
        /// </summary>
        public List<CheckObject> AllCheckObject;
        /// <summary>
        /// 检查规则
        /// </summary>
        public List<CheckRule> CheckRules;
        #region 检查用参数
        /// <summary>
        /// 开始检查时间
        /// </summary>
        private DateTime statTime;
        #endregion

        #region 进度刷新
        /// <summary>
        /// 刷新检查规则时加载的规则缓存
        /// </summary>
        private List<CheckRule> _loadCheckRules;
        #endregion
        /// <summary>
        /// 当前对象编码
        /// </summary>
        private string _currentObjectIdTemp;

        /// <summary>
        /// 进程保护定时器
        /// </summary>
        private System.Threading.Timer _processProtectTimer;
        /// <summary>
        /// 检查状态
        /// </summary>
        private bool _checkRunning;

        /// <summary>
        /// 当前规则
        /// </summary>
        private CheckRule _currentCheckRule = null;
        /// <summary>
        /// The control must be built on the UI thread, because the SynchronizationContext captured
        /// here is later used by Post and Send to marshal progress, logs and the monitor's stop
        /// back to that thread.
        /// </summary>
        public UcRuleList()
        {
            InitializeComponent();
            _mainThread = SynchronizationContext.Current;
            // Check, click and collapse handlers shape how ticking and expanding behave: a click
            // toggles only between Checked and Unchecked, the tick is copied to every selected
            // node, and the scheme node cannot collapse.
            treeRules.BeforeCheckNode += TreeRules_BeforeCheckNode;
            treeRules.RowCellClick += TreeRules_RowCellClick;
            treeRules.BeforeCollapse += TreeRules_BeforeCollapse;
            treeRules.AfterCheckNode += TreeRules_AfterCheckNode;
            treeRules.RowClick += TreeRules_RowClick;
            btnPreCheck.ItemClick += BtnPreCheck_ItemClick;
            btnCheck.ItemClick += BtnCheck_ItemClick;
            btnEditRule.ItemClick += BtnEditRule_ItemClick;
            btnOperatorInfo.ItemClick += BtnOperatorInfo_ItemClick;
            btnCollapse.ItemClick += BtnCollapse_ItemClick;
            btnExpand.ItemClick += BtnExpand_ItemClick;
            // In the base version the operator info item is hidden, and the edit item is
            // relabelled as a view action while still opening the same rule editor.
            if (AppInfo.IsBaseVersion)
            {
                btnOperatorInfo.Visibility = BarItemVisibility.Never;
                btnEditRule.Caption = "查看规则";
            }
            
        }
        /// <summary>
        /// 刷新规则
        /// </summary>
        public void RefreshRules()
        {
            // Nothing changes when the current task id no longer resolves to a task, so the
            // existing tree stays as it is.
            var task = new TaskManager().GetById(AppInfo.CurTaskId);
            if (task == null) 
                return;
            // When a cache already exists, such as the one StartCheck took, it is reused as is,
            // and the tree is rebuilt from it without reading the current ticks.
            if (_loadCheckRules?.Count > 0)
            {
                RefreshDataSource(task);
            }
            else
            {
                //缓存本次加载的检查规则
                _loadCheckRules=new List<CheckRule>();
                // Snapshots every rule node's tick and expansion into its CheckRule so that
                // BindTree can restore them after the nodes are recreated. The scheme node has no
                // rule tag and is skipped.
                treeRules.GetNodeList().ForEach(v =>
                {
                    var rule = v.Tag as CheckRule;
                    
                    if (rule != null)
                    {
                        rule.CheckState = (int)v.CheckState;
                        rule.ExpandState = v.Expanded;
                        _loadCheckRules.Add(rule);
                    }
                });
                // waitCheckRules is null here, so BindTree marks the scheme node Checked and
                // expands the whole tree.
                RefreshDataSource(task);
            }
        }
        /// <summary>
        /// 绑定规则树
        /// </summary>
        public void RefreshDataSource(CheckTask checkTask,List<CheckRule> waitCheckRules=null)
        {
            // A null task or a scheme id that no longer resolves to a scheme leaves an empty tree.
            if (checkTask != null)
            {
                _checkTask = checkTask;                
                // All rules of the scheme are loaded, including disabled ones; BindTree decides
                // which of them appear.
                var bindRules = new ServerRuleManager().GetList(s => s.SchemeId.Equals(checkTask.SchemeId));
                var checkScheme = new ServerSchemeManager().GetById(checkTask.SchemeId);
                if (checkScheme != null)
                {
                    BindTree(bindRules, checkScheme, waitCheckRules);
                    
                }
                else
                {
                    treeRules.Nodes.Clear();
                }
            }
            else
            {
                treeRules.Nodes.Clear();
            }
            // The operator list is copied on every refresh, so the edit and operator info handlers
            // work only after at least one RefreshDataSource call.
            _operatorInfos = new List<OperatorInfo>(OperatorReader.OperatorInfos);
            // _checkTask ends up as the argument even when it is null, which later makes the
            // result lookups in GetRuleStateImg depend on a prior non-null call.
            _checkTask = checkTask;
        }
        
        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="bindRules"></param>
        /// <param name="checkScheme"></param>
        /// <param name="waitCheckRules"></param>
        private void BindTree(List<CheckRule> bindRules, CheckScheme checkScheme
            ,List<CheckRule> waitCheckRules=null)
        {
            // Unbound loading defers the tree's own updates until EndUnboundLoad, so thousands of
            // AppendNode calls do not each trigger a redraw.
            treeRules.BeginUnboundLoad();
            treeRules.Nodes.Clear();           
            //按SortField排序
            if (bindRules != null)
            {
                // Sorting by SortField before the FindAll calls below fixes the order of siblings
                // at every level, because FindAll keeps list order.
                bindRules = bindRules.OrderBy(s => s.SortField).ToList();
            }
            if (waitCheckRules != null)
            {
                waitCheckRules = waitCheckRules.OrderBy(s => s.SortField).ToList();
            }
            // Counts appended rule nodes at all three levels; it is used only to force a garbage
            // collection on every hundredth node.
            int num = 0;
            var dic = bindRules?.ToDictionary(v => v.Id, v => v);
            // Results for the whole current task are read once here and then counted in memory for
            // every node, instead of one database count per node.
            var checkResults = ReadResultByUnionPage(dic,20000);
            var expandNodes=new List<TreeListNode>();

            // Creates the scheme node without a rule tag. Its caption counts rules with IsRule set
            // and Disable not 2, for example five rules with one at 2 give "(4)". It is Checked
            // when no wait list is given or the wait list is as long as the cache, Unchecked when
            // the wait list is empty, and Indeterminate otherwise; for a cache of 10 entries and a
            // wait list of 3 the result is Indeterminate.
            var node = treeRules.AppendNode(new object[] { "", checkScheme.Name+$"({bindRules?.FindAll(s=>s.IsRule&&s.Disable!=2).Count})", "", true, false }, -1, 0, 0, 0,
                waitCheckRules == null || waitCheckRules.Count == _loadCheckRules?.Count ? CheckState.Checked
                : waitCheckRules.Count < 1 ? CheckState.Unchecked : CheckState.Indeterminate);
            CheckRule category = null;
            // Top-level rules are those whose Pid is "-1". If bindRules is null this yields null
            // and the foreach below throws.
            var rootRules = bindRules?.FindAll(s => s.Pid.Equals("-1"));
            foreach (var rootRule in rootRules)
            {
                // Disable value 2 hides the rule and, because its children are never reached
                // through it, its whole subtree.
                if (rootRule.Disable == 2)
                    continue;
                // A rule in the wait list shows image 1 when it is a real rule and image 0 for a
                // category, instead of an image computed from its stored results.
                bool isWaitUncheck = waitCheckRules?.Count > 0 && waitCheckRules.Find(v => v.Id.Equals(rootRule?.Id)) != null;
                var stateImg = isWaitUncheck ? rootRule.IsRule ? 1 : 0 : GetRuleStateImg(rootRule, checkResults);
                category = null;
                category = _loadCheckRules?.Find(v => v.Id.Equals(rootRule.Id));
                // Restores the cached tick by rule id. The cast of 1 yields CheckState.Checked, so
                // rules absent from the cache start ticked.
                var state = (CheckState) (category != null ? category.CheckState : 1);
                // Disable value 1 forces the node unticked, but only when no wait list with
                // entries is given; during a run the cached tick wins.
                if ((waitCheckRules == null || waitCheckRules.Count < 1) && rootRule.Disable == 1)
                {
                    state = CheckState.Unchecked;
                }
                // Node values follow the column order given by the array, and the rule object
                // itself becomes the node's Tag, which later handlers read back.
                var childNode = treeRules.AppendNode(new object[] { rootRule.Id, rootRule.Name, CheckRule.GetDecryptParameter(rootRule.Parameter), rootRule.Invalid, rootRule.IsRule }, node.Id, stateImg, stateImg, stateImg, state, rootRule);
                if (category != null && category.ExpandState)
                {
                    expandNodes.Add(childNode);
                }
                // Second level: children whose Pid matches the top-level rule. The same image,
                // tick and disable rules apply as above.
                var sonRules = bindRules.FindAll(s => s.Pid.Equals(rootRule.Id));
                foreach (var sonRule in sonRules)
                {
                    if (sonRule.Disable == 2)
                        continue;
                    isWaitUncheck = waitCheckRules?.Count > 0 && waitCheckRules.Find(v => v.Id.Equals(sonRule?.Id)) != null;
                    stateImg = isWaitUncheck ? sonRule.IsRule ? 1 : 0 : GetRuleStateImg(sonRule, checkResults);
                    category = null;
                    category = _loadCheckRules?.Find(v => v.Id.Equals(sonRule.Id));
                    state = (CheckState)(category != null ? category.CheckState: 1);
                    if ((waitCheckRules == null || waitCheckRules.Count < 1) && sonRule.Disable == 1)
                    {
                        state = CheckState.Unchecked;
                    }
                    var subNode = treeRules.AppendNode(new object[] { sonRule.Id, sonRule.Name, CheckRule.GetDecryptParameter(sonRule.Parameter), sonRule.Invalid, sonRule.IsRule }, childNode.Id, stateImg, stateImg, stateImg, state, sonRule);
                    if (category != null && category.ExpandState)
                    {
                        expandNodes.Add(subNode);
                    }
                    // Third level: children of the second-level rule. Rules nested below this
                    // level are never added to the tree.
                    var v3RuleList = bindRules.FindAll(s => s.Pid.Equals(sonRule.Id));
                    foreach (var subRule in v3RuleList)
                    {
                        if (subRule.Disable == 2)
                            continue;
                        isWaitUncheck = waitCheckRules?.Count > 0 && waitCheckRules.Find(v => v.Id.Equals(subRule?.Id)) != null;
                        stateImg = isWaitUncheck ? subRule.IsRule ? 1 : 0 : GetRuleStateImg(subRule, checkResults);
                        category = null;
                        category = _loadCheckRules?.Find(v => v.Id.Equals(subRule.Id));
                        state = (CheckState)(category != null ? category.CheckState : 1);
                        if ((waitCheckRules == null || waitCheckRules.Count < 1) && subRule.Disable == 1)
                        {
                            state = CheckState.Unchecked;
                        }
                        var leafNode = treeRules.AppendNode(new object[] { subRule.Id, subRule.Name, CheckRule.GetDecryptParameter(subRule.Parameter), subRule.Invalid, subRule.IsRule }, subNode.Id, stateImg, stateImg, stateImg, state, subRule);
                        if (category != null && category.ExpandState)
                        {
                            expandNodes.Add(leafNode);
                        }
                        // With num starting at 0, the first collection happens at the very first
                        // leaf node and then again whenever the shared counter reaches a multiple
                        // of 100.
                        if (num % 100 == 0)
                        {
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                        }
                        num++;
                    }
                    if (num % 100 == 0)
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                    num++;
                }
                if (num % 100 == 0)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                num++;
            }
            treeRules.EndUnboundLoad();
            //刷新转出时展开
            if (waitCheckRules == null)
            {
                treeRules.ExpandAll();
            }
            else
            {
                node.Expand();
                expandNodes.ForEach(v => v.Expand());
            }
            // The result list is cleared once images are set, so none of the results stay
            // referenced after binding.
            checkResults?.Clear();

        }

        /// <summary>
        /// 刷新规则状态
        /// </summary>
        /// <param name="checkRules"></param>
        public void RuleStateRefresh(List<CheckRule> checkRules)
        {
            // Refreshes images of the existing nodes without rebuilding the tree, so check marks
            // and expansion are left untouched.
            treeRules.BeginUnboundLoad();
            TreeListNode checkNode = null;
            // All results of the current task are read again, so the images reflect results
            // written by the checker since the last bind.
            var checkResults = ReadResultByUnionPage(checkRules?.ToDictionary(v => v.Id, v => v),20000);          
            foreach (TreeListNode v in treeRules.GetNodeList())
            {
                var checkRule = v.Tag as CheckRule;
                if (checkRule != null)
                {
                    // Only nodes whose rule id appears in checkRules are changed; the others keep
                    // their tag and image.
                    var preRule = checkRules?.Find(s => s.Id.Equals(checkRule.Id));
                    if (preRule == null)
                        continue;
                    // The node's tag is replaced by the passed rule object, so later reads of the
                    // tag see the state that the checker reported.
                    v.Tag = preRule;
                    var stateImg = GetRuleStateImg(preRule, checkResults);
                    v.SelectImageIndex = stateImg;
                    v.StateImageIndex = stateImg;
                    checkNode = v;
                }
            }
            treeRules.EndUnboundLoad();

            //刷新选中规则
            if (checkNode != null&&checkRules?.Count==1)
                treeRules.SetFocusedNode(checkNode);
            treeRules.Refresh();
            checkResults.Clear();
        }
        /// <summary>
        /// 读取规则检查状态
        /// </summary>
        /// <param name="checkRule"></param>
        /// <param name="allCheckResults"></param>
        /// <returns></returns>
        private int GetRuleStateImg(CheckRule checkRule, List<CheckResult> allCheckResults)
        {
            // Returns a position in the control's state image collection: 0 for a category, 1 for
            // an engine error or for a rule without results, 6 for the Error state and 7 for the
            // Warning state. Results are counted from the list when one is given and from the
            // database otherwise.
            int count = -1;

            if (checkRule == null)
                return -1;
            // The result count is taken before the category test, so even categories cost one
            // count when no list is supplied.
            count = allCheckResults != null
                ? allCheckResults.Count(v =>
                    v.TaskId.Equals(AppInfo.CurTaskId) && v.RuleId.Equals(checkRule.Id))
                : new ResultManager().Count(v =>
                    v.TaskId.Equals(AppInfo.CurTaskId) && v.RuleId.Equals(checkRule.Id));
            if (!checkRule.IsRule)
                return 0;
            // A state that the checker reports takes precedence over stored results, so a rule in
            // EngineError, Error or Warning shows that state's image whatever its result count.
            if (checkRule.State == EnumRuleState.EngineError)
                return 1;
            if (checkRule.State == EnumRuleState.Error)
                return 6;
            if (checkRule.State == EnumRuleState.Warning)
                return 7;
            if (count < 1)
            {
                //未检查
                return 1;
            }
            
            //异常
            var errorCount = allCheckResults != null
                ? allCheckResults.Count(v => v.TaskId.Equals(_checkTask.Id) && v.RuleId.Equals(checkRule.Id) && v.ResultType.Equals(EnumResultType.Fatal))
                : new ResultManager().Count(v => v.TaskId.Equals(_checkTask.Id) && v.RuleId.Equals(checkRule.Id) && v.ResultType.Equals(EnumResultType.Fatal));
            if (errorCount < 1)
            {
                return 5;
            }

            //警告
            var warningCount = allCheckResults!=null
                ? allCheckResults.Count(v => v.TaskId.Equals(_checkTask.Id) && v.RuleId.Equals(checkRule.Id) && v.ResultType.Equals(EnumResultType.Fatal))
                : new ResultManager().Count(v => v.TaskId.Equals(_checkTask.Id) && v.RuleId.Equals(checkRule.Id) && v.ResultType.Equals(EnumResultType.Fatal));
            if (warningCount > 0)
            {
                return 7;
            }
            return 1;
        }

        /// <summary>
        /// 分页读取结果
        /// </summary>
        /// <param name="ruleDics"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        private List<CheckResult> ReadResultByUnionPage(Dictionary<string, CheckRule> ruleDics, int pageSize = 20000)
        {
            // The task comes from AppInfo.CurCheckTask, and the query reads every result row of
            // that task in one pass, copying only the listed columns into new CheckResult objects.
            var taskId = AppInfo.CurCheckTask.Id;
            var checkResults = new ResultManager().Db.Queryable<CheckResult>()
                .Where(s => s.TaskId == taskId)
                .Select(t => new CheckResult
                {
                    Id = t.Id,
                    TaskId = t.TaskId,
                    ObjectId = t.ObjectId,
                    RuleId = t.RuleId,
                    Describe = t.Describe,
                    ResultType = t.ResultType,
                    IsConfirm = t.IsConfirm,
                    DisplayText = t.DisplayText,
                    Remark=t.Remark
                })
                .ToList();

            return checkResults;
        }

        /// <summary>
        /// 单击规则
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeRules_BeforeCheckNode(object sender, CheckNodeEventArgs e)
        {
            // With fewer than two rows selected the selection is cleared, so the tick is not
            // copied to a stale single selection by TreeRules_AfterCheckNode.
            if (treeRules.Selection.Count<2)
            {
                treeRules.ClearSelection();
            }
            treeRules.FocusedNode = e.Node;
            // Overrides the tree's own cycling so that clicks alternate only between Checked and
            // Unchecked; an Indeterminate node becomes Checked because its previous state is not
            // Checked.
            e.State = e.PrevState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
        }
        /// <summary>
        /// 规则选择状态联动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeRules_AfterCheckNode(object sender, NodeEventArgs e)
        {            
            // Copies the clicked node's new tick to every selected node, so a multi-selection is
            // ticked or unticked together; child nodes follow through the tree's recursive
            // checking option.
            foreach (var node in treeRules.Selection)
                node.CheckState = e.Node.CheckState;
        }

        /// <summary>
        /// Depth-first walk that appends every ticked descendant of rooNode, categories included,
        /// but never rooNode itself. A null node adds nothing.
        /// </summary>
        private void GetCheckedNodes(TreeListNode rooNode,ref List<TreeListNode> allNodes)
        {
            if (rooNode == null)
                return;
            foreach (TreeListNode node in rooNode.Nodes)
            {
                if (node.Checked)
                {
                    allNodes.Add(node);
                }              
                GetCheckedNodes(node, ref allNodes);
            }
        }

        /// <summary>
        /// 标题节点右键菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeRules_RowCellClick(object sender, RowCellClickEventArgs e)
        {            
            // Focus follows the clicked row so that the menu items, which all act on FocusedNode,
            // act on the row under the cursor.
            treeRules.FocusedNode = e.Node;
            if (e.Button == MouseButtons.Right)
            {
                // The scheme node has no parent and no rule tag, so it gets only the category
                // menu; other nodes get the rule menu or the category menu depending on IsRule.
                if (e.Node.ParentNode == null)
                {
                    popupOnCategory.ShowPopup(MousePosition);
                }
                var rule = e.Node.Tag as CheckRule;
                if (rule != null)
                {
                    if (rule.IsRule)
                    {
                        popupOnRule.ShowPopup(MousePosition);
                    }
                    else
                    {
                        popupOnCategory.ShowPopup(MousePosition);
                    }
                }
            }

            // Only a left double click on a real rule raises RuleDoubleClickEvent.
            if (e.Button == MouseButtons.Left && e.Clicks == 2)
            {
                var ruleBase = e.Node.Tag as CheckRule;
                if (ruleBase != null && ruleBase.IsRule)
                {                    
                    RuleDoubleClickEvent?.Invoke(this,new RuleDoubleClickEventArgs(ruleBase));
                }
            }
        }      

        /// <summary>
        /// 预检
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPreCheck_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // The focused node decides the scope: the scheme node means every ticked rule, a
                // rule node means just that rule, and a category means its ticked descendants.
                var curentNode = treeRules.FocusedNode;
                var preRules =
                //节点来自规则树
                GetSelectRules(curentNode);
                PreCheckStateChangedEvent?.Invoke(this,new PreCheckStateChangedEventArgs(_checkTask, preRules,EnumTaskState.PreWaitCheck));
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("任务预检失败", ex);
            }
        }

        /// <summary>
        /// 检查根参数
        /// </summary>
        /// <returns></returns>
        public bool CheckParameter(List<CheckRule> checkRules,out List<CheckRule> checkRulesNew)
        {
            // checkRulesNew starts as a full copy, and rules are removed from it as their
            // parameters fail, so the caller receives the rules that can still run even when the
            // answer is to continue.
            checkRulesNew = new List<CheckRule>(checkRules);
            try
            {
                if (checkRules == null || checkRules.Count < 1)
                    return true;
                // All global dictionary entries are loaded once, and every rule parameter value is
                // matched to an entry by Name.
                var allCheckDics = new DictionaryManager().GetList();
                var canNotFinds = new List<CheckDictionary>();//找不到的对象                
                
                var templateLost = new List<CheckDictionary>();
                foreach (var item in checkRules)
                {
                    // Each rule parameter is a decrypted JSON list of RuleValue; values that are
                    // null or that match no entry with Content are not validated.
                    var valueList = JsonConvert.DeserializeObject<List<RuleValue>>(CheckRule.GetDecryptParameter(item.Parameter));
                    foreach (var value in valueList)
                    {
                        if (value.Value == null)
                            continue;
                        var checkDictionar = allCheckDics.Find(v =>value.Value.Equals(v.Name));
                        if (checkDictionar?.Content == null)
                            continue;
                        var contentExt = Path.GetExtension(checkDictionar.Content);
                        checkDictionar.FileState = EnumFileState.Exist;
                        // Once a name has been recorded as missing, every later rule using it is
                        // dropped at once, without testing the path again.
                        if (canNotFinds.FindIndex(v => value.Value.Equals(v.Name)) > -1||templateLost.FindIndex(v=>value.Value.Equals(v.Name))>-1)
                        {
                            //重复的
                            checkDictionar.FileState = EnumFileState.NoExist;
                            checkRulesNew.Remove(item);
                            continue;
                        }
                        // Category strings decide the test: a parameter file must exist either as
                        // given or under TemplateDir with a backslash, a parameter folder likewise
                        // as a directory, a parameter value must be non-blank, and a template file
                        // is looked up as TemplateDir followed directly by Content with no
                        // separator.
                        switch (checkDictionar.Category)
                        {
                            case "参数文件":                                
                                if (string.IsNullOrWhiteSpace(checkDictionar.Content))
                                {
                                    checkDictionar.FileState = EnumFileState.NoExist;
                                }
                                else
                                {
                                    checkDictionar.FileState = PathExt.IsExist(checkDictionar.Content) || PathExt.IsExist(AppInfo.TemplateDir + "\\" + checkDictionar.Content) ? EnumFileState.Exist : EnumFileState.NoExist;                                                                 
                                }
                                break;
                            case "参数文件夹":
                                if (string.IsNullOrWhiteSpace(checkDictionar.Content))
                                {
                                    checkDictionar.FileState = EnumFileState.NoExist;
                                }
                                else
                                {
                                    checkDictionar.FileState = !string.IsNullOrWhiteSpace(checkDictionar.Content) && (Directory.Exists(checkDictionar.Content)||Directory.Exists(AppInfo.TemplateDir + "\\" + checkDictionar.Content))? EnumFileState.Exist : EnumFileState.NoExist;
                                }

                                // When UserInfo.IsVerifyGlobalParameterFolder is off, folder
                                // entries always count as present, whatever the directory test
                                // found.
                                checkDictionar.FileState = UserInfo.IsVerifyGlobalParameterFolder ? checkDictionar.FileState : EnumFileState.Exist;
                                break;
                            case "参数值":
                                checkDictionar.FileState = string.IsNullOrWhiteSpace(checkDictionar.Content) ?
                                        EnumFileState.NoExist : EnumFileState.Exist;
                                break;
                            case "模板文件":
                                checkDictionar.FileState = PathExt.IsExist(AppInfo.TemplateDir + checkDictionar.Content)
                                    ? EnumFileState.Exist
                                    : EnumFileState.NoExist;
                                break;
                            default:
                                break;
                        }
                        if (checkDictionar.FileState != EnumFileState.NoExist)
                            continue;
                        // A rule is dropped on its first failing value, and the name is recorded
                        // once in either the template list or the global parameter list, so each
                        // name appears only once in the prompt.
                        checkRulesNew.Remove(item);
                        if (checkDictionar.Category== "模板文件")
                        {
                            if (templateLost.FindIndex(v => value.Value.Equals(v.Name)) < 0)
                                templateLost.Add(checkDictionar);
                        }
                        else
                        {
                            if (canNotFinds.FindIndex(v => value.Value.Equals(v.Name)) < 0)
                                canNotFinds.Add(checkDictionar);
                        }
                    }
                }
                // Global parameter problems are reported before template problems, and every path
                // in this block returns, so when both lists have entries only this prompt is
                // shown.
                if (canNotFinds.Count > 0)
                {
                    var canNotFindsString = string.Join("、<br>", canNotFinds.Select(v => v.Name));
                    // If no rules remain, a yes or no question is mapped to OK (edit) or Cancel;
                    // otherwise a three-button prompt is shown, and the code below treats OK as
                    // edit, Cancel as stop and Ignore as continue.
                    var dr = checkRulesNew.Count < 1
                        ? XtraMessageBoxEx.ShowQuestion("以下全局参数配置不正确：<br><color=red>" +
                                                        canNotFindsString +
                                                        "</color>。<br>是否修改配置？")
                        ? DialogResult.OK
                        : DialogResult.Cancel
                        : XtraMessageBoxEx.ShowQuestion3("以下全局参数配置不正确：<br><color=red>" +
                                                         canNotFindsString +
                                                         "</color>。<br>是否继续检查？", "修改", "继续", "取消");
                    if (dr == DialogResult.OK)
                    {
                        OpenGlobalParamEvent?.Invoke();
                        return false;
                    }
                    if (dr == DialogResult.Cancel)
                    {
                        return false;
                    }
                    if (dr == DialogResult.Ignore)
                    {
                        // Continuing needs a second confirmation, and its answer becomes the
                        // return value; the rules already dropped stay out of checkRulesNew.
                        return XtraMessageBoxEx.ShowQuestion("由于全局参数配置错误，部分规则将不会进行检查，是否继续？");
                    }

                    return false;
                }

                if (templateLost.Count > 0)
                {
                    var templateString = string.Join("、<br>", templateLost.Select(v => v.Name));

                    // The template prompt follows the same mapping, except that an answer other
                    // than OK, Cancel or Ignore falls through to return true.
                    var dr = checkRulesNew.Count < 1
                        ? XtraMessageBoxEx.ShowQuestion("以下模板文件缺失：<br><color=red>" +
                                                        templateString +
                                                        "</color>，是否修改配置？")
                        ? DialogResult.OK
                        : DialogResult.Cancel
                        : XtraMessageBoxEx.ShowQuestion3("以下模板文件缺失：<br><color=red>" +
                                                         templateString +
                                                         "</color>，是否继续检查？", "修改", "继续", "取消");
                    if (dr == DialogResult.OK)
                    {
                        OpenTemplateFileEvent?.Invoke();
                        return false;
                    }

                    if (dr == DialogResult.Cancel)
                    {
                        return false;
                    }

                    if (dr == DialogResult.Ignore)
                    {
                        return XtraMessageBoxEx.ShowQuestion("由于模板文件缺失，部分规则将不会进行检查，是否继续？");
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Any exception is logged and true is returned, so a failure in this pre-check
                // does not block the run; checkRulesNew keeps whatever removals had happened
                // before the exception.
                LogHelper.Error("全局参数检查失败",e);
                return true;
            }
        }
        /// <summary>
        /// 选择节点
        /// </summary>
        /// <param name="checkRules"></param>
        private void SelectRuleNode(List<CheckRule> checkRules)
        {
            // Re-ticks the tree to match the rules that survived CheckParameter and writes the
            // same state into each rule's CheckState, which the next cache snapshot reads.
            treeRules.BeginUpdate();
            var checkRuleIds = checkRules.ConvertAll(v=>v.Id).ToList();
            var curentNode = treeRules.FocusedNode;
            foreach (TreeListNode v in treeRules.GetNodeList())
            {
                var checkRule = v.Tag as CheckRule;
                if (checkRule == null)
                {
                    continue;
                }
                // A blank OperatorId marks a category. It is ticked only if some kept rule names
                // it as its direct parent. For example, a category A with rules a1 and a2 where a2
                // was dropped ends up with A ticked, a1 ticked and a2 unticked.
                if (string.IsNullOrWhiteSpace(checkRule.OperatorId))
                {
                    //目录节点
                    var isExsit = checkRules.FindIndex(s=>s.Pid.Equals(checkRule.Id))>-1;
                    checkRule.CheckState = isExsit ? (int)CheckState.Checked : (int)CheckState.Unchecked;
                    treeRules.SetNodeCheckState(v, isExsit ? CheckState.Checked : CheckState.Unchecked);
                }
                else
                {
                    checkRule.CheckState = checkRuleIds.Contains(checkRule.Id) ? (int)CheckState.Checked : (int)CheckState.Unchecked;
                    treeRules.SetNodeCheckState(v, checkRuleIds.Contains(checkRule.Id) ? CheckState.Checked : CheckState.Unchecked);
                }
            }
            treeRules.EndUpdate();
            treeRules.Refresh();
        }
        /// <summary>
        /// 检查
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCheck_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // The same button both starts and stops, and its caption is switched by
                // ChangeState. Stopping asks for confirmation first.
                if (IsRunning)
                {
                    if (XtraMessageBoxEx.ShowQuestion("确定停止当前检查吗？"))
                    {
                        StopCheck();
                    }
                }
                else
                {
                    var curentNode = treeRules.FocusedNode;
                    var checkRules =
                        //节点来自规则树
                        GetSelectRules(curentNode);
                    // The handler only announces the request with the selected rules; starting the
                    // run with objects is left to the event's subscriber.
                    CheckStateChangedEvent?.Invoke(this, new CheckStateChangedEventArgs(checkRules, EnumTaskState.WaitCheck, 0));
                }
            }
            catch (Exception ex)
            {
                // On failure the run state is reset and the host receives CompleteCheck at 100, so
                // its view does not stay in a waiting state.
                ChangeState(false);
                XtraMessageBoxEx.ShowFatal("检查失败", ex);
                CheckStateChangedEvent?.Invoke(this,new CheckStateChangedEventArgs(null,EnumTaskState.CompleteCheck,100));
            }
        }
        /// <summary>
        /// 选择的规则
        /// </summary>
        /// <param name="rooNode"></param>
        /// <returns></returns>
        public List<CheckRule> GetSelectRules(TreeListNode rooNode=null)
        {
            var checkRules = new List<CheckRule>();
            var allNodes = new List<TreeListNode>();
            // A null node and the scheme node both mean the whole tree: every ticked node whose
            // tag is a rule with IsRule set.
            if (rooNode?.ParentNode == null)
            {
                allNodes = treeRules.GetAllCheckedNodes()
                    .FindAll(s => s.Tag is CheckRule rule && rule.IsRule);
            }               
            else
            {
                // A focused rule node is taken alone, even if it is not ticked; a category yields
                // its ticked descendants through GetCheckedNodes.
                if (rooNode.Tag != null&&(rooNode.Tag as CheckRule)!=null&& (rooNode.Tag as CheckRule).IsRule)
                {
                    allNodes = new List<TreeListNode>() {rooNode};
                }
                else
                {
                    GetCheckedNodes(rooNode,ref allNodes);
                }
            }


            foreach (var node in allNodes)
            {
                var checkRule = node.Tag as CheckRule;
                if (checkRule == null)
                    continue;
                // The decrypted parameter is written back into the rule object held by the node's
                // Tag, so the tree's own object carries the decrypted value afterwards.
                checkRule.Parameter = CheckRule.GetDecryptParameter(checkRule.Parameter);
                checkRules.Add(checkRule);
            }
            return checkRules;
        }
        /// <summary>
        /// 开始检查
        /// </summary>
        public void StartCheck(List<CheckObject> checkObjects,List<CheckObject> allCheckObject,List<CheckRule> checkRules = null)
        {
            //清空历史检查日志
            try
            {
                // Old logs of the task are deleted only when UserInfo.IsCoverLog is set, and a
                // failure there is logged without stopping the run.
                if (UserInfo.IsCoverLog)
                {
                    new LogManager().Delete(l => l.TaskId.Equals(AppInfo.CurTaskId));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("历史检查日志清空异常，", ex);
            }
            LogHelper.Info("开始任务[" + _checkTask.Name + "]的检查...");
            if (checkRules == null)
            {
                //节点来自规则树
                checkRules = GetSelectRules(null);
            }

            //检查后可能会修改规则集，保留一份选中规则的数据,否则会导致树结构变化，报错
            _loadCheckRules = new List<CheckRule>();
            // The snapshot must be taken before ChangeState(true), which rebuilds the tree with
            // CheckRules as the wait list and reads these cached ticks and expansions.
            treeRules.GetNodeList().ForEach(v =>
            {
                var rule = v.Tag as CheckRule;

                if (rule != null)
                {
                    rule.CheckState = (int)v.CheckState;
                    rule.ExpandState = v.Expanded;
                    _loadCheckRules.Add(rule);
                }
            });

            // CheckObjects has to be set before ChangeState(true), which reads CheckObjects[0] to
            // set AppInfo.CurDataId; the empty-list guard below keeps that index valid.
            CheckObjects = checkObjects;
            CheckRules = checkRules;
            AllCheckObject = allCheckObject;
            //检查安全
            if (checkObjects == null || checkObjects.Count == 0)
            {
                ChangeState(false);
                CheckStateChangedEvent?.Invoke(this, new CheckStateChangedEventArgs(null, EnumTaskState.CompleteCheck, 100));
                XtraMessageBoxEx.ShowError("未获取到检查数据，无法启动检查！",true);
            }
            else if (checkRules == null || checkRules.Count == 0)
            {
                ChangeState(false);
                CheckStateChangedEvent?.Invoke(this, new CheckStateChangedEventArgs(null, EnumTaskState.CompleteCheck, 100));
                XtraMessageBoxEx.ShowError("未获取到检查规则，无法启动检查！",true);
            }
            //参数前置检查
            else if(!CheckParameter(CheckRules,out var checkRulesNew))
            {
                ChangeState(false);
                CheckStateChangedEvent?.Invoke(this,new CheckStateChangedEventArgs(null, EnumTaskState.CompleteCheck, 100));
            }//执行检查
            else
            {
                // When CheckParameter dropped rules, the tree ticks are updated so that the user
                // can see which rules will run.
                if (checkRulesNew.Count != CheckRules.Count)
                {
                    SelectRuleNode(checkRulesNew);
                }
                CheckRules = new List<CheckRule>(checkRulesNew);
                checkRules = new List<CheckRule>(checkRulesNew);
                // Every rule may have been dropped by the parameter check after the user chose to
                // continue; that case is refused like an empty selection.
                if (checkRules.Count < 1)
                {
                    ChangeState(false);
                    CheckStateChangedEvent?.Invoke(this, new CheckStateChangedEventArgs(null, EnumTaskState.CompleteCheck, 100));
                    XtraMessageBoxEx.ShowError("未获取到检查规则，无法启动检查！", true);
                }
                else
                {
                    //任务状态修改
                    ChangeState(true);
                    statTime = DateTime.Now;
                    //生成任务队列
                    foreach (var v in checkObjects)
                    {
                        CheckQueue.Add(v, checkRules, allCheckObject);

                    }
                    //取出最开始的记录
                    var checkInfo = CheckQueue.GetRow();
                    CheckAsync(checkInfo);
                }
            }
        }
        /// <summary>
        /// 异步
        /// </summary>
        /// <param name="checkInfo"></param>
        private void CheckAsync(CheckInfo checkInfo)
        {
            // The row is kept in _checkInfo so that ReadErrOutputAction can name its object and
            // first rule in error logs.
            _checkInfo = checkInfo;
            //任务id
            string taskId = Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds)
                .ToString();
            //写参数文件
            //生成任务文件夹的路径
            string DRAMELIOPath =
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                "\\DRAMELIO";
            string TasksPath = DRAMELIOPath + "\\Tasks";
            //生成任务JSON路径
            string JsonFilePath = TasksPath + "\\" + taskId + ".json";
            //生成参数文件
            try
            {
                // The row is serialized under LocalApplicationData\DRAMELIO\Tasks. A write failure
                // is only shown; in the process path the File.Exists test below then stops this
                // row.
                if (!Directory.Exists(DRAMELIOPath))
                    Directory.CreateDirectory(DRAMELIOPath);
                if (!Directory.Exists(TasksPath))
                    Directory.CreateDirectory(TasksPath);
                File.WriteAllText(JsonFilePath, JsonConvert.SerializeObject(checkInfo),
                    Encoding.UTF8);
            }
            catch (Exception e)
            {
                XtraMessageBoxEx.ShowError("创建参数文件失败！", e);
            }
            //单线程调试
            if (UserInfo.IsSingleThread)
            {
                //用单线程执行任务
                Thread thread = new Thread(StartSubProcess);
                // In single-thread mode the checker runs inside this application on a new STA
                // thread, and its messages arrive through Run.Program.MessageEvent rather than
                // redirected output.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start(taskId);
            }
            else
            {
                // The external checker is expected as ar.exe in the application directory, and a
                // missing executable or parameter file ends this row with an error message.
                Run.Program.IsSingleThread = false;
                //主调程序执行路径
                var exeFromPath = Path.Combine(AppInfo.ApplicationDir, "ar.exe");
                
                if (!File.Exists(exeFromPath))
                {
                    LogHelper.Error(exeFromPath + "不存在，无法继续");
                    XtraMessageBoxEx.ShowError("自动检查器不存在，无法继续！", true);
                    return;
                }
                if (!File.Exists(JsonFilePath))
                {
                    LogHelper.Error("参数文件'" + JsonFilePath + "'不存在，无法继续");
                    XtraMessageBoxEx.ShowError("参数文件不存在，无法继续！", true);
                    return;
                }
                try
                {
                    IsRunning = true;
                    // The Process object is not disposed: disposing it stops the asynchronous
                    // readers, and the checker's output would no longer arrive.
                    Process exeProcess = new Process();
                    {
                        // ReadStdOutput and ReadErrOutput are fields of this control and survive
                        // across queued rows, so removing before adding keeps exactly one handler
                        // and each output line is handled once.
                        ReadStdOutput -= ReadStdOutputAction; 
                        ReadStdOutput += ReadStdOutputAction; 
                        ReadErrOutput -= ReadErrOutputAction; 
                        ReadErrOutput += ReadErrOutputAction;
                        
                        exeProcess.StartInfo.FileName = exeFromPath;//可执行文件名  
                        exeProcess.StartInfo.Arguments = taskId;//任务编号作为启动参数
                        //参数格式
                        exeProcess.StartInfo.UseShellExecute = false;//是否使用操作系统的shell来启动
                        exeProcess.StartInfo.RedirectStandardInput = true;//输入数据  
                        exeProcess.StartInfo.RedirectStandardOutput = true;//输出数据  
                        exeProcess.StartInfo.RedirectStandardError = true;//输出错误数据  
                        exeProcess.StartInfo.CreateNoWindow = false;//创建子进程的窗口  
                        exeProcess.StartInfo.WorkingDirectory =
                            Path.GetDirectoryName(exeFromPath) ?? string.Empty;
                        //setup the event handler for cmd std output
                        exeProcess.OutputDataReceived -= Process_OutputDataReceived;
                        exeProcess.OutputDataReceived += Process_OutputDataReceived;
                        //setup the event handler for cmd error output
                        exeProcess.ErrorDataReceived -= Process_ErrorDataReceived;
                        exeProcess.ErrorDataReceived += Process_ErrorDataReceived;

                        //设置触发Exited事件
                        exeProcess.EnableRaisingEvents = true;
                        //启动
                        exeProcess.Start();
                        // Asynchronous reading can only begin after Start; from then on each
                        // output line raises Process_OutputDataReceived on a pool thread.
                        exeProcess.BeginOutputReadLine();//开始异步读取结果
                        exeProcess.BeginErrorReadLine();
                        exeProcess.StandardInput.AutoFlush = true;//如果设置为true，其实就相当于在程序中使用exeProcess.StandardInput.Flush()
                        //开启轮询线程判断检查进程是否存活
                        StartProcessProtectThread();
                    }
                }
                catch (Exception e)
                {
                    //停止运行
                    XtraMessageBoxEx.ShowError("执行检查异常", e);
                    // A start failure resets IsRunning and the caption, but the queue is left as
                    // it is.
                    IsRunning = false;
                    btnCheck.Caption = "启动检查";
                }
            }
        }

        /// <summary>
        /// 子线程启动
        /// </summary>
        /// <param name="obj"></param>
        private void StartSubProcess(object obj)
        {
            // Removing before adding keeps a single subscription on the static MessageEvent across
            // rows. Main then runs on this worker thread, which is why ReadStdOutputAction
            // marshals its tree work with Invoke.
            Run.Program.IsSingleThread = true;
            Run.Program.MessageEvent -= ReadStdOutputAction;
            Run.Program.MessageEvent += ReadStdOutputAction;
            Run.Program.Main(new string[] { obj.ToString() });
        }
        /// <summary>
        /// 接收检查结果
        /// </summary>
        /// <param name="resultString"></param>
        private void ReadStdOutputAction(string resultString)
        {
            try
            {
                // Lines that are not valid JSON, such as plain text from the checker, are ignored.
                // The envelope's Data must itself be valid JSON text before any branch runs.
                if (!resultString.ValidateJson())
                    return;
                //检查信息JSON
                var runInfo = JsonConvert.DeserializeObject<RunInfo>(resultString);
                if (runInfo == null)
                    return;
                var info = runInfo;
                if (info.Data.ToString().ValidateJson() == false)
                    return;
                switch (info.Type)
                {
                    //规则状态更新
                    case EnumRunType.RuleState:
                        {
                            var ruleState = JsonConvert.DeserializeObject<RunRuleState>(info.Data.ToString());
                            // The rule is reloaded from the rule store by the reported id, and its
                            // State is set from the message on the UI thread before its node image
                            // is refreshed.
                            var checkRule = info.Data == null ? null : new ServerRuleManager().GetById(ruleState.RuleId);
                            if (checkRule != null && !string.IsNullOrWhiteSpace(checkRule.Id))
                            {
                                Invoke((MethodInvoker)(() =>
                                {
                                    checkRule.State = ruleState.RuleState;
                                    RuleStateRefresh(new List<CheckRule>() { checkRule });
                                }));
                                    // The last rule reported is remembered so that error output
                                    // can be attributed to it and so that ChangeState(false) can
                                    // reset its state when the run ends.
                                    _currentCheckRule = checkRule;
                            }
                            break;
                        }
                    //检查状态更新
                    case EnumRunType.CheckState:
                        {
                            var checkState = JsonConvert.DeserializeObject<RunCheckState>(info.Data.ToString());
                            switch (checkState.TaskState)
                            {
                                //检查失败
                                case EnumTaskState.FailCheck:
                                    {
                                        // A failed row ends the whole run: the queue is reset
                                        // through ChangeState(false) and the remaining rows are
                                        // not checked.
                                        _checkRunning = false;
                                        ChangeState(false);
                                        CheckStateChangedEvent?.Invoke(this,new CheckStateChangedEventArgs(null, EnumTaskState.CompleteCheck, 100));
                                        XtraMessageBoxEx.Show("检查失败，请检查日志!");
                                        break;
                                        
                                    }
                                //检查完成
                                case EnumTaskState.CompleteCheck:
                                    {
                                        //查询队列是否还有数据  继续检查 否则提示检查完成                                        
                                        if (CheckQueue.IsRowAvailable)
                                        {
                                            _checkRunning = true;
                                            Invoke((MethodInvoker)(() =>
                                            {
                                                var newCheckInfo = CheckQueue.GetRow();
                                                // The tree is rebuilt only when the next row's
                                                // object differs from _currentObjectIdTemp;
                                                // afterwards CurDataId and _currentObjectIdTemp both
                                                // hold the new object id.
                                                var objectChanged = !newCheckInfo.CheckObject.Id.Equals(_currentObjectIdTemp);
                                                AppInfo.CurDataId = newCheckInfo.CheckObject.Id;
                                                _currentObjectIdTemp = AppInfo.CurDataId;
                                                if (objectChanged) RefreshDataSource(_checkTask, CheckRules);
                                                // Only the first rule of the new row has its image
                                                // refreshed here; the others change as RuleState
                                                // messages arrive.
                                                RuleStateRefresh(new List<CheckRule>() { newCheckInfo.CheckRules[0] });
                                                treeRules.Refresh();
                                                //获取新数据开始检查
                                                CheckAsync(newCheckInfo);
                                            }));
                                        }
                                        else
                                        {
                                            // Restores CurDataId from _currentObjectIdTemp. With a
                                            // single queued row that is the id saved by
                                            // ChangeState(true) before the run began; for example,
                                            // a run started while CurDataId was P on one object O1
                                            // leaves CurDataId back at P.
                                            AppInfo.CurDataId = string.IsNullOrWhiteSpace(_currentObjectIdTemp) ? AppInfo.CurDataId : _currentObjectIdTemp;
                                            treeRules.Refresh();
                                            _checkRunning = false;
                                            ChangeState(false);
                                            //查看结果
                                            CheckStateChangedEvent?.Invoke(this, new CheckStateChangedEventArgs(null, EnumTaskState.CompleteCheck, 100));
                                            LogHelper.Info("检查完成,用时" + statTime.GetDiff(DateTime.Now));
                                            XtraMessageBoxEx.Show("检查完成,用时" + statTime.GetDiff(DateTime.Now));
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        //更新状态栏
                                        _mainThread.Post(new SendOrPostCallback(UpdateCheckProgress), checkState.Progress);
                                        break;
                                    }
                            }
                            break;
                        }
                    //检查日志
                    case EnumRunType.Log:
                        {
                            var log = JsonConvert.DeserializeObject<RunLog>(info.Data.ToString());
                            // Log entries are posted to the UI thread and filtered there for debug
                            // level by UpdateCheckLog.
                            _mainThread.Post(new SendOrPostCallback(UpdateCheckLog), log.CheckLog);
                            break;
                        }
                    case EnumRunType.Message:
                        {
                            var message = JsonConvert.DeserializeObject<RunMessage>(info.Data.ToString());
                            // Checker messages go to the application log at the matching level and
                            // are not shown in the control.
                            switch (message.EnumLogType)
                            {
                                case EnumResultType.Info:
                                    {
                                        LogHelper.Info(message.Message);
                                        break;
                                    }
                                case EnumResultType.Warning:
                                    {
                                        LogHelper.Warn(message.Message);
                                        break;
                                    }
                                case EnumResultType.Error:
                                    {
                                        LogHelper.Error(message.Message);
                                        break;
                                    }
                                case EnumResultType.Fatal:
                                    {
                                        LogHelper.Fatal(message.Message);
                                        break;
                                    }
                                case EnumResultType.Debug:
                                {
                                    LogHelper.Debug(message.Message);
                                    break;
                                }
                            }
                            break;
                        }
                    default:
                        break;
                }
                
            }
            catch (Exception e)
            {
                LogHelper.Error("重定向输出失败:",e);
            }
        }

        /// <summary>
        /// 处理异常日志
        /// </summary>
        /// <param name="result"></param>
        private void ReadErrOutputAction(string result)
        {
            // Blank stderr lines are dropped. Other lines become an Error log entry at progress
            // 100 attributed to the last reported rule, or else to the current row's first rule,
            // or else to an empty rule id and name.
            if (string.IsNullOrWhiteSpace(result))
                return;
            LogHelper.Error("规则异常终止，原因：" + result);
            var log = new CheckLog()
            {
                TaskId = AppInfo.CurTaskId,
                CreateTime = DateTime.Now,
                ObjectId = _checkInfo.CheckObject.Id,
                ObjectName = _checkInfo.CheckObject.Name,
                RuleId =
                    _currentCheckRule != null ? _currentCheckRule.Id :
                    _checkInfo.CheckRules.Count > 0 ? _checkInfo.CheckRules[0].Id : "",
                RuleName =
                    _currentCheckRule != null ? _currentCheckRule.Name :
                    _checkInfo.CheckRules.Count > 0 ? _checkInfo.CheckRules[0].Name : "",
                LogType = EnumResultType.Error,
                Progress = 100,
                Message = result
            };
            UpdateCheckLog(log);
        }

        /// <summary>
        /// 重定向输出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Any output, even the closing null line, marks the process as started, which lets
            // ProcessMonitor begin judging whether it is still alive.
            _checkProcessStarted = true;
            if (e.Data != null)
            {
                // Invoke blocks this reader thread until the UI thread has handled the line, so
                // lines are processed in the order the checker wrote them.
                Invoke(ReadStdOutput, e.Data);
            }
        }
        /// <summary>
        /// 重定向异常输出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            _checkProcessStarted = true;
            if (e.Data != null)
            {
                Invoke(ReadErrOutput, e.Data);
            }
        }
        /// <summary>
        /// 进程保护线程
        /// </summary>
        private void StartProcessProtectThread()
        {
            // The timer's first tick fires immediately and then every 5000 ms on a thread-pool
            // thread. A timer left from an earlier row of the queue is stopped first.
            StopProcessProtectThread();
            // A due time of 0 with a period of 5000 ms makes the first check immediate; the
            // callback runs on a pool thread, not the UI thread.
            _processProtectTimer = new System.Threading.Timer(delegate(object sender) { ProcessMonitor(); }, null, 0, 5000);
        }
        /// <summary>
        /// 进程保护监视器
        /// </summary>
        public void ProcessMonitor()
        {
            // Nothing is done while a checker process exists or before any output has arrived, so
            // a slow start is not taken for a crash.
            if(CheckProcesIsRunning()||!_checkProcessStarted)
                return;
            // A process that is gone after the run has ended normally only stops the timer.
            if (!_checkRunning)
            {
                StopProcessProtectThread();
            }
            else
            {
                StopProcessProtectThread();
                // Send blocks until the UI thread has run the stop, and _checkRunning is tested
                // again there because a completion message may have ended the run meanwhile.
                _mainThread.Send((er) =>
                {
                    if (!_checkRunning)
                        return;
                    StopCheck();
                    // The error box is skipped for the CZHH project type, but the error is logged
                    // for every type.
                    if (AppInfo.ProjectType != EnumProjectType.CZHH)
                    {
                        XtraMessageBoxEx.ShowError("检查异常终止，详情请查看系统日志。",true);
                    }
                    LogHelper.Error("检查异常终止，详情请查看系统日志。");
                },null);
            }
        }

        private void StopProcessProtectThread()
        {
            if (_processProtectTimer == null)
                return;
            // Change(-1, -1) disables further ticks before Dispose. The field is then nulled, so
            // repeated calls, including calls from inside a tick, return at once.
            _processProtectTimer.Change(-1, -1);
            _processProtectTimer.Dispose();
            _processProtectTimer = null;
        }

        private void Process_Exited(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 判断进程是否运行中
        /// </summary>
        /// <returns></returns>
        private bool CheckProcesIsRunning()
        {
            // Any process named ar counts, whatever started it. If none is found, the second look
            // after 6000 ms keeps a short gap, such as between two queued rows, from being taken
            // for a stop; that wait blocks the timer's pool thread.
            var isRunning = Process.GetProcessesByName("ar.exe").Length != 0 ||
                            Process.GetProcessesByName("ar").Length != 0;
            //二次确认
            if (!isRunning)
            {
                Thread.Sleep(6000);
                isRunning = Process.GetProcessesByName("ar.exe").Length != 0 ||
                            Process.GetProcessesByName("ar").Length != 0;
            }
            return isRunning;
        }
        /// <summary>
        /// 改变单例任务状态
        /// </summary>
        private void ChangeState(bool isStart)
        {
            // Keeps IsRunning, _checkRunning, the button caption and the queue consistent; every
            // path that starts or ends a run goes through here.
            IsRunning = isStart;
            if (isStart)
            {
                //通知执行状态开始
                _checkRunning = true;
                //显示第一个目标对象的检查规则
                _currentObjectIdTemp = AppInfo.CurDataId;
                // The previous CurDataId is saved first, then CurDataId is set to the first
                // object, and the tree is rebuilt with CheckRules as the wait list so that the
                // chosen rules appear not-yet-checked.
                AppInfo.CurDataId = CheckObjects[0].Id;
                Invoke((MethodInvoker) (() =>
                {
                    //绑定具体检查规则
                    RefreshDataSource(_checkTask,CheckRules);
                    treeRules.Refresh();
                }));
                btnCheck.Caption = "停止检查";
            }
            else
            {
                //检查完成不代表所有规则无错误或警告(会过滤掉所有非错误和警告的规则)
                Invoke((MethodInvoker) (() =>
                {
                    // Ending a run resets the last reported rule's state to None and refreshes its
                    // node, so a leftover in-progress state does not override its result-based
                    // image.
                    if (_currentCheckRule != null)
                    {
                        _currentCheckRule.State = EnumRuleState.None;
                        RuleStateRefresh(new List<CheckRule>() { _currentCheckRule });
                        treeRules.Refresh();
                    }
                }));
                _checkRunning = false;
                // The queue is emptied on every stop, so rows that have not run yet are discarded.
                CheckQueue.ResetQueue();
                btnCheck.Caption = "启动检查";
            }
        }
        /// <summary>
        /// 更新规则图标
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateCheckState(object obj)
        {
            CheckLog result = obj as CheckLog;
            if (result == null)
                return;
            var node = treeRules.FindNodeByFieldValue("Id", result.RuleId);
            if (node == null)
                return;
            if (result.LogType == EnumResultType.Info)
            {
                node.StateImageIndex = 2;
            }
            if (result.LogType == EnumResultType.Error)
            {
                node.StateImageIndex = 3;
            }
        }
        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="oj"></param>
        private void UpdateCheckProgress(object oj)
        {
            // The object posted is cast to double, so the checker's Progress must arrive as a
            // double.
            CheckStateChangedEvent?.Invoke(this, new CheckStateChangedEventArgs(null, EnumTaskState.Checking, (double)oj));
        }
        /// <summary>
        /// 更新性能计数器
        /// </summary>
        /// <param name="oj"></param>
        private void UpdatePerformanceCounter(object oj)
        {
            PerformanceCounterEvent?.Invoke(this, new PerformanceCounterEventArgs( oj.ToString()));
        }
        /// <summary>
        /// 更新日志结果
        /// </summary>
        /// <param name="oj"></param>
        private void UpdateCheckLog(object oj)
        {
            // Two payload types are handled: CheckLog, and the check library's state-change
            // arguments, which are converted to a CheckLog with Error and Warning mapped and every
            // other type logged as Info. Debug entries of either kind are dropped unless
            // UserInfo.IsOutputDebugLog is set.
            var log = oj as CheckLog;
            if (log != null)
            {
                if (!UserInfo.IsOutputDebugLog&&log.LogType==EnumResultType.Debug)
                    return;
                LogEvent?.Invoke(this, new LogEventArgs(log));
            }
            else
            {
                var logEventArgs = oj as DRAMELIO.Check.CheckStateChangedEventArgs;
                if (logEventArgs!= null)
                {
                    if (!UserInfo.IsOutputDebugLog && logEventArgs.MessageType== DRAMELIO.Check.enumMessageType.Debug)
                        return;
                    var tempLog = new CheckLog();
                    var checkResult = EnumResultType.Info;
                    switch (logEventArgs.MessageType)
                    {
                        case DRAMELIO.Check.enumMessageType.Error:
                            checkResult = EnumResultType.Error;
                            break;
                        case DRAMELIO.Check.enumMessageType.Warning:
                            checkResult = EnumResultType.Warning;
                            break;
                        default:
                            break;
                    }
                    tempLog.ObjectName = logEventArgs.CheckDataSource.Name;
                    tempLog.CreateTime = DateTime.Now;
                    tempLog.TaskId = AppInfo.CurTaskId;
                    tempLog.LogType = checkResult;
                    tempLog.Progress = logEventArgs.Progress;
                    tempLog.RuleName = logEventArgs.CheckRule.Name;
                    tempLog.Message = logEventArgs.Message;
                    LogEvent?.Invoke(this, new LogEventArgs(tempLog));
                }
            }
        }
        /// <summary>
        /// 停止
        /// </summary>
        public void StopCheck()
        {
            // The state is reset before the kill so that _checkRunning is already false; the
            // monitor's next tick then only stops its timer instead of reporting an abnormal end.
            ChangeState(false);
            Process[] pro = Process.GetProcesses();

            foreach (var item in pro)
            {
                // Every process whose lowercased name is ar is killed, and the host receives Stop
                // at progress 100.
                if (item.ProcessName.ToString().ToLower() == "ar")
                {
                    item.Kill();
                }
            }
            CheckStateChangedEvent?.Invoke(this, new CheckStateChangedEventArgs(null, EnumTaskState.Stop, 100));
        }
        /// <summary>
        /// 检查当次规则要求的输入参数是否正确
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnEditRule_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // The focused node must carry a rule tag; the scheme node returns quietly, and a
                // missing focus throws inside the try and is shown as an error.
                TreeListNode curentNode = treeRules.FocusedNode;
                var ruleBase = curentNode.Tag as CheckRule;
                if (ruleBase == null)
                    return;
                //检查对应算子的输入参数
                OperatorInfo oInfo = _operatorInfos.Find(s => s.Id.Equals(ruleBase.OperatorId));
                if (oInfo == null)
                {
                    XtraMessageBoxEx.ShowError("未能读取到规则参数，请检查对应算子是否存在！",true);
                    return;
                }
                // The editor gets the operator's parameter definitions together with the rule's
                // decrypted current values and the dictionary entries, so it can offer global
                // parameters by name.
                var paramInfos = OperatorReader.GetParamInfos(oInfo);
                var values = JsonConvert.DeserializeObject<List<RuleValue>>(CheckRule.GetDecryptParameter(ruleBase.Parameter));
                var ruleInfo = new RuleInfo()
                {
                    Id = ruleBase.Id,
                    Name = ruleBase.Name,
                    OperatorId = oInfo.Id,
                    ParamInfos = paramInfos,
                    RuleValues = values
                };
                var cby = new DictionaryManager().GetList();
                var uc = new UcRuleUi(ruleInfo, cby,oInfo.Name,oInfo.FileName) { Dock = DockStyle.Fill };
                uc.RuleSaveEvent+=UcRuleUiRuleSaveEvent;
                XtraForm doc = new XtraForm()
                {
                    StartPosition = FormStartPosition.CenterParent,
                    MaximizeBox = false,
                    Text = ruleBase.Name ?? "",
                    Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath),
                    Size = uc.Size
                };
                doc.Controls.Add(uc);
                // The editor is modal, so the focused node cannot change before
                // UcRuleUiRuleSaveEvent updates it.
                doc.ShowDialog();

            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("编辑规则失败", ex);
            }
        }
        /// <summary>
        /// 规则参数保存
        /// </summary>
        private void UcRuleUiRuleSaveEvent(object sender, RuleSaveEventArgs e)
        {
            // The rule is reloaded from the store, its parameter is re-encrypted and its name
            // replaced. Only when Update succeeds is the dialog closed and the focused node's tag
            // and name column changed.
            var checkRule = new ServerRuleManager().GetById(e.RuleId);
            if (checkRule != null)
            {
                checkRule.Parameter = CheckRule.GetEncryptParameter(e.RuleParam);
                checkRule.Name = e.RuleName;
                bool isUpdate = new ServerRuleManager().Update(checkRule);
                if (isUpdate)
                {
                    var uc = sender as UserControl;
                    if (uc?.ParentForm is Form form)
                    {
                        form.Close();
                    }
                    var curentNode = treeRules.FocusedNode;
                    curentNode.Tag = checkRule;
                    curentNode.SetValue(1, checkRule.Name);
                }
            }
        }
        /// <summary>
        /// 算子信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOperatorInfo_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // The operator list is filled by RefreshDataSource; the operator must also exist
                // in that list and its file on disk before the info dialog opens.
                if (_operatorInfos == null)
                {
                    XtraMessageBoxEx.ShowFatal("规则信息获取失败，请检查算子是否存在！");
                    return;
                }
                TreeListNode curentNode = treeRules.FocusedNode;
                var ruleBase = curentNode.Tag as CheckRule;
                if (ruleBase == null)
                    return;
                //检查对应算子的输入参数
                OperatorInfo oInfo = _operatorInfos.Find(s => s.Id.Equals(ruleBase.OperatorId));
                if (oInfo == null || !File.Exists(oInfo.FilePath))
                {
                    XtraMessageBoxEx.ShowFatal("规则信息获取失败，请检查算子是否存在！");
                    return;
                }
                var uc = new UcOperator(oInfo) { Dock = DockStyle.Fill };    
                XtraForm doc = new XtraForm()
                {
                    MinimizeBox = false,
                    MaximizeBox = false,
                    Text = "算子信息",
                    Size = uc.Size,
                    Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath),
                    StartPosition = FormStartPosition.CenterParent
                };
                doc.Controls.Add(uc);
                doc.ShowDialog();

            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("读取算子信息失败", ex);
            }
        }
        /// <summary>
        /// 展开规则
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExpand_ItemClick(object sender, ItemClickEventArgs e)
        {
            var curentSelectNode = treeRules.FocusedNode;
            if (curentSelectNode == null)
                return;
            // On the scheme node every level below is expanded; on any other node only its direct
            // children are shown.
            if (curentSelectNode.ParentNode == null)
            {
                curentSelectNode.ExpandAll();
            }
            else
            {
                curentSelectNode.Expand();
            }
        }
        /// <summary>
        /// 折叠规则
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCollapse_ItemClick(object sender, ItemClickEventArgs e)
        {
            var curentSelectNode = treeRules.FocusedNode;
            curentSelectNode?.Collapse();
        }

        private void TreeRules_BeforeCollapse(object sender, BeforeCollapseEventArgs e)
        {
            // Only level-0 nodes, that is the scheme node, are kept from collapsing, so the scheme
            // node stays open and the collapse item has no effect on it.
            if (e.Node.Level != 0)
            {
                return;
            }
            else
            {
                e.CanCollapse = false;
            }
        }

        /// <summary>
        /// 树单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeRules_RowClick(object sender, RowClickEventArgs e)
        {
            // Only a click on the expand button of the scheme node is handled. Because that node
            // cannot collapse, the button instead toggles its children: if any child is expanded
            // the tree is collapsed to level 1 through CollapseToLevel, otherwise everything is
            // expanded.
            if (e.Node.Level != 0 || e.HitInfo.HitInfoType != HitInfoType.Button)
                return;
            var isExpaned = false;
            foreach (TreeListNode node in e.Node.Nodes)
            {
                if (node.Expanded)
                {
                    isExpaned = true;
                    break;
                }
            }
            if (isExpaned)
            {
                treeRules.CollapseToLevel(1);
            }
            else
                treeRules.ExpandAll();
        }

        /// <summary>
        /// 更新数据预检规则
        /// </summary>
        /// <param name="obj"></param>
        private void UpdatePreCheckState(object obj)
        {
            var log = obj as CheckLog;
            if (log == null)
                return;
            var node = treeRules.FindNodeByFieldValue("Id", log.RuleId);
            if (node == null)
                return;
            if (log.LogType == EnumResultType.Info)
            {
                node.StateImageIndex = 2;
            }
            if (log.LogType == EnumResultType.Error)
            {
                node.StateImageIndex = 3;
            }
        }
        /// <summary>
        /// 输出预检日志
        /// </summary>
        /// <param name="obj"></param>
        private void UpdatePreCheckLog(object obj)
        {
            var log = obj as CheckLog;
            if (log != null)
            {
                LogEvent?.Invoke(this, new LogEventArgs(log));
            }           
        }
    }
}

/*
 * Evaluates infix arithmetic written as space-separated tokens, using two stacks: one of
 * ComputeItem operands and one of operator and function names. Each token is pushed or triggers a
 * reduction according to precedence: functions 4, * and / 3, + and - 2, parentheses 1. A function
 * name waits on the stack until its closing parenthesis; then ConstructParam pops its arguments
 * and ExcuteFunc runs it. The stacks are instance fields cleared at the start of each
 * ParseExpression, so one instance evaluates one expression at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace DRAMELIO.Check.MapNameRef
{
    public class FormulaParse
    {
        /// <summary>
        /// m_FuncList is created in RegisterDefaultFuncList, so this call must come before any
        /// lookup or RegisterFunction.
        /// </summary>
        public FormulaParse()
        {
            RegisterDefaultFuncList();
        }
        #region 成员变量

        /// <summary>
        /// Functions by name; a token equal to a key is treated as an operator of the highest
        /// level.
        /// </summary>
        private Dictionary<string, DefaultFunction> m_FuncList;

        /// <summary>
        /// The only signs ExcuteOper will apply; anything else popped for evaluation throws.
        /// </summary>
        private string[] m_OperatorList = new string[] { "+", "-", "*", "/" };

        #endregion

        #region 成员方法
        /// <summary>
        /// 获取所有执行函数
        /// </summary>
        public string[] FunctionNames
        {
            get
            {
                return m_FuncList.Keys.ToArray();
            }
        }
        /// <summary>
        /// Operands waiting for an operator, with the most recent on top.
        /// </summary>
        private Stack<ComputeItem> mItemStack = new Stack<ComputeItem>();

        /// <summary>
        /// Pending operators, function names and open parentheses.
        /// </summary>
        private Stack<string> mOperatorStack = new Stack<string>();
        /// <summary>
        /// 解析表达式
        /// 表达式要求如下:
        /// 运算符或函数左右以及右括号左侧和左括号右侧至少需要一个空格
        /// </summary>
        /// <param name="expression">表达式字符串</param>
        /// <returns></returns>
        public double ParseExpression(string expression)
        {
            try
            {
                mItemStack.Clear();
                mOperatorStack.Clear();

                string[] exps = PrevDealWithExp(expression).Split(" ".ToArray());
                int index = 0;
                string sign = string.Empty;
                int argsLength = exps.Length;
                while (index < argsLength)
                {
                    sign = exps[index];
                    // Any token that is not an operator, function name or parenthesis is an
                    // operand.
                    if (!SignIsOperator(sign)) 
                    {
                        //非运算符直接进数据栈
                        ComputeItem tempItem = CreateItem(sign);
                        mItemStack.Push(tempItem);
                        index++;
                    }
                    else
                    {
                        if (mOperatorStack.Count == 0)
                        {
                            mOperatorStack.Push(sign);
                            index++;
                        }
                        else
                        {
                            // Compares the stacked operator with the incoming one. The index
                            // advances only on "<" and "=", so after a ">" reduction the same
                            // incoming sign is compared again with the new top.
                            string compareResult = CompareOperatorLevel(mOperatorStack.Peek(), sign);
                            switch (compareResult)
                            {
                                case "<":
                                    {
                                        mOperatorStack.Push(sign);
                                        index++;
                                        break;
                                    }
                                case ">":
                                    {
                                        // Equal levels also give ">", so operators associate to
                                        // the left: in "8 - 2 - 1" the first minus is applied when
                                        // the second arrives, giving 6 - 1 = 5. A function on top
                                        // here is not in m_OperatorList and throws, so a function
                                        // name must be followed by a parenthesised argument.
                                        string topOperator = mOperatorStack.Pop();
                                        if (!OperatorIsExsist(topOperator))
                                        {
                                            throw new Exception("表达式异常:表达式不合法");
                                        }
                                        // The right operand is on top, so it is popped first.
                                        ComputeItem rightItem = mItemStack.Pop();
                                        ComputeItem leftItem = mItemStack.Pop();
                                        mItemStack.Push(ExcuteOper(topOperator, leftItem, rightItem));
                                        break;
                                    }
                                case "=":
                                    {
                                        mOperatorStack.Pop();//左括号出栈
                                        // If a function name sits under the matched parenthesis,
                                        // its arguments are the items now on the stack: "Int ( 7.9
                                        // )" pops 7.9 and pushes 7.
                                        if (mOperatorStack.Count > 0 && m_FuncList.Keys.Contains(mOperatorStack.Peek()))
                                        {
                                            string operName = mOperatorStack.Pop();
                                            string paramString = ConstructParam(operName);
                                            mItemStack.Push(ExcuteFunc(operName, paramString));
                                        }
                                        index++;//注意括号逻辑所在
                                        break;
                                    }
                                default:
                                    break;
                            }
                        }
                    }
                }
                // Reduces whatever remains once the tokens run out. In "2 + 3 * 4" the stack holds
                // + and * at this point, so * gives 12 and then + gives 14.
                while (mOperatorStack.Count > 0)
                {
                    string operName = mOperatorStack.Pop();
                    if (m_FuncList.Keys.Contains(operName))
                    {
                        string paramString = ConstructParam(operName);
                        mItemStack.Push(ExcuteFunc(operName, paramString));
                    }
                    else
                    {
                        ComputeItem rightItem = mItemStack.Pop();
                        ComputeItem leftItem = mItemStack.Pop();
                        mItemStack.Push(ExcuteOper(operName, leftItem, rightItem));
                    }
                }
                // A valid expression leaves exactly one operand; two numbers with no operator
                // between them leave two.
                if (mItemStack.Count != 1)
                {
                    throw new Exception("表达式不合法");
                }
                double value = Convert.ToDouble(mItemStack.Peek().ItemValue);
                return value;
            }
            catch (Exception ex)
            {
                // Every failure, including those thrown on purpose above, is rethrown as a plain
                // Exception carrying the message, the stack trace and the original expression.
                throw new Exception(ex.Message + "\n位置:" + ex.StackTrace + "\n表达式:" + expression);
            }
            finally 
            {
                GC.Collect();
            }
        }
        /// <summary>
        /// 基于语法符号创建计算项（数值或字符串）
        /// </summary>
        /// <param name="sign">语法符号，如当前，上一要素，年份等</param>
        /// <returns>语法符号对应的计算项</returns>
        private ComputeItem CreateItem(string sign)
        {
            try
            {
                // An empty token or one starting with @ is a string, and every @ in it is removed.
                if (sign.Length == 0 || sign[0] == '@')
                {
                    //字符串类型
                    string tempString = sign.Replace("@", "");
                    ComputeItem item = new ComputeItem(tempString, enumItemType.ItemString);
                    return item;
                }
                else
                {
                    //数字类型
                    double tempValue = Convert.ToDouble(sign);
                    ComputeItem item = new ComputeItem(tempValue, enumItemType.ItemDouble);
                    return item;
                }
            }
            catch
            {
                // Text that is not a number, such as an unreplaced MaxX, becomes an undefined item
                // that only + can combine.
                ComputeItem item = new ComputeItem(sign, enumItemType.ItemUndef);
                return item;
            }
            finally 
            {
                GC.Collect();
            }
        }
        /// <summary>
        /// 表达式预处理：删除冗余空格
        /// </summary>
        /// <param name="expression">表达式字符串</param>
        /// <returns>去除冗余空格的表达式字符串</returns>
        private string PrevDealWithExp(string expression)
        {
            // Collapsing whitespace runs to one space and trimming keeps the split in
            // ParseExpression from producing empty tokens inside the expression.
            string dealExp = new Regex("[\\s]+").Replace(expression, " ");//去除多余空格
            return dealExp.Trim();
        }
        /// <summary>
        /// 组建参数
        /// </summary>
        /// <param name="funcName">函数名称</param>
        /// <returns></returns>
        private string ConstructParam(string funcName)
        {
            if (!m_FuncList.Keys.Contains(funcName))
            {
                throw new Exception("函数计算异常:函数" + funcName + "未实现");
            }
            DefaultFunction func = m_FuncList[funcName];
            int paramNum = func.ParamNum;
            List<string> paramList = new List<string>();
            // Pops ParamNum items and inserts each at the front, so the list keeps left-to-right
            // order. For a two-argument function on a stack [3, 5] with 5 on top, it yields "3,5".
            for (int i = 0; i < paramNum; i++)
            {
                paramList.Insert(0, mItemStack.Pop().ItemValue.ToString());
            }
            // Arguments travel as one comma-joined string that ExcuteFunc splits again, so
            // functions receive strings.
            return string.Join(",", paramList);
        }
        /// <summary>
        /// 比较运算符的级别
        /// </summary>
        /// <param name="operatorSign1">操作符1</param>
        /// <param name="operatorSign2">操作符2</param>
        /// <returns></returns>
        private string CompareOperatorLevel(string operatorSign1, string operatorSign2)
        {
            // An incoming ( is always pushed, whatever is on top.
            if (operatorSign2 == "(")
            {
                return "<";
            }
            // A ( meeting a ) pairs the two up.
            if (operatorSign1 == "(" && operatorSign2 == ")")
            {
                return "=";
            }
            int level1 = OperatorLevel(operatorSign1);
            int level2 = OperatorLevel(operatorSign2);
            if (level1 < level2)
            {
                return "<";
            }
            // Only a strictly lower top lets the incoming operator stack on it; an equal or higher
            // top is reduced first.
            return ">";
        }
        /// <summary>
        /// 签名的操作级别
        /// </summary>
        /// <param name="operatorSign"></param>
        /// <returns></returns>
        private int OperatorLevel(string operatorSign)
        {
            if (m_FuncList.Keys.Contains(operatorSign))
            {
                return 4;
            }
            if (operatorSign == "*" || operatorSign == "/")
            {
                return 3;
            }
            if (operatorSign == "+" || operatorSign == "-")
            {
                return 2;
            }
            if (operatorSign == "(" || operatorSign == ")")
            {
                return 1;
            }
            throw new Exception("表达是中存在非法运算符:" + operatorSign);
        }
        /// <summary>
        /// 判断符号是否是操作符
        /// </summary>
        /// <param name="sign"></param>
        /// <returns></returns>
        private bool SignIsOperator(string sign)
        {
            if (m_FuncList.Keys.Contains(sign) || m_OperatorList.Contains(sign) || sign == "(" || sign == ")")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 注册函数 注：函数名不能与已经存在的函数名称匹配
        /// </summary>
        /// <param name="pFunction"></param>
        /// <returns></returns>
        public bool RegisterFunction(DefaultFunction pFunction)
        {
            // Names must be unique: the first registration stays, and a second one with the same
            // name throws instead of replacing it.
            if (m_FuncList.Keys.Contains(pFunction.FuncName))
            {
                throw new Exception("名称为" + pFunction.FuncName + "的函数已经存在, 无法注册, 请修改函数名称");
            }
            m_FuncList.Add(pFunction.FuncName, pFunction);
            return true;
        }
        /// <summary>
        /// 注册默认函数
        /// </summary>
        /// <returns></returns>
        private void RegisterDefaultFuncList()
        {
            // Creates the registry and adds the built-in Int function.
            m_FuncList = new Dictionary<string, DefaultFunction>();
            ConvertToInt convDate = new ConvertToInt();
            m_FuncList.Add(convDate.FuncName, convDate);
        }
        /// <summary>
        /// 执行函数
        /// </summary>
        /// <param name="funcName">函数名称</param>
        /// <param name="paramString">参数</param>
        /// <returns></returns>
        private ComputeItem ExcuteFunc(string funcName, string paramString)
        {
            // Splits the comma-joined arguments from ConstructParam back into strings.
            object[] para = paramString.Split(",".ToArray());
            if (!m_FuncList.Keys.Contains(funcName))
            {
                throw new Exception("函数计算异常:函数" + funcName + "未实现");
            }
            DefaultFunction fun = m_FuncList[funcName];
            return fun.Excute(para);
        }
        /// <summary>
        /// 运算处理 
        /// 计算结果类型由计算式各变量或方法的类型决定
        /// </summary>
        /// <param name="operatorSign">操作符</param>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        private ComputeItem ExcuteOper(string operatorSign, ComputeItem item1, ComputeItem item2)
        {
            if (!OperatorIsExsist(operatorSign))
            {
                throw new Exception("表达式中存在非法运算符:" + operatorSign);
            }
            #region 运算
            object value = null;
            enumItemType resType = enumItemType.ItemUndef;
            // With any string or undefined operand only + is allowed, and it concatenates the
            // text; -, * and / throw.
            if (item1.ItemType == enumItemType.ItemString || item2.ItemType == enumItemType.ItemString
                || item1.ItemType == enumItemType.ItemUndef || item2.ItemType == enumItemType.ItemUndef)
            {
                switch (operatorSign)
                {
                    case "+":
                        value = item1.ItemValue.ToString() + item2.ItemValue.ToString();
                        resType = enumItemType.ItemString;
                        break;
                    case "==":
                        value = item1.ItemValue.ToString() == item2.ItemValue.ToString();
                        resType = enumItemType.ItemBool;
                        break;
                    case "<>":
                        value = item1.ItemValue.ToString() != item2.ItemValue.ToString();
                        resType = enumItemType.ItemBool;
                        break;
                    default:
                        throw new Exception("无法对字符串类型的值执行" + operatorSign + "操作!");
                }
            }
            else
            {
                switch (operatorSign)
                {
                    case "+":
                        // The result type follows the operands: any double gives a double, and
                        // only two Int32 items, such as those produced by Int, stay integer.
                        if (item1.ItemType == enumItemType.ItemDouble || item2.ItemType == enumItemType.ItemDouble)
                        {
                            value = Convert.ToDouble(item1.ItemValue) + Convert.ToDouble(item2.ItemValue);
                            resType = enumItemType.ItemDouble;
                            break;
                        }
                        if (item1.ItemType == enumItemType.ItemFloat || item2.ItemType == enumItemType.ItemFloat)
                        {
                            value = Convert.ToSingle(item1.ItemValue) + Convert.ToSingle(item2.ItemValue);
                            resType= enumItemType.ItemDouble;
                            break;
                        }
                        // Both sides are cast to int, so Int ( 7.9 ) + Int ( 2.2 ) gives 9 as
                        // Int32.
                        value = (int)Convert.ToDouble(item1.ItemValue) + (int)Convert.ToDouble(item2.ItemValue);
                        resType = enumItemType.ItemInt32;
                        break;
                    case "-":
                        if (item1.ItemType == enumItemType.ItemDouble || item2.ItemType == enumItemType.ItemDouble)
                        {
                            value = Convert.ToDouble(item1.ItemValue) - Convert.ToDouble(item2.ItemValue);
                            resType = enumItemType.ItemDouble;
                            break;
                        }
                        if (item1.ItemType == enumItemType.ItemFloat || item2.ItemType == enumItemType.ItemFloat)
                        {
                            value = Convert.ToSingle(item1.ItemValue) - Convert.ToSingle(item2.ItemValue);
                            resType = enumItemType.ItemDouble;
                            break;
                        }
                        value = (int)Convert.ToDouble(item1.ItemValue) - (int)Convert.ToDouble(item2.ItemValue);
                        resType = enumItemType.ItemInt32;
                        break;
                    case "*":
                        if (item1.ItemType == enumItemType.ItemDouble || item2.ItemType == enumItemType.ItemDouble)
                        {
                            value = Convert.ToDouble(item1.ItemValue) * Convert.ToDouble(item2.ItemValue);
                            resType = enumItemType.ItemDouble;
                            break;
                        }
                        if (item1.ItemType == enumItemType.ItemFloat || item2.ItemType == enumItemType.ItemFloat)
                        {
                            value = Convert.ToSingle(item1.ItemValue) * Convert.ToSingle(item2.ItemValue);
                            resType = enumItemType.ItemDouble;
                            break;
                        }
                        value = (int)Convert.ToDouble(item1.ItemValue) * (int)Convert.ToDouble(item2.ItemValue);
                        resType = enumItemType.ItemInt32;
                        break;
                    case "/":
                        // Zero divisors are rejected before any type branch.
                        if (Convert.ToDouble(item2.ItemValue) == 0)
                        {
                            throw new Exception("计算异常:除数不能为零");
                        }
                        if (item1.ItemType == enumItemType.ItemDouble || item2.ItemType == enumItemType.ItemDouble)
                        {
                            value = Convert.ToDouble(item1.ItemValue) / Convert.ToDouble(item2.ItemValue);
                            resType = enumItemType.ItemDouble;
                        }
                        else if (item1.ItemType == enumItemType.ItemFloat || item2.ItemType == enumItemType.ItemFloat)
                        {
                            value = Convert.ToSingle(item1.ItemValue) / Convert.ToSingle(item2.ItemValue);
                            resType = enumItemType.ItemDouble;
                        }
                        else
                        {
                            if ((int)Convert.ToDouble(item2.ItemValue) == 0)
                            {
                                throw new Exception("计算异常:除数不能为零");
                            }
                            // Integer division truncates: Int ( 7.9 ) / Int ( 2 ) gives 3, whereas
                            // 7.9 / 2 gives 3.95.
                            value = (int)Convert.ToDouble(item1.ItemValue) / (int)Convert.ToDouble(item2.ItemValue);
                            resType = enumItemType.ItemInt32;
                        }
                        break;
                    default:
                        break;
                }
            }

            return new ComputeItem(value, resType);

            #endregion
        }
        /// <summary>
        /// 判断运算符是否合法
        /// </summary>
        /// <param name="operatorSign"></param>
        /// <returns></returns>
        private bool OperatorIsExsist(string operatorSign)
        {
            // Only + - * / count here; function names and parentheses do not.
            return this.m_OperatorList.Contains(operatorSign);
        }
        #endregion
    }
}

/*
 * Supplies the value and function types used by FormulaParse. ComputeItem pairs a value with its
 * enumItemType on the operand stack, DefaultFunction is the base for named functions with a fixed
 * argument count, and ConvertToInt registers under the name "Int".
 */
using System;
using System.Linq;

namespace DRAMELIO.Check.MapNameRef
{
    public class ComputeItem
    {
        public object ItemValue{ get; private set; }

        public enumItemType ItemType{ get; private set; }

        public ComputeItem(object itemValue, enumItemType itemType)
        {
            ItemValue = itemValue;
            ItemType = itemType;
        }
    }

    public abstract class DefaultFunction
    {
        public DefaultFunction(string funcName)
        {
            FuncName = funcName;
            FuncID = System.Guid.NewGuid().ToString();
        }
        public string FuncName{ get; private set; }

        public string FuncID{ get; private set; }

        public abstract int ParamNum { get; }

        public abstract ComputeItem Excute(params object[] pParam);
    }

    internal class ConvertToInt : DefaultFunction
    {
        public ConvertToInt()
            : base("Int")
        { }

        public override int ParamNum
        {
            get { return 1; }
        }

        public override ComputeItem Excute(params object[] pParam)
        { 
            if(pParam.Count() != 1)
            {
                throw new Exception("Function:ConvertToString just support one input parameter"); 
            }
            // Arguments arrive as strings, so the value is parsed as a double and cast to int,
            // which truncates toward zero: "7.9" gives 7 and "-2.7" gives -2.
            return new ComputeItem((int)Convert.ToDouble(pParam[0]), enumItemType.ItemInt32);
        }
    }
}

/*
 * Base class for verify rules, plus reflection discovery of its concrete subclasses. Each subclass
 * overrides RuleType with a fixed check type string. GetAllExtendClass keeps only the types that
 * can be instantiated and report a non-blank RuleType, and FileStructureConfig.ReadFileStructure
 * and VerifyRuleEditor use that list to map category text to a class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Tool.FileSystemCheck.CheckRule;
using DRAMELIO.Tool.FileSystemCheck.Tools;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.VerifyRules
{
    public class VerifyRuleBase
    {
        /// <summary>
        /// Get-only and null in the base class, so only subclasses that supply a value are
        /// discovered.
        /// </summary>
        [DisplayName("规则类型")]
        [ReadOnly(true)]
        public virtual string RuleType { get; }

        [DisplayName("参数")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public virtual string RuleParameter { get; set; }

        [DisplayName("必须存在")]
        [DefaultValue(true)]
        [Browsable(false)]
        public virtual bool IsExist { get; set; }

        [DisplayName("错误描述")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public virtual string ErrorDescribe { get; set; }
        /// <summary>
        /// Hidden from the grid; ReadFileStructure and the editor set it to RuleType.
        /// </summary>
        [Browsable(false)]
        public string Name { get; set; }

        /// <summary>
        /// 通过反射找出所有继承本类的类
        /// </summary>
        /// <returns></returns>
        public static List<Type> GetAllExtendClass()
        {
            Type fileStructureBaseType = typeof(VerifyRuleBase);
            //只查找当前程序集中的类
            List<Type> extendClasses = new List<Type>();
            Assembly[] assemblys = AppDomain.CurrentDomain.GetAssemblies();
            // Only the loaded assembly whose manifest module file name equals that of the assembly
            // holding this code is scanned.
            string exeAssemblyName = Path.GetFileName(Assembly.GetExecutingAssembly().Location);
            foreach (Assembly assembly in assemblys)
            {
                if (!assembly.ManifestModule.Name.Equals(exeAssemblyName)) continue;
                foreach (Type type in assembly.GetTypes())
                {
                    // An exception while testing one type skips only that type; the scan
                    // continues.
                    try
                    {
                        if (fileStructureBaseType.IsAssignableFrom(type) && !fileStructureBaseType.Name.Equals(type.Name))
                        {
                            if (type.IsClass && !type.IsAbstract)
                            {
                                // Instantiation needs a public parameterless constructor; the
                                // instance is only used to read RuleType.
                                if (Activator.CreateInstance(type) is VerifyRuleBase extendClass
                                    && !string.IsNullOrWhiteSpace(extendClass.RuleType))
                                {
                                    extendClasses.Add(type);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            return extendClasses;
        }
    }
}

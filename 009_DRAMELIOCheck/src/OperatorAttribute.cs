/*
 * Marks a class as a check operator. LoadFromFile uses ID as the registry key and copies Author,
 * Name, ID and Remark onto the created instance. Category defaults to 未分组, and Remark defaults to
 * "/".
 */
namespace DRAMELIO.Check
{
    using System;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class OperatorAttribute : Attribute
    {
        public String Author { get; private set; }
        public String ID { get; private set; }
        public String Name { get; private set; }
        public String FeatureID { get; private set; }

        public String Category { get; set; }
        public string Remark { get; set; }

        public OperatorAttribute(string author, String name, String id, String featureID, string remark="/")
        {
            this.Author = author;
            this.Name = name;
            this.ID = id;
            this.FeatureID = featureID;
            this.Remark = remark;
            Category = "未分组";
        }
    }
}

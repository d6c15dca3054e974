/*
 * Class attribute recording an author, a time text and a description; several can be stacked on
 * one class, and derived classes do not inherit them.
 */
namespace DRAMELIO.Check
{
    using System;

    /// <summary>
    /// 算子版本日志特性，一个算子可标记多条
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class VersionAttribute : Attribute
    {
        /// <summary>
        /// 修改人
        /// </summary>
        public String Author { get; set; }

        /// <summary>
        /// 修改时间，格式yyyyMMdd
        /// </summary>
        public String Time { get; set; }

        /// <summary>
        /// 修改说明
        /// </summary>
        public String Description { get; set; }

        /// <summary>
        /// 修改人(同Author)
        /// </summary>
        public String Creator
        {
            // Setting either Creator or Author by name in attribute syntax fills the same value,
            // and Date does the same for Time.
            get { return this.Author; }
            set { this.Author = value; }
        }

        /// <summary>
        /// 修改时间(同Time)
        /// </summary>
        public String Date
        {
            get { return this.Time; }
            set { this.Time = value; }
        }

        public VersionAttribute()
        {
        }

        /// <summary>
        /// Positional form; with the parameterless constructor all three properties stay null until
        /// they are set by name.
        /// </summary>
        public VersionAttribute(String author, String time, String description)
        {
            this.Author = author;
            this.Time = time;
            this.Description = description;
        }
    }
}

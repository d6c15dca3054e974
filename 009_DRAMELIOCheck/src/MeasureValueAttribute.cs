/*
 * Marks a property with a measurement dimension; it applies only to properties.
 */
namespace DRAMELIO.Check
{
    using System;

    [AttributeUsage(AttributeTargets.Property)]
    public class MeasureValueAttribute:Attribute
    {
        public enumMeasureDiemnsion Dimension { get; set; }
    }
}

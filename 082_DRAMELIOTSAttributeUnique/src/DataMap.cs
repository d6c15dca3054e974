/*
 * Holds one mutable name/value string pair; both stay null until assigned.
 */
namespace DRAMELIO.TS.AttributeUnique {
    class DataMap {
        #region Gets and Sets
        public string Name { get; set; }

        public string Value { get; set; }
        #endregion
    }
}

namespace Zalvira.WCF.Metadata.Biz
{
    /// <summary>
    /// An item condition a category offers, e.g. "New" or "Pre-owned".
    /// </summary>
    public class Condition
    {
        public Condition()
        {
        }

        public Condition(string name, int conditionID)
        {
            Name = name;
            ConditionID = conditionID;
        }

        public int ConditionID { get; set; }

        /// <summary>
        /// The marketplace's id for this condition.
        /// </summary>
        public int? ExternalID { get; set; }

        public string Name { get; set; }
    }
}

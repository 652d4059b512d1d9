/*
 * Tote check records. ToteCheckLog carries a list of ToteCheckLogItem entries. Each entry pairs
 * when and by whom a tote was shelved with a later check action, its date and the checking user.
 */
using System;
using System.Collections.Generic;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Warehouse.Biz
{
    public class ToteCheckLog : Poco
	{
        public ToteCheckLog()	: base(true)
        {
        }
        /// <summary>
        /// The constructor does not create this list, so it stays null until assigned.
        /// </summary>
        public List<ToteCheckLogItem> LogItems { get; set; }
    }

    public class ToteCheckLogItem : Poco
    {
        public ToteCheckLogItem() : base(true)
        {
        }
        public string ToteShelved { get; set; }
        /// <summary>
        /// Both timestamps are nullable, so a row can lack a shelving time or a check time.
        /// </summary>
        public DateTime? TimeShelved { get; set; }
        public string ShelvedUser { get; set; }
        public string CheckAction { get; set; }
        public DateTime? CheckDate { get; set; }
        public string CheckedUser { get; set; }
    }
}

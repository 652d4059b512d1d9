/*
 * Wraps one Blacklist for editing. The constructor copies Marketplace and Body from it and keeps
 * the original only for its ID. ExportBlacklist then builds a new Blacklist from the edited Body,
 * the fixed Marketplace and that ID.
 */
using Zalvira.UI.Auction.Models;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz;
using MivoTec.Common.Auction;
using MivoTec.Common.Enumerators;
using System;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
    public class BlacklistViewModel : ViewModel
    {
        #region Fields
        private readonly Blacklist originalBlacklist;
        #endregion

        public BlacklistViewModel(Blacklist blacklist)
        {
            originalBlacklist = blacklist ?? throw new ArgumentNullException(nameof(blacklist));

            Marketplace = blacklist.Marketplace;
            Body = blacklist.Body;
        }

        #region Properties
        public AuctionTypes Marketplace { get; }

        public String Body { get; set; }
        #endregion

        public Blacklist ExportBlacklist()
        {
            // A fresh object is returned, and the constructor's Blacklist is left unchanged by
            // this class.
            return new Blacklist
            {
                BlacklistID = originalBlacklist.BlacklistID,
                Body = Body,
                Marketplace = Marketplace
            };
        }
    }
}

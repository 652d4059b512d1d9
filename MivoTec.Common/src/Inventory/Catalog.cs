using System.ComponentModel.DataAnnotations;

namespace MivoTec.Common.Inventory
{
    /// <summary>
    /// The first 24 members have implicit values 0 to 23, so Test is 23 and its value is the same
    /// as BuybackBook's.
    /// </summary>
    public enum Catalog
    {
        /// <summary>
        /// Books
        /// </summary>
        [Display(Name = "Books")]
        [DisplayOrder(1)]
        Book,
        /// <summary>
        /// Music
        /// </summary>
        Music,
        /// <summary>
        /// Videos (not movies)
        /// </summary>
        Video,
        /// <summary>
        /// DVDS
        /// </summary>
        DVD,
        /// <summary>
        /// Video Games
        /// </summary>
        [Display(Name = "Video Games")]
        VideoGames,
        /// <summary>
        /// Software
        /// </summary>
        Software,
        /// <summary>
        /// Toys
        /// </summary>
        Toy,
        /// <summary>
        /// Computers
        /// </summary>
        [Display(Name = "Computer")]
        PersonalComputer,
        /// <summary>
        /// Clasical
        /// </summary>
        Classical,
        /// <summary>
        /// Home
        /// </summary>
        Home,
        /// <summary>
        /// Automotive
        /// </summary>
        [Display(Name = "Auto Parts")]
        AutomotivePartsandAccessories,
        /// <summary>
        /// Home Improvement
        /// </summary>
        [Display(Name = "Home Improvement")]
        HomeImprovement,
        /// <summary>
        /// Musical Instruments
        /// </summary>
        [Display(Name = "Musical Instruments")]
        MusicalInstruments,
        /// <summary>
        /// Wireless
        /// </summary>
        Wireless,
        /// <summary>
        /// Photograpy
        /// </summary>
        Photography,
        /// <summary>
        /// Office products
        /// </summary>
        [Display(Name = "Office")]
        OfficeProduct,
        /// <summary>
        /// Watches
        /// </summary>
        Watch,
        /// <summary>
        /// CE
        /// </summary>
        CE,
        /// <summary>
        /// Kitchen
        /// </summary>
        Kitchen,
        /// <summary>
        /// Baby Products
        /// </summary>
        [Display(Name = "Baby Products")]
        BabyProduct,
        /// <summary>
        /// Sports
        /// </summary>
        Sports,
        /// <summary>
        /// Everything else
        /// </summary>
        [Display(Name = "Everything Else")]
        EverythingElse,
        /// <summary>
        /// Is used in testing for the Buyback Mode
        /// </summary>
        Test,

        /// <summary>
        /// From here on each Buyback value is 23 more than the value of the catalog it mirrors, for
        /// example Book 0 to BuybackBook 23 and EverythingElse 21 to BuybackEverythingElse 44.
        /// </summary>
        BuybackBook = 23,
        BuybackMusic = 24,
        BuybackVideo = 25,
        BuybackDVD = 26,
        BuybackVideoGames = 27,
        BuybackSoftware = 28,
        BuybackToy = 29,
        BuybackPersonalComputer = 30,
        BuybackClassical = 31,
        BuybackHome = 32,
        BuybackAutomotivePartsandAccessories = 33,
        BuybackHomeImprovement = 34,
        BuybackMusicalInstruments = 35,
        BuybackWireless = 36,
        BuybackPhotography = 37,
        BuybackOfficeProduct = 38,
        BuybackWatch = 39,
        BuybackCE = 40,
        BuybackKitchen = 41,
        BuybackBabyProduct = 42,
        BuybackSports = 43,
        BuybackEverythingElse = 44,
        /// <summary>
        /// Later catalogs continue from 45, after the Buyback block, and have no Buyback
        /// counterpart.
        /// </summary>
        [Display(Name = "Apparel")]
        Apparel = 45,
        [Display(Name = "Art")]
        Art = 46,
        [Display(Name = "Hobby And Collectible")]
        HobbyAndCollectible = 47,
        [Display(Name = "Grocery")]
        Grocery = 48,
        [Display(Name = "Health and Beauty")]
        HealthAndBeauty = 49,
        [Display(Name = "Jewelry")]
        Jewelry = 50,
        [Display(Name = "Pet Products")]
        PetProducts = 51,
        /// <summary>
        /// Unknown is -1 and All is 1000, both outside the ranges used above, so new catalogs can
        /// take values from 52 without meeting them.
        /// </summary>
        Unknown = -1,
        All = 1000
        }
}

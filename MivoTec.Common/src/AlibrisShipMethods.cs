/*
 * Gives each shipping method a fixed integer code: the domestic and international defaults take 0
 * and 1, and the named methods take 2 to 10.
 */
using System.ComponentModel.DataAnnotations;

namespace MivoTec.Common
{
    public enum AlibrisShipMethods
    {
        DomesticDefault = 0,
        InternationalDefault = 1,
        ShipViaAlibris = 2,
        USPSAir = 3,
        USPSMM = 4,
        USPSP = 5,
        EXP_TRACK = 6,
        NDA_TRACK = 7,
        PRIORTY_DC = 8,
        IPAROW = 9,
        SDA_TRACK = 10
    }
}

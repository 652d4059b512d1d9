/*
 * Kinds of order a postage log entry refers to, numbered explicitly from 1.
 */
namespace MivoTec.Common
{
    public enum PostageLogOrderType
    {
        NIM = 1,
        Auction = 2,
        Manual = 3
    }
}

/*
 * Filter modes 0 to 7 with All as 0; none of these numbers match the ContainerStatus members of
 * the same name.
 */
using MivoTec.Common;
using System.ComponentModel.DataAnnotations;

namespace Zalvira.WCF.Auction.Biz
{
	public enum ContainerFilterMode
	{
		All = 0,
		Created = 1,
		Sorting = 2,
        Missing = 3,
        Retired = 4,
        Sorted = 5,
        Suspended = 6,
        Received = 7
	}
}

/*
 * Minimal serializable token: string id, both user names and the plain password, used by
 * Neatoken's conversions.
 */
using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Core
{
	[DataContract]
	[Serializable]
	public class NeatokenSlim
	{
		[DataMember]
		public string ZalviraTokenID { get; set; }

		[DataMember]
		public string ClientUserName { get; set; }

		[DataMember]
		public string UserName { get; set; }

		[DataMember]
		public string UnsecurePassword { get; set; }
	}
}

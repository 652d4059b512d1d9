/*
 * Empty data-contract type; IsReference makes shared instances serialize once and then by
 * reference.
 */
using MivoTec.Common;

using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Core
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class Neatobject
    {
        public Neatobject()
        {
        }
    }

}

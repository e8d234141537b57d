/*
 * Holds a list of promo code strings; the setter refuses null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Replication.Data
{
    [DataContract(
        Name = "PromoCodesPool",
        Namespace = "jalneLio.DataTransfer.Replication")]
    public class PromoCodesPool
    {
        /// <summary>
        /// Starts as an empty list, so a newly constructed pool returns an empty list, not null.
        /// </summary>
        private IList<string> codes = new List<string>();

        [DataMember(IsRequired = true)]
        public IList<string> Codes
        {
            get
            {
                return codes;
            }
            set
            {
                // Assigning null throws ArgumentNullException.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                codes = value;
            }
        }
    }
}

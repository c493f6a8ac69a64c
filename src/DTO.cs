/*
 * WCF data contracts that travel on the wire. Every value is text, so the service has to parse and
 * check each one itself. clsResultat reports the outcome of each returned item, and
 * clsObjetEnvoiListe pairs a TYPEOPERATION envelope with its OE_PARAM filter values. The
 * clsObjetEnvoi and clsPayment here share their names with the business objects in WelleTia.BOJ,
 * but they are separate types with different members.
 */
using System.Runtime.Serialization;
using WelleTia.DTO.Common;

namespace WelleTia.DTO.Common
{
    [DataContract]
    public class clsResultat
    {
        /// <summary>
        /// The tests read "SUCCESS" here when a call succeeds. Otherwise they read codes such as
        /// "GNE0001" for a missing mandatory input, or "GNE0280" for a filter that matches no
        /// tariff.
        /// </summary>
        [DataMember] public string SL_CODEMESSAGE { get; set; }
        /// <summary>
        /// The tests read "FALSE" here when a list of payments fails to store.
        /// </summary>
        [DataMember] public string SL_RESULTAT { get; set; }
        [DataMember] public string SL_MESSAGE { get; set; }
    }
}

namespace WelleTia.DTO
{
    [DataContract]
    public class clsObjetEnvoi
    {
        [DataMember] public string TYPEOPERATION { get; set; }
    }

    [DataContract]
    public class clsObjetEnvoiListe
    {
        [DataMember] public clsObjetEnvoi clsObjetEnvoi { get; set; }
        [DataMember] public string[] OE_PARAM { get; set; }
    }

    [DataContract]
    public class clsShippingpricingtable
    {
        [DataMember] public string Sh_IdShippingPricing { get; set; }
        [DataMember] public string Sh_AmountShippingPricing { get; set; }
        [DataMember] public clsResultat clsResultat { get; set; }
    }

    [DataContract]
    public class clsPayment
    {
        [DataMember] public string id_payment { get; set; }
        [DataMember] public string amount { get; set; }
        [DataMember] public string email { get; set; }
        [DataMember] public string mihpay_id { get; set; }
        [DataMember] public string mode { get; set; }
        [DataMember] public string name { get; set; }
        [DataMember] public string payment_date { get; set; }
        [DataMember] public string payment_status { get; set; }
        [DataMember] public string phone { get; set; }
        [DataMember] public string product_info { get; set; }
        [DataMember] public string txn_id { get; set; }
        /// <summary>
        /// The reply fills this in, and the tests expect the lowercase SHA-512 hex digest of the
        /// PayU request fields.
        /// </summary>
        [DataMember] public string hash { get; set; }
        [DataMember] public clsObjetEnvoi clsObjetEnvoi { get; set; }
        [DataMember] public clsResultat clsResultat { get; set; }
    }
}

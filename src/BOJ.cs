/*
 * Server-side business objects passed to the data layer in WSBLL. clsObjetEnvoi carries the
 * OE_PARAM values that filter queries. clsPayment holds one payment with a typed amount and date,
 * plus the TYPEOPERATION code that chooses between insert, update and delete.
 */
using System;

namespace WelleTia.BOJ
{
    public class clsObjetEnvoi
    {
        public string OE_D { get; set; }
        public string OE_X { get; set; }
        public string[] OE_PARAM { get; set; }
    }

    public class clsPayment
    {
        public string id_payment { get; set; }
        /// <summary>
        /// This is a double here, unlike the string amount of the wire clsPayment, so it reaches
        /// PostgreSQL as a number.
        /// </summary>
        public double amount { get; set; }
        public string email { get; set; }
        public string mihpay_id { get; set; }
        public string mode { get; set; }
        public string name { get; set; }
        public DateTime payment_date { get; set; }
        public string payment_status { get; set; }
        public string phone { get; set; }
        public string product_info { get; set; }
        public string txn_id { get; set; }
        public string TYPEOPERATION { get; set; }
    }
}

/*
 * Part of the service class: it holds the data access object shared by the class's operations and
 * computes the SHA-512 fingerprint that goes with a PayU payment request.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using WelleTia.WSTOOLS;

namespace WelleTia.WCF
{
    public partial class NorneLiaEcomServices
    {
        /// <summary>
        /// There is one of these per service instance, so its connection and transaction belong to
        /// that instance alone.
        /// </summary>
        private clsDonnee clsDonnee = new clsDonnee();

        // Empreinte de la demande de paiement PayU : SHA-512 de key|txnid|amount|productinfo|firstname|email|udf1..udf5|5 champs reserves|salt
        private string HashCal1(string key, string txnid, string amount, string productinfo, string firstname, string email, string salt)
        {
            byte[] vlpEmpreinte = SHA512.Create().ComputeHash(Encoding.UTF8.GetBytes(
                key + "|" + txnid + "|" + amount + "|" + productinfo + "|" + firstname + "|" + email + "|||||||||||" + salt));
            // Each byte becomes two lowercase hex digits, so the 64-byte digest gives a
            // 128-character string, which is the form the tests compare against.
            return string.Concat(vlpEmpreinte.Select(vlpOctet => vlpOctet.ToString("x2")));
        }
    }
}

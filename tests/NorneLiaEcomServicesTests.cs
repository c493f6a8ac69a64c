/*
 * Integration tests that call the service class directly, as the WCF host would, and check both
 * its replies and the rows left in the PostgreSQL database. Each test tags its rows with fresh ids
 * or mihpay_id values, and reads or removes them through Requete on a separate committed
 * connection. The last test starts the built executable and calls it over SOAP.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using Npgsql;
using WelleTia.DTO;
using WelleTia.WCF;
using WelleTia.WSTOOLS;
using Xunit;

namespace WelleTia.Tests
{
    // Les jobs du service, appeles comme le fait l'hote WCF, contre la vraie base PostgreSQL (prepare.sh)
    public class NorneLiaEcomServicesTests
    {
        /// <summary>
        /// Runs one statement in its own transaction and commits it in the finally block, so setup
        /// and cleanup are visible to the service's separate connection. Only the first result
        /// table is returned.
        /// </summary>
        private static DataTable Requete(string vppRequete, params NpgsqlParameter[] vppParametres)
        {
            clsDonnee vlpDonnee = new clsDonnee();
            vlpDonnee.pvgDemarrerTransaction();
            try { return vlpDonnee.pvgChargerDansDataSet(vppRequete, vppParametres).Tables[0]; }
            finally { vlpDonnee.pvgTerminerTransaction(false); }
        }

        /// <summary>
        /// Builds one tariff request item from the TYPEOPERATION code and the optional id filter.
        /// </summary>
        private static clsObjetEnvoiListe Article(string vppTypeOperation, params string[] vppParam)
        {
            return new clsObjetEnvoiListe { clsObjetEnvoi = new clsObjetEnvoi { TYPEOPERATION = vppTypeOperation }, OE_PARAM = vppParam };
        }

        [Fact]
        public void ListeShippingPricingCombo_RendLesTarifsDeChaqueArticle()
        {
            // The test takes Rows[0] as the 12.5 tariff and Rows[1] as the 7 tariff.
            DataTable vlpTarifs = Requete("INSERT INTO shippingpricingtable (Sh_AmountShippingPricing) VALUES (12.5), (7) RETURNING Sh_IdShippingPricing");
            string vlpIdA = vlpTarifs.Rows[0][0].ToString(), vlpIdB = vlpTarifs.Rows[1][0].ToString();
            try
            {
                // The first item lists every tariff and the second asks only for tariff B. The
                // reply concatenates both results in item order.
                List<clsShippingpricingtable> vlpResultat = new NorneLiaEcomServices().pvgListeShippingPricingCombo(
                    new List<clsObjetEnvoiListe> { Article("0"), Article("0", vlpIdB) });

                Assert.All(vlpResultat, vlpLigne => Assert.Equal("SUCCESS", vlpLigne.clsResultat.SL_CODEMESSAGE));
                // Amounts come back as text with a decimal comma and two decimals, so 12.5 reads
                // "12,50".
                Assert.Equal("12,50", vlpResultat.Single(vlpLigne => vlpLigne.Sh_IdShippingPricing == vlpIdA).Sh_AmountShippingPricing);
                // Tariff B appears twice: once in the full listing, and once from its own filtered
                // item, which supplies the last row.
                Assert.Equal(2, vlpResultat.Count(vlpLigne => vlpLigne.Sh_IdShippingPricing == vlpIdB));
                Assert.Equal(vlpIdB, vlpResultat.Last().Sh_IdShippingPricing);
                Assert.Equal("7,00", vlpResultat.Last().Sh_AmountShippingPricing);

                // A filter that matches no tariff yields a single row carrying GNE0280 rather than
                // an empty list.
                Assert.Equal("GNE0280", new NorneLiaEcomServices().pvgListeShippingPricingCombo(
                    new List<clsObjetEnvoiListe> { Article("0", "-1") }).Single().clsResultat.SL_CODEMESSAGE);
                // One item without a TYPEOPERATION turns the whole reply into a single error row,
                // and the valid first item's tariffs are dropped.
                clsShippingpricingtable vlpErreur = new NorneLiaEcomServices().pvgListeShippingPricingCombo(
                    new List<clsObjetEnvoiListe> { Article("0"), Article(null) }).Single();
                Assert.Equal("GNE0001", vlpErreur.clsResultat.SL_CODEMESSAGE);
                Assert.Equal("Mandatory input !!! TYPEOPERATION", vlpErreur.clsResultat.SL_MESSAGE);
            }
            finally
            {
                // The ids are parsed back to int and compared directly, without the CAST the
                // service uses. The finally block removes the rows even when an assertion fails.
                Requete("DELETE FROM shippingpricingtable WHERE Sh_IdShippingPricing IN (@a, @b) RETURNING 1",
                    new NpgsqlParameter("@a", int.Parse(vlpIdA)), new NpgsqlParameter("@b", int.Parse(vlpIdB)));
            }
        }

        /// <summary>
        /// Payment fixture: amount "12,5" uses a decimal comma and payment_date "13/12/2026" puts
        /// the day first, which are the text forms the service has to parse.
        /// </summary>
        private static clsPayment Paiement(string vppTypeOperation, string vppIdPayment, string vppMihpayId, string vppNom, string vppEmail)
        {
            return new clsPayment
            {
                clsObjetEnvoi = new clsObjetEnvoi { TYPEOPERATION = vppTypeOperation }, id_payment = vppIdPayment,
                amount = "12,5", email = vppEmail, mihpay_id = vppMihpayId, mode = "CC", name = vppNom, payment_date = "13/12/2026",
                payment_status = "success", phone = "0600000000", product_info = "Robe", txn_id = "client"
            };
        }

        [Fact]
        public void Majpayment_AjouteModifieEtSupprimeLePaiement()
        {
            // A fresh Guid as mihpay_id lets the test find its own row among any others.
            string vlpMihpayId = Guid.NewGuid().ToString();
            clsPayment vlpAjout = new NorneLiaEcomServices().pvgMajpayment(new List<clsPayment> { Paiement("0", null, vlpMihpayId, "Anne", "anne@exemple.fr") });

            Assert.Equal("SUCCESS", vlpAjout.clsResultat.SL_CODEMESSAGE);
            // Recomputes the PayU fingerprint with the txn_id from the reply and the amount
            // written "12.5". The test thus expects the service to hash the dot form even though
            // "12,5" was sent.
            string vlpAttendu = string.Concat(SHA512.Create().ComputeHash(Encoding.UTF8.GetBytes(
                "MERCHANT_KEY_PLACEHOLDER|" + vlpAjout.txn_id + "|12.5|Robe|Anne|anne@exemple.fr|||||||||||MERCHANT_SALT_PLACEHOLDER")).Select(b => b.ToString("x2")));
            Assert.Equal(vlpAttendu, vlpAjout.hash);
            DataRow vlpLigne = Requete("SELECT * FROM payment WHERE mihpay_id = @m", new NpgsqlParameter("@m", vlpMihpayId)).Rows.Cast<DataRow>().Single();
            // txn_id is taken from the reply rather than the "client" value that was sent, and the
            // stored row must carry the same value.
            Assert.Equal(vlpAjout.txn_id, vlpLigne["txn_id"]);
            Assert.Equal(12.5, vlpLigne["amount"]);
            // The text date is stored as 13 December 2026, which shows that it is parsed day
            // first.
            Assert.Equal(new DateTime(2026, 12, 13), vlpLigne["payment_date"]);
            Assert.Equal("Anne", vlpLigne["name"]);
            string vlpId = vlpLigne["id_payment"].ToString();

            // The update reuses the id read back from the row. This time the amount uses a decimal
            // point, so both separators must be accepted.
            clsPayment vlpModification = Paiement("1", vlpId, vlpMihpayId, "Paul", "paul@exemple.fr");
            vlpModification.amount = "20.75";
            Assert.Equal("SUCCESS", new NorneLiaEcomServices().pvgMajpayment(new List<clsPayment> { vlpModification }).clsResultat.SL_CODEMESSAGE);
            vlpLigne = Requete("SELECT * FROM payment WHERE mihpay_id = @m", new NpgsqlParameter("@m", vlpMihpayId)).Rows.Cast<DataRow>().Single();
            Assert.Equal("Paul", vlpLigne["name"]);
            Assert.Equal(20.75, vlpLigne["amount"]);
            Assert.Equal("paul@exemple.fr", vlpLigne["email"]);

            // Deletion needs only TYPEOPERATION "2" and the id.
            clsPayment vlpSuppression = new clsPayment { clsObjetEnvoi = new clsObjetEnvoi { TYPEOPERATION = "2" }, id_payment = vlpId };
            Assert.Equal("SUCCESS", new NorneLiaEcomServices().pvgMajpayment(new List<clsPayment> { vlpSuppression }).clsResultat.SL_CODEMESSAGE);
            Assert.Empty(Requete("SELECT * FROM payment WHERE mihpay_id = @m", new NpgsqlParameter("@m", vlpMihpayId)).Rows);
        }

        [Fact]
        public void Majpayment_Erreur_NeStockeRien()
        {
            string vlpMihpayId = Guid.NewGuid().ToString();
            // An empty email is rejected with GNE0001, and nothing is written.
            clsPayment vlpRetour = new NorneLiaEcomServices().pvgMajpayment(new List<clsPayment> { Paiement("0", null, vlpMihpayId, "Anne", "") });

            Assert.Equal("GNE0001", vlpRetour.clsResultat.SL_CODEMESSAGE);
            Assert.Equal("Mandatory input !!! email", vlpRetour.clsResultat.SL_MESSAGE);
            Assert.Empty(Requete("SELECT * FROM payment WHERE mihpay_id = @m", new NpgsqlParameter("@m", vlpMihpayId)).Rows);

            clsPayment vlpIllisible = Paiement("0", null, vlpMihpayId, "Paul", "paul@exemple.fr");
            vlpIllisible.amount = "douze";
            // A valid payment is followed by one with an unreadable amount. The reply reports
            // FALSE and neither row is stored, so the list is written all or nothing.
            vlpRetour = new NorneLiaEcomServices().pvgMajpayment(new List<clsPayment> { Paiement("0", null, vlpMihpayId, "Anne", "anne@exemple.fr"), vlpIllisible });

            Assert.Equal("FALSE", vlpRetour.clsResultat.SL_RESULTAT);
            Assert.Empty(Requete("SELECT * FROM payment WHERE mihpay_id = @m", new NpgsqlParameter("@m", vlpMihpayId)).Rows);
            // An empty list returns null rather than a clsPayment.
            Assert.Null(new NorneLiaEcomServices().pvgMajpayment(new List<clsPayment>()));
        }

        [Fact]
        public void Demarrage_ServiceRepondEnSoapSurSonAdresse()
        {
            // Starts the built host under mono with its console redirected, so the test can read
            // the address line and later send Enter.
            ProcessStartInfo vlpDemarrage = new ProcessStartInfo("mono", "NorneLiaEcomServices.exe")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false,
                RedirectStandardInput = true, RedirectStandardOutput = true
            };
            using (Process vlpService = Process.Start(vlpDemarrage))
            {
                // The first output line is the listening message, and word index 3 of it is the
                // address.
                string vlpAdresse = vlpService.StandardOutput.ReadLine().Split(' ')[3];
                // The client binding must match the host's BasicHttpBinding.
                INorneLiaEcomServices vlpClient = new ChannelFactory<INorneLiaEcomServices>(new BasicHttpBinding(), vlpAdresse).CreateChannel();

                Assert.Equal("GNE0280", vlpClient.pvgListeShippingPricingCombo(new List<clsObjetEnvoiListe> { Article("0", "-1") }).Single().clsResultat.SL_CODEMESSAGE);

                // An empty line ends the host's Console.ReadLine, which closes the service. The
                // process must then exit within 10 seconds.
                vlpService.StandardInput.WriteLine();
                Assert.True(vlpService.WaitForExit(10000));
            }
        }
    }
}

/*
 * Console host that exposes the service over plain SOAP at the address read from the
 * AdresseService setting, and runs until Enter is pressed.
 */
using System;
using System.Configuration;
using System.ServiceModel;

namespace WelleTia.WCF
{
    class Program
    {
        static void Main()
        {
            string vlpAdresse = ConfigurationManager.AppSettings["AdresseService"];
            // The using block closes the host once ReadLine returns.
            using (ServiceHost vlpHote = new ServiceHost(typeof(NorneLiaEcomServices), new Uri(vlpAdresse)))
            {
                vlpHote.AddServiceEndpoint(typeof(INorneLiaEcomServices), new BasicHttpBinding(), "");
                vlpHote.Open();
                // The test that starts this process takes the fourth space-separated word of this
                // line as the address, so three words must stay in front of it.
                Console.WriteLine("NorneLiaEcomServices listening on " + vlpAdresse + " ; press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}

/*
 * SOAP contract of the service: both operations take a list of items, and they answer with a list
 * of tariffs or a single payment.
 */
using System.Collections.Generic;
using System.ServiceModel;
using WelleTia.DTO;

namespace WelleTia.WCF
{
    [ServiceContract]
    public interface INorneLiaEcomServices
    {
        [OperationContract]
        List<clsShippingpricingtable> pvgListeShippingPricingCombo(List<clsObjetEnvoiListe> Objets);

        [OperationContract]
        clsPayment pvgMajpayment(List<clsPayment> Objets);
    }
}

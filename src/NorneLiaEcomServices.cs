/*
 * Lists shipping pricing rows, and saves payments and returns a generated transaction id with a
 * hash. Both operations first copy OE_D and OE_X from app settings into the shared clsDonnee and
 * switch the thread culture to fr-FR. They then check every input item before any database work
 * and return at once with a single GNE0001 result on the first failure. Otherwise they open one
 * transaction on clsDonnee, call a WSBLL class for each item and close the transaction in finally.
 * Outcomes reach the caller through clsResultat fields on the returned DTOs rather than through
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Configuration;


using System.Threading;
using WelleTia.DTO;
using WelleTia.BOJ;
using WelleTia.DTO.Common;
using WelleTia.WSTOOLS;
using WelleTia.WSBLL;
using clsPayment = WelleTia.DTO.clsPayment;
using clsShippingpricingtable = WelleTia.DTO.clsShippingpricingtable;
using clsObjetEnvoi = WelleTia.BOJ.clsObjetEnvoi;



namespace WelleTia.WCF
{
    public partial class NorneLiaEcomServices : INorneLiaEcomServices
    {
        /// <summary>
        /// Returns a flat list: for each request item, one entry per row loaded, or a single
        /// GNE0280 entry when nothing came back. Exceptions add an entry whose SL_RESULTAT is
        /// "FALSE". Entries carry no link to the item that produced them, so callers must read
        /// clsResultat on each one.
        /// </summary>
        public List<clsShippingpricingtable> pvgListeShippingPricingCombo( List<clsObjetEnvoiListe> Objets )
        {
            // Holds the flag and data set of the latest BLL call; the finally block reads its
            // OR_BOOLEEN to close the transaction.
            clsObjetRetour ObjDataSetRetourFonction = new clsObjetRetour();
            clsObjetEnvoi ObjDataSetEnvoiFonction = new clsObjetEnvoi();

            // These settings are read on every call and copied into clsDonnee before
            // pvgDemarrerTransaction, so the data layer sees them for the whole transaction.
            ObjDataSetEnvoiFonction.OE_D = ConfigurationManager.AppSettings["OE_D"];
            ObjDataSetEnvoiFonction.OE_X = ConfigurationManager.AppSettings["OE_X"];

            clsDonnee.vogCleCryptage = ObjDataSetEnvoiFonction.OE_D ;
            clsDonnee.vogUtilisateur = ObjDataSetEnvoiFonction.OE_X ;

            List<clsShippingpricingtable> objlstGNShippingPricingTable = new List<clsShippingpricingtable>();
            // fr-FR stays the thread culture for the rest of the call, so ToString and Parse use
            // comma decimals and day-first dates; for example a decimal 12.5 read below becomes
            // "12,5".
            System.Globalization.CultureInfo CulturInfo = new CultureInfo("fr-FR");
            Thread.CurrentThread.CurrentCulture = CulturInfo;

            #region Verification des objets obligatoire
            // Every item is checked before the transaction opens, so one bad item rejects the
            // whole request and no item is processed.
            foreach (clsObjetEnvoiListe clsObjetEnvoiListe in Objets)
            {
                if (clsObjetEnvoiListe.clsObjetEnvoi == null)
                {
                    clsShippingpricingtable objGNShippingPricingTable = new clsShippingpricingtable();
                    objGNShippingPricingTable.clsResultat = new clsResultat();
                    objGNShippingPricingTable.clsResultat.SL_CODEMESSAGE = "GNE0001";
                    objGNShippingPricingTable.clsResultat.SL_RESULTAT = "FALSE";
                    objGNShippingPricingTable.clsResultat.SL_MESSAGE = "Mandatory input !!! clsObjetEnvoi";
                    objlstGNShippingPricingTable.Add(objGNShippingPricingTable);
                    // The returned list holds only this error entry, whatever position the failing
                    // item had.
                    return objlstGNShippingPricingTable;

                }

                // TYPEOPERATION must be non-empty here even though the loading step below never
                // reads it.
                if(string.IsNullOrEmpty(clsObjetEnvoiListe.clsObjetEnvoi.TYPEOPERATION))
                {
                    clsShippingpricingtable objGNShippingPricingTable = new clsShippingpricingtable();
                    objGNShippingPricingTable.clsResultat = new clsResultat();
                    objGNShippingPricingTable.clsResultat.SL_CODEMESSAGE = "GNE0001";
                    objGNShippingPricingTable.clsResultat.SL_RESULTAT = "FALSE";
                    objGNShippingPricingTable.clsResultat.SL_MESSAGE = "Mandatory input !!! TYPEOPERATION";
                    objlstGNShippingPricingTable.Add(objGNShippingPricingTable);
                    return objlstGNShippingPricingTable;

                }
            }
            #endregion



            try
            {
                // One transaction covers all items and is closed once in finally, so every item's
                // load runs inside it.
                clsDonnee.pvgDemarrerTransaction();

                foreach (clsObjetEnvoiListe clsObjetEnvoiListe in Objets)
                {
                    // A fresh envelope per item carries only OE_PARAM; the OE_D and OE_X values
                    // reach the data layer through clsDonnee instead.
                    ObjDataSetEnvoiFonction = new clsObjetEnvoi();

                    clsShippingpricingtableWSBLL ObjGNShippingPricingTable = new clsShippingpricingtableWSBLL();

                    ObjDataSetEnvoiFonction.OE_PARAM = clsObjetEnvoiListe.OE_PARAM;

                    // The data set from pvgChargerDansDataSetPourCombo is stored with a true flag,
                    // then OR_BOOLEEN and OR_DATASET are read back below; Tables[0] is expected to
                    // exist in that data set.
                    ObjDataSetRetourFonction.SetValue(true, ObjGNShippingPricingTable.pvgChargerDansDataSetPourCombo(clsDonnee, ObjDataSetEnvoiFonction), "Operation successfully completed !!!");

                    if (ObjDataSetRetourFonction.OR_BOOLEEN)
                    {
                        if (ObjDataSetRetourFonction.OR_DATASET.Tables[0].Rows.Count > 0)
                        {
                            // Each row becomes its own success entry, so an item whose query
                            // returns three rows adds three entries.
                            foreach (DataRow rowShippingPricingTable in ObjDataSetRetourFonction.OR_DATASET.Tables[0].Rows)
                            {
                                clsShippingpricingtable objGNShippingPricingTable = new clsShippingpricingtable();

                                objGNShippingPricingTable.clsResultat = new clsResultat();
                                // Both columns go through ToString under fr-FR, so a numeric
                                // amount comes back as text with a comma separator.
                                objGNShippingPricingTable.Sh_IdShippingPricing = rowShippingPricingTable["Sh_IdShippingPricing"].ToString();
                                objGNShippingPricingTable.Sh_AmountShippingPricing = rowShippingPricingTable["Sh_AmountShippingPricing"].ToString();


                                objGNShippingPricingTable.clsResultat.SL_CODEMESSAGE = "SUCCESS";
                                objGNShippingPricingTable.clsResultat.SL_RESULTAT = "TRUE";
                                objGNShippingPricingTable.clsResultat.SL_MESSAGE = "Operation successfully completed !!!";
                                objlstGNShippingPricingTable.Add(objGNShippingPricingTable);

                            }
                        }
                        else
                        {
                            clsShippingpricingtable objGNShippingPricingTable = new clsShippingpricingtable();
                            objGNShippingPricingTable.clsResultat = new clsResultat();
                            // GNE0280 marks an empty result for this item only; the loop goes on
                            // with the next item.
                            objGNShippingPricingTable.clsResultat.SL_CODEMESSAGE = "GNE0280";
                            objGNShippingPricingTable.clsResultat.SL_RESULTAT = "FALSE";
                            objGNShippingPricingTable.clsResultat.SL_MESSAGE = "No items found !!!";
                            objlstGNShippingPricingTable.Add(objGNShippingPricingTable);
                        }

                    }
                    else
                    {

                        // Reached when OR_BOOLEEN reads false after SetValue; it is reported
                        // exactly like an empty result.
                        clsShippingpricingtable objGNShippingPricingTable = new clsShippingpricingtable();
                        objGNShippingPricingTable.clsResultat = new clsResultat();
                        objGNShippingPricingTable.clsResultat.SL_CODEMESSAGE = "GNE0280";
                        objGNShippingPricingTable.clsResultat.SL_RESULTAT = "FALSE";
                        objGNShippingPricingTable.clsResultat.SL_MESSAGE = "No items found !!!";
                        objlstGNShippingPricingTable.Add(objGNShippingPricingTable);

                    }
                }


            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                // Database errors give one entry with the exception message and no SL_CODEMESSAGE;
                // entries already added for earlier items remain in the list.
                clsShippingpricingtable objGNShippingPricingTable = new clsShippingpricingtable();
                objGNShippingPricingTable.clsResultat = new clsResultat();
                objGNShippingPricingTable.clsResultat.SL_RESULTAT = "FALSE";
                objGNShippingPricingTable.clsResultat.SL_MESSAGE = ex.Message;
                objlstGNShippingPricingTable.Add(objGNShippingPricingTable);

            }
            catch (Exception ex)
            {
                // Other exceptions are reported in the same shape, so callers can only tell them
                // apart by SL_MESSAGE.
                clsShippingpricingtable objGNShippingPricingTable = new clsShippingpricingtable();
                objGNShippingPricingTable.clsResultat = new clsResultat();
                objGNShippingPricingTable.clsResultat.SL_RESULTAT = "FALSE";
                objGNShippingPricingTable.clsResultat.SL_MESSAGE = ex.Message;
                objlstGNShippingPricingTable.Add(objGNShippingPricingTable);

            }
            finally
            {
                // The flag passed is the negation of OR_BOOLEEN as last set by SetValue.
                clsDonnee.pvgTerminerTransaction(!ObjDataSetRetourFonction.OR_BOOLEEN);
            }

            return objlstGNShippingPricingTable;
        }




        /// <summary>
        /// Maps each DTO onto a WelleTia.BOJ.clsPayment, gives it a new GUID txn_id, computes a
        /// hash with HashCal1 and saves it through clsPaymentWSBLL.pvgMiseajour inside one
        /// transaction. One clsPayment is returned even for several inputs: the first success
        /// entry, or the last entry when OR_BOOLEEN ends false.
        /// </summary>
        public clsPayment pvgMajpayment(List<clsPayment> Objets)
        {

            clsObjetRetour ObjDataSetRetourFonction = new clsObjetRetour();
            clsObjetEnvoi ObjDataSetEnvoiFonction = new clsObjetEnvoi();

            ObjDataSetEnvoiFonction.OE_D = ConfigurationManager.AppSettings["OE_D"];
            ObjDataSetEnvoiFonction.OE_X = ConfigurationManager.AppSettings["OE_X"];

            clsDonnee.vogCleCryptage = ObjDataSetEnvoiFonction.OE_D;
            clsDonnee.vogUtilisateur = ObjDataSetEnvoiFonction.OE_X;

            // Results are appended here; only one element is picked as the return value.
            List<clsPayment> objlstGNPayment = new  List<clsPayment>();
            System.Globalization.CultureInfo CulturInfo = new CultureInfo("fr-FR");
            Thread.CurrentThread.CurrentCulture = CulturInfo;

            #region Verification des objets obligatoire
            // Rules depend on TYPEOPERATION: "1" and "2" need id_payment, while "0" and "1" need
            // amount, email, mihpay_id, mode, name, payment_date, payment_status, phone,
            // product_info and txn_id. So "1" needs every field, "2" only id_payment, "0" all but
            // id_payment, and any other value passes once TYPEOPERATION is non-empty.
            foreach (clsPayment clsPayment in Objets)
            {
                if (clsPayment.clsObjetEnvoi == null)
                {
                    clsPayment objGNPayment = new clsPayment();
                    objGNPayment.clsResultat = new clsResultat();
                    objGNPayment.clsResultat.SL_CODEMESSAGE = "GNE0001";
                    objGNPayment.clsResultat.SL_RESULTAT = "FALSE";
                    objGNPayment.clsResultat.SL_MESSAGE = "Mandatory input !!! clsObjetEnvoi";
                    objlstGNPayment.Add(objGNPayment);
                    // [0] is the entry just added, since the list stays empty during validation.
                    return objlstGNPayment[0];
                }

                if(string.IsNullOrEmpty(clsPayment.clsObjetEnvoi.TYPEOPERATION))
                {
                    clsPayment objGNPayment = new clsPayment();
                    objGNPayment.clsResultat = new clsResultat();
                    objGNPayment.clsResultat.SL_CODEMESSAGE = "GNE0001";
                    objGNPayment.clsResultat.SL_RESULTAT = "FALSE";
                    objGNPayment.clsResultat.SL_MESSAGE = "Mandatory input !!! TYPEOPERATION";
                    objlstGNPayment.Add(objGNPayment);
                    return objlstGNPayment[0]; 
                }

                // Checks run in this order, so the message names the first missing field in that
                // sequence.
                if ( string.IsNullOrEmpty(clsPayment.id_payment) && (clsPayment.clsObjetEnvoi.TYPEOPERATION == "1" ||  clsPayment.clsObjetEnvoi.TYPEOPERATION == "2"))
                {
                    clsPayment objGNPayment = new clsPayment();
                    objGNPayment.clsResultat = new clsResultat();
                    objGNPayment.clsResultat.SL_CODEMESSAGE = "GNE0001";
                    objGNPayment.clsResultat.SL_RESULTAT = "FALSE";
                    objGNPayment.clsResultat.SL_MESSAGE = "Mandatory input !!! id_payment";
                    objlstGNPayment.Add(objGNPayment);
                    return objlstGNPayment[0]; 

                }
                // For TYPEOPERATION "2" amount may be empty; the mapping below then skips parsing
                // it.
                if (string.IsNullOrEmpty(clsPayment.amount) && (clsPayment.clsObjetEnvoi.TYPEOPERATION == "0" ||  clsPayment.clsObjetEnvoi.TYPEOPERATION == "1"))
                {
                    clsPayment objGNPayment = new clsPayment();
                    objGNPayment.clsResultat = new clsResultat();
                    objGNPayment.clsResultat.SL_CODEMESSAGE = "GNE0001";
                    objGNPayment.clsResultat.SL_RESULTAT = "FALSE";
                    objGNPayment.clsResultat.SL_MESSAGE = "Mandatory input !!! amount";
                    objlstGNPayment.Add(objGNPayment);
                    return objlstGNPayment[0]; 

                }
                if (string.IsNullOrEmpty(clsPayment.email) && (clsPayment.clsObjetEnvoi.TYPEOPERATION == "0" ||  clsPayment.clsObjetEnvoi.TYPEOPERATION == "1"))
                {
                    clsPayment objGNPayment = new clsPayment();
                    objGNPayment.clsResultat = new clsResultat();
                    objGNPayment.clsResultat.SL_CODEMESSAGE = "GNE0001";
                    objGNPayment.clsResultat.SL_RESULTAT = "FALSE";
                    objGNPayment.clsResultat.SL_MESSAGE = "Mandatory input !!! email";
                    objlstGNPayment.Add(objGNPayment);
                    return objlstGNPayment[0]; 

                }
                if (string.IsNullOrEmpty(clsPayment.mihpay_id) && (clsPayment.clsObjetEnvoi.TYPEOPERATION == "0" ||  clsPayment.clsObjetEnvoi.TYPEOPERATION == "1"))
                {
                    clsPayment objGNPayment = new clsPayment();
                    objGNPayment.clsResultat = new clsResultat();
                    objGNPayment.clsResultat.SL_CODEMESSAGE = "GNE0001";
                    objGNPayment.clsResultat.SL_RESULTAT = "FALSE";
                    objGNPayment.clsResultat.SL_MESSAGE = "Mandatory input !!! mihpay_id";
                    objlstGNPayment.Add(objGNPayment);
                    return objlstGNPayment[0]; 

                }
                if (string.IsNullOrEmpty(clsPayment.mode) && (clsPayment.clsObjetEnvoi.TYPEOPERATION == "0" ||  clsPayment.clsObjetEnvoi.TYPEOPERATION == "1"))
                {
                    clsPayment objGNPayment = new clsPayment();
                    objGNPayment.clsResultat = new clsResultat();
                    objGNPayment.clsResultat.SL_CODEMESSAGE = "GNE0001";
                    objGNPayment.clsResultat.SL_RESULTAT = "FALSE";
                    objGNPayment.clsResultat.SL_MESSAGE = "Mandatory input !!! mode";
                    objlstGNPayment.Add(objGNPayment);
                    return objlstGNPayment[0]; 

                }
                if (string.IsNullOrEmpty(clsPayment.name) && (clsPayment.clsObjetEnvoi.TYPEOPERATION == "0" ||  clsPayment.clsObjetEnvoi.TYPEOPERATION == "1"))
                {
                    clsPayment objGNPayment = new clsPayment();
                    objGNPayment.clsResultat = new clsResultat();
                    objGNPayment.clsResultat.SL_CODEMESSAGE = "GNE0001";
                    objGNPayment.clsResultat.SL_RESULTAT = "FALSE";
                    objGNPayment.clsResultat.SL_MESSAGE = "Mandatory input !!! name";
                    objlstGNPayment.Add(objGNPayment);
                    return objlstGNPayment[0]; 

                }
                if (string.IsNullOrEmpty(clsPayment.payment_date) && (clsPayment.clsObjetEnvoi.TYPEOPERATION == "0" ||  clsPayment.clsObjetEnvoi.TYPEOPERATION == "1"))
                {
                    clsPayment objGNPayment = new clsPayment();
                    objGNPayment.clsResultat = new clsResultat();
                    objGNPayment.clsResultat.SL_CODEMESSAGE = "GNE0001";
                    objGNPayment.clsResultat.SL_RESULTAT = "FALSE";
                    objGNPayment.clsResultat.SL_MESSAGE = "Mandatory input !!! payment_date";
                    objlstGNPayment.Add(objGNPayment);
                    return objlstGNPayment[0]; 

                }
                if (string.IsNullOrEmpty(clsPayment.payment_status) && (clsPayment.clsObjetEnvoi.TYPEOPERATION == "0" ||  clsPayment.clsObjetEnvoi.TYPEOPERATION == "1"))
                {
                    clsPayment objGNPayment = new clsPayment();
                    objGNPayment.clsResultat = new clsResultat();
                    objGNPayment.clsResultat.SL_CODEMESSAGE = "GNE0001";
                    objGNPayment.clsResultat.SL_RESULTAT = "FALSE";
                    objGNPayment.clsResultat.SL_MESSAGE = "Mandatory input !!! payment_status";
                    objlstGNPayment.Add(objGNPayment);
                    return objlstGNPayment[0]; 

                }
                if (string.IsNullOrEmpty(clsPayment.phone) && (clsPayment.clsObjetEnvoi.TYPEOPERATION == "0" ||  clsPayment.clsObjetEnvoi.TYPEOPERATION == "1"))
                {
                    clsPayment objGNPayment = new clsPayment();
                    objGNPayment.clsResultat = new clsResultat();
                    objGNPayment.clsResultat.SL_CODEMESSAGE = "GNE0001";
                    objGNPayment.clsResultat.SL_RESULTAT = "FALSE";
                    objGNPayment.clsResultat.SL_MESSAGE = "Mandatory input !!! phone";
                    objlstGNPayment.Add(objGNPayment);
                    return objlstGNPayment[0]; 

                }
                if (string.IsNullOrEmpty(clsPayment.product_info) && (clsPayment.clsObjetEnvoi.TYPEOPERATION == "0" ||  clsPayment.clsObjetEnvoi.TYPEOPERATION == "1"))
                {
                    clsPayment objGNPayment = new clsPayment();
                    objGNPayment.clsResultat = new clsResultat();
                    objGNPayment.clsResultat.SL_CODEMESSAGE = "GNE0001";
                    objGNPayment.clsResultat.SL_RESULTAT = "FALSE";
                    objGNPayment.clsResultat.SL_MESSAGE = "Mandatory input !!! product_info";
                    objlstGNPayment.Add(objGNPayment);
                    return objlstGNPayment[0]; 

                }
                // txn_id is required for "0" and "1" even though the value is replaced by a new
                // GUID before saving.
                if (string.IsNullOrEmpty(clsPayment.txn_id) && (clsPayment.clsObjetEnvoi.TYPEOPERATION == "0" ||  clsPayment.clsObjetEnvoi.TYPEOPERATION == "1"))
                {
                    clsPayment objGNPayment = new clsPayment();
                    objGNPayment.clsResultat = new clsResultat();
                    objGNPayment.clsResultat.SL_CODEMESSAGE = "GNE0001";
                    objGNPayment.clsResultat.SL_RESULTAT = "FALSE";
                    objGNPayment.clsResultat.SL_MESSAGE = "Mandatory input !!! txn_id";
                    objlstGNPayment.Add(objGNPayment);
                    return objlstGNPayment[0]; 

                }
                
            }
            #endregion



            try
            {
                // hash is recomputed per item; only a successful item copies its own value into
                // its result entry.
                String hash = "";
                clsDonnee.pvgDemarrerTransaction();

                foreach (clsPayment clsPayment in Objets)
                {

                    // The envelope passed to pvgMiseajour has no fields set; the payment data
                    // travels in ObjGNBPayment.
                    ObjDataSetEnvoiFonction = new clsObjetEnvoi();

                    clsPaymentWSBLL ObjGNPayment = new clsPaymentWSBLL();
                    WelleTia.BOJ.clsPayment ObjGNBPayment = new WelleTia.BOJ.clsPayment();

                    ObjGNBPayment.id_payment = clsPayment.id_payment;
                    // Under the fr-FR thread culture the decimal separator is a comma, so dots are
                    // swapped first: "12.50" becomes "12,50" and parses to 12.5; an amount already
                    // written with a comma parses the same way.
                    if (!string.IsNullOrEmpty(clsPayment.amount)) ObjGNBPayment.amount =  double.Parse(clsPayment.amount.Replace('.', ','));
                    ObjGNBPayment.email =  clsPayment.email;
                    ObjGNBPayment.mihpay_id =  clsPayment.mihpay_id;
                    ObjGNBPayment.mode =  clsPayment.mode;
                    ObjGNBPayment.name =  clsPayment.name;
                    // DateTime.Parse uses the fr-FR thread culture, so numeric dates are read day
                    // first.
                    if (!string.IsNullOrEmpty(clsPayment.payment_date)) ObjGNBPayment.payment_date = DateTime.Parse(clsPayment.payment_date);
                    ObjGNBPayment.payment_status = clsPayment.payment_status;
                    ObjGNBPayment.phone = clsPayment.phone;
                    ObjGNBPayment.product_info = clsPayment.product_info;
                    ObjGNBPayment.txn_id = clsPayment.txn_id;
                    ObjGNBPayment.TYPEOPERATION = clsPayment.clsObjetEnvoi.TYPEOPERATION;
                    // The txn_id copied from the input above is overwritten here, so every saved
                    // payment gets a server-generated GUID, which is also the txn_id the caller
                    // receives back.
                    ObjGNBPayment.txn_id = Guid.NewGuid().ToString();

                    // The amount is formatted with InvariantCulture, so 12.5 enters the hash as
                    // "12.5" rather than fr-FR "12,5". The arguments go in the order: first fixed
                    // string, txn_id, amount, product_info, name, email, second fixed string.
                    hash = HashCal1("MERCHANT_KEY_PLACEHOLDER", ObjGNBPayment.txn_id, ObjGNBPayment.amount.ToString(CultureInfo.InvariantCulture), ObjGNBPayment.product_info, ObjGNBPayment.name, ObjGNBPayment.email , "MERCHANT_SALT_PLACEHOLDER" );

                    // The save result is wrapped with a true flag; OR_BOOLEEN then decides whether
                    // this item adds an entry.
                    ObjDataSetRetourFonction.SetValue(true, ObjGNPayment.pvgMiseajour(clsDonnee , ObjGNBPayment , ObjDataSetEnvoiFonction), "Operation successfully completed !!!");

                    // Only saved items add an entry, carrying the new txn_id and the hash computed
                    // from the same values.
                    if (ObjDataSetRetourFonction.OR_BOOLEEN)
                    {
                            clsPayment objGNPayment = new clsPayment();

                            objGNPayment.clsResultat = new clsResultat();
                            objGNPayment.txn_id = ObjGNBPayment.txn_id;
                            objGNPayment.hash = hash;
                            objGNPayment.clsResultat.SL_CODEMESSAGE = "SUCCESS";
                            objGNPayment.clsResultat.SL_RESULTAT = "TRUE";
                            objGNPayment.clsResultat.SL_MESSAGE = "Operation successfully completed !!!";
                            objlstGNPayment.Add(objGNPayment);
                    }
                }


            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                // Forcing OR_BOOLEEN to false sends both the finally block and the return down the
                // error path; the entry added here is last in the list, which LastOrDefault then
                // picks.
                ObjDataSetRetourFonction.OR_BOOLEEN = false;
                clsPayment objGNPayment = new clsPayment();
                objGNPayment.clsResultat = new clsResultat();
                objGNPayment.clsResultat.SL_RESULTAT = "FALSE";
                objGNPayment.clsResultat.SL_MESSAGE = ex.Message;
                objlstGNPayment.Add(objGNPayment);

            }
            catch (Exception ex)
            {
                // Same handling as the database error: the exception message goes into SL_MESSAGE
                // and no SL_CODEMESSAGE is set.
                ObjDataSetRetourFonction.OR_BOOLEEN = false;
                clsPayment objGNPayment = new clsPayment();
                objGNPayment.clsResultat = new clsResultat();
                objGNPayment.clsResultat.SL_RESULTAT = "FALSE";
                objGNPayment.clsResultat.SL_MESSAGE = ex.Message;
                objlstGNPayment.Add(objGNPayment);

            }
            finally
            {
                // The flag passed is the negation of OR_BOOLEEN, which either catch block has set
                // to false.
                clsDonnee.pvgTerminerTransaction(!ObjDataSetRetourFonction.OR_BOOLEEN);
            }

            // Example: two items saved and then an exception on the third give [ok, ok, error];
            // OR_BOOLEEN is false, so the error entry is returned. When every item is saved, the
            // first item's txn_id and hash are returned and the others are dropped.
            return ObjDataSetRetourFonction.OR_BOOLEEN ? objlstGNPayment[0] : objlstGNPayment.LastOrDefault();
        }

    }
}

/*
 * Data layer for tariffs and payments. Each method builds a parameterised PostgreSQL query and
 * runs it through the caller's clsDonnee. The query therefore executes on the connection and
 * transaction the caller opened with pvgDemarrerTransaction, and it is committed or rolled back
 * only when the caller ends that transaction. Results come back as a DataSet whose first table
 * holds the selected or affected rows.
 */
using System;
using System.Data;
using System.Linq;
using Npgsql;
using WelleTia.BOJ;
using WelleTia.WSTOOLS;

namespace WelleTia.WSBLL
{
    public class clsShippingpricingtableWSBLL
    {
        // OE_PARAM[0] : l'identifiant du tarif voulu ; vide ou absent, tous les tarifs
        public DataSet pvgChargerDansDataSetPourCombo(clsDonnee clsDonnee, clsObjetEnvoi clsObjetEnvoi)
        {
            // An empty parameter makes the first condition true, so every tariff is returned.
            // Otherwise the id is compared as text: OE_PARAM ["5"] returns only tariff 5, and
            // ["-1"] returns an empty table. A null OE_PARAM and an empty array both become "".
            return clsDonnee.pvgChargerDansDataSet(
                "SELECT Sh_IdShippingPricing, Sh_AmountShippingPricing FROM shippingpricingtable " +
                "WHERE @Sh_IdShippingPricing = '' OR CAST(Sh_IdShippingPricing AS varchar) = @Sh_IdShippingPricing " +
                "ORDER BY Sh_IdShippingPricing",
                new NpgsqlParameter("@Sh_IdShippingPricing", clsObjetEnvoi.OE_PARAM?.FirstOrDefault() ?? ""));
        }
    }

    public class clsPaymentWSBLL
    {
        // TYPEOPERATION : "0" ajout, "1" modification, "2" suppression du paiement id_payment
        public DataSet pvgMiseajour(clsDonnee clsDonnee, clsPayment clsPayment, clsObjetEnvoi clsObjetEnvoi)
        {
            // A delete needs only id_payment. RETURNING * yields the removed row, or an empty
            // table when no id matches.
            if (clsPayment.TYPEOPERATION == "2")
                return clsDonnee.pvgChargerDansDataSet("DELETE FROM payment WHERE CAST(id_payment AS varchar) = @id_payment RETURNING *",
                    new NpgsqlParameter("@id_payment", clsPayment.id_payment));

            // Only "0" inserts; any other code, including "1" or null, runs the update. The insert
            // leaves id_payment to the database and reads it back through RETURNING *.
            string vlpRequete = clsPayment.TYPEOPERATION == "0"
                ? "INSERT INTO payment (amount, email, mihpay_id, mode, name, payment_date, payment_status, phone, product_info, txn_id) " +
                    "VALUES (@amount, @email, @mihpay_id, @mode, @name, @payment_date, @payment_status, @phone, @product_info, @txn_id) RETURNING *"
                : "UPDATE payment SET amount = @amount, email = @email, mihpay_id = @mihpay_id, mode = @mode, name = @name, " +
                    "payment_date = @payment_date, payment_status = @payment_status, phone = @phone, product_info = @product_info, txn_id = @txn_id " +
                    "WHERE CAST(id_payment AS varchar) = @id_payment RETURNING *";

            // One parameter list serves both statements. @id_payment is there for the update's
            // WHERE clause, and a null id is sent as DBNull. amount and payment_date are passed as
            // double and DateTime, so PostgreSQL receives typed values rather than text.
            return clsDonnee.pvgChargerDansDataSet(vlpRequete,
                new NpgsqlParameter("@id_payment", (object)clsPayment.id_payment ?? DBNull.Value),
                new NpgsqlParameter("@amount", clsPayment.amount),
                new NpgsqlParameter("@email", clsPayment.email),
                new NpgsqlParameter("@mihpay_id", clsPayment.mihpay_id),
                new NpgsqlParameter("@mode", clsPayment.mode),
                new NpgsqlParameter("@name", clsPayment.name),
                new NpgsqlParameter("@payment_date", clsPayment.payment_date),
                new NpgsqlParameter("@payment_status", clsPayment.payment_status),
                new NpgsqlParameter("@phone", clsPayment.phone),
                new NpgsqlParameter("@product_info", clsPayment.product_info),
                new NpgsqlParameter("@txn_id", clsPayment.txn_id));
        }
    }
}

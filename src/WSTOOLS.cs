/*
 * Support types for the service: clsObjetRetour pairs a success flag with a DataSet, and clsDonnee
 * owns the single PostgreSQL connection and transaction used by one service call. The calls must
 * run in order: pvgDemarrerTransaction first, then any number of pvgChargerDansDataSet calls, then
 * pvgTerminerTransaction, which commits or rolls back and closes the connection.
 */
using System.Configuration;
using System.Data;
using Npgsql;

namespace WelleTia.WSTOOLS
{
    public class clsObjetRetour
    {
        public bool OR_BOOLEEN { get; set; }
        public DataSet OR_DATASET { get; set; }

        public void SetValue(bool vppBooleen, DataSet vppDataSet, string vppMessage)
        {
            OR_BOOLEEN = vppBooleen;
            OR_DATASET = vppDataSet;
        }
    }

    // Acces aux donnees PostgreSQL : une connexion et une transaction par appel du service
    public class clsDonnee
    {
        public string vogCleCryptage { get; set; }
        public string vogUtilisateur { get; set; }

        private NpgsqlConnection vapConnexion;
        private NpgsqlTransaction vapTransaction;

        public void pvgDemarrerTransaction()
        {
            // The NorneLiaEcom connection string is read from the application configuration on
            // every start.
            vapConnexion = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["NorneLiaEcom"].ConnectionString);
            vapConnexion.Open();
            vapTransaction = vapConnexion.BeginTransaction();
        }

        // vppAnnuler : true annule la transaction, false la valide
        public void pvgTerminerTransaction(bool vppAnnuler)
        {
            // Without an open transaction, ending does nothing, so a second call after the first
            // simply returns.
            if (vapTransaction == null)
                return;
            if (vppAnnuler)
                vapTransaction.Rollback();
            else
                vapTransaction.Commit();
            vapConnexion.Close();
            // Clearing the field is what lets a repeated call return at the check above.
            vapTransaction = null;
        }

        public DataSet pvgChargerDansDataSet(string vppRequete, params NpgsqlParameter[] vppParametres)
        {
            DataSet vlpDataSet = new DataSet();
            // The command is enlisted in the current transaction, so under PostgreSQL's default
            // isolation its changes become visible to other connections only after
            // pvgTerminerTransaction(false).
            using (NpgsqlCommand vlpCommande = new NpgsqlCommand(vppRequete, vapConnexion, vapTransaction))
            {
                vlpCommande.Parameters.AddRange(vppParametres);
                // The connection is already open, so the adapter leaves it open. A DELETE, INSERT
                // or UPDATE with RETURNING also fills a table this way.
                new NpgsqlDataAdapter(vlpCommande).Fill(vlpDataSet);
            }
            return vlpDataSet;
        }
    }
}

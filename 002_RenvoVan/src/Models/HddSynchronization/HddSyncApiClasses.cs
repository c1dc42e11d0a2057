/*
 * Describes a sync request: database access, given either as one connection string or as server,
 * name, user and password; service credentials; an OkulId; run options; and a typed Parameters
 * payload. DevamDevamsizlikParameter is one such payload, a start and finish date with a list of
 * GUIDs.
 */
using System;
using System.Collections.Generic;

namespace RenvoVan.Models.HddSynchronization
{
    public class HddSyncApiRequest<T>
    {
        public string DbServerAddress { get; set; }
        public string DbName { get; set; }
        public string DbUserName { get; set; }
        public string DbPassword { get; set; }
        public string ConnectionString { get; set; }
        public string MebKodu { get; set; }
        public string ServicePassword { get; set; }
        public Guid OkulId { get; set; }
        public bool DevamDevamsizlikEnabled { get; set; }
        public DbClientType ClientType { get; set; }
        public DbProviderType ProviderType { get; set; }
        public int calismaNo { get; set; } =1;
        public bool DbRollbackAllOnError { get; set; } = true;
        public bool StopOnFirstError { get; set; } = true;

        public T Parameters { get; set; }
        public List<Guid> SecilenOgretmenler { get; set; }
        public bool DersProgramiDerslerSelected { get; set; }


        /// <summary>
        /// Returns true only when the database is described and MebKodu, ServicePassword and a
        /// non-empty OkulId are all present. The database counts as described when ConnectionString
        /// is set, or when all four of server, name, user and password are set. Example: with an
        /// empty ConnectionString and DbName missing, bRet becomes true, so the method returns
        /// false even if every other field is filled.
        /// </summary>
        public bool CheckRequestIsValid()
        {
            bool bRet = false;
            // A non-empty ConnectionString takes precedence, and the four separate database fields
            // are then not checked at all.
            if (String.IsNullOrEmpty(this.ConnectionString))
            {
                bRet = String.IsNullOrEmpty(this.DbServerAddress) ||
                       String.IsNullOrEmpty(this.DbName) ||
                       String.IsNullOrEmpty(this.DbUserName) ||
                       String.IsNullOrEmpty(this.DbPassword);
            }
            bRet = bRet || String.IsNullOrEmpty(this.MebKodu) || String.IsNullOrEmpty(this.ServicePassword)
                        || this.OkulId == Guid.Empty;
            return !bRet;
        }

    }

    public class DevamDevamsizlikParameter
    {
        public DateTime StartDate { get; set; }
        public DateTime FinishDate { get; set; }
        public List<Guid> SinifList { get; set; }
    }
}

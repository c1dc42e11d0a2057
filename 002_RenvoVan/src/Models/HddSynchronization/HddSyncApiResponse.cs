/*
 * Collects the outcome of one sync run for items of type T: all items, the subsets that are new,
 * updated, ignored or warned about, per-item errors and one server-level exception. ResultType is
 * derived from those errors unless it is set explicitly.
 */
using System;
using System.Collections.Generic;

namespace RenvoVan.Models.HddSynchronization

{
    public class HddSyncApiResponse<T> where T : HddResultXmlAttributeBase
    {
        public List<T> AllList { get; set; } = new List<T>();
      
        public List<T> NewAddedList { get; set; } = new List<T>();
        public List<T> UpdatedList { get; set; } = new List<T>();
        public List<T> IgnoredList { get; set; } = new List<T>();
        public List<T> WarningList { get; set; } = new List<T>();
        public List<HddSyncException<T>> ErrorList { get; set; } = new List<HddSyncException<T>>();

        private ApiResultType _ResultType;
        public ApiResultType ResultType
        {
            get
            {
                // An unset ResultType is computed from the errors: with no errors it is
                // Successful, with only item errors it is CompletedWithErrors, and with any
                // ServerError it is Failed. Explicitly setting the enum's default value has the
                // same effect as never setting it.
                if (this._ResultType == default(ApiResultType))
                    return this.ErrorFound ? (this.ServerError == null ? ApiResultType.CompletedWithErrors : ApiResultType.Failed) : ApiResultType.Successful;
                return this._ResultType;
            }
            set => this._ResultType = value;
        }

        public bool ErrorFound { get => ErrorList.Count > 0 || ServerError != null; }
        public Exception ServerError { get; set; }

        public bool DevamDevamsizlikEnabled { get; set; }

        public void AddErrorToList(HddSyncException<T> HddSenkEx)
        {
            this.ErrorList.Add(HddSenkEx);
        }

        /// <summary>
        /// Empties the four outcome lists but keeps AllList, ErrorList and ServerError, so after a
        /// rollback only the errors and the full item list remain reported.
        /// </summary>
        public void SetDbRollback()
        {
            this.NewAddedList.Clear();
            this.UpdatedList.Clear();
            this.IgnoredList.Clear();
            this.WarningList.Clear();
        }
    }
}

/*
 * A List of sync records that compares itself with a newer list and marks each record's
 * ChangeStatus. CompareGetChanges resets the three summary flags, picks the GetChanges overload
 * for the element type, and throws ArrayTypeMismatchException for any other type. Each overload
 * walks the old records and looks each one up in the new list by that type's key. It marks each
 * old record Deleted, NotChanged or Changed, and a Changed old record takes the new values through
 * UpdateFrom. New records still NotSet afterward are marked New and appended. The equality
 * operators compare the lists element by element in order.
 */
using RenvoVan.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RenvoVan.Models.HddSynchronization
{

    /// <inheritdoc cref="IEquatable{T}" />
    public class ListEquatable<T> : List<T>, IEquatable<ListEquatable<T>> where T : HddResultXmlAttributeBase
    {
        #region Properties

        /// <summary>
        /// Listede yeni bir kayıt bulunduğunu belirtir.
        /// </summary>
        [XmlIgnore] public bool NewFound { get; set; }
        /// <summary>
        /// Listede güncellenmiş bir kayıt bulunduğunu belirtir.
        /// </summary>
        [XmlIgnore] public bool UpdateFound { get; set; }
        /// <summary>
        /// Listede silinmiş bir kayıt bulunduğunu belirtir.
        /// </summary>
        [XmlIgnore] public bool DeletedFound { get; set; }

        #endregion Properties

        /// <summary>
        /// Yeni liste ile arasındaki değişiklikleri bulur ve kayıtları işaretler.
        /// </summary>
        /// <param name="NewList">Yeni liste</param>
        public void CompareGetChanges(ListEquatable<T> NewList)
        {
            // The flags are cleared on every call, so they describe only the latest comparison;
            // each becomes true when at least one record of its kind is found.
            NewFound = false;
            UpdateFound = false;
            DeletedFound = false;
            // The type test picks a typed overload. Because Enumerable.Cast hands back the same
            // object when it already is a sequence of the target type, the overload gets NewList
            // itself and not a copy.
            if (typeof(T) == typeof(OgretmenXml))
            {
                GetChanges((ListEquatable<OgretmenXml>)NewList.Cast<OgretmenXml>());
            }
            else if (typeof(T) == typeof(DersXml))
            {
                GetChanges((ListEquatable<DersXml>)NewList.Cast<DersXml>());
            }
            else if (typeof(T) == typeof(SinifXml))
            {
                GetChanges((ListEquatable<SinifXml>)NewList.Cast<SinifXml>());
            }
            else if (typeof(T) == typeof(ProgramXml))
            {
                GetChanges((ListEquatable<ProgramXml>)NewList.Cast<ProgramXml>());
            }
            else if (typeof(T) == typeof(ZamanXml))
            {
                GetChanges((ListEquatable<ZamanXml>)NewList.Cast<ZamanXml>());
            }
            else if (typeof(T) == typeof(MaasUcretXml))
            {
                GetChanges((ListEquatable<MaasUcretXml>)NewList.Cast<MaasUcretXml>());
            }
            else if (typeof(T) == typeof(OgretmenNobetXml))
            {
                GetChanges((ListEquatable<OgretmenNobetXml>)NewList.Cast<OgretmenNobetXml>());
            }
            else
            {
                // Any other element type ends here, before any record status is changed, with the
                // three flags already false.
                throw new ArrayTypeMismatchException();
            }
        }

        private void GetChanges(ListEquatable<OgretmenXml> NewList)
        {
            // OldList is this list itself, seen with its concrete element type, so the statuses set
            // below and the AddRange at the end change this instance.
            var OldList = (ListEquatable<OgretmenXml>)this.Cast<OgretmenXml>();
            foreach (var ItemCurrent in OldList)
            {
                // Teachers are matched on OgretmenID. FirstOrDefault takes the first match, so if
                // the new list repeats an ID, the later copies stay NotSet and are appended as New
                // below.
                var ItemNew = NewList.FirstOrDefault(o => o.OgretmenID == ItemCurrent.OgretmenID);
                if (ItemNew is null)
                {
                    // A missing record is only marked Deleted; it stays in the list with that
                    // status.
                    ItemCurrent.Status = ChangeStatus.Deleted;
                    DeletedFound = true;
                    continue;
                }
                // Matched pairs are split by the element type's equality. When they are equal,
                // both sides become NotChanged, which also keeps the new record out of the New
                // pass below.
                if (ItemCurrent == ItemNew)
                {
                    ItemNew.Status = ItemCurrent.Status = ChangeStatus.NotChanged;
                    continue;
                }
                // The new record is marked Changed so the New pass skips it; the old record takes
                // the new values in place through UpdateFrom.
                ItemNew.Status = ChangeStatus.Changed;
                ItemCurrent.UpdateFrom(ItemNew);
                UpdateFound = true;
            }
            // Any new record not matched above is still NotSet. Records must therefore arrive with
            // the default NotSet status to be added, and one already marked by an earlier
            // comparison is not added again.
            ListEquatable<OgretmenXml> list = NewList.Where(o => o.Status == ChangeStatus.NotSet).ToListEquatable();
            if (list != null && list.Count > 0)
            {
                list.ForEach(delegate (OgretmenXml og) { og.Status = ChangeStatus.New; });
                // Appending happens after the loop because adding to a List while a foreach walks
                // it throws InvalidOperationException. Example: old [k1, k2] and new [k1
                // unchanged, k3] give k1 NotChanged, k2 Deleted and k3 New; this list becomes [k1,
                // k2, k3], with DeletedFound and NewFound true.
                OldList.AddRange(list);
                NewFound = true;
            }
        }

        private void GetChanges(ListEquatable<DersXml> NewList)
        {
            var OldList = (ListEquatable<DersXml>)this.Cast<DersXml>();
            foreach (var ItemCurrent in OldList)
            {
                // Lessons are matched on DersId; the rest of the pass is the same as for teachers.
                var ItemNew = NewList.FirstOrDefault(o => o.DersId == ItemCurrent.DersId);
                if (ItemNew is null)
                {
                    ItemCurrent.Status = ChangeStatus.Deleted;
                    DeletedFound = true;
                    continue;
                }
                if (ItemCurrent == ItemNew)
                {
                    ItemNew.Status = ItemCurrent.Status = ChangeStatus.NotChanged;
                    continue;
                }
                ItemNew.Status = ChangeStatus.Changed;
                ItemCurrent.UpdateFrom(ItemNew);
                UpdateFound = true;
            }
            ListEquatable<DersXml> list = NewList.Where(o => o.Status == ChangeStatus.NotSet).ToListEquatable();
            if (list != null && list.Count > 0)
            {
                list.ForEach(delegate (DersXml og) { og.Status = ChangeStatus.New; });
                OldList.AddRange(list);
                NewFound = true;
            }
        }

        private void GetChanges(ListEquatable<SinifXml> NewList)
        {
            var OldList = (ListEquatable<SinifXml>)this.Cast<SinifXml>();
            foreach (var ItemCurrent in OldList)
            {
                // Classes are matched on SinifId.
                var ItemNew = NewList.FirstOrDefault(o => o.SinifId == ItemCurrent.SinifId);
                if (ItemNew is null)
                {
                    ItemCurrent.Status = ChangeStatus.Deleted;
                    DeletedFound = true;
                    continue;
                }
                if (ItemCurrent == ItemNew)
                {
                    ItemNew.Status = ItemCurrent.Status = ChangeStatus.NotChanged;
                    continue;
                }
                ItemNew.Status = ChangeStatus.Changed;
                ItemCurrent.UpdateFrom(ItemNew);
                UpdateFound = true;
            }
            ListEquatable<SinifXml> list = NewList.Where(o => o.Status == ChangeStatus.NotSet).ToListEquatable();
            if (list != null && list.Count > 0)
            {
                list.ForEach(delegate (SinifXml og) { og.Status = ChangeStatus.New; });
                OldList.AddRange(list);
                NewFound = true;
            }
        }

        private void GetChanges(ListEquatable<ProgramXml> NewList)
        {
            var OldList = (ListEquatable<ProgramXml>)this.Cast<ProgramXml>();
            foreach (var ItemCurrent in OldList)
            {
                // Programme entries have no single id: a match needs the same teacher, lesson,
                // class and block index. Changing any of these therefore reads as one Deleted and
                // one New record rather than a Changed one.
                var ItemNew = NewList.FirstOrDefault(o => o.OgretmenId == ItemCurrent.OgretmenId && o.DersId == ItemCurrent.DersId && o.SinifId == ItemCurrent.SinifId && o.BlokSirasi == ItemCurrent.BlokSirasi);
                if (ItemNew is null)
                {
                    ItemCurrent.Status = ChangeStatus.Deleted;
                    DeletedFound = true;
                    continue;
                }
                if (ItemCurrent == ItemNew)
                {
                    ItemNew.Status = ItemCurrent.Status = ChangeStatus.NotChanged;
                    continue;
                }
                ItemNew.Status = ChangeStatus.Changed;
                ItemCurrent.UpdateFrom(ItemNew);
                UpdateFound = true;
            }
            ListEquatable<ProgramXml> list = NewList.Where(o => o.Status == ChangeStatus.NotSet).ToListEquatable();
            if (list != null && list.Count > 0)
            {
                list.ForEach(delegate (ProgramXml og) { og.Status = ChangeStatus.New; });
                OldList.AddRange(list);
                NewFound = true;
            }
        }

        private void GetChanges(ListEquatable<ZamanXml> NewList)
        {
            var OldList = (ListEquatable<ZamanXml>)this.Cast<ZamanXml>();
            foreach (var ItemCurrent in OldList)
            {
                // Time slots are matched on day index and lesson index, the two fields
                // ZamanXml.UpdateFrom leaves alone. A slot whose only change is its day name,
                // shift or times therefore becomes Changed.
                var ItemNew = NewList.FirstOrDefault(o => o.GunSirasi == ItemCurrent.GunSirasi && o.DersSirasi == ItemCurrent.DersSirasi);
                if (ItemNew is null)
                {
                    ItemCurrent.Status = ChangeStatus.Deleted;
                    DeletedFound = true;
                    continue;
                }
                if (ItemCurrent == ItemNew)
                {
                    ItemNew.Status = ItemCurrent.Status = ChangeStatus.NotChanged;
                    continue;
                }
                ItemNew.Status = ChangeStatus.Changed;
                ItemCurrent.UpdateFrom(ItemNew);
                UpdateFound = true;
            }
            ListEquatable<ZamanXml> list = NewList.Where(o => o.Status == ChangeStatus.NotSet).ToListEquatable();
            if (list != null && list.Count > 0)
            {
                list.ForEach(delegate (ZamanXml og) { og.Status = ChangeStatus.New; });
                OldList.AddRange(list);
                NewFound = true;
            }
        }

        private void GetChanges(ListEquatable<MaasUcretXml> NewList)
        {
            var OldList = (ListEquatable<MaasUcretXml>)this.Cast<MaasUcretXml>();
            foreach (var ItemCurrent in OldList)
            {
                // Pay entries are matched on teacher code, day and lesson. MaasUcretXml equality
                // adds only the pay code to these keys, so a matched pair is Changed exactly when
                // its pay code differs.
                var ItemNew = NewList.FirstOrDefault(o => o.OgretmenKodu == ItemCurrent.OgretmenKodu && o.GunSirasi == ItemCurrent.GunSirasi && o.DersSirasi == ItemCurrent.DersSirasi);
                if (ItemNew is null)
                {
                    ItemCurrent.Status = ChangeStatus.Deleted;
                    DeletedFound = true;
                    continue;
                }
                if (ItemCurrent == ItemNew)
                {
                    ItemNew.Status = ItemCurrent.Status = ChangeStatus.NotChanged;
                    continue;
                }
                ItemNew.Status = ChangeStatus.Changed;
                ItemCurrent.UpdateFrom(ItemNew);
                UpdateFound = true;
            }
            ListEquatable<MaasUcretXml> list = NewList.Where(o => o.Status == ChangeStatus.NotSet).ToListEquatable();
            if (list != null && list.Count > 0)
            {
                list.ForEach(delegate (MaasUcretXml og) { og.Status = ChangeStatus.New; });
                OldList.AddRange(list);
                NewFound = true;
            }
        }

        private void GetChanges(ListEquatable<OgretmenNobetXml> NewList)
        {
            var OldList = (ListEquatable<OgretmenNobetXml>)this.Cast<OgretmenNobetXml>();
            foreach (var ItemCurrent in OldList)
            {
                // Duty entries are matched on teacher code and day; a matched pair is Changed when
                // its names, place or shift differ.
                var ItemNew = NewList.FirstOrDefault(o => o.OgrKod == ItemCurrent.OgrKod && o.NobetGun == ItemCurrent.NobetGun);
                if (ItemNew is null)
                {
                    ItemCurrent.Status = ChangeStatus.Deleted;
                    DeletedFound = true;
                    continue;
                }
                if (ItemCurrent == ItemNew)
                {
                    ItemNew.Status = ItemCurrent.Status = ChangeStatus.NotChanged;
                    continue;
                }
                ItemNew.Status = ChangeStatus.Changed;
                ItemCurrent.UpdateFrom(ItemNew);
                UpdateFound = true;
            }
            ListEquatable<OgretmenNobetXml> list = NewList.Where(o => o.Status == ChangeStatus.NotSet).ToListEquatable();
            if (list != null && list.Count > 0)
            {
                list.ForEach(delegate (OgretmenNobetXml og) { og.Status = ChangeStatus.New; });
                OldList.AddRange(list);
                NewFound = true;
            }
        }

        /// <inheritdoc />
        public static bool operator ==(ListEquatable<T> Item1, ListEquatable<T> Item2)
        {
            // Two nulls are equal and a null against a list is not. The same reference returns
            // true without the element loop.
            if (Item1 is null)
                return Item2 is null;
            if (Item2 is null)
            {
                return false;
            }
            if (!ReferenceEquals(Item1, Item2))
            {
                // Lists are equal only with the same count and pairwise Equals in index order, so
                // [A, B] and [B, A] differ even with the same records, while two empty lists are
                // equal. The virtual Equals(object) is used, so each element type's value equality
                // applies.
                if (Item1.Count == Item2.Count)
                {
                    for (int i = 0; i < Item1.Count; i++)
                    {
                        if (!Item1[i].Equals(Item2[i]))
                            return false;
                    }
                }
                else
                    return false;
            }
            return true;
        }

        /// <inheritdoc />
        public static bool operator !=(ListEquatable<T> Item1, ListEquatable<T> Item2)
        {
            return !(Item1 == Item2);
        }

        /// <inheritdoc />
        public bool Equals(ListEquatable<T> other)
        {
            return this == other;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Gives false for any object that is not a ListEquatable of the same T.
            return obj is ListEquatable<T> item && Equals(item);
        }
    }

}

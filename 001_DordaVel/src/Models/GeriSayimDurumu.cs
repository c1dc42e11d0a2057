/*
 * One countdown to show: its kind, the time left and the lesson it belongs to.
 */
using System;

namespace DordaVel.Models
{
    public class GeriSayimDurumu
    {
        public GeriSayimTuru Tur { get; set; }
        public TimeSpan Kalan { get; set; }
        public DersSaati Ders { get; set; }
    }
}

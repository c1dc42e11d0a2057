/*
 * Extension methods that reshape strings. They map Turkish-specific letters to ASCII, reverse
 * text, cut one character off either end, capitalise each space-separated word and drop dots.
 */
using System;
using System.Linq;

namespace DordaVel.Extensions
{
    public static class ToStringExtension
    {
        public static string ToStringRemoveTurkishCharacters(this string str)
        {
            str = str.Replace('Ğ', 'G');
            str = str.Replace('Ü', 'U');
            str = str.Replace('Ş', 'S');
            str = str.Replace('İ', 'I');
            str = str.Replace('Ö', 'O');
            str = str.Replace('Ç', 'C');
            str = str.Replace('ğ', 'g');
            str = str.Replace('ü', 'u');
            str = str.Replace('ş', 's');
            str = str.Replace('ı', 'i');
            str = str.Replace('ö', 'o');
            str = str.Replace('ç', 'c');

            return str;
        }
        public static string Reverse(this string str)
        {
            char[] charArray = str.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }
        /// <summary>
        /// The last character is cut by reversing, removing index 0 and reversing back. "abc" gives
        /// "b", and a string shorter than two characters makes Remove throw.
        /// </summary>
        public static string RemoveFirstAndLastCharacter(this string str)
        {
            str = str.Remove(0, 1);
            str = str.Reverse();
            str = str.Remove(0, 1);
            str = str.Reverse();

            return str;
        }
        public static string RemoveFirstCharacter(this string str)
        {
            str = str.Remove(0, 1);

            return str;
        }
        public static string RemoveLastCharacter(this string str)
        {
            str = str.Reverse();
            str = str.Remove(0, 1);
            str = str.Reverse();

            return str;
        }
        public static string UppercaseFirstEach(this string s)
        {
            s = s.Trim();
            // The whole string is lowercased with the current culture first, then index 0 and
            // every character right after a space are uppercased. " mEHMET kAYA " gives "Mehmet
            // Kaya".
            char[] a = s.ToLower().ToCharArray();
            for (int i = 0; i < a.Count(); i++)
            {
                a[i] = (i == 0 || a[i - 1] == ' ') ? char.ToUpper(a[i]) : a[i];
            }
            return new string(a);
        }

        public static string SplitAndJoin(this string s)
        {
            // The text is split on '.' and rejoined with nothing, so "1.2.3" becomes "123".
            string[] a = s.Split('.');
            return string.Join("", a);
        }
    }
}

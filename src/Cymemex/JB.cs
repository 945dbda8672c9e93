/*
 * Wraps a rebar grade code as a byte V that the constructors keep within 1..4. Implicit
 * conversions go to and from letter strings, and RepString gives a one-character display form.
 * Equality compares V alone.
 */
using System;

namespace Cymemex
{
    /// <summary>
    /// 加筋筋号类，JB编号
    /// 符合规范字母表示
    /// A 第1种加筋筋号
    /// B 第2种加筋筋号
    /// C 第3种加筋筋号
    /// D 第4种加筋筋号
    /// </summary>
    public struct JB
    {
        public byte V;

        public JB(byte v)
        {
            // Numeric input is clamped, e.g. 0 becomes 1 and 9 becomes 4.
            if (v < 1) v = 1; else if (v > 4) v = 4;
            V = v;
        }

        public JB(string v)
        {
            if (v == null) { V = 1; return; }
            // Only the first character after trimming and upper-casing matters: "a" gives 2, "B2"
            // gives 3 and "C" gives 4, while null, empty text or any other letter gives 1.
            v = v.Trim().ToUpper();
            if (v.Length == 0) { V = 1; return; }

            string str = v.Substring(0, 1);
            switch (str)
            {
                case "A": V = 2; return;
                case "B": V = 3; return;
                case "C": V = 4; return;
            }
            V = 1;
        }

        public static implicit operator JB(string v)
        {
            return new JB(v);
        }

        public static implicit operator string(JB v)
        {
            // V values 2, 3 and 4 give "A", "B" and "C", and any other V, including 1, gives "D".
            // "D" read back gives V 1, which converts to "D" again.
            switch (v.V)
            {
                case 2: return "A";
                case 3: return "B";
                case 4: return "C";
                default: return "D";
            }
        }

        public string RepString
        {
            get
            {
                switch (V)
                {
                    // V values 2, 3 and 4 each map to their own one-character string, and every
                    // other value shares the last one.
                    case 2: return "\u0083";
                    case 3: return "\u0084";
                    case 4: return "\u0085";
                    default: return "\u0082";
                }
            }
        }

        public static bool operator ==(JB j1 , JB j2)
        {
            return j1.V == j2.V;
        }
        public static bool operator !=(JB j1, JB j2)
        {
            return j1.V != j2.V;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is JB)) return false;

            JB j = (JB)obj;

            return j == this;
        }

        public override int GetHashCode()
        {
            // The hash is constant, so equal values always share a hash and all values fall into
            // one bucket.
            return 0;
        }
    }
}

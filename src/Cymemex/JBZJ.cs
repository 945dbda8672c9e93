/*
 * Pairs a JB grade with a float ZJ parsed from text made of an optional A, B or C, the letter R,
 * then a number. If the text does not match, ZJ becomes 0, and IsEmpty treats any ZJ at or below 0
 * as no value. GetJBZJ matches the same kind of prefix at the start of a string, also accepting
 * lower-case letters, and cuts that prefix from the caller's string.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Cymemex
{
    public struct JBZJ
    {
        public JB JB;
        public float ZJ;

        /// <summary>
        /// 空筋号
        /// </summary>
        public static readonly JBZJ Y = new JBZJ((string)null);

        public JBZJ(string v)
        {
            if (v != null)
            {
                // E.g. "BR8.5x" gives JB from "B" (V 3) and ZJ 8.5. Text such as "R1.2.3" passes
                // the pattern, but Convert.ToSingle then throws FormatException.
                Regex Reg = new Regex("^(?<JB>[ABC])?R(?<XJ>\\.?[0-9][0-9.]*)");
                if (Regex.IsMatch(v, Reg.ToString()))
                {
                    Match M = Regex.Match(v, Reg.ToString());
                    // If the letter is absent the group is empty, and the JB string constructor
                    // turns that into V 1.
                    this.JB = M.Groups["JB"].Value;
                    ZJ = Convert.ToSingle(M.Groups["XJ"].Value, CultureInfo.InvariantCulture);
                    return;
                }
            }

            // Null or non-matching text gives V 1 and ZJ 0, which IsEmpty reports as empty.
            this.JB = new JB(1);
            ZJ = 0;
        }

        public JBZJ(JB J, float Z)
        {
            this.JB = J;
            ZJ = Z;
        }

        public static implicit operator JBZJ(string v)
        {
            return new JBZJ(v);
        }

        public string RepString
        {
            get
            {
                // The number is appended with the float's current-culture ToString.
                return JB.RepString + ZJ;
            }
        }

        public override string ToString()
        {
            // The letter comes from JB's string conversion, followed by ZJ, e.g. V 2 with 12.5
            // gives "A12.5".
            return (string)JB + ZJ.ToString();
        }

        public static bool operator ==(JBZJ j1, JBZJ j2)
        {
            return j1.JB == j2.JB && j1.ZJ == j2.ZJ;
        }

        public static bool operator !=(JBZJ j1, JBZJ j2)
        {
            return j1.JB != j2.JB || j1.ZJ != j2.ZJ;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is JBZJ)) return false;

            JBZJ j = (JBZJ)obj;

            return j == this;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// 加筋大于0 才返回 false
        /// </summary>
        public bool IsEmpty
        {
            get { return ZJ <= 0; }
        }

        /// <summary>
        /// 从Reinforce in RBJ 字符串中提取JBZJ，并且删除字符串中的提取
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static JBZJ GetJBZJ(ref string v)
        {
            // This default struct has JB.V 0, not the V 1 the string constructor produces, and it
            // converts to "D".
            if (v == null) return new JBZJ();

            // Lower-case a, b and c are accepted here because the JB constructor upper-cases them.
            Regex Reg = new Regex("^(?<JB>[abcABC])?R(?<XJ>\\.?[0-9][0-9.]*)");
            if (Regex.IsMatch(v, Reg.ToString()))
            {
                Match M = Regex.Match(v, Reg.ToString());
                JB JB = M.Groups["JB"].Value;
                float XJ = Convert.ToSingle(M.Groups["XJ"].Value, CultureInfo.InvariantCulture);

                // Only the first match is removed, and it is anchored at the start, so "cR10 rest"
                // becomes " rest".
                v = new Regex(Reg.ToString()).Replace(v, "", 1);

                return new JBZJ(JB, XJ);
            }

            return new JBZJ();
        }
    }
}

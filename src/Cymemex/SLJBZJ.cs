/*
 * Parses and formats two value structs from compact text: an optional count SL, a one-letter JB
 * code and a float ZJ, and for JBZJ2J optional ">J1" and "/J2" suffixes. Both string constructors
 * test a regex, fill the fields from named groups, and fall back to new JB(1) with all numbers
 * zero when the input is null or does not match. SLJBZJ converts to and from JBZJ by zeroing or
 * dropping SL, and its equality and hash ignore SL.
 */
using System;
using System.Globalization;

namespace Cymemex
{
    //数量-基本格-转接值类型
    public struct SLJBZJ
    {
        public JB JB;
        public float ZJ;
        public int SL;
        public SLJBZJ(string v)
        {
            // SL digits are optional and whitespace may separate the parts; ZJ takes a fraction
            // and an uppercase E exponent. Example: "3 B 1.5E-2" gives SL 3, JB "B", ZJ 0.015;
            // ".5" and "5." also match.
            string Pattern = @"^(?<SL>\d*)\s*(?<JB>[ABCabc])\s*(?<ZJ>(\d+(\.\d*)?(E-?\d+)?)|(\.\d+(E-?\d+)?))$";
            if (v != null)
                if (System.Text.RegularExpressions.Regex.IsMatch(v, Pattern))
                {
                    var Match = System.Text.RegularExpressions.Regex.Match(v, Pattern);
                    JB = Match.Groups["JB"].Value;
                    // InvariantCulture makes "." the decimal separator whatever the current
                    // culture is.
                    ZJ = Convert.ToSingle(Match.Groups["ZJ"].Value, CultureInfo.InvariantCulture);
                    if (Match.Groups["SL"].Value != "")
                        this.SL = Convert.ToInt32(Match.Groups["SL"].Value);
                    else
                        SL = 0;
                }
                else
                {
                    JB = new JB(1);
                    ZJ = 0;
                    SL = 0;
                }
            else
            {
                JB = new JB(1);
                ZJ = 0;
                SL = 0;
            }

        }
        public SLJBZJ(int S, JB J, float Z)
        {
            JB = J;
            ZJ = Z;
            SL = S;
        }
        public static implicit operator SLJBZJ(string v) { return new SLJBZJ(v); }

        public static implicit operator SLJBZJ(JBZJ v) { return new SLJBZJ(0, v.JB, v.ZJ); }
        public static implicit operator JBZJ(SLJBZJ v) { return new JBZJ(v.JB, v.ZJ); }


        public string RepString
        {
            // A zero SL is left out, so the count 0 and a missing count print the same.
            get { return (SL > 0 ? SL.ToString() : "") + JB.RepString + ZJ.ToString(); }
        }

        public override string ToString()
        {
            return (SL > 0 ? SL.ToString() : "") + (string)JB + ZJ.ToString();
        }

        public static SLJBZJ operator +(SLJBZJ j, int i)
        {
            return new SLJBZJ(j.SL + i, j.JB, j.ZJ);
        }

        /// <summary>
        /// The count is clamped at zero: SL 2 minus 5 gives 0. Addition has no clamp.
        /// </summary>
        public static SLJBZJ operator -(SLJBZJ j, int i)
        {
            int n = j.SL - i;
            if (n < 0) n = 0;
            return new SLJBZJ(n, j.JB, j.ZJ);
        }

        /// <summary>
        /// SL takes no part in equality, so "2A1" == "5A1" is true.
        /// </summary>
        public static bool operator ==(SLJBZJ j1, SLJBZJ j2)
        {
            return j1.JB == j2.JB && j1.ZJ == j2.ZJ;
        }

        public static bool operator !=(SLJBZJ j1, SLJBZJ j2)
        {
            return j1.JB != j2.JB || j1.ZJ != j2.ZJ;
        }

        public static bool operator ==(SLJBZJ j1, JBZJ j2)
        {
            return j1.JB == j2.JB && j1.ZJ == j2.ZJ;
        }

        public static bool operator !=(SLJBZJ j1, JBZJ j2)
        {
            return j1.JB != j2.JB || j1.ZJ != j2.ZJ;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SLJBZJ)) return false;
            SLJBZJ A = (SLJBZJ)obj;
            return A == this;
        }

        /// <summary>
        /// The hash is taken from the JBZJ conversion, which drops SL, so it stays consistent with
        /// equality.
        /// </summary>
        public override int GetHashCode()
        {
            return ((JBZJ)this).GetHashCode();
        }

    }

    //基本格-转接值-J1-J2类型
    public struct JBZJ2J
    {
        public JB JB;
        public float ZJ;
        public UInt16 J1;
        public UInt16 J2;
        public JBZJ2J(string v)
        {
            // Unlike SLJBZJ, no whitespace is allowed here. J2 may appear without J1. Example:
            // "A2.5>3/4" gives ZJ 2.5, J1 3, J2 4.
            string Pattern = @"^(?<JB>[ABCabc])(?<ZJ>(\d+(\.\d*)?(E-?\d+)?)|(\.\d+(E-?\d+)?))(>(?<J1>\d+))?(\/(?<J2>\d+))?$";
            if (v != null)
                if (System.Text.RegularExpressions.Regex.IsMatch(v, Pattern))
                {
                    var Match = System.Text.RegularExpressions.Regex.Match(v, Pattern);
                    JB = Match.Groups["JB"].Value;
                    ZJ = Convert.ToSingle(Match.Groups["ZJ"].Value, CultureInfo.InvariantCulture);
                    string J1T = Match.Groups["J1"].Value;
                    J1 = J1T == "" ? (ushort)0 : Convert.ToUInt16(J1T);
                    string J2T = Match.Groups["J2"].Value;
                    // A missing group gives 0. A value over 65535 matches the pattern, but
                    // ToUInt16 throws OverflowException.
                    J2 = J2T == "" ? (ushort)0 : Convert.ToUInt16(J2T);
                }
                else
                {
                    JB = new JB(1);
                    ZJ = 0;
                    J1 = 0;
                    J2 = 0;
                }
            else
            {
                JB = new JB(1);
                ZJ = 0;
                J1 = 0;
                J2 = 0;
            }

        }
        public static implicit operator JBZJ2J(string v) { return new JBZJ2J(v); }
        /// <summary>
        /// This goes through ToString, so a value whose ZJ is zero becomes "".
        /// </summary>
        public static implicit operator string(JBZJ2J v) { return v.ToString(); }

        public string RepString
        {
            get { return JB.RepString + ZJ.ToString(); }
        }
        public string NString
        {
            get { return (string)JB + ZJ.ToString(); }
        }
        public override string ToString()
        {
            // The suffixes are written only as far as they are nonzero. J2 is written only after a
            // nonzero J1, so parsing "A1/4" and printing it gives "A1".
            if (ZJ == 0) return "";
            if (J1==0) return (string)JB + ZJ.ToString();
            if (J2==0)return (string)JB + ZJ.ToString() + ">" + J1.ToString();
            return (string)JB + ZJ.ToString() + ">" + J1.ToString() + "/" + J2.ToString();
        }
        public string RepToString
        {
            // The steps match ToString, but the text is built on JB.RepString instead of the
            // string cast.
            get
            {
                if (ZJ == 0) return "";
                if (J1 == 0) return RepString;
                if (J2 == 0) return RepString + ">" + J1.ToString();
                return RepString + ">" + J1.ToString() + "/" + J2.ToString();
            }
        }
    }


}

/*
 * Loads SHX stroke-font shapes from two files into static sorted lists, then interprets their
 * vector byte codes to draw text as line strips, either through VGL's OpenGL calls or onto a GDI
 * Graphics, and to measure text width. OpenFontFile must run before drawing or measuring; until
 * then both lists are empty and every character is skipped with zero width. Shapes in CharS1 take
 * precedence over those in CharS2. DrawChar, GDIDrawChar and GetWidthChar walk the same codes,
 * hand argument codes to ArgCode and packed direction bytes to FangPt, and pass each character's
 * advance to the next through ref pen coordinates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using OpenGLV;
namespace Cymemex
{
    /// <summary>
    /// Lineフォントを定義するクラスです。
    /// </summary>
    public static class SHX
    {
        /// <summary>
        /// 構造型
        /// </summary>
        private struct SHXCHR
        {
            /// <summary>
            /// One index entry read from the Big file: S is the decoded character, A the shape's
            /// byte length and B its byte offset in the file.
            /// </summary>
            public Char S;
            public Int16 A;
            public Int32 B;

            public SHXCHR(Char a, Int16 b, Int32 c)
            {
                S = a;
                A = b;
                B = c;
            }
        }

        /// <summary>
        /// 構造用リスト
        /// </summary>
        private static SortedList<Char, byte[]> CharS1;
        /// <summary>
        /// Both lists are filled only by the loaders, and a code that is already present keeps its
        /// first shape. CharS2 holds Big-file shapes keyed by codes decoded through Chr.
        /// </summary>
        private static SortedList<Char, byte[]> CharS2;

        /// <summary>
        /// 構造辞書を初期化を行います。
        /// </summary>
        static SHX()
        {
            CharS1 = new SortedList<char, byte[]>();
            CharS2 = new SortedList<char, byte[]>();
        }
        /// <summary>
        /// フォント辞書を初期化します。
        /// </summary>
        public static void OpenFontFile(String ps)
        {
            // Each file is optional and is loaded only if it exists under the Fonts folder of the
            // given directory. Calling this again adds only codes that are not yet stored.
            if (File.Exists(ps + "\\Fonts\\Uni.shx"))
            {
                OpenUniFile(ps + "\\Fonts\\Uni.shx");
            }
            if (File.Exists(ps + "\\Fonts\\Big.shx"))
            {
                OpenBigFile(ps + "\\Fonts\\Big.shx");
            }
        }

        /// <summary>
        /// Unifontを開いて辞書に格納します。
        /// </summary>
        /// <param name="pth">対象Unifont.shxファイルへのフルパス</param>
        private static void OpenUniFile(string pth)
        {
            FileStream fs = new FileStream(pth, FileMode.Open, FileAccess.Read, FileShare.Read);

            // Skips an 81-byte header, then reads records made of a 2-byte code, a 2-byte length
            // and that many shape bytes. It stops when the remaining count i reaches zero,
            // subtracting the length plus 4 for each record.
            byte[] b = new Byte[81];
            fs.Read(b, 0, 81);

            int i = (int)fs.Length - 81;
            while (i > 0)
            {
                byte[] bc = new Byte[2];
                fs.Read(bc, 0, 2);
                // The two code bytes are reinterpreted directly as a UTF-16 char, with no
                // code-page conversion.
                Char A = BitConverter.ToChar(bc, 0);

                byte[] bd = new Byte[2];
                fs.Read(bd, 0, 2);
                Int16 Al = BitConverter.ToInt16(bd, 0);
                byte[] bt = new byte[Al];
                fs.Read(bt, 0, Al);
                if (!CharS1.ContainsKey(A))
                {
                    CharS1.Add(A, bt);
                }
                i -= Al + 4;
            }
            fs.Close();
        }

        /// <summary>
        /// Bigfontを開いて辞書に格納します。
        /// </summary>
        /// <param name="pth">対象Big.shxファイルへのフルパス</param>
        private static void OpenBigFile(string pth)
        {
            FileStream fs = new FileStream(pth, FileMode.Open, FileAccess.Read, FileShare.Read);
            // Reads the whole file into memory because the index holds absolute offsets into it.
            byte[] b = new Byte[fs.Length];

            fs.Read(b, 0, b.Length);
            fs.Close();

            // The 16-bit value at offset 25 is the size of one index entry and the value at offset
            // 27 is the number of entries; the index itself starts at offset 35.
            byte[] bS = new byte[2];
            Array.Copy(b, 25, bS, 0, 2);
            Int16 i25 = BitConverter.ToInt16(bS, 0);

            byte[] bA = new byte[2];
            Array.Copy(b, 27, bA, 0, 2);
            Int16 i27 = BitConverter.ToInt16(bA, 0);

            byte[] b31 = new byte[2];
            Array.Copy(b, 31, b31, 0, 2);
            Int16 i31 = BitConverter.ToInt16(b31, 0);

            byte[] b33 = new byte[2];
            Array.Copy(b, 33, b33, 0, 2);
            Int16 i33 = BitConverter.ToInt16(b33, 0);

            int iv = 35;
            List<SHXCHR> lst = new List<SHXCHR>();

            // Each entry begins with a 2-byte code, a 2-byte shape length and a 4-byte file
            // offset. Stepping by the entry size skips any further bytes in an entry. The first
            // entry is read but never stored.
            for (Int16 i = 0; i < i27; i++)
            {
                byte[] bn = new byte[2];
                Array.Copy(b, iv, bn, 0, 2);
                Int16 no = BitConverter.ToInt16(bn, 0);

                byte[] bl = new byte[2];
                Array.Copy(b, iv + 2, bl, 0, 2);
                Int16 lth = BitConverter.ToInt16(bl, 0);

                byte[] bo = new byte[4];
                Array.Copy(b, iv + 4, bo, 0, 4);
                Int32 idx = BitConverter.ToInt32(bo, 0);
                // Chr turns the numeric code into a character using the current ANSI code page.
                if (i > 0) lst.Add(new SHXCHR(Chr(no), lth, idx));
                iv += i25;
            }

            for (int i = 0; i < lst.Count; i++)
            {
                int al = lst[i].A;
                int bgn = lst[i].B;
                byte[] by = new byte[al];
                Array.Copy(b, bgn, by, 0, al);

                // Drops the leading bytes up to and including the first zero byte and keeps the
                // rest as vector codes. A shape with no zero byte, or with nothing after it, is
                // not stored.
                for (int j = 0; j < by.Length; j++)
                {
                    if (by[j] == 0)
                    {
                        int len_1 = by.Length - j - 1;
                        if (len_1 <= 0)
                        {   // 文字が辞書に登録されていない場合
                            break;
                        }
                        byte[] byn = new byte[len_1];
                        Array.Copy(by, j + 1, byn, 0, len_1);
                        if (CharS2.ContainsKey(lst[i].S)) break;
                        CharS2.Add(lst[i].S, byn);
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// テキストを描画します。
        /// </summary>
        /// <param name="txt">対象文字列</param>
        /// <param name="pt">挿入の基本点</param>
        /// <param name="PenS">画線配列への参照</param>
        /// <param name="H">文字高さ</param>
        /// <param name="Fz">総称倍率</param>
        /// <param name="A">回転角度</param>
        /// <returns>文字列長さを返します。</returns>
        public static double DrawText(string txt, Point2D pt, List<Double[]> PenS, double H, double Fz, double A)
        {
            // Null, empty or blank text is replaced by a fixed two-character string, so that
            // something is drawn whenever those glyphs are loaded.
            if (txt == null || txt.Trim() == "") txt = "郹郎";
            double mX = pt.X;
            double mY = pt.Y;
            // Shape units are scaled so that 26 Uni units or 90 Big units equal the height H. For
            // example, H = 13 gives Hz1 = 0.5, so a 10-unit vertical stroke becomes 5 units tall.
            double Hz1 = H / 26.0;
            double Hz2 = H / 90.0;
            var fm = txt.GetEnumerator();
            double sin = Math.Sin(A);
            double cos = Math.Cos(A);
            double W = 0;
            // mX and mY carry the pen from one character to the next. W sums each character's
            // unrotated advance.
            while (fm.MoveNext())
            {
                Char ch = fm.Current;
                W += DrawChar(ch, ref mX, ref mY, PenS, Hz1, Hz2, Fz, sin, cos);
            }
            return W;
        }
        /// <summary>
        /// 文字を描画します。
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="iX"></param>
        /// <param name="iY"></param>
        /// <param name="PenS"></param>
        /// <param name="Hz1"></param>
        /// <param name="Hz2"></param>
        /// <param name="Fz"></param>
        /// <param name="sin"></param>
        /// <param name="cos"></param>
        /// <returns></returns>
        private static double DrawChar(Char txt, ref double iX, ref double iY, List<Double[]> PenS, double Hz1, double Hz2, double Fz, Double sin, Double cos)
        {
            if (txt == 0) //ヌルは処理しない
            {
                return 0;
            }
            byte[] bt = null;
            double Hz = 0;
            bool D2 = false;
            // Uni shapes are looked up first. A code found in neither list draws nothing and
            // leaves the pen where it is.
            if (CharS1.ContainsKey(txt))
            {//UniFont半角
                bt = CharS1[txt];
                Hz = Hz1;
            }
            else if (CharS2.ContainsKey(txt))
            {//BigFont全角
                bt = CharS2[txt];
                Hz = Hz2;
                D2 = true;
            }
            else
            {
                return 0;//登録なしは処理しない
            }
            if (bt.Length == 0) return 0;
            List<Double> PS = new List<double>();
            // brsh is set by code 0x0E and makes the next movement command be read but not
            // applied, after which it is cleared. Draw tracks whether the pen is down, which keeps
            // glBegin and glEnd paired.
            Boolean brsh = false;
            bool Draw = false;
            double sX = iX;
            double sY = iY;
            // Maps a pen position in shape units to drawing coordinates. x is scaled by Hz·Fz and
            // y by Hz only, so Fz stretches width alone; the point is then rotated by A about the
            // character's start point, emitted as a vertex and kept in PS. Nothing happens while
            // the pen is up.
            Action<double, double> aln = (x, y) =>
              {
                  if (!Draw) return;
                  x = x * Hz * Fz; //倍率の調整
                  y = y * Hz;
                  double vX = x * cos - y * sin + sX;//回転
                  double vY = x * sin + y * cos + sY;
                  PS.Add(vX); PS.Add(vY);
                  VGL.glVertex2d(vX, vY);//点の抽出

              };
            double mX = 0;
            double mY = 0;
            int k = 0;
            double sc = 1; //ベクトル倍率(コード3,4)
            // The loop stops before the last byte, which is never decoded as a command.
            while (k < bt.Length - 1)
            {
                byte b = bt[k];
                switch (b)
                {
                    case 0x00:// 終端(2バイト)
                        k += 1;
                        break;
                    // Pen down starts a new line strip at the current pen position.
                    case 0x01:// ペンダウンのベクトル描画コード
                        brsh = false; Draw = true;
                        VGL.glBegin(VGL.GL_LINE_STRIP);
                        aln(mX, mY);
                        k += 1; break;
                    // Pen up closes the strip. Its points go to PenS as one flat x,y array when at
                    // least one point was collected and PenS is given.
                    case 0x02:// ペンアップのベクトル描画コード                       
                        brsh = false;
                        if (Draw) VGL.glEnd();
                        Draw = false;
                        if (PS.Count > 1 && PenS != null)
                        {
                            PenS.Add(PS.ToArray());
                            PS.Clear();
                        }
                        k += 1;
                        break;
                    // Sub-shapes are not expanded. The code and its number are skipped: 3 bytes
                    // for Uni shapes and 2 for Big ones.
                    case 0x07: // サブ・シェイプ処理命令(番号はUnifont 2バイト、Bigfont 1バイト)
                        brsh = false;
                        k += D2 ? 2 : 3;
                        break;
                    case 0x08: // X-Yオフセットのベクトル描画コード
                        k += 1;
                        // The offsets are signed bytes stored unsigned, so values above 127 wrap;
                        // for example, 0xFE becomes -2.
                        int X0 = bt[k++];
                        int Y0 = bt[k++];
                        if (X0 > 127) X0 = X0 - 256;
                        if (Y0 > 127) Y0 = Y0 - 256;
                        if (!brsh) { mX += X0 * sc; mY += Y0 * sc; aln(mX, mY); }
                        else brsh = false;
                        break;
                    case 0x09: // x-yオフセットのオクタント円弧(X2バイト/オクタント円弧描画コード)
                        k += 1;
                        int X9 = bt[k++]; int Y9 = bt[k++];
                        // Offset pairs repeat until a 0,0 pair, which is consumed. Under 0x0E only
                        // the first pair is skipped.
                        while (X9 != 0 || Y9 != 0)
                        {
                            if (X9 > 127) X9 = X9 - 256;
                            if (Y9 > 127) Y9 = Y9 - 256;
                            if (!brsh) { mX += X9 * sc; mY += Y9 * sc; aln(mX, mY); }
                            else brsh = false;
                            X9 = bt[k++]; Y9 = bt[k++];
                        }
                        break;
                    case 0x03: case 0x04: case 0x0A: case 0x0B: case 0x0C: case 0x0D: // 倍率・円弧(引数付き)
                        // ArgCode consumes the arguments and returns relative moves that are
                        // already multiplied by the vector scale, so sc is not applied again here.
                        // Under 0x0E the moves are discarded.
                        foreach (double[] d in ArgCode(bt, ref k, ref sc, brsh))
                            if (!brsh) { mX += d[0]; mY += d[1]; aln(mX, mY); }
                        brsh = false;
                        break;
                    case 0x0E:// 次のベクトルまでペンを移動する特殊コード
                        brsh = true;
                        k += 1;
                        break;
                    default: //上位バイトが1以上のとき
                        // Bytes above 15 pack a length in the high nibble and a direction in the
                        // low nibble. The remaining low codes, such as 5, 6 and 15, consume one
                        // byte and do nothing.
                        if (b > 15)
                        {
                            if (!brsh)
                            {
                                double[] p = FangPt(b);
                                mX += p[0] * sc; mY += p[1] * sc;
                                aln(mX, mY);
                            }
                            else brsh = false;
                        }
                        k += 1;
                        break;
                }
            }
            // A shape that ends with the pen down still closes its strip and keeps its points.
            if (Draw)
            {
                VGL.glEnd();
                if (PS.Count > 1 && PenS != null) PenS.Add(PS.ToArray());
            }
            // Big-font characters advance a fixed 66 units along the text direction. For example,
            // H = 90 and Fz = 1 give Hz2 = 1 and a 66-unit step.
            if (D2)
            {
                double W = 66 * Hz * Fz;
                iX += W * cos; iY += W * sin;
                return W;
            }
            else
            {
                // Uni characters advance by where the pen ended. The final position is scaled like
                // a vertex, rotated by A and added to the shared pen. The returned width is the
                // scaled x before rotation; for example, an end x of 20 with H = 26 and Fz = 1
                // returns 20.
                mX *= (Hz * Fz);   //初期値への復帰
                mY *= Hz;
                double vW = mX;
                mX = mX * cos - mY * sin;///回転変換
                mY = vW * sin + mY * cos;
                iX += mX; iY += mY;
                return vW;
            }
        }

        /// <summary>
        /// 文字の長さを返します。
        /// </summary>
        /// <param name="txt">対象文字列</param>
        /// <param name="H">文字高さ</param>
        /// <param name="Fz">横倍率</param>
        /// <returns>文字列全長を返します。</returns>
        public static double GetWidth(string txt, double H, double Fz)
        {
            // Uses the same fallback text and scale factors as DrawText, so for non-null text the
            // result matches the sum DrawText returns. Fz is applied once to the total, and
            // characters found in neither list add nothing.
            if (txt.Trim() == "") txt = "郹郎";
            double Hz1 = H / 26.0;
            double Hz2 = H / 90.0;

            var fm = txt.GetEnumerator();
            double W = 0;
            while (fm.MoveNext())
            {
                Char ch = fm.Current;
                if (CharS1.ContainsKey(ch))
                {//半角
                    W += GetWidthChar(ch) * Hz1;
                }
                else if (CharS2.ContainsKey(ch))
                {//全角                    
                    W += 66.0 * Hz2;
                }
            }
            return W * Fz;
        }

        /// <summary>
        /// 対象文字の長さを返します。
        /// </summary>
        /// <param name="txt">対象文字</param>
        /// <returns>文字長さを返します。</returns>
        private static double GetWidthChar(Char txt)
        {
            // Must only be called for codes in CharS1, since the indexer requires the key. It
            // repeats DrawChar's walk but tracks x alone, so Y bytes are read only to stay aligned
            // and need no sign conversion.
            byte[] bt = CharS1[txt];
            if (bt.Length == 0) return 0;
            Boolean brsh = false;
            double mX = 0;
            int k = 0;
            double sc = 1; //ベクトル倍率(コード3,4)
            while (k < bt.Length - 1)
            {
                byte b = bt[k];
                switch (b)
                {
                    case 0x00:// 終端
                        k += 1;
                        break;
                    case 0x01:// ペンダウンのベクトル描画コード
                        brsh = false;
                        k += 1; break;
                    case 0x02:// ペンアップのベクトル描画コード
                        brsh = false;
                        k += 1;
                        break;
                    case 0x07: // サブ・シェイプ処理命令(Unifontの番号は2バイト)
                        brsh = false;
                        // Always skips 3 bytes, because only Uni shapes reach this method.
                        k += 3;
                        break;
                    case 0x08: // X-Yオフセットのベクトル描画コード  
                        k += 1;
                        int X0 = bt[k++];
                        int Y0 = bt[k++];
                        if (X0 > 127) X0 = X0 - 256;
                        if (!brsh) { mX += X0 * sc; }
                        else brsh = false;
                        break;
                    case 0x09: // x-yオフセットのオクタント円弧(X2バイト/オクタント円弧描画コード)
                        k += 1;
                        int X9 = bt[k++]; int Y9 = bt[k++];
                        while (X9 != 0 || Y9 != 0)
                        {
                            if (X9 > 127) X9 = X9 - 256;
                            if (!brsh) { mX += X9 * sc; }
                            else brsh = false;
                            X9 = bt[k++]; Y9 = bt[k++];
                        }
                        break;
                    case 0x03: case 0x04: case 0x0A: case 0x0B: case 0x0C: case 0x0D: // 倍率・円弧(引数付き)
                        foreach (double[] d in ArgCode(bt, ref k, ref sc, brsh))
                            if (!brsh) mX += d[0];
                        brsh = false;
                        break;
                    case 0x0E:// 次のベクトルまでペンを移動する特殊コード  
                        brsh = true;
                        k += 1;
                        break;
                    default: //上位バイトが1以上のとき
                        if (b > 15)
                        {
                            if (!brsh)
                            {
                                double[] p = FangPt(b);
                                mX += p[0] * sc;
                            }
                            else brsh = false;
                        }
                        k += 1;
                        break;
                }
            }
            return mX;
        }

        /// <summary>
        /// 引数付きのコード(3,4 倍率、0x0A〜0x0D 円弧)を読み、ペンの移動量の列を返します。
        /// </summary>
        /// <param name="bt">シェイプのバイト列</param>
        /// <param name="k">コードの位置、引数の次へ進めます</param>
        /// <param name="sc">ベクトル倍率</param>
        /// <param name="skip">縦書き専用のコード(0x0Eの次)なら倍率を変えません</param>
        /// <returns>移動量{dx,dy}の列</returns>
        private static List<double[]> ArgCode(byte[] bt, ref int k, ref double sc, bool skip)
        {
            List<double[]> ds = new List<double[]>();
            // i walks from the command byte through its arguments and is written back to k at the
            // end, leaving k on the next command.
            int i = k;
            byte c = bt[i++];
            // f starts at the current vector scale. pX and pY track the last point relative to the
            // pen position on entry, which is the origin for the returned moves.
            double f = sc, pX = 0, pY = 0;
            Func<double> sb = () => (sbyte)bt[i++];
            // Splits an arc into n = max(2, floor(|sw|·8/π)) chords, for example 16 for a full
            // circle and 4 for a quarter turn. Each chord end is appended as a move relative to
            // the previous point.
            Action<double, double, double, double, double> arc = (cX, cY, r, a0, sw) =>
            {//中心(cX,cY)、半径r、開始角a0、掃引角swの円弧を分割します
                int n = Math.Max(2, (int)(Math.Abs(sw) * 8 / Math.PI));
                for (int j = 1; j <= n; j++)
                {
                    double x = cX + r * Math.Cos(a0 + sw * j / n), y = cY + r * Math.Sin(a0 + sw * j / n);
                    ds.Add(new double[] { x - pX, y - pY });
                    pX = x; pY = y;
                }
            };
            switch (c)
            {
                // 0x03 divides and 0x04 multiplies the scale by the next byte, and the change
                // lasts for the rest of the shape. For example, scale 1 followed by 0x04 2 gives
                // 2, then 0x03 4 gives 0.5.
                case 0x03: f /= bt[i++]; break; //ベクトル長の除算
                case 0x04: f *= bt[i++]; break; //ベクトル長の乗算
                case 0x0A: //オクタント円弧(半径, ±0SC)
                case 0x0B: //端数円弧(開始オフセット, 終了オフセット, 半径上位, 半径下位, ±0SC)
                    // 0x0B first reads start and end offsets in 1/256 of an octant and a high
                    // radius byte. Both forms then read a low radius byte, which is scaled by f,
                    // and a signed octant byte.
                    double o1 = c == 0x0B ? bt[i++] : 0, o2 = c == 0x0B ? bt[i++] : 0;
                    double R = c == 0x0B ? bt[i++] * 256 : 0;
                    R = (R + bt[i++]) * f;
                    sbyte s = (sbyte)bt[i++];
                    // In the octant byte, bits 4–6 give the start octant, the low 3 bits give the
                    // octant count (0 meaning 8), and a negative value turns clockwise. For
                    // example, 0x12 starts at 45° and sweeps two octants, 90°, counterclockwise.
                    int oc = (s & 7) == 0 ? 8 : s & 7;
                    double dr = s < 0 ? -1 : 1, a = (((s >> 4) & 7) + o1 / 256) * Math.PI / 4;
                    // A 0x0B sweep counts one octant fewer and adds the offset difference, both
                    // measured in octants before conversion to radians.
                    double sw = c == 0x0A ? dr * oc : dr * (oc - 1) + (o2 - o1) / 256;
                    // The centre is placed so that the arc's start angle lands on the pen position
                    // at entry.
                    arc(-R * Math.Cos(a), -R * Math.Sin(a), R, a, sw * Math.PI / 4);
                    break;
                case 0x0C: //膨らみ円弧(X, Y, 膨らみ)
                case 0x0D: //複数の膨らみ円弧、(0,0)で終わります
                    while (true)
                    {
                        // Each arc reads signed dx and dy scaled by f, then a signed bulge divided
                        // by 127. 0x0D stops at a 0,0 pair, which has no bulge byte, while 0x0C
                        // reads exactly one arc.
                        double dx = sb() * f, dy = sb() * f;
                        if (c == 0x0D && dx == 0 && dy == 0) break;
                        double b = sb() / 127.0;
                        // A zero bulge is a straight move.
                        if (b == 0) { ds.Add(new double[] { dx, dy }); pX += dx; pY += dy; }
                        else
                        {
                            // The bulge is the tangent of a quarter of the sweep angle, and the
                            // centre sits h chord lengths from the chord midpoint along the left
                            // perpendicular. For example, dx = 10, dy = 0 and bulge 127 give h =
                            // 0, centre (5,0), radius 5, and a counterclockwise half-turn from
                            // (0,0) to (10,0).
                            double h = (1 - b * b) / (4 * b); //弦の中点から中心まで(弦長の倍数)
                            double cX = pX + dx / 2 - dy * h, cY = pY + dy / 2 + dx * h;
                            arc(cX, cY, Math.Sqrt((pX - cX) * (pX - cX) + (pY - cY) * (pY - cY)), Math.Atan2(pY - cY, pX - cX), 4 * Math.Atan(b));
                        }
                        if (c == 0x0C) break;
                    }
                    break;
            }
            // Under 0x0E the arguments are still consumed, but the scale stays unchanged.
            if (!skip) sc = f;
            k = i;
            return ds;
        }

        #region 方向点の決定
        /// <summary>
        /// 方向点をもとめます。
        /// </summary>
        /// <param name="Cmd"></param>
        /// <returns></returns>
        private static double[] FangPt(Byte Cmd)
        {
            // The low nibble selects one of 16 directions in 22.5° steps counterclockwise from +X,
            // and the high nibble gives the length. Odd directions use cos and sin of 22.5° times
            // the length, while diagonals move the full length on both axes. For example, 0x24
            // gives (0,2) and 0x1A gives (-1,-1).
            byte n1 = (byte)(Cmd & 0x0f);
            int n2 = Cmd & 0xff;
            n2 = n2 >> 4;
            double X = 0;
            double Y = 0;
            switch (n1)
            {
                case 0:
                    X = n2;
                    break;
                case 1:
                    X = n2 * 0.923879532511287;
                    Y = n2 * 0.38268343236509;
                    break;
                case 2:
                    X = n2;
                    Y = n2;
                    break;
                case 3:
                    X = n2 * 0.38268343236509;
                    Y = n2 * 0.923879532511287;
                    break;
                case 4:
                    Y = n2;
                    break;
                case 5:
                    X = -n2 * 0.38268343236509;
                    Y = n2 * 0.923879532511287;
                    break;
                case 6:
                    X = -n2;
                    Y = n2;
                    break;
                case 7:
                    X = -n2 * 0.923879532511287;
                    Y = n2 * 0.38268343236509;
                    break;
                case 8:
                    X = -n2;
                    break;
                case 9:
                    X = -n2 * 0.923879532511287;
                    Y = -n2 * 0.38268343236509;
                    break;
                case 10:
                    X = -n2;
                    Y = -n2;
                    break;
                case 11:
                    X = -n2 * 0.38268343236509;
                    Y = -n2 * 0.923879532511287;
                    break;
                case 12:
                    Y = -n2;
                    break;
                case 13:
                    X = n2 * 0.38268343236509;
                    Y = -n2 * 0.923879532511287;
                    break;
                case 14:
                    X = n2;
                    Y = -n2;
                    break;
                case 15:
                    X = n2 * 0.923879532511287;
                    Y = -n2 * 0.38268343236509;
                    break;
            }
            return new double[] { X, Y };
        }
        #endregion

        /// <summary>
        /// 範囲図形を返します。
        /// </summary>
        /// <param name="pt">挿入点</param>
        /// <param name="W">水平長さ</param>
        /// <param name="H">縦長さ</param>
        /// <param name="A">回転角</param>
        /// <returns></returns>
        public static Box2D GetBox(Point2D pt, double W, double H, double A)
        {
            // Rotates the corners (W,0), (W,H) and (0,H) through RLibrary.RotationV with the sine
            // and cosine of A. It returns the axis-aligned bounds of those corners together with
            // (0,0); for example, A = 0 gives 0,0 to W,H.
            double sin = Math.Sin(A);
            double cos = Math.Cos(A);
            Point2D p2 = RLibrary.RotationV(new Point2D(W, 0, 0), sin, cos);
            Point2D p3 = RLibrary.RotationV(new Point2D(W, H, 0), sin, cos);
            Point2D p4 = RLibrary.RotationV(new Point2D(0, H, 0), sin, cos);

            double[] X = { 0, p2.X, p3.X, p4.X };
            double[] Y = { 0, p2.Y, p3.Y, p4.Y };
            return new Box2D(X.Min(), Y.Min(), X.Max(), Y.Max());
        }

        /// <summary>
        /// 文字を返します
        /// </summary>
        /// <param name="CharCode">文字コード</param>
        /// <returns>文字を返します</returns>
        public static char Chr(int CharCode)
        {
            char CharData;
            try
            {
                // Decodes with the ANSI code page of the current thread's culture, so the
                // resulting characters depend on the culture active when the Big file is loaded.
                Encoding utf8 = Encoding.GetEncoding(System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ANSICodePage);
                Char[] CArray = new Char[2];
                Byte[] BArray = new Byte[2];
                Decoder Cs = utf8.GetDecoder();

                // Codes 0–255 decode as a single byte. Larger codes are split into high then low
                // byte and decoded as a two-byte sequence, so 0x8140 becomes bytes 0x81, 0x40.
                // Only the first decoded char is returned.
                if (CharCode >= 0 && CharCode <= 255)
                {
                    BArray[0] = (Byte)(CharCode & 255);
                    Cs.GetChars(BArray, 0, 1, CArray, 0);
                }
                else
                {
                    BArray[0] = (Byte)((CharCode & 65280) >> 8);
                    BArray[1] = (Byte)(CharCode & 255);
                    Cs.GetChars(BArray, 0, 2, CArray, 0);
                }

                CharData = CArray[0];
            }
            catch (Exception e)
            {
                throw e;
            }
            return CharData;
        }
        #region GDI

        /// <summary>
        /// GDIのテキスト描画
        /// </summary>
        /// <param name="g"></param>
        /// <param name="C"></param>
        /// <param name="txt"></param>
        /// <param name="pt"></param>
        /// <param name="H"></param>
        /// <param name="Fz"></param>
        /// <param name="A"></param>
        /// <returns></returns>
        public static double GDIDrawText(Graphics g, Color C, string txt, PointF pt, double H, double Fz, double A)
        {
            // Follows DrawText, but draws each stroke onto g with a pen of colour C and has no
            // PenS output. Blank text gets the same fallback string.
            if (txt.Trim() == "") txt = "郹郎";
            double mX = pt.X;
            double mY = pt.Y;
            double Hz1 = H / 26.0;
            double Hz2 = H / 90.0;
            double sin = Math.Sin(A);
            double cos = Math.Cos(A);
            double W = 0;
            foreach (Char ch in txt)
            {
                W += GDIDrawChar(g, C, ch, ref mX, ref mY, Hz1, Hz2, Fz, sin, cos);
            }
            return W;
        }

        /// <summary>
        /// ＧＤＩの文字列描画
        /// </summary>
        /// <param name="g"></param>
        /// <param name="C"></param>
        /// <param name="txt"></param>
        /// <param name="iX"></param>
        /// <param name="iY"></param>
        /// <param name="Hz1"></param>
        /// <param name="Hz2"></param>
        /// <param name="Fz"></param>
        /// <param name="sin"></param>
        /// <param name="cos"></param>
        /// <returns></returns>
        private static double GDIDrawChar(Graphics g, Color C, Char txt, ref double iX, ref double iY, double Hz1, double Hz2, double Fz, Double sin, Double cos)
        {
            if (txt == 0) //ヌルは処理しない
            {
                return 0;
            }
            byte[] bt = null;
            double Hz = 0;
            bool D2 = false;
            if (CharS1.ContainsKey(txt))
            {//UniFont半角
                bt = CharS1[txt];
                Hz = Hz1;
            }
            else if (CharS2.ContainsKey(txt))
            {//BigFont全角
                bt = CharS2[txt];
                Hz = Hz2;
                D2 = true;
            }
            else
            {
                return 0;//登録なしは処理しない
            }
            if (bt.Length == 0) return 0;
            List<Double> PS = new List<double>();
            List<PointF> PtS = new List<PointF>();
            Boolean brsh = false;
            bool Draw = false;
            double sX = iX;
            double sY = iY;
            // Uses the same scaling as DrawChar, but the y term enters with the opposite sign, so
            // shape y is mirrored before rotation by A. Points are collected in PtS for drawing.
            Action<double, double> aln = (x, y) =>
            {
                if (!Draw) return;
                x = x * Hz * Fz; //倍率の調整
                y = y * Hz;
                double vX = x * cos + y * sin + sX;//回転
                double vY = x * sin - y * cos + sY;
                PS.Add(vX); PS.Add(vY);
                PtS.Add(new PointF((float)vX, (float)vY));
            };

            // Draws the collected stroke as connected lines when it has at least two points. A new
            // Pen is created and disposed for each stroke, and exceptions from drawing are
            // discarded.
            Action Cl = () =>
               {
                   if (PtS.Count > 1)
                   {
                       try
                       {
                           using (Pen P = new Pen(C)) g.DrawLines(P, PtS.ToArray());
                       }
                       catch { }
                   }
               };

            double mX = 0;
            double mY = 0;
            int k = 0;
            double sc = 1; //ベクトル倍率(コード3,4)
            while (k < bt.Length - 1)
            {
                byte b = bt[k];
                switch (b)
                {
                    case 0X00:// 終端(2バイト)
                        k += 1;
                        break;
                    case 0X01:// ペンダウンのベクトル描画コード
                        brsh = false; Draw = true;
                        // Each pen-down starts a fresh point list, so separate strokes are never
                        // joined.
                        PtS = new List<PointF>();
                        aln(mX, mY);
                        k += 1;
                        break;
                    case 0X02:// ペンアップのベクトル描画コード
                        brsh = false;
                        if (Draw) Cl();
                        Draw = false;
                        PS.Clear();
                        k += 1;
                        break;
                    case 0x07: // サブ・シェイプ処理命令(番号はUnifont 2バイト、Bigfont 1バイト)
                        brsh = false;
                        k += D2 ? 2 : 3;
                        break;
                    case 0x08: // X-Yオフセットのベクトル描画コード
                        k += 1;
                        int X0 = bt[k++];
                        int Y0 = bt[k++];
                        if (X0 > 127) X0 = X0 - 256;
                        if (Y0 > 127) Y0 = Y0 - 256;
                        if (!brsh) { mX += X0 * sc; mY += Y0 * sc; aln(mX, mY); }
                        else brsh = false;
                        break;
                    case 0x09: // x-yオフセットのオクタント円弧(X2バイト/オクタント円弧描画コード)
                        k += 1;
                        int X9 = bt[k++]; int Y9 = bt[k++];
                        while (X9 != 0 || Y9 != 0)
                        {
                            if (X9 > 127) X9 = X9 - 256;
                            if (Y9 > 127) Y9 = Y9 - 256;
                            if (!brsh) { mX += X9 * sc; mY += Y9 * sc; aln(mX, mY); }
                            else brsh = false;
                            X9 = bt[k++]; Y9 = bt[k++];
                        }
                        break;
                    case 0x03: case 0x04: case 0x0A: case 0x0B: case 0x0C: case 0x0D: // 倍率・円弧(引数付き)
                        foreach (double[] d in ArgCode(bt, ref k, ref sc, brsh))
                            if (!brsh) { mX += d[0]; mY += d[1]; aln(mX, mY); }
                        brsh = false;
                        break;
                    case 0X0E:// 次のベクトルまでペンを移動する特殊コード
                        brsh = true;
                        k += 1;
                        break;
                    default: //上位バイトが1以上のとき
                        if (b > 15)
                        {
                            if (!brsh)
                            {
                                double[] p = FangPt(b);
                                mX += p[0] * sc; mY += p[1] * sc;
                                aln(mX, mY);
                            }
                            else brsh = false;
                        }
                        k += 1;
                        break;
                }
            }
            // A stroke left open at the end of the shape is still drawn.
            if (Draw) Cl();
            if (D2)
            {
                double W = 66 * Hz * Fz;
                iX += W * cos; iY += W * sin;
                return W;
            }
            else
            {
                // The advance and return value are computed exactly as in DrawChar, without the y
                // mirroring applied to the drawn points.
                mX *= (Hz * Fz);   //初期値への復帰
                mY *= Hz;
                double vW = mX;
                mX = mX * cos - mY * sin;///回転変換
                mY = vW * sin + mY * cos;
                iX += mX; iY += mY;
                return vW;
            }
        }
        #endregion GDI
    }
}

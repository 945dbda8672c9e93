/*
 * Holds a 24-bit RGB colour as three public byte channels and converts it to and from packed
 * integers, byte arrays and strings. A packed value is split so that red comes from bits 16–23,
 * green from bits 8–15 and blue from bits 0–7. Each named colour property builds its value through
 * that same constructor from a hex literal. Text goes out through ToString as space-separated
 * decimal channels and comes in through the string constructor or the implicit conversion, which
 * parse with ZAN.StrToArr and fall back to black unless exactly three bytes come back.
 */
using System.IO.Compression;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Cymemex
{
    /// <summary>
    /// Mutable value type: copies are independent, and a default instance has all three channels at
    /// zero, the same value as Black.
    /// </summary>
    public struct Color3ub
    {
        /// <summary>
        /// Public fields let callers change a channel in place; no constructor or property checks
        /// them, and the byte type itself keeps each channel within 0–255.
        /// </summary>
        public byte R; public byte G; public byte B;
        public Color3ub(byte nR, byte nG, byte nB) { R = nR; G = nG; B = nB; }
        /// <summary>
        /// Reads only elements 0, 1 and 2, so longer arrays are accepted and the rest is ignored;
        /// an array shorter than three elements throws IndexOutOfRangeException, and a null array
        /// throws NullReferenceException.
        /// </summary>
        public Color3ub(byte[] pt) { R = pt[0]; G = pt[1]; B = pt[2]; }
        /// <summary>
        /// Unpacks a 0xRRGGBB value; bits above bit 23 are dropped by the masks, so 0x1FF7F50 gives
        /// the same colour as 0xFF7F50, and -1 gives 255, 255, 255 because every masked byte of it
        /// is 0xFF.
        /// </summary>
        public Color3ub(long v)
        {
            // Example: 0xFF7F50 >> 16 is 0xFF, so R becomes 255; the mask removes anything the
            // shift leaves above the low byte.
            R = (byte)((v >> 16) & 0xFF);
            // For 0xFF7F50, shifting by 8 gives 0xFF7F and the mask keeps 0x7F, so G becomes 127.
            G = (byte)((v >> 8) & 0xFF);
            // No shift is needed for the lowest byte; for 0xFF7F50 the mask keeps 0x50, so B
            // becomes 80.
            B = (byte)(v & 0xFF);
        }
        /// <summary>
        /// Writes the channels in decimal, separated by single spaces, red first; for example,
        /// Coral becomes "255 127 80".
        /// </summary>
        public override string ToString()
        {
            return R + " " + G + " " + B;
        }
        /// <summary>
        /// Parses text into a colour through ZAN.StrToArr; anything that does not give exactly
        /// three bytes yields black rather than an exception from this constructor.
        /// </summary>
        public Color3ub(string v)
        {
            // Every field of a struct must be assigned before the constructor returns, so both
            // paths below set all three channels.
            byte[] arr = ZAN.StrToArr<byte>(v);
            // The length check also rejects results with two or four values, so "10 20" or "1 2 3
            // 4" both end up as black.
            if (arr.Length == 3)
            {
                R = arr[0];
                G = arr[1];
                B = arr[2];
                // Returning here skips the fallback below, which would otherwise overwrite the
                // parsed channels with zero.
                return;
            }
            // The fallback is indistinguishable from a real Black or a default instance, so
            // callers cannot tell a failed parse from black text by the value alone.
            R = 0; G = 0; B = 0;
        }
        /// <summary>
        /// Lets a string be assigned directly where a Color3ub is expected, so malformed text
        /// silently converts to black through the constructor above.
        /// </summary>
        public static implicit operator Color3ub(string s)
        {
            return new Color3ub(s);
        }
        /// <summary>
        /// Builds a fresh three-element array in R, G, B order on every read, the same order the
        /// byte[] constructor reads back; changing the returned array does not change this colour.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                return new byte[] { R, G, B };
            }
        }
        /// <summary>
        /// Two colours are equal when all three channels match; no other state takes part.
        /// </summary>
        public static bool operator ==(Color3ub p1, Color3ub p2)
        {
            return ((p1.R == p2.R) && (p1.G == p2.G) && (p1.B == p2.B));
        }
        /// <summary>
        /// Written as the exact negation of == (any channel differs), so the two operators always
        /// give opposite results for the same pair.
        /// </summary>
        public static bool operator !=(Color3ub p1, Color3ub p2)
        {
            return ((p1.R != p2.R) || (p1.G != p2.G) || (p1.B != p2.B));
        }

        /// <summary>
        /// Each named colour is a property rather than a field, so every read builds a new value
        /// from its packed literal through the long constructor.
        /// </summary>
        public static Color3ub AliceBlue { get { return new Color3ub(0xF0F8FFL); } }
        public static Color3ub AntiqueWhite { get { return new Color3ub(0xFAEBD7L); } }
        public static Color3ub Aquamarine { get { return new Color3ub(0x7FFFD4L); } }
        /// <summary>
        /// Aqua and Cyan use the same packed value, so they compare equal under ==.
        /// </summary>
        public static Color3ub Aqua { get { return new Color3ub(0x00FFFFL); } }
        public static Color3ub Azure { get { return new Color3ub(0xF0FFFFL); } }
        public static Color3ub Beige { get { return new Color3ub(0xF5F5DCL); } }
        public static Color3ub Bisque { get { return new Color3ub(0xFFE4C4L); } }
        /// <summary>
        /// With all bits zero, this colour equals the default struct value and the string
        /// constructor's fallback.
        /// </summary>
        public static Color3ub Black { get { return new Color3ub(0x000000L); } }
        public static Color3ub BlanchedAlmond { get { return new Color3ub(0xFFEBCDL); } }
        public static Color3ub Blue { get { return new Color3ub(0x0000FFL); } }
        public static Color3ub BlueViolet { get { return new Color3ub(0x8A2BE2L); } }
        public static Color3ub Brown { get { return new Color3ub(0xA52A2AL); } }
        public static Color3ub BurlyWood { get { return new Color3ub(0xDEB887L); } }
        public static Color3ub CadetBlue { get { return new Color3ub(0x5F9EA0L); } }
        public static Color3ub Chartreuse { get { return new Color3ub(0x7FFF00L); } }
        public static Color3ub Chocolate { get { return new Color3ub(0xD2691EL); } }
        public static Color3ub Coral { get { return new Color3ub(0xFF7F50L); } }
        public static Color3ub CornflowerBlue { get { return new Color3ub(0x6495EDL); } }
        public static Color3ub Cornsilk { get { return new Color3ub(0xFFF8DCL); } }
        public static Color3ub Crimson { get { return new Color3ub(0xDC143CL); } }
        public static Color3ub Cyan { get { return new Color3ub(0x00FFFFL); } }
        public static Color3ub DarkBlue { get { return new Color3ub(0x00008BL); } }
        public static Color3ub DarkCyan { get { return new Color3ub(0x008B8BL); } }
        public static Color3ub DarkGray { get { return new Color3ub(0xA9A9A9L); } }
        public static Color3ub DarkGreen { get { return new Color3ub(0x006400L); } }
        public static Color3ub DarkKhaki { get { return new Color3ub(0xBDB76BL); } }
        public static Color3ub DarkMagenta { get { return new Color3ub(0x8B008BL); } }
        public static Color3ub DarkOrange { get { return new Color3ub(0xFF8C00L); } }
        public static Color3ub DarkOrchid { get { return new Color3ub(0x9932CCL); } }
        public static Color3ub DarkRed { get { return new Color3ub(0x8B0000L); } }
        public static Color3ub DarkSalmon { get { return new Color3ub(0xE9967AL); } }
        public static Color3ub DarkSeaGreen { get { return new Color3ub(0x8FBC8FL); } }
        public static Color3ub DarkSlateBlue { get { return new Color3ub(0x483D8BL); } }
        public static Color3ub DarkSlateGray { get { return new Color3ub(0x2F4F4FL); } }
        public static Color3ub DarkTurquoise { get { return new Color3ub(0x00CED1L); } }
        public static Color3ub DarkViolet { get { return new Color3ub(0x9400D3L); } }
        public static Color3ub DeepPink { get { return new Color3ub(0xFF1493L); } }
        public static Color3ub DeepSkyBlue { get { return new Color3ub(0x00BFFFL); } }
        public static Color3ub DimGray { get { return new Color3ub(0x696969L); } }
        public static Color3ub DodgerBlue { get { return new Color3ub(0x1E90FFL); } }
        public static Color3ub Firebrick { get { return new Color3ub(0xB22222L); } }
        public static Color3ub FloralWhite { get { return new Color3ub(0xFFFAF0L); } }
        public static Color3ub ForestGreen { get { return new Color3ub(0x228B22L); } }
        /// <summary>
        /// Fuchsia and Magenta share one packed value, so either name gives the same channels.
        /// </summary>
        public static Color3ub Fuchsia { get { return new Color3ub(0xFF00FFL); } }
        public static Color3ub Gainsboro { get { return new Color3ub(0xDCDCDCL); } }
        public static Color3ub GhostWhite { get { return new Color3ub(0xF8F8FFL); } }
        public static Color3ub Gold { get { return new Color3ub(0xFFD700L); } }
        public static Color3ub Goldenrod { get { return new Color3ub(0xDAA520L); } }
        /// <summary>
        /// 0x808080 unpacks to 128 in every channel, the midpoint of the byte range.
        /// </summary>
        public static Color3ub Gray { get { return new Color3ub(0x808080L); } }
        public static Color3ub Green { get { return new Color3ub(0x008000L); } }
        public static Color3ub GreenYellow { get { return new Color3ub(0xADFF2FL); } }
        public static Color3ub Honeydew { get { return new Color3ub(0xF0FFF0L); } }
        public static Color3ub HotPink { get { return new Color3ub(0xFF69B4L); } }
        public static Color3ub IndianRed { get { return new Color3ub(0xCD5C5CL); } }
        public static Color3ub Indigo { get { return new Color3ub(0x4B0082L); } }
        public static Color3ub Ivory { get { return new Color3ub(0xFFFFF0L); } }
        public static Color3ub Khaki { get { return new Color3ub(0xF0E68CL); } }
        public static Color3ub Lavender { get { return new Color3ub(0xE6E6FAL); } }
        public static Color3ub LavenderBlush { get { return new Color3ub(0xFFF0F5L); } }
        public static Color3ub LawnGreen { get { return new Color3ub(0x7CFC00L); } }
        public static Color3ub LemonChiffon { get { return new Color3ub(0xFFFACDL); } }
        public static Color3ub LightBlue { get { return new Color3ub(0xADD8E6L); } }
        public static Color3ub LightCoral { get { return new Color3ub(0xF08080L); } }
        public static Color3ub LightCyan { get { return new Color3ub(0xE0FFFFL); } }
        public static Color3ub LightGoldenrodYellow { get { return new Color3ub(0xFAFAD2L); } }
        public static Color3ub LightGreen { get { return new Color3ub(0x90EE90L); } }
        public static Color3ub LightGray { get { return new Color3ub(0xD3D3D3L); } }
        public static Color3ub LightPink { get { return new Color3ub(0xFFB6C1L); } }
        public static Color3ub LightSalmon { get { return new Color3ub(0xFFA07AL); } }
        public static Color3ub LightSeaGreen { get { return new Color3ub(0x20B2AAL); } }
        public static Color3ub LightSkyBlue { get { return new Color3ub(0x87CEFAL); } }
        public static Color3ub LightSlateGray { get { return new Color3ub(0x778899L); } }
        public static Color3ub LightSteelBlue { get { return new Color3ub(0xB0C4DEL); } }
        public static Color3ub LightYellow { get { return new Color3ub(0xFFFFE0L); } }
        public static Color3ub Lime { get { return new Color3ub(0x00FF00L); } }
        public static Color3ub LimeGreen { get { return new Color3ub(0x32CD32L); } }
        public static Color3ub Linen { get { return new Color3ub(0xFAF0E6L); } }
        public static Color3ub Magenta { get { return new Color3ub(0xFF00FFL); } }
        public static Color3ub Maroon { get { return new Color3ub(0x800000L); } }
        public static Color3ub MediumAquamarine { get { return new Color3ub(0x66CDAAL); } }
        public static Color3ub MediumBlue { get { return new Color3ub(0x0000CDL); } }
        public static Color3ub MediumOrchid { get { return new Color3ub(0xBA55D3L); } }
        public static Color3ub MediumPurple { get { return new Color3ub(0x9370DBL); } }
        public static Color3ub MediumSeaGreen { get { return new Color3ub(0x3CB371L); } }
        public static Color3ub MediumSlateBlue { get { return new Color3ub(0x7B68EEL); } }
        public static Color3ub MediumSpringGreen { get { return new Color3ub(0x00FA9AL); } }
        public static Color3ub MediumTurquoise { get { return new Color3ub(0x48D1CCL); } }
        public static Color3ub MediumVioletRed { get { return new Color3ub(0xC71585L); } }
        public static Color3ub MidnightBlue { get { return new Color3ub(0x191970L); } }
        public static Color3ub MintCream { get { return new Color3ub(0xF5FFFAL); } }
        public static Color3ub MistyRose { get { return new Color3ub(0xFFE4E1L); } }
        public static Color3ub Moccasin { get { return new Color3ub(0xFFE4B5L); } }
        public static Color3ub NavajoWhite { get { return new Color3ub(0xFFDEADL); } }
        public static Color3ub Navy { get { return new Color3ub(0x000080L); } }
        public static Color3ub OldLace { get { return new Color3ub(0xFDF5E6L); } }
        public static Color3ub Olive { get { return new Color3ub(0x808000L); } }
        public static Color3ub OliveDrab { get { return new Color3ub(0x6B8E23L); } }
        /// <summary>
        /// 0xFFA500 unpacks to R 255, G 165, B 0, because 0xA5 is 165 and the low byte is zero.
        /// </summary>
        public static Color3ub Orange { get { return new Color3ub(0xFFA500L); } }
        public static Color3ub OrangeRed { get { return new Color3ub(0xFF4500L); } }
        public static Color3ub Orchid { get { return new Color3ub(0xDA70D6L); } }
        public static Color3ub PaleGoldenrod { get { return new Color3ub(0xEEE8AAL); } }
        public static Color3ub PaleGreen { get { return new Color3ub(0x98FB98L); } }
        public static Color3ub PaleTurquoise { get { return new Color3ub(0xAFEEEEL); } }
        public static Color3ub PaleVioletRed { get { return new Color3ub(0xDB7093L); } }
        public static Color3ub PapayaWhip { get { return new Color3ub(0xFFEFD5L); } }
        public static Color3ub PeachPuff { get { return new Color3ub(0xFFDAB9L); } }
        public static Color3ub Peru { get { return new Color3ub(0xCD853FL); } }
        public static Color3ub Pink { get { return new Color3ub(0xFFC0CBL); } }
        public static Color3ub Plum { get { return new Color3ub(0xDDA0DDL); } }
        public static Color3ub PowderBlue { get { return new Color3ub(0xB0E0E6L); } }
        public static Color3ub Purple { get { return new Color3ub(0x800080L); } }
        /// <summary>
        /// 0xFF0000 sets only the top byte, giving R 255 with G and B at zero; Lime (0x00FF00) and
        /// Blue (0x0000FF) set only the middle and low bytes.
        /// </summary>
        public static Color3ub Red { get { return new Color3ub(0xFF0000L); } }
        public static Color3ub RosyBrown { get { return new Color3ub(0xBC8F8FL); } }
        public static Color3ub RoyalBlue { get { return new Color3ub(0x4169E1L); } }
        public static Color3ub SaddleBrown { get { return new Color3ub(0x8B4513L); } }
        public static Color3ub Salmon { get { return new Color3ub(0xFA8072L); } }
        public static Color3ub SandyBrown { get { return new Color3ub(0xF4A460L); } }
        public static Color3ub SeaGreen { get { return new Color3ub(0x2E8B57L); } }
        public static Color3ub SeaShell { get { return new Color3ub(0xFFF5EEL); } }
        public static Color3ub Sienna { get { return new Color3ub(0xA0522DL); } }
        public static Color3ub Silver { get { return new Color3ub(0xC0C0C0L); } }
        public static Color3ub SkyBlue { get { return new Color3ub(0x87CEEBL); } }
        public static Color3ub SlateBlue { get { return new Color3ub(0x6A5ACDL); } }
        public static Color3ub SlateGray { get { return new Color3ub(0x708090L); } }
        public static Color3ub Snow { get { return new Color3ub(0xFFFAFAL); } }
        public static Color3ub SpringGreen { get { return new Color3ub(0x00FF7FL); } }
        public static Color3ub SteelBlue { get { return new Color3ub(0x4682B4L); } }
        public static Color3ub Tan { get { return new Color3ub(0xD2B48CL); } }
        public static Color3ub Teal { get { return new Color3ub(0x008080L); } }
        public static Color3ub Thistle { get { return new Color3ub(0xD8BFD8L); } }
        public static Color3ub Tomato { get { return new Color3ub(0xFF6347L); } }
        public static Color3ub Turquoise { get { return new Color3ub(0x40E0D0L); } }
        public static Color3ub Violet { get { return new Color3ub(0xEE82EEL); } }
        public static Color3ub Wheat { get { return new Color3ub(0xF5DEB3L); } }
        /// <summary>
        /// Every bit of the 24-bit range is set, so all three channels are 255, the largest value a
        /// byte channel can hold.
        /// </summary>
        public static Color3ub White { get { return new Color3ub(0xFFFFFFL); } }
        public static Color3ub WhiteSmoke { get { return new Color3ub(0xF5F5F5L); } }
        public static Color3ub Yellow { get { return new Color3ub(0xFFFF00L); } }
        /// <summary>
        /// 0x9ACD32 unpacks to R 154, G 205, B 50, following the same shift-and-mask steps as every
        /// other named colour.
        /// </summary>
        public static Color3ub YellowGreen { get { return new Color3ub(0x9ACD32L); } }
    }
}

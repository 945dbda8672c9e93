/*
 * Checks Color3ub's named colours against the System.Drawing colours of the same names, and its
 * conversions from text, from a long and from a byte array. Also covers ZAN.ColorTo16 and the form
 * LispColor writes.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using Cymemex;
using Xunit;

public class ColourTests
{
    [Fact]
    public void NamedColoursCarryTheirOwnValues()
    {
        // Every public static Color3ub property except DarkSeaGreen must name a known
        // System.Drawing colour whose R, G and B match. Because the comparison is on text, it also
        // requires Color3ub.ToString to give the three numbers separated by spaces.
        foreach (PropertyInfo p in typeof(Color3ub).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.Name != "DarkSeaGreen"))
        {
            Color3ub c = (Color3ub)p.GetValue(null);
            Color k = Color.FromName(p.Name);
            Assert.True(k.IsKnownColor, p.Name);
            Assert.Equal(p.Name + " " + k.R + " " + k.G + " " + k.B, p.Name + " " + c);
        }
    }

    [Fact]
    public void ColourFromTextLongAndBytesAndForLisp()
    {
        Assert.True((Color3ub)"1,2,3" == new Color3ub(1, 2, 3));
        // A string with only two parts gives 0,0,0 and does not throw.
        Assert.True((Color3ub)"1,2" == new Color3ub(0, 0, 0));
        Assert.True(new Color3ub(0x102030L) == new Color3ub(new byte[] { 0x10, 0x20, 0x30 }));
        Assert.Equal(0x0A0B0C, ZAN.ColorTo16(new Color3ub(10, 11, 12)));
        // White gives nil. Red gives the call with 16711680, which is 0xFF0000 packed the same way
        // as 10,11,12 becomes 0x0A0B0C above.
        Assert.Equal("nil", Color3ub.White.LispColor());
        Assert.Equal("(quad:Colorview 16711680)", Color3ub.Red.LispColor());
    }
}

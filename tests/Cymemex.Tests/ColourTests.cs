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
        foreach (PropertyInfo p in typeof(Color3ub).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.Name != "DarkSeaGreen"))
        {
            Color3ub c = (Color3ub)p.GetValue(null);
            Color k = Color.FromName(p.Name);
            Assert.True(k.IsKnownColor, p.Name);
            Assert.Equal(p.Name + " " + k.R + " " + k.G + " " + k.B, p.Name + " " + c);
        }
    }
}

/*
 * Writes a small DXF to a temp file and checks that DXF.Load returns only the records of the
 * ENTITIES section, each as a dictionary keyed by group code. Also checks that DXF.FindColor
 * resolves colour from the layer, from a colour index and from a true colour.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cymemex;
using Xunit;

public class DxfTests
{
    /// <summary>
    /// Writes the given code and value strings one per line to a new temp file ending in .dxf and
    /// returns its path. CommandTests reuses it.
    /// </summary>
    internal static string Write(params string[] pairs)
    {
        string f = Path.GetTempFileName() + ".dxf";
        File.WriteAllLines(f, pairs);
        return f;
    }

    [Fact]
    public void LoadReturnsEveryEntityWithLayerAndTrueColours()
    {
        string f = Write(
            "0", "SECTION", "2", "TABLES",
            "0", "TABLE", "2", "LAYER", "70", "2",
            "0", "LAYER", "2", "Walls", "70", "0", "62", "1",
            "0", "LAYER", "2", "Bars", "70", "0", "62", "5",
            "0", "ENDTAB",
            "0", "TABLE", "2", "STYLE",
            "0", "STYLE", "2", "Standard",
            "0", "ENDTAB",
            "0", "ENDSEC",
            "0", "SECTION", "2", "ENTITIES",
            "0", "LINE", "8", "Walls", "62", "256", "10", "0", "20", "0", "11", "5", "21", "5",
            "0", "CIRCLE", "8", "Bars", "10", "1", "20", "2", "40", "3",
            "0", "LWPOLYLINE", "8", "Walls", "420", "1193046", "10", "0", "20", "0", "10", "4", "20", "0",
            "0", "ENDSEC", "0", "EOF");

        List<Dictionary<string, string>> es = DXF.Load(f);

        // Each record keeps its type under "0". The LWPOLYLINE's repeated code 10 values are
        // joined with commas as "0,4".
        Assert.Equal(new[] { "LINE", "CIRCLE", "LWPOLYLINE" }, es.Select(e => e["0"]).ToArray());
        // The LINE with 62=256 takes Walls' colour 1, which is red. The CIRCLE has no 62 and takes
        // Bars' 5, which is blue. 420 holds 1193046, which is 0x123456 and splits into 0x12, 0x34,
        // 0x56.
        Assert.True(DXF.FindColor(es[0]) == new Color3ub(255, 0, 0));
        Assert.True(DXF.FindColor(es[1]) == new Color3ub(0, 0, 255));
        Assert.True(DXF.FindColor(es[2]) == new Color3ub(0x12, 0x34, 0x56));
        Assert.Equal("0,4", es[2]["10"]);
    }
}

/*
 * Checks the text conversions of JB, JBZJ, SLJBZJ, JBZJ2J and SteelJoint: parsing, ToString,
 * RepString output and empty values. Also covers how JBZJ.GetJBZJ takes a leading value off a
 * string.
 */
using Cymemex;
using Xunit;

public class NotationTests
{
    [Fact]
    public void JBFromAndToItsLetter()
    {
        Assert.Equal(2, ((JB)"a").V);
        Assert.Equal("B", (string)(JB)"B12");
        Assert.Equal("D", (string)(JB)"");
        Assert.Equal("\u0085", new JB(9).RepString);
        Assert.Equal("\u0083", ((JB)"A").RepString);
    }

    [Fact]
    public void JBZJFromTextAndTakenOutOfAString()
    {
        // "AR12" prints as "A12", without the R. A null string gives JBZJ.Y, which is empty.
        JBZJ j = "AR12";
        Assert.Equal("A12", j.ToString());
        Assert.False(j.IsEmpty);
        Assert.True(new JBZJ((string)null) == JBZJ.Y);
        Assert.True(JBZJ.Y.IsEmpty);

        string s = "bR16x2";
        // GetJBZJ reads "bR16", prints it as "B16" and leaves "x2" in s. When nothing is read, as
        // with "X16", s is unchanged.
        JBZJ g = JBZJ.GetJBZJ(ref s);
        Assert.Equal("B16", g.ToString());
        Assert.Equal("x2", s);

        Assert.True(((JBZJ)"AR").IsEmpty);
        string r = "R.x";
        Assert.True(JBZJ.GetJBZJ(ref r).IsEmpty);

        string n = "X16";
        Assert.True(JBZJ.GetJBZJ(ref n).IsEmpty);
        Assert.Equal("X16", n);
    }

    [Fact]
    public void SLJBZJCountsUpAndDown()
    {
        // Leading digits give SL. Adding 2 gives 5. Subtracting 10 from 3 prints with no count at
        // all. The value still equals the JBZJ "AR12".
        SLJBZJ s = "3A12";
        Assert.Equal(3, s.SL);
        Assert.Equal("5A12", (s + 2).ToString());
        Assert.Equal("A12", (s - 10).ToString());
        Assert.Equal("3\u008312", s.RepString);
        Assert.True(s == (JBZJ)"AR12");
        // Text with no letter prints as "D0".
        Assert.Equal("D0", new SLJBZJ("12").ToString());
    }

    [Fact]
    public void JBZJ2JShowsItsJoints()
    {
        // Text with both > and / prints back unchanged. NString of "C20" is "C20". Unparsable text
        // such as "bad" prints as an empty string.
        JBZJ2J j = "C20>3/4";
        Assert.Equal("C20>3/4", j.ToString());
        Assert.Equal("\u008520>3/4", j.RepToString);
        Assert.Equal("C20>3", ((JBZJ2J)"C20>3").ToString());
        Assert.Equal("C20", ((JBZJ2J)"C20").NString);
        Assert.Equal("", ((JBZJ2J)"bad").ToString());
    }

    [Fact]
    public void SteelJointFromAndToText()
    {
        // Three comma-separated values give type 1 (单焊), 300 and 2.5, and print back the same way.
        SteelJoint j = "1,300,2.5";
        Assert.Equal(SteelJointType.单焊, j.Type);
        Assert.Equal("1,300,2.5", j.ToString());
        Assert.False(j.isC);

        SteelJoint t = "4,300,1";
        Assert.Equal(0, t.Length);
        Assert.True(t.isC);
        Assert.Equal(0, new SteelJoint(SteelJointType.对焊, 500, 0).Length);
        // A two-part string gives the type 搭接. GetName prefixes _M_, and 套筒 becomes _M_套筒连接.
        Assert.Equal(SteelJointType.搭接, ((SteelJoint)"1,2").Type);

        Assert.Equal("_M_套筒连接", SteelJoint.GetName(SteelJointType.套筒));
        Assert.Equal("_M_搭接", SteelJoint.GetName(SteelJointType.搭接));
    }
}
